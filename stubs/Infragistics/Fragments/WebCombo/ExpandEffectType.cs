// Stand-in for Infragistics.WebUI.WebCombo.ExpandEffectType (vendor library not available): the browser
// animation used when the drop-down opens; not set means none.
namespace Infragistics.WebUI.WebCombo
{
	public enum ExpandEffectType
	{
		NotSet
	}
}
