using System.Drawing.Design;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// The editor is named by a string. None means links are not drawn.
    /// </summary>
    [Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ConstraintLinkStyleEditor", typeof(UITypeEditor))]
    public enum ConstraintLinkStyle
    {
        None,
        Direct,
        Horizontal,
        // Other names the files use for the default style.
        FinishToStart = Direct, RightToLeft = Direct, AdjustableLine = Direct,
    }
}
