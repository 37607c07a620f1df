/*
 * Holds, as internal string constants, the client-side type names of the editor controls and the
 * script file and resource folder names used for the text editor's client behavior; nothing here
 * is computed.
 */
using System.Web;
using Infragistics.Web.UI;
using Nav = Infragistics.Web.UI.EditorControls;
using Nav2 = Infragistics.Web.UI.GridControls;
using Nav3 = Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.ListControls;

namespace Infragistics.Web.UI.EditorControls
{
    internal class TextEditorAssemblyRef
    {
        /// <summary>
        /// These names match the sender types listed in the client event argument attributes, such
        /// as "Infragistics.Web.UI.WebTextEditor" in the text editor events and
        /// "Infragistics.Web.UI.WebDatePicker" in the date picker events.
        /// </summary>
        internal const string TextEditorTypeName = "Infragistics.Web.UI.WebTextEditor";
        internal const string MaskEditorTypeName = "Infragistics.Web.UI.WebMaskEditor";
        internal const string DateTimeEditorTypeName = "Infragistics.Web.UI.WebDateTimeEditor";
        internal const string NumericEditorTypeName = "Infragistics.Web.UI.WebNumericEditor";
        internal const string CurrencyEditorTypeName = "Infragistics.Web.UI.WebCurrencyEditor";
        internal const string PercentEditorTypeName = "Infragistics.Web.UI.WebPercentEditor";
        internal const string DatePickerTypeName = "Infragistics.Web.UI.WebDatePicker";
        internal const string TextEditorBehavior = "igTextEditor.js";
        internal const string TextEditorFolder = "Infragistics.Web.UI.EditorControls.WebTextEditor.js";
        /// <summary>
        /// Differs from TextEditorFolder only by its added suffix.
        /// </summary>
        internal const string TextEditorFolder_release = "Infragistics.Web.UI.EditorControls.WebTextEditor.js_obf";
    }
}
