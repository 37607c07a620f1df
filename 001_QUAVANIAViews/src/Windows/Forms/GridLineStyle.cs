namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// How grid lines are drawn; the values follow System.Drawing.Drawing2D.DashStyle.
	/// </summary>
	public enum GridLineStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
		None,
		// The web files spell Dot, None and DashDot these ways.
		Dotted = Dot,
		NONE = None,
		DotDash = DashDot
	}
}
