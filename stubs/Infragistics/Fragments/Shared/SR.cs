// Stand-in for the string resources of Infragistics.WebUI.Shared (vendor library and its .resources not available):
// without the resource table the name of the string is shown.
namespace Infragistics.WebUI.Shared
{
	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}
	}
}
