/*
 * Names the channels of RGB, HSB and HSL color plus alpha, with saturation split per model.
 */
namespace QUAVANIA.Views.Internal.Drawing
{
	public enum ColorComponentType
	{
		Alpha = 0,
		Red = 1,
		Green = 2,
		Blue = 3,
		Hue = 4,
		HSLSaturation = 5,
		HSBSaturation = 6,
		Brightness = 7,
		Luminance = 8
	}
}
