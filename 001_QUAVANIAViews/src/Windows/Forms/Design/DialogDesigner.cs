/*
 * Hides a fixed set of inherited form and control properties from the component it designs, so
 * that the Properties window offers only the properties left after this filtering. The whole
 * behaviour sits in one override of the designer's post-filter hook. That override removes every
 * name in a static name table from the property dictionary and then hands the reduced dictionary
 * to the base designer. Changing which properties a maintainer can still edit means editing that
 * table only.
 */
using System.Collections;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

using System.Windows.Forms.Design;

namespace QUAVANIA.Views.Windows.Forms.Design
{
    /// <summary>
    /// Designer whose only custom behaviour is trimming the property set shown at design time; it
    /// adds no verbs, actions or drawing of its own.
    /// </summary>
    class DialogDesigner : ComponentDesigner
    {
        /// <exclude/>
        protected override void PostFilterProperties(System.Collections.IDictionary props) {            
            // Removal by key follows the IDictionary contract, so a name the component does not
            // expose is simply skipped and does not throw; the table can therefore list properties
            // that only some form types have.
            foreach (string s in toRemove)
                props.Remove(s);
            // The base call comes after the removals, so the base designer's own post-filter step
            // only ever sees the already reduced dictionary.
            base.PostFilterProperties(props);
        }

        /// <summary>
        /// Names are matched exactly against property names as keys, so a misspelt or wrongly cased
        /// entry silently hides nothing. The list covers appearance, layout, sizing, window chrome
        /// and input properties.
        /// </summary>
        static readonly string[] toRemove = new string[] {
                                                          "UseWaitCursor",
                                                          "AccessibleDescription",
                                                          "AccessibleName",
                                                          "AccessibleRole",
                                                          "BackColor",
                                                          "BackgroundImage",
                                                          "BackgroundImageLayout",
                                                          "RightToLeftLayout",
                                                          "CanRemove",
                                                          "AutoValidate",
                                                          "ContextMenuStrip",
                                                          "Padding",
                                                          "AutoSize",
                                                          "AutoSizeMode",
                                                          "MainMenuStrip",
                                                          "Cursor",
                                                          "Font",
                                                          "ForeColor",
                                                          "FormBorderStyle",
                                                          "RightToLeft",
                                                          "AllowDrop",
                                                          "ContextMenu",
                                                          "Enabled",
                                                          "ImeMode",
                                                          "TabStop",
                                                          "Visible",
                                                          "CausesValidation",
                                                          "Anchor",
                                                          "AutoScale",
                                                          "AutoScroll",
                                                          "AutoScrollMargin",
                                                          "AutoScrollMinSize",
                                                          "Dock",
                                                          "DockPadding",
                                                          "Location",
                                                          "MaximumSize",
                                                          "MinimumSize",
                                                          "Size",
                                                          "WindowState",
                                                          "AcceptButton",
                                                          "CancelButton",
                                                          "KeyPreview",
                                                          "ControlBox",
                                                          "HelpButton",
                                                          "Icon",
                                                          "IsMdiContainer",
                                                          "MaximizeBox",
                                                          "Menu",
                                                          "MinimizeBox",
                                                          "Opacity",
                                                          "ShowInTaskbar",
                                                          "SizeGripStyle",
                                                          "TopMost",
                                                          "TransparencyKey"
                                                      };
    }
}
