/*
 * Holds one parsed CSS declaration or comment as a read-only record: keyword, value, position
 * index, and flags telling whether the declaration is important and whether its keyword is
 * recognized.
 */
using System;

namespace Infragistics.Documents
{
	internal class CssAttribute
	{
		String keyword, val;
		AttributeType type;
		int index;
		bool knownKeyword, important;

		public CssAttribute(String keyword, String val, int index, bool important, bool known)
		{
			this.keyword = keyword;
			this.val = val;
			this.index = index;
			type = AttributeType.Normal;
			knownKeyword = known;
			this.important = important;
		}
		/// <summary>
		/// A comment entry keeps its text as Value, leaves Keyword null and both flags false.
		/// </summary>
		public CssAttribute(String comment, int index)
		{
			this.val = comment;
			this.index = index;
			this.type = AttributeType.Comment;
		}

		public String Keyword
		{
			get { return keyword; }
		}

		public String Value
		{
			get { return val; }
		}

		public int Index
		{
			get { return index; }
		}

		public AttributeType Type
		{
			get { return type; }
		}

		public bool KnownKeyword
		{
			get { return knownKeyword; }
		}

		public bool Important
		{
			get { return important; }
		}
	}
}
