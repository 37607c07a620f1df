/*
 * Offers a document direction choice as three radio buttons in one group (internal, incoming,
 * outgoing), laid out in a single table row built by CreateControls. FilterTypes limits which
 * directions are enabled and DBTypes decides which are checked; both come from the base class and
 * are read as DocType flags. SetReadOnly blocks changes in the browser. On load the control
 * registers itself with ControlManager, except at design time on a first request.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Shared;
using Allabex.Core.Logging;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls.Designer;
using Allabex.Revizor.Web.UI.Styles;

namespace Allabex.Revizor.Web.UI.Controls
{
    [ToolboxData("<{0}:DocTypeControl runat=server></{0}:DocTypeControl>")]
    [DefaultProperty("Text")]
    [Designer(typeof(DocTypeControlDesigner))]
    public class DocTypeControl : DocTypesControl
    {
        private RadioButton rbInternal = new RadioButton();
        private RadioButton rbIn = new RadioButton();
        private RadioButton rbOut = new RadioButton();

        protected override void CreateControls()
        {
            var table = new Table 
                {
                    CellPadding = 0,
                    CellSpacing = 0
                };
            var tRow = new TableRow();


            var tCell1 = new TableCell();
            rbInternal.Text = "Внутренний";
            rbInternal.ID = this.ID + "_chbInternal";
            // The GroupName is prefixed with this control's ID, so the three buttons are mutually
            // exclusive in the browser while several such controls on one page stay apart.
            rbInternal.GroupName = this.ID + "_grpDirection";
            rbInternal.ApplyStyle(StyleProject.GetStyle);
            tCell1.Controls.Add(rbInternal);
            tRow.Cells.Add(tCell1);

            var tCell2 = new TableCell();
            rbIn.Text = "Входящий";
            rbIn.ID = this.ID + "_chbIn";
            rbIn.GroupName = this.ID + "_grpDirection";
            rbIn.ApplyStyle(StyleProject.GetStyle);
            tCell2.Controls.Add(rbIn);
            tRow.Cells.Add(tCell2);


            var tCell3 = new TableCell();
            rbOut.Text = "Исходящий";
            rbOut.ID = this.ID + "_chbOut";
            rbOut.GroupName = this.ID + "_grpDirection";
            rbOut.ApplyStyle(StyleProject.GetStyle);
            tCell3.Controls.Add(rbOut);
            tRow.Cells.Add(tCell3);


            table.Rows.Add(tRow);
            this.Controls.Add(table);

            try
            {

                // A zero filter leaves all three buttons enabled, and DBTypes alone decides what
                // is checked.
                if (FilterTypes != 0)
                {
                    var ft = FilterTypes;
                    bool b = (ft & DocType.Internal) != 0;
                    rbInternal.Checked = b;
                    rbInternal.Enabled = b;
                    b = (ft & DocType.In) != 0;
                    rbIn.Checked = b;
                    rbIn.Enabled = b;
                    b = (ft & DocType.Out) != 0;
                    rbOut.Checked = b;
                    rbOut.Enabled = b;

                    // With exactly one permitted direction, even that button is disabled. For
                    // FilterTypes = In, rbIn ends up disabled yet still checked below when DBTypes
                    // has the In bit.
                    if (ft == DocType.Internal || ft == DocType.Out || ft == DocType.In)
                    {
                        rbOut.Enabled = false;
                        rbIn.Enabled = false;
                        rbInternal.Enabled = false;

                    }
                }
                // This overwrites the Checked values set above; a button that is disabled ends up
                // checked only when it is the single permitted direction.
                var dbTypes = (DocType)DBTypes;
                // Example: with FilterTypes = Internal | In and DBTypes = Out, rbOut is disabled
                // and FilterTypes is not Out, so none of the three buttons is checked.
                rbInternal.Checked = ((dbTypes & DocType.Internal) != 0) && (rbInternal.Enabled || FilterTypes == DocType.Internal);
                rbIn.Checked = ((dbTypes & DocType.In) != 0) && (rbIn.Enabled || FilterTypes == DocType.In);
                rbOut.Checked = ((dbTypes & DocType.Out) != 0) && (rbOut.Enabled || FilterTypes == DocType.Out);

            }
            catch (Exception e)
            {
                // Failures here are only logged, and the buttons keep whatever state was set
                // before the error.
                Loggers.Main.Error("Ошибка в установке FilterTypes", e);
            }


        }
        protected override void SetReadOnly()
        {
            // Cancelling the click in the browser keeps the current selection without changing
            // Enabled.
            if (m_readonly)
            {

                if (rbInternal != null)
                    rbInternal.Attributes.Add("onclick", "return false;");
                if (rbIn != null)
                    rbIn.Attributes.Add("onclick", "return false;");
                if (rbOut != null)
                    rbOut.Attributes.Add("onclick", "return false;");

            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The control registers in every case except a design-mode site on a first request; a
            // null Site, a runtime site or any postback all lead to registration.
            if (this.Site == null || !this.Site.DesignMode || this.Page.IsPostBack)
            {
                ControlManager.Register(this);
            }
        }
    }
}
