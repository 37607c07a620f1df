/*
 * A web control that pairs a dictionary picker with a decimal currency editor in one table row.
 * Its rendered markup is linked to a client-side SumValControl script object that shares the
 * control's ClientID. Values set in Val and SummVal are copied into the two child editors when
 * DataBind runs, and data binding also rebuilds the child table. InitEx (or the WDC and WCE
 * properties) must supply an external date chooser and currency editor before pre-render, because
 * the init script passes their client IDs. OnPreRender registers the script files and the init
 * block, and the render overrides wrap the control's tag in div and nobr.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design;

using Allabex.Core.WebControls;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Styles;

namespace Allabex.Revizor.Web.UI.Controls
{
    [ToolboxData("<{0}:SumValControl runat=server></{0}:SumValControl>")]
    [Designer(typeof(Allabex.Revizor.Web.UI.Controls.Designer.SumValControlDesigner))]
    [DefaultProperty("Text")]
    public class SumValControl : WebControl
    {
        /// <summary>
        /// Created once per control and added again on each rebuild, so a Link assigned in DataBind
        /// before CreateChildControls runs is kept.
        /// </summary>
        DictionaryControl m_dictVal = new DictionaryControl();
        
        //
        // Properties
        //

        [Localizable(true)]
        [Bindable(true)]
        [DefaultValue("")]
        [Category("Appearance")]
        public string Text
        {
            // A value that was never set reads as an empty string.
            get { return (string)ViewState["Text"] ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        [Browsable(false)]
        [Description("Действия по умлочанию после клика")]
        [Category("ClientScripts")]
        public string ClientOnAfterClick
        {
            get
            {
                // A missing value gives an empty string, while a stored value that is not a string
                // gives null through the as cast.
                object o = ViewState["_ClientOnAfterClick"];
                if (o == null) return string.Empty;
                return o as string;
            }
            set
            {
                ViewState["_ClientOnAfterClick"] = value;
            }
        }


        /// <summary>
        /// In the designer an empty string is returned instead of asking the page's script manager
        /// for the embedded sumValControl.js URL.
        /// </summary>
        public string GetJavaScript
        {
            get
            {
                if (IsDesign) return string.Empty;
                return Page.ClientScript.GetWebResourceUrl(GetType(), "Allabex.Revizor.Web.UI.Scripts.sumValControl.js");
            }
        }

        internal bool IsDesign
        {
            get
            {
                // Design mode is detected from the control itself, its site, or the page's site,
                // and any one of them is enough.
                if (DesignMode)
                    return true;
                if (Site != null && Site.DesignMode)
                    return true;
                if (Page != null && Page.Site != null && Page.Site.DesignMode)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Like m_dictVal, this editor lives for the whole control, so a ValueDecimal set in
        /// DataBind carries over into the rebuilt table.
        /// </summary>
        Infragistics.WebUI.WebDataInput.WebCurrencyEdit m_summaEditor = new WebCurrencyEdit();

        /// <summary>
        /// The external date chooser and currency editor are not child controls; this control only
        /// hooks their client events in InitEx and passes their client IDs to the script.
        /// </summary>
        KSWebDateChooser _wdc;

        Infragistics.WebUI.WebDataInput.WebCurrencyEdit _wce;

        public KSWebDateChooser WDC
        {
            get { return _wdc; }
            set { _wdc = value; }
        }

        public WebCurrencyEdit WCE
        {
            get { return _wce; }
            set { _wce = value; }
        }

        /// <summary>
        /// Held in a plain field rather than ViewState, so it must be set again on each request
        /// before DataBind.
        /// </summary>
        private object _val;

        public object Val
        {
            get { return _val; }
            set { _val = value; }
        }

        /// <summary>
        /// Also outside ViewState, and read only by DataBind.
        /// </summary>
        private object _sumVal;

        public object SummVal
        {
            get { return _sumVal; }
            set { _sumVal = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // Always written, and written as an empty attribute when no handler is set, so client
            // code can read it without checking whether it exists.
            writer.AddAttribute("ClientOnAfterClick", this.ClientOnAfterClick);
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Opens div and then nobr before the control's own tag; RenderEndTag closes them in
            // reverse order, so the two overrides must stay in step.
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
        
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);

            // The child table is built during data binding, so it exists whenever DataBind has
            // run, including in the designer preview.
            CreateChildControls();
        }

        protected override void CreateChildControls()
        {
            // Clears existing children and their view state so repeated binding replaces the table
            // instead of adding another one.
            this.Controls.Clear();
            this.ClearChildViewState();
            this.TrackViewState();

            Table table = new Table ();
            table.CellPadding = 1;
            table.CellSpacing = 1;
            table.Width = Unit.Pixel(220);

            TableRow row = new TableRow();
            TableCell cellVal = new TableCell();
            cellVal.Width = Unit.Percentage(50);
            // Child IDs come from this control's ID, for example ID "sv1" gives "sv1_dictVal" and
            // "sv1_cbSumVal".
            m_dictVal.ID = this.ID + "_dictVal";
            m_dictVal.Code = "DICTIONARY_SVAL";
            m_dictVal.Width = Unit.Percentage(100);
            m_dictVal.ButtonStyle.Width = Unit.Pixel(15);
            m_dictVal.CodeStyle.Width = Unit.Percentage(100);
            // The handler calls a method on the client object named after this control's ClientID,
            // which the init script in OnPreRender creates.
            m_dictVal.ClientOnAfterClick = string.Format("{0}.dictVal_AfterClick();", this.ClientID);
            cellVal.Controls.Add(m_dictVal);
            row.Cells.Add(cellVal);

            TableCell cellSum = new TableCell();
            m_summaEditor.ID = this.ID + "_cbSumVal";
            m_summaEditor.Width = Unit.Pixel(100);
            m_summaEditor.Height = Unit.Pixel(22);
            m_summaEditor.DataMode = NumericDataMode.Decimal;
            m_summaEditor.NumberFormat = Allabex.Revizor.Web.UI.Styles.CurrencyFormat.GetFormat;
            m_summaEditor.Font.Size = new FontUnit(Unit.Pixel(14));
            m_summaEditor.SpinButtons.Display = ButtonDisplay.OnLeft;
            // These client events are given the names of handler functions on that client object,
            // not calls to them.
            m_summaEditor.ClientSideEvents.ValueChange = string.Format("{0}.cbSumVal_ValueChanged", this.ClientID);
            m_summaEditor.ClientSideEvents.Initialize = string.Format("{0}.cbSumVal_InitHandler", this.ClientID);
            cellSum.Controls.Add(m_summaEditor);
            row.Cells.Add(cellSum);
            table.Rows.Add(row);

            this.Controls.Add(table);
        }

        public override void DataBind()
        {
            if (!IsDesign)
            {
                int val;
                // Val is parsed as int from its text, for example "12" sets Link to 12, while null
                // or "abc" leaves Link unchanged.
                if (this.Val != null && int.TryParse(this.Val.ToString(), out val))
                    m_dictVal.Link = val;
                decimal summVal;
                // Zero is not written, for example a SummVal of "0" or "0.00" leaves the editor's
                // value as it was; text that does not parse is also skipped.
                if ((this.SummVal != null) && (decimal.TryParse(this.SummVal.ToString(), out summVal)) && (summVal != 0))
                    m_summaEditor.ValueDecimal = summVal;
            }

            base.DataBind();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dateChooser"></param>
        /// <param name="currencyEdit"></param>
        public void InitEx(KSWebDateChooser dateChooser, Infragistics.WebUI.WebDataInput.WebCurrencyEdit currencyEdit)
        {
            this._wdc = dateChooser;
            this._wce = currencyEdit;
            this._wdc.ClientSideEvents.ValueChanged = string.Format("{0}.dt_ValueChanged", this.ClientID);
            this._wce.ClientSideEvents.ValueChange = string.Format("{0}.cbSum_ValueChanged", this.ClientID);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!IsDesign)
            {
                Type type = this.GetType();
                ClientScriptManager cs = this.Page.ClientScript;

                if (!cs.IsClientScriptBlockRegistered(type, "SumValControl"))
                {
                    // Adds the embedded sumValControl.js by the URL from GetJavaScript.
                    cs.RegisterClientScriptInclude(
                        "SumValControl",
                        GetJavaScript);
                }
                if (!cs.IsClientScriptBlockRegistered(type, "Utils"))
                {
                    // Resolves the app-relative path against the application root, for example
                    // "/app/scripts/Utils.js" when the site runs under "/app".
                    string filePath = VirtualPathUtility.ToAbsolute("~/scripts/Utils.js");

                    string link = string.Format("<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>", "javascript", filePath);
                    cs.RegisterClientScriptBlock(type, "Utils", link);
                }
                if (!cs.IsClientScriptBlockRegistered(type, "WebKursManager"))
                {
                    string filePath = VirtualPathUtility.ToAbsolute("~/scripts/WebKursManager.js");

                    string link = string.Format("<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>", "javascript", filePath);
                    cs.RegisterClientScriptBlock(type, "WebKursManager", link);
                }
                if (!cs.IsClientScriptBlockRegistered("ShowModalWindow"))
                {
                    // ShowModalWindow is one of the pages' common scripts (common.js).
                    cs.RegisterClientScriptBlock(
                        type,
                        "ShowModalWindow",
                        string.Format(
                        "<script src=\"{0}\" type=\"text/javascript\"></script>",
                        Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "common", "js")));
                }
                if (!cs.IsClientScriptBlockRegistered(type, string.Format("{0}_Init", this.ClientID)))
                {
                    // Declares a global script variable named after ClientID and passes it the
                    // client IDs of this control, the date chooser and the currency editor; WDC
                    // and WCE must be set by then, or reading their ClientID throws
                    // NullReferenceException.
                    this.Page.ClientScript.RegisterClientScriptBlock(
                        type,
                        string.Format("{0}_init", this.ClientID),
                        string.Format(
                        "<script type=\"text/javascript\">var {0} = new SumValControl('{0}','{1}','{2}');</script>",
                        this.ClientID,
                        this.WDC.ClientID,
                        this.WCE.ClientID));
                }
            }

            // The base pre-render runs in both design and run time, after any script registration.
            base.OnPreRender(e);
        }
    }
}
