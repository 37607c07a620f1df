// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) string resources of the
// WebDropDown part (029 DropButton reads them). The vendor's resource files are not shipped: a name
// with no resource stands as its own text.
using System.Globalization;
using System.Resources;

namespace Infragistics.WebUI.WebDropDown
{
	internal static class SR
	{
		private static readonly ResourceManager resources = new ResourceManager("Infragistics.WebUI.WebDropDown.Strings", typeof(SR).Assembly);

		public static string GetString(string name)
		{
			try
			{
				return resources.GetString(name, CultureInfo.CurrentUICulture) ?? name;
			}
			catch (MissingManifestResourceException)
			{
				return name;
			}
		}
	}
}
