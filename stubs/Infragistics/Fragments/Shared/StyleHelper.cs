// Stand-in for Infragistics.WebUI.Shared.StyleHelper (vendor library not available): reads and writes
// a setting kept in a state bag under its numeric id; a value equal to the default is not stored.
using System.Drawing;
using System.Web.UI;

namespace Infragistics.WebUI.Shared
{
	internal static class StyleHelper
	{
		internal static T GetProp<T>(StateBag viewState, string id, T defaultValue)
		{
			object value = viewState[id];
			return value is T ? (T)value : defaultValue;
		}

		internal static void SetProp<T>(StateBag viewState, string id, T value, T defaultValue)
		{
			if (Equals(value, defaultValue))
				viewState.Remove(id);
			else
				viewState[id] = value;
		}
	}
}
