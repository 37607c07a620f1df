// Stand-in for the string table of the WebSchedule assembly (Infragistics.WebUI.WebSchedule.SR, vendor
// library not available): the WebSchedule parts read their strings from the shared string table of
// part 021 (Infragistics.Shared.SR); a missing table raises MissingManifestResourceException, which
// the callers catch to use their built-in defaults.
namespace Infragistics.WebUI.WebSchedule
{
	internal static class SR
	{
		public static string GetString(string name)
		{
			return Infragistics.Shared.SR.GetString(name);
		}
	}
}
