using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Dialog that edits the properties of a table column.
	/// </summary>
	public class TableColumnDialog : Form
	{
		public virtual PropertyDescriptorCollection GetBrowsableProperties()
		{
			return null; //TODO
		}

		protected virtual string[] GetFormats(PropertyDescriptor pd)
		{
			return null; //TODO
		}

		protected virtual string[] GetFormatDescriptions(PropertyDescriptor pd)
		{
			return null; //TODO
		}
	}
}
