// Stand-in members of Infragistics.WebUI.Shared.Style (vendor library not available) that the listbar
// and tab parts call on their styles.
namespace Infragistics.WebUI.Shared
{
	public partial class Style
	{
		// Takes the values set on the source; with overwrite they replace the values set here.
		public void Merge(System.Web.UI.WebControls.Style source, bool overwrite)
		{
			if (source == null)
				return;
			if (overwrite)
				CopyFrom(source);
			else
				MergeWith(source);
		}

		// Marks every set value as changed so it is saved into view state.
		internal new void SetDirty()
		{
			base.SetDirty();
		}
	}
}

namespace Infragistics.WebUI.Shared
{
	public partial class Style
	{
		private object designerOwner;
		private string designerProperty;

		// The control and property this style belongs to, told to a forms designer when it changes.
		internal void SetDesignerOwner(object owner, string propertyName)
		{
			designerOwner = owner;
			designerProperty = propertyName;
		}
	}
}
