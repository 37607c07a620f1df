namespace QUAVANIA.Views.Web.UI
{
	/// <summary>
	/// The drawing mode of headers and separators of the web controls. The values match
	/// System.Windows.Forms.FlatStyle, which the inner Windows Forms controls use; Regular is the
	/// same value as Standard.
	/// </summary>
	public enum FlatStyle
	{
		Flat = 0,
		Popup = 1,
		Standard = 2,
		System = 3,
		Regular = Standard
	}
}
