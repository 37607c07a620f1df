// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) interface of editors that a grid
// column uses for its cells (UltraGridColumn.EditorControlID), as the application's DropDownEditor
// (034) implements it. Written from the callers in this repo only.
using System;

namespace Infragistics.WebUI.Shared
{
	public interface IProvidesEmbeddableEditor
	{
		bool CanEditType(Type type);
		bool CanRenderType(Type type);

		/// <summary>
		/// The text a grid cell shows for a value.
		/// </summary>
		string RenderValue(object value);

		string EditorID { get; set; }
		string EditorClientID { get; set; }
	}
}
