/*
 * Lists the three color models RGB, HSB and HSL.
 */
namespace QUAVANIA.Views.Internal.Drawing
{
	public enum ColorSpaceType
	{
		RGB,
		HSB,
		HSL
	}
}
