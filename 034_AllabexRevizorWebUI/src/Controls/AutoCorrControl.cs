/*
 * Composite WebForms control that edits the auto-fill settings of one DataRow: a method dropdown,
 * a "Руководитель" checkbox, and dictionary pickers for organization, department and person.
 * DataBind copies the row into the child controls and sets the pickers' filters, and base.DataBind
 * then rebuilds the table layout through OnDataBinding and CreateChildControls. Client events call
 * a per-instance script object named autoCorrControl_<ID>, which OnPreRender declares and feeds
 * with scripts. On the server, picker changes are written back into the row. Changing organization
 * or department then reloads the dependent picker's list controller, taken from session, and saves
 * it through SafeCache.
 */
namespace Allabex.Revizor.Web.UI.Controls {
    using Allabex.Revizor.Misc;
    using Allabex.Revizor.Web.UI.Controls.Designer;
    using Allabex.Revizor.Web.UI.Styles;
    using Allabex.Revizor.Web.UI.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;
    using WebControl = System.Web.UI.WebControls.WebControl;

    [DefaultProperty("Text")]
    [ToolboxData("<{0}:AutoCorrControl runat=server></{0}:AutoCorrControl>")]
    [Designer(typeof(AutoCorrControlDesigner))]
    public class AutoCorrControl : WebControl, ICallbackEventHandler {
        #region //   Properties
        /// <summary>
        /// Only a DataRow is used. DataBind, SetValue and dict_ValueChanged write edits straight
        /// into that row. The field is not kept in ViewState, so it must be assigned again on every
        /// request.
        /// </summary>
        private object m_datasource;
        private bool m_readOnly;

        #region //   Public Properties
        [DefaultValue("")]
        [Localizable(true), Bindable(true)]
        [Category("Appearance")]

        public string Text {
            get {
                // A missing ViewState entry reads as an empty string, never null.
                String s = (String)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }
            set {
                ViewState["Text"] = value;
            }
        }

        [
        Description("Действия по умлочанию после клика"),
        Browsable(false),
        Category("ClientScripts")
        ]
        public string ClientOnAfterClick {
            get {
                object o = ViewState["_ClientOnAfterClick"];
                if (o == null)
                    return String.Empty;
                else
                    return o as string;
            }
            set {
                ViewState["_ClientOnAfterClick"] = value;
            }

        }

        /// <summary>
        /// Gives the URL of the embedded autocorr.js resource, which OnPreRender includes. In any
        /// design mode it gives an empty string, because there is no live Page.ClientScript then.
        /// </summary>
        public string GetJavaScript {
            get {

                if (!IsDesign)
                    return Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.Scripts.autocorr.js");
                else
                    return string.Empty;
            }
        }




        public object DataSource {
            get {
                return m_datasource;
            }
            set {
                m_datasource = value;
            }
        }

        /// <summary>
        /// True if any one of the three design-mode signals is set: the control's own, its Site's,
        /// or its Page's Site's.
        /// </summary>
        internal bool IsDesign {
            get {
                if (!(DesignMode || (Site != null && Site.DesignMode) || (Page != null && Page.Site != null && Page.Site.DesignMode))) {
                    return false;
                }
                return true;
            }
        }

        [
        Description(""),
        Browsable(false),
        DefaultValue(false)
        ]
        public bool ReadOnly {
            get { return m_readOnly; }
            // Applied at once, and CreateChildControls applies it again, because building the
            // children resets the checkbox onclick that read-only mode overrides.
            set {

                m_readOnly = value;
                this.SetReadOnly();
            }
        }

        /// <summary>
        /// Suffix for session and cache keys in dict_ValueChanged. It is null when the request has
        /// no PageId query parameter, and empty when there is no Page.
        /// </summary>
        private string PageId {
            get {
                if (Page == null) {
                    return string.Empty;
                }
                else {
                    return Page.Request.QueryString["PageId"];
                }
            }
        }

        #endregion
        #region //   Protected Properties
        #endregion
        #endregion

        #region //   Methods
        /// <summary>
        /// Emits the client hook as an HTML attribute on the control's own tag, where client script
        /// can read it.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer) {
            base.AddAttributesToRender(writer);
            writer.AddAttribute("ClientOnAfterClick", ClientOnAfterClick);
        }

        /// <summary>
        /// Opens div, then nobr, before the control's own tag. RenderEndTag closes the two outer
        /// tags in reverse order, so both methods must change together.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer) {
            // Если добавить в дев - все распухает как квадратный слон
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderBeginTag(HtmlTextWriterTag.Nobr);

            base.RenderBeginTag(writer);
        }

        public override void RenderEndTag(HtmlTextWriter writer) {
            base.RenderEndTag(writer);

            writer.RenderEndTag();
            writer.RenderEndTag();
        }

        #region //   Draw by Child Controls
        #region //   protected void CreateChildControls()

        /// <summary>
        /// Created once per instance and re-added on every rebuild, so values set on them in
        /// DataBind, before base.DataBind triggers CreateChildControls, survive the rebuild.
        /// </summary>
        readonly DropDownList ddlAutoCorr = new DropDownList();
        readonly CheckBox chkDirectorC = new CheckBox();
        readonly DictionaryControl dictOrgC = new DictionaryControl();
        readonly DictionaryControl dictPersonC = new DictionaryControl();
        readonly DictionaryControl dictOtdelC = new DictionaryControl();
        /// <summary>
        /// Method code read from the AUTOCORR column, or -1 when it is null. It is not used to
        /// select a dropdown item here; OnPreRender passes it to the client object's constructor.
        /// </summary>
        int m_autocorr = -1;

        protected override void CreateChildControls() {


            // Removes children from any earlier build and their stale state, so OnDataBinding can
            // call this repeatedly without duplicating the table.
            this.Controls.Clear();
            ClearChildViewState();
            TrackViewState();

            Table table = new Table() {
                Width = Unit.Percentage(100),
                CellPadding = 1,
                CellSpacing = 1
            };


            TableRow tr = new TableRow();


            TableCell td = new TableCell();
            Label l = new Label() { Text = "Автозаполнение" };
            l.ApplyStyle(StyleProject.GetStyle);

            td.Width = Unit.Pixel(120);
            td.Controls.Add(l);
            tr.Cells.Add(td);

            // Every child event calls the same client object with its column name. For ID "auto1",
            // string.Format(command, "AUTOCORR") gives
            // autoCorrControl_auto1.onChange('AUTOCORR');.
            string command = "autoCorrControl_" + this.ID + ".onChange('{0}');";
            //  Тип автозаполнения
            td = new TableCell();
            ddlAutoCorr.ID = "ddlAutoCorr";
            ddlAutoCorr.CssClass = "dropdown";
            ddlAutoCorr.Width = Unit.Percentage(100);
            ddlAutoCorr.Attributes["onchange"] = string.Format(command, "AUTOCORR");
            // The keydown handler's return value decides whether the browser keeps the key, so it
            // is written as "return ...".
            ddlAutoCorr.Attributes.Add("onkeydown", string.Format("return autoCorrControl_{0}.ddlAutoCorr_KeyDown(event)", this.ID));
            td.Controls.Add(ddlAutoCorr);
            td.Style.Add(HtmlTextWriterStyle.PaddingBottom, "2px");
            td.Width = Unit.Pixel(385);
            tr.Cells.Add(td);

            td = new TableCell();
            chkDirectorC.ID = "chkDirectorC";            
            chkDirectorC.Text = "Руководитель";
            // SetReadOnly may later replace this handler with "return false;" to block toggling,
            // while the box stays enabled and rendered normally.
            chkDirectorC.Attributes["onclick"] = string.Format(command, "DIRECTORC");
            chkDirectorC.ApplyStyle(StyleProject.GetStyle);
            td.Controls.Add(chkDirectorC);
            tr.Cells.Add(td);
            table.Rows.Add(tr);

            //  Организация
            tr = new TableRow();
            td = new TableCell() { Text = "Организация" };
            tr.Cells.Add(td);

            td = new TableCell() { ColumnSpan = 2 };
            dictOrgC.ID = "dictOrgC";
            dictOrgC.Code = "DICTIONARY_SORG";
            dictOrgC.CodeStyle.Width = Unit.Pixel(70);
            dictOrgC.ButtonStyle.Width = Unit.Pixel(15);
            // The picker fires this command after a selection, telling the client object which row
            // column changed.
            dictOrgC.Attributes["ClientOnAfterClick"] = string.Format(command, "S_ORGC");
            // Each picker's server-side change is routed to dict_ValueChanged with its own column
            // name.
            dictOrgC.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictOrgC_ValueChanged);
            td.Controls.Add(dictOrgC);
            tr.Cells.Add(td);
            table.Rows.Add(tr);

            //  Отдел
            tr = new TableRow();
            td = new TableCell() { Text = "Отдел" };
            tr.Cells.Add(td);

            td = new TableCell() { ColumnSpan = 2 };
            dictOtdelC.ID = "dictOtdelC";
            dictOtdelC.Code = "DICTIONARY_SOTDEL";
            dictOtdelC.CodeStyle.Width = Unit.Pixel(70);
            dictOtdelC.ButtonStyle.Width = Unit.Pixel(15);
            dictOtdelC.Attributes["ClientOnAfterClick"] = string.Format(command, "S_OTDELC");
            dictOtdelC.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictOtdelC_ValueChanged);
            td.Controls.Add(dictOtdelC);
            tr.Cells.Add(td);
            table.Rows.Add(tr);

            //  Сотрудник
            tr = new TableRow();
            td = new TableCell() { Text = "Сотрудник" };
            tr.Cells.Add(td);

            td = new TableCell();
            td.ColumnSpan = 3;
            dictPersonC.ID = "dictPersonC";
            dictPersonC.Code = "DICTIONARY_SPERSON";
            dictPersonC.CodeStyle.Width = Unit.Pixel(70);
            dictPersonC.ButtonStyle.Width = Unit.Pixel(15);
            dictPersonC.Attributes["ClientOnAfterClick"] = string.Format(command, "S_PERSONC");
            dictPersonC.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictPersonC_ValueChanged);
            td.Controls.Add(dictPersonC);
            tr.Cells.Add(td);
            table.Rows.Add(tr);

            this.Controls.Add(table);
            // Must run after the children are configured, otherwise the onclick set above would
            // undo read-only mode on the checkbox.
            this.SetReadOnly();
        }


        private void AddBorder(TableCell cell) {
            cell.BorderStyle = BorderStyle.Solid;
            cell.BorderWidth = Unit.Pixel(1);
            cell.BorderColor = Color.Black;
        }



        #endregion
        #endregion

        #region //    Data Handler

        #region //    public override void DataBind()

        /// <summary>
        /// Does nothing to the children in design mode or unless DataSource is a DataRow.
        /// base.DataBind still runs in every case, and through OnDataBinding it always rebuilds the
        /// children.
        /// </summary>
        public override void DataBind() {
            if (!IsDesign && DataSource is DataRow) {

                DataRow dr = (DataRow)DataSource;

                if (!System.Convert.IsDBNull(dr["AUTOCORR"])) {
                    // Int32.Parse throws if the stored value's text is not an integer.
                    this.m_autocorr = Int32.Parse(dr["AUTOCORR"].ToString());

                }
                else {
                    // Null AUTOCORR clears the selection and sends -1 to the client object.
                    ddlAutoCorr.SelectedIndex = -1;
                    this.m_autocorr = -1;
                }

                // Writes a 0 back into the row when DIRECTORC is null, so the bound row itself
                // changes as a side effect of binding.
                dr["DIRECTORC"] = dr.IsNull("DIRECTORC") ? 0 : dr["DIRECTORC"];
                bool chk;
                // Accepts both boolean text and numbers. "True" parses directly; for 1 the parse
                // fails and ToDecimal(1) != 0 gives true, while 0 gives false.
                if (!Boolean.TryParse(dr["DIRECTORC"].ToString(), out chk)) {
                    chk = System.Convert.ToDecimal(dr["DIRECTORC"]) != 0;
                }
                this.chkDirectorC.Checked = chk;



                WebUtils.FillComboByEnum(ddlAutoCorr, typeof(AutoCorrMethod));


                dictOrgC.DataSource = dr.Table;
                dictOrgC.DataSourceFieldLinks = "S_ORGC";

                dictOtdelC.DataSource = dr.Table;
                dictOtdelC.DataSourceFieldLinks = "S_OTDELC";
                dictOtdelC.WhereArgs.Clear();
                // The department list is filtered by the row's organization, with 0 standing for
                // none. The (int) cast throws if the column holds a non-Int32 value.
                dictOtdelC.WhereArgs.Add("SOrg", dr.IsNull("S_ORGC") ? 0 : (int)dr["S_ORGC"]);


                dictPersonC.DataSource = dr.Table;
                dictPersonC.DataSourceFieldLinks = "S_PERSONC";
                dictPersonC.WhereArgs.Clear();
                // The person list is filtered by both organization and department, each defaulting
                // to 0 when null.
                dictPersonC.WhereArgs.Add("SOrg", dr.IsNull("S_ORGC") ? 0 : (int)dr["S_ORGC"]);
                dictPersonC.WhereArgs.Add("SOtdel", dr.IsNull("S_OTDELC") ? 0 : (int)dr["S_OTDELC"]);




            }

            base.DataBind();

        }
        #endregion

        /// <summary>
        /// Only the true case acts. Setting ReadOnly back to false leaves the children as they were
        /// last set.
        /// </summary>
        private void SetReadOnly() {

            if (this.m_readOnly) {
                if (ddlAutoCorr != null) {
                    ddlAutoCorr.Enabled = !this.m_readOnly;
                }

                if (chkDirectorC != null) {
                    chkDirectorC.Attributes.Add("onclick", "return false;");
                }

                if (dictOrgC != null) {
                    dictOrgC.ReadOnly = this.m_readOnly;
                }
                if (dictOtdelC != null) {
                    dictOtdelC.ReadOnly = this.m_readOnly;
                }
                if (dictPersonC != null) {
                    dictPersonC.ReadOnly = this.m_readOnly;
                }

            }

        }


        /// <summary>
        /// Зарегистчрируем контрол для posbBack
        /// </summary>
        /// <param name="e"></param>
        override protected void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Registration is skipped only when the control is sited in design mode and the page
            // is not posting back.
            if (this.Site == null || !this.Site.DesignMode || this.Page.IsPostBack) {
                ControlManager.Register(this);
            }
        }

        /// <summary>
        /// Установка данных из jScript
        /// </summary>
        [Method]
        public void SetValue(string column, object value) {
            // Silently ignores calls when no DataRow is bound or the row has no such column.
            DataRow dr = m_datasource as DataRow;
            if (dr == null || !dr.Table.Columns.Contains(column)) {
                return;
            }

            // The client sends the text "null" for an empty value, and it is stored as DBNull. A
            // real null value throws here, because Equals is called on it.
            if (value.Equals("null")) {
                value = DBNull.Value;
            }
            dr[column] = value;



        }

        private void dictOrgC_ValueChanged(string[] value) {
            dict_ValueChanged("S_ORGC", value);
            return;
        }

        private void dictOtdelC_ValueChanged(string[] value) {
            dict_ValueChanged("S_OTDELC", value);
            return;
        }

        private void dictPersonC_ValueChanged(string[] value) {
            dict_ValueChanged("S_PERSONC", value);
            return;
        }



        /// <summary>
        /// Expects at least one element in value; an empty array throws. Only value[0] is read.
        /// </summary>
        private void dict_ValueChanged(string column, string[] value) {


            DataRow dr = m_datasource as DataRow;
            if (dr == null || !dr.Table.Columns.Contains(column)) {
                return;
            }

            int val = 0;
            // Empty, unparsable and "0" all leave val at 0, which is stored as DBNull. For
            // example, ["15"] stores 15 and [""] stores DBNull.
            if (value[0] != "") {
                int.TryParse(value[0], out val);
            }



            SetValue(column, val != 0 ? (object)val : DBNull.Value);



            string key = string.Empty;
            DomainControllers.SOTDELListController ctrl;
            DomainControllers.SPERSONListController ctrl2;

            switch (column) {
                case "S_ORGC":

                    // Builds the sibling picker's client-id form: the part of ClientID up to and
                    // including the last underscore, plus the child ID. For "ctl00_Main_auto1"
                    // that is "ctl00_Main_dictOtdelC"; with no underscore it is just "dictOtdelC".
                    key = (ClientID.LastIndexOf('_') < 0 ? string.Empty : ClientID.Substring(0, ClientID.LastIndexOf('_')) + '_') + dictOtdelC.ID;
                    // The dependent controller must already be in session under key plus PageId;
                    // if it is missing, the change fails with an exception instead of being
                    // skipped.
                    ctrl = HttpContext.Current.Session[key + this.PageId] as DomainControllers.SOTDELListController;
                    if (ctrl == null) {
                        throw new Exception("Нет данных!");
                    }
                    // Reads S_ORGC back from the row, which SetValue just updated, so the new
                    // organization drives the reload.
                    ctrl.SOrg = dr.IsNull("S_ORGC") ? 0 : (int)dr["S_ORGC"];


                    ctrl.GetData();
                    // Stores the reloaded controller under the same key it was read from.
                    Cache.SafeCache<DomainControllers.DictionaryListController>.SaveObject(key + this.PageId, ctrl);
                    break;
                case "S_OTDELC":
                    key = (ClientID.LastIndexOf('_') < 0 ? string.Empty : ClientID.Substring(0, ClientID.LastIndexOf('_')) + '_') + dictPersonC.ID;
                    ctrl2 = HttpContext.Current.Session[key + this.PageId] as DomainControllers.SPERSONListController;
                    if (ctrl2 == null) {
                        throw new Exception("Нет данных!");
                    }
                    ctrl2.SOrg = dr.IsNull("S_ORGC") ? 0 : (int)dr["S_ORGC"];
                    // The person controller takes departments as a list; here it always gets
                    // exactly one, 0 when none is set.
                    ctrl2.SOtdel = new List<int>() { dr.IsNull("S_OTDELC") ? 0 : (int)dr["S_OTDELC"] };


                    ctrl2.GetData();
                    Cache.SafeCache<DomainControllers.DictionaryListController>.SaveObject(key + this.PageId, ctrl2);
                    break;
            }
        }

        protected override void OnDataBinding(EventArgs e) {
            base.OnDataBinding(e);
            // Rebuilding here means the children reflect what DataBind just set before
            // base.DataBind raised this event.
            CreateChildControls();
        }
        protected override void OnPreRender(EventArgs e) {

            if (!IsDesign) {
                Type tp = this.GetType();
                ClientScriptManager cs = Page.ClientScript;

                // autocorr.js has to be present for the AutoCorrControl constructor registered
                // next to exist.
                if (!cs.IsClientScriptBlockRegistered(tp, "AutoCorrControl")) {
                    cs.RegisterClientScriptInclude("AutoCorrControl", GetJavaScript);
                }

                if (!cs.IsClientScriptBlockRegistered(tp, string.Format("{0}_Init", this.ClientID))) {
                    // Declares the global autoCorrControl_<ID> that every handler built in
                    // CreateChildControls calls. It passes ClientID, UniqueID and the method code,
                    // e.g. new AutoCorrControl('ctl00_auto1','ctl00$auto1',-1) when AUTOCORR is
                    // null.
                    Page.ClientScript.RegisterClientScriptBlock(tp, string.Format("{0}_init", this.ClientID),
                        string.Format("<script type=\"text/javascript\">var autoCorrControl_{0} = new AutoCorrControl('{1}','{2}',{3});</script>", this.ID, this.ClientID, this.UniqueID, this.m_autocorr)
                        );

                }

                if (!cs.IsClientScriptBlockRegistered(tp, "Utils")) {
                    string url = VirtualPathUtility.ToAbsolute("~/scripts/Utils.js");
                    string s = string.Format("<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>", "javascript", url);
                    // Registered once under the control type, so several instances on a page share
                    // one Utils.js tag.
                    cs.RegisterClientScriptBlock(tp, "Utils", s);
                }

                if (!cs.IsClientScriptIncludeRegistered(Page.GetType(), "jQuery")) {
                    // Keyed by the page type, so every control that uses this key gets one shared
                    // jQuery include.
                    cs.RegisterClientScriptInclude(Page.GetType(), "jQuery", ResolveClientUrl("~/scripts/jquery-1.6.4.min.js"));
                }

            }

            base.OnPreRender(e);
        }

        #region ICallbackEventHandler Members

        /// <summary>
        /// The callback interface does nothing: events are ignored and the result is always empty.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument) {
            return;
        }

        public string GetCallbackResult() {
            return string.Empty;
        }
        #endregion
        #endregion
        #endregion



    }

}
