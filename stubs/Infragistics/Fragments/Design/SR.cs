// Stand-in for the string resources of the vendor's design-time library (Infragistics.WebUI.Design.SR, not
// available): without the resource table the name of the string is shown.
namespace Infragistics.WebUI.Design
{
	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}
	}
}
