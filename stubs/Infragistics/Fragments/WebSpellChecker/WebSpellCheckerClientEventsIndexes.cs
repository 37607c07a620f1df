// Stand-in for Infragistics.WebUI.WebSpellChecker.WebSpellCheckerClientEventsIndexes (vendor library not available):
// the position of each client event name in WebSpellCheckerClientEvents.clientNames.
namespace Infragistics.WebUI.WebSpellChecker
{
	internal enum WebSpellCheckerClientEventsIndexes
	{
		GetText,
		SetText,
		SpellCheckComplete,
		WordCorrected,
		BeforeSpellCheckBegins
	}
}
