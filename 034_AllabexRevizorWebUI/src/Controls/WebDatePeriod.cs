/*
 * A web control for entering a date period: two date choosers separated by a dash, with the begin
 * and end values kept in ViewState. CreateChildControls builds the choosers, seeds them from
 * DBegin and DEnd, copies ReadOnly and RedInput onto them, and points their client events at a
 * script object named after ClientID. OnPreRender registers dateperiod.js, a hidden field and the
 * script that creates that object. AddAttributesToRender writes the period onto the outer tag for
 * the client code, and the render overrides wrap the tag in div and nobr.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;

using Allabex.Core.WebControls;
using Allabex.Revizor.Web.UI.Styles;

namespace Allabex.Revizor.Web.UI.Controls
{
    [ToolboxData("<{0}:WebDatePeriod runat=server></{0}:WebDatePeriod>")]
    [Designer(typeof(Designer.WebDatePeriodDesigner))]
    [DefaultProperty("Text")]
    public class WebDatePeriod : WebControl
    {
        /// <summary>
        /// Design mode is detected from the control itself, its site, or the page's site, and any
        /// one of them is enough.
        /// </summary>
        internal bool IsDesign
        {
            get
            {
                if (DesignMode)
                    return true;
                if (Site != null && Site.DesignMode)
                    return true;
                if (Page != null && Page.Site != null && Page.Site.DesignMode)
                    return true;
                return false;
            }
        }

        //
        // Properties
        //

        public string GetJavaScript
        {
            get
            {
                // In the designer an empty string is returned instead of asking the page's script
                // manager for the embedded dateperiod.js URL.
                if (IsDesign) return string.Empty;

                return Page.ClientScript.GetWebResourceUrl(
                    GetType(),
                    "Allabex.Revizor.Web.UI.Scripts.dateperiod.js");
            }
        }

        [Localizable(true)]
        [Category("Value")]
        [Description("Дата начала периода")]
        [Bindable(true)]
        public DateTime DBegin
        {
            get
            {
                // The type check covers both a missing entry and a value of another type, and
                // either one reads as 1900-01-01.
                if (!(ViewState["DBegin"] is DateTime))
                    return new DateTime(1900, 1, 1);
                else
                    return (DateTime)ViewState["DBegin"];
            }
            set
            {
                ViewState["DBegin"] = value;
            }

        }

        [Localizable(true)]
        [Category("Value")]
        [Description("Дата окончания периода")]
        [Bindable(true)]
        public DateTime DEnd
        {
            get
            {
                // A missing or non-DateTime entry reads as 2100-12-31, so an unset period runs
                // from 1900-01-01 to 2100-12-31.
                if (!(ViewState["DEnd"] is DateTime))
                    return new DateTime(2100, 12, 31);
                else
                    return (DateTime)ViewState["DEnd"];
            }
            set
            {
                ViewState["DEnd"] = value;
            }
        }

        [Browsable(false)]
        [Category("ClientScripts")]
        [Description("Действия по умлочанию после изменения значения")]
        public string ClientOnAfterChange
        {
            get
            {
                // A missing value gives an empty string, while a stored value that is not a string
                // gives null through the as cast.
                object o = ViewState["ClientOnAfterChange"];
                if (o == null) return string.Empty;
                return o as string;
            }
            set
            {
                ViewState["ClientOnAfterChange"] = value;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // dBegin and dEnd use the current culture's default DateTime format, while dValue
            // joins both dates in a fixed dd.MM.yyyy form, for example "01.01.1900,31.12.2100" for
            // the defaults.
            writer.AddAttribute("dBegin", this.DBegin.ToString());
            writer.AddAttribute("dEnd", this.DEnd.ToString());
            writer.AddAttribute("dValue",
                string.Format("{0},{1}",
                    this.DBegin.ToString("dd.MM.yyyy"),
                    this.DEnd.ToString("dd.MM.yyyy")));
            writer.AddAttribute("ClientOnAfterChange", this.ClientOnAfterChange);

            // This control's own attributes are added before the base WebControl attributes.
            base.AddAttributesToRender(writer);
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Opens div and then nobr before the control's own tag; RenderEndTag closes them in
            // reverse order.
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderBeginTag(HtmlTextWriterTag.Nobr);

            base.RenderBeginTag(writer);
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            base.RenderEndTag(writer);
            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        protected override void CreateChildControls()
        {
            // Removes the children from any previous build and their view state before the table
            // is rebuilt.
            this.Controls.Clear();
            this.ClearChildViewState();
            this.TrackViewState();

            string clientId = this.ClientID;

            Table table = new Table();

            TableRow row = new TableRow();
            TableCell cell = new TableCell();
            Allabex.Core.WebControls.KSWebDateChooser dBegin =
                new Allabex.Core.WebControls.KSWebDateChooser();

            // Child IDs come from this control's ID, for example "p1" gives "p1_DBegin" and
            // "p1_DEnd".
            dBegin.ID = this.ID + "_DBegin";
            // The chooser gets DBegin's value at build time; a later change to DBegin does not
            // reach it unless the children are built again.
            dBegin.Value = this.DBegin;
            dBegin.ClientSideEvents.OnBlur = string.Format("{0}.DBegin_OnBlur", clientId);
            dBegin.ClientSideEvents.InitializeDateChooser =
                string.Format("{0}.DBegin_InitializeDateChooser", clientId);
            // ReadOnly comes from a plain field, so it must already be set when the children are
            // created.
            dBegin.ReadOnly = m_readonly;
            dBegin.RedInput = this.RedInput;
            

            cell.Controls.Add(dBegin);
            row.Cells.Add(cell);

            TableCell cell_dash = new TableCell();
            cell_dash.Width = new Unit(10, UnitType.Pixel);
            cell_dash.HorizontalAlign = HorizontalAlign.Center;
            Label dash = new Label();
            dash.Text = "-";

            cell_dash.Controls.Add(dash);
            row.Cells.Add(cell_dash);

            TableCell cell2 = new TableCell();
            Allabex.Core.WebControls.KSWebDateChooser dEnd =
                new Allabex.Core.WebControls.KSWebDateChooser();
            dEnd.ID = this.ID + "_DEnd";
            dEnd.Value = this.DEnd;
            dEnd.ClientSideEvents.OnBlur = string.Format("{0}.DEnd_OnBlur", clientId);
            dEnd.ClientSideEvents.InitializeDateChooser =
                string.Format("{0}.DEnd_InitializeDateChooser", clientId);
            dEnd.ReadOnly = m_readonly;
            dEnd.RedInput = this.RedInput;
            

            cell2.Controls.Add(dEnd);
            row.Cells.Add(cell2);

            table.Rows.Add(row);

            this.Controls.Add(table);
            // The ValueChanged handlers are named methods on the client object called clientId,
            // like the OnBlur and initialize handlers above.
            dBegin.ClientSideEvents.ValueChanged = 
                string.Format("{0}.DBegin_ValueChanged", clientId); 
            dEnd.ClientSideEvents.ValueChanged = 
                string.Format("{0}.DEnd_ValueChanged", clientId);
            // Both choosers receive the same project style.
            StyleProject.ApplyStyle(dBegin);
            StyleProject.ApplyStyle(dEnd);

            
        }


        protected override void OnPreRender(EventArgs e)
        {
            if (!IsDesign)
            {
                Type type = this.GetType();
                ClientScriptManager cs = this.Page.ClientScript;

                if (!cs.IsClientScriptBlockRegistered(type, "WebDatePeriod"))
                {
                    try
                    {
                        // Any exception from registering the include is caught and ignored, so the
                        // control still renders when the script URL cannot be registered.
                        cs.RegisterClientScriptInclude(
                            "WebDatePeriod",
                            GetJavaScript);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Помечаем элемент WebDatePeriod, на котором найден фокус
                if (this.Page.FindControl("hfWebDatePeriodId") == null)
                    this.Page.ClientScript.RegisterHiddenField(
                        "hfWebDatePeriodId",
                        this.ClientID);

                if (!cs.IsClientScriptBlockRegistered(type, string.Format("{0}_Init", this.ClientID)))
                {
                    // Declares a global script variable named after ClientID, created as new
                    // WebDatePeriod with that same ID; the choosers' event handler names refer to
                    // this object.
                    this.Page.ClientScript.RegisterClientScriptBlock(
                        type,
                        string.Format("{0}_init", this.ClientID),
                        string.Format(
                        "<script type=\"text/javascript\">var {0} = new WebDatePeriod('{1}');</script>",
                        this.ClientID, this.ClientID));
                }
            }

            // The base pre-render runs in both design and run time.
            base.OnPreRender(e);
        }

        //Редактируемый	

        bool m_readonly = false;

        /// <summary>
        /// Not kept in ViewState, so after a postback it reads false unless it is set again before
        /// the children are built.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_readonly; }
            set { m_readonly = value; }
        }
        //требовать ввод		

        public bool RedInput
        {
            get
            {
                // A missing value reads as false; a stored value goes through Convert.ToBoolean.
                object o = ViewState["RedInput"];
                if (o == null)
                    return false;

                return Convert.ToBoolean(o);
            }
            set { ViewState["RedInput"] = value; }
        }
    }
}
