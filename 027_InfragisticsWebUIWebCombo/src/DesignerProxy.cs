using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using Infragistics.WebUI.WebCombo;

namespace Infragistics.WebUI.WebCombo
{
    //*************************************************************************
    /// <summary>
    /// Exposes design-time functionality.
    /// </summary>
    /// <remarks><para class="note"><b>Note: </b>Typically used when implementing a type 
    /// or member converter for a control. Not intended to be used in code.</para></remarks>
    //*************************************************************************
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public static class DesignerProxy
    {
        /// <summary>
        /// The nested class is hidden from IntelliSense and the property grid so that only
        /// design-time code reaches it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static class WebCombo
        {
            [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
            public static Infragistics.WebUI.UltraWebGrid.UltraWebGrid GetGrid(Infragistics.WebUI.WebCombo.WebCombo webCombo)
            {
                // This returns the grid held in the combo's render properties, so the designer
                // works on the same instance the combo renders.
                return webCombo.rp.grid;
            }
        }
    }
}
