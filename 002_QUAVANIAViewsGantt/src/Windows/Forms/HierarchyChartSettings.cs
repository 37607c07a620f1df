using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// The part of a HierarchyChart layout kept in the user's profile.
	/// </summary>
	[Serializable()]
	[XmlType(AnonymousType = true)]
	[XmlRoot(IsNullable = false)]
	public class HierarchyChartSettings
	{
		[XmlAttribute()]
		public int SplitterPos
		{
			get;
			set;
		}
	}
}
