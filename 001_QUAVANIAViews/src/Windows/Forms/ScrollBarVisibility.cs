namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// When a control shows one of its scroll bars.
	/// </summary>
	public enum ScrollBarVisibility
	{
		AsNeeded,
		Visible,
		Hidden,
		// Other names the files use for the same settings.
		Auto = AsNeeded,
		Always = Visible, AlwaysVisible = Visible, Show = Visible,
		Hide = Hidden, NotCreated = Hidden
	}
}
