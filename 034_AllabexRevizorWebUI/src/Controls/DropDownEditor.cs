/*
 * Implements an editable drop-down: a text box laid absolutely over a drop-down list inside one
 * table cell, tied together by a client script object named after ClientID. Choices come either
 * from a PreviousListController or from the Values array. SetDataBinding builds that controller
 * from a data row and keeps it in session under ClientID plus PageId. Value holds the current text
 * and selects the matching item. OnInit hooks Page.PreLoad to register the type with AjaxPro, so
 * the browser can call AddValue to pass a new value to the session controller.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Allabex.Core.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Controls.Designer;

namespace Allabex.Revizor.Web.UI.Controls
{
    [ToolboxData("<{0}:DropDownEditor runat=server></{0}:DropDownEditor>")]
    [DefaultProperty("Text")]
    [AjaxNamespace("DropDownEditorModule")]
    [Designer(typeof(DropDownEditListDesigner))]
    public class DropDownEditor : WebControl, Infragistics.WebUI.Shared.IProvidesEmbeddableEditor
    {
        #region private

        /// <summary>
        /// These top and left offsets, in pixels, are passed to the client object; the designer
        /// describes them as offsets from a grid cell's edges.
        /// </summary>
        private int m_topPad = 2;
        private int m_leftPad = 4;
        /// <summary>
        /// This field is set only by SetDataBinding or the Controller setter during the current
        /// request. FillData reads this field and not the session, so a controller stored on an
        /// earlier request does not fill the list.
        /// </summary>
        private PreviousListController m_controller;
        private DropDownList m_ddl;
        private TextBox m_textBox;
        /// <summary>
        /// Holds the index of the item matching Value, or -1 when there is none. FillData sets it
        /// and OnPreRender passes it to the client object.
        /// </summary>
        private int m_selectedIndex = -1;

        internal bool IsDesign
        {
            get
            {
                // The result is true when the control, its site or the page's site reports design
                // mode; a null site along the way counts as not design.
                if (!DesignMode)
                {
                    if (Site == null || !Site.DesignMode)
                    {
                        if (Page == null || Page.Site == null || !Page.Site.DesignMode)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        public string GetJavaScript
        {
            get
            {
                // Returns the URL of the embedded dropDownEditor.js web resource, or an empty
                // string at design time.
                if (!IsDesign)
                    return Page.ClientScript.GetWebResourceUrl(GetType(), "Allabex.Revizor.Web.UI.Scripts.dropDownEditor.js");
                return string.Empty;
            }
        }
        #endregion

        #region properties
        public object Value
        {
            get
            {
                // Value is kept in view state so it survives postbacks. CreateChildControls copies
                // it into the text box, and FillData uses its text to select an item.
                return this.ViewState["Value"];
            }
            set
            {
                this.ViewState["Value"] = value;
            }
        }

        [Browsable(false)]
        [Category("ClientScripts")]
        [Description("Действия по умлочанию после изменения значения")]
        public string ClientOnAfterChange
        {
            get
            {
                Object o = this.ViewState["ClientOnAfterChange"];
                if (o == null)
                {
                    return String.Empty;
                }
                return o as String;
            }
            set
            {
                this.ViewState["ClientOnAfterChange"] = value;
            }
        }

        [Description("Список возможных значений")]
        [Category("Value")]
        [Localizable(true), Bindable(true)]
        public string[] Values
        {
            get
            {
                object val = this.ViewState["Values"];

                return val as string[];
            }
            set
            {
                this.ViewState["Values"] = value;
            }
        }



        internal string PageId
        {
            get
            {
                // Without a PageId the Controller session key is ClientID alone. With one, the
                // same control on pages opened with different PageIds gets separate controllers.
                var s = Page.Request.QueryString["PageId"];
                return s ?? string.Empty;
            }
        }

        /// <summary>
        /// Объект типа PreviousListController
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public PreviousListController Controller
        {
            get
            {
                // The getter reads only the session and not m_controller, so it is null until some
                // request has set it. OnPreRender uses it to tell the client whether a controller
                // exists.
                return HttpContext.Current.Session[ClientID + PageId] as PreviousListController;
            }
            set
            {
                m_controller = value;
                HttpContext.Current.Session[ClientID + PageId] = value;
            }
        }
        

        [Description("Отступ от верхнего края ячейки грида")]
        [Category("Style")]
        [Localizable(true), Bindable(true)]
        public int TopPad
        {
            get { return m_topPad; }
            set { m_topPad = value; }
        }
        [Description("Отступ от левого края ячейки грида")]
        [Category("Style")]
        [Localizable(true), Bindable(true)]
        public int LeftPad
        {
            get { return m_leftPad; }
            set { m_leftPad = value; }
        }


        [Description("Максимальная длина текста")]
        [Category("Data")]
        [Localizable(true), Bindable(true)]
        public int MaxLength { get; set; }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            // Removing the handler before adding it keeps a single subscription even if OnInit
            // runs more than once for this instance.
            Page.PreLoad -= new EventHandler(Page_PreLoad);
            Page.PreLoad += new EventHandler(Page_PreLoad);
            base.OnInit(e);
        }






        private void Page_PreLoad(object sender, EventArgs e)
        {
            // This registration makes the AjaxMethod members of this type, such as AddValue,
            // callable from the browser.
            Utility.RegisterTypeForAjax(typeof(DropDownEditor));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // The client handler text is rendered as an attribute of the control's own tag, and is
            // empty when none is set.
            writer.AddAttribute("ClientOnAfterChange", ClientOnAfterChange);
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            // Output nests as div, then nobr, then the control's tag; RenderEndTag closes them in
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
            // Clearing the children and their view state makes a rebuild start from scratch.
            // Tracking is switched on before the new children are added.
            this.Controls.Clear();
            this.ClearChildViewState();
            this.TrackViewState();


            var table = new Table 
            {
                CellPadding = 0,
                CellSpacing = 0
            };
            var tRow = new TableRow 
            {
                Height = Unit.Pixel(24)
            };
            var tCell = new TableCell();

            m_textBox = new TextBox();
            m_textBox.ID = String.Format("{0}_txt", ClientID);
            // The text box is 30 pixels narrower than the list and absolutely positioned over it.
            // With Width 200px the text box gets 170px and the list 200px; without a Width they
            // get 110px and 140px.
            m_textBox.Width = Width.IsEmpty ? Unit.Pixel(110) : Unit.Pixel((int)Width.Value - 30);
            m_textBox.Style.Add(HtmlTextWriterStyle.Position, "absolute");
            m_textBox.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            m_textBox.Style.Add(HtmlTextWriterStyle.MarginLeft, "2px");
            m_textBox.Style.Add(HtmlTextWriterStyle.MarginTop, "2px");

            if (this.MaxLength != 0)
                m_textBox.MaxLength = this.MaxLength;

            if (Value != null)
                m_textBox.Text = Value.ToString();
            tCell.Controls.Add(m_textBox);

            m_ddl = new DropDownList();
            m_ddl.ID = String.Format("{0}_ddl", ClientID);
            m_ddl.Width = Width.IsEmpty ? Unit.Pixel(140) : Width;
            tCell.Controls.Add(m_ddl);
            tRow.Cells.Add(tCell);

            table.Rows.Add(tRow);
            this.Controls.Add(table);

            ApplyStyles();

            // Styles and data are applied only after both children exist, because both methods use
            // m_ddl and m_textBox.
            FillData();
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!IsDesign)
            {
                var type = GetType();
                ClientScriptManager cs = Page.ClientScript;

                if (!cs.IsClientScriptBlockRegistered(type, "DropDownEditor"))
                {
                    cs.RegisterClientScriptInclude("DropDownEditor", GetJavaScript);
                }


                if (!cs.IsClientScriptBlockRegistered(type, "Utils"))
                {
                    var scriptlocation = VirtualPathUtility.ToAbsolute("~/scripts/Utils.js");
                    var script = String.Format("<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>", "javascript", scriptlocation);
                    cs.RegisterClientScriptBlock(type, "Utils", script);

                }

                if (!cs.IsClientScriptBlockRegistered(type, string.Format("{0}_Init", ClientID)))
                {
                    // The script passes ClientID, TopPad, LeftPad, 1 or 0 for a session
                    // controller, and the selected index. For example, ClientID ed1 with default
                    // pads and no controller gives new DropDownEditor('ed1',2,4,0,-1).
                    var useController = (Controller != null);
                    Page.ClientScript.RegisterClientScriptBlock(type, string.Format("{0}_init", ClientID), string.Format("<script type=\"text/javascript\">var {0} = new DropDownEditor('{0}',{1},{2},{3},{4});</script>", ClientID, m_topPad, m_leftPad, (useController ? 1 : 0), m_selectedIndex));
                }

            }
            base.OnPreRender(e);
        }

        private void FillData()
        {

            // A controller from SetDataBinding takes precedence; Values is used only when there is
            // none, and with neither the list stays empty.
            if (m_controller != null)
            {
                foreach (DataRow r in m_controller.DataTable.Rows)
                {
                    // Item values are row positions, as with Values.
                    var li = new ListItem(r[m_controller.Column].ToString(), m_controller.DataTable.Rows.IndexOf(r).ToString());
                    m_ddl.Items.Add(li);
                }
            }
            else
                if (Values != null)
                {
                    // Example: Values a, b, c give items a/0, b/1 and c/2. With Value b,
                    // FindByText finds the second item, so the selected index is 1.
                    for (int i = 0; i < Values.Length; i++)
                    {
                        var item = Values[i];
                        var li = new ListItem(item, i.ToString());
                        m_ddl.Items.Add(li);
                    }
                }

            if (!Allabex.Core.Utils.Utils.IsNullOrDBNullOrEmpty(Value))
            {
                // The stored value is the item of that text (item values are row positions); a value
                // not in the list selects none.
                m_ddl.SelectedIndex = m_selectedIndex = m_ddl.Items.IndexOf(m_ddl.Items.FindByText(Value.ToString()));

            }
        }

        public void SetDataBinding(DataRow row, string columnName)
        {
            Value = row[columnName];

            DataTable dt = row.Table;
            m_controller = new PreviousListController();

            m_controller.Table = dt.TableName;
            m_controller.Column = columnName;

            DataColumn dc = dt.Columns[columnName];
            // An extended property Previously of the form max:group sets MaxTop and Group; for
            // example, 10:3 gives MaxTop 10 and Group 3. A value without a colon throws when
            // pars[1] is read.
            if (dc.ExtendedProperties.Contains("Previously"))
            {
                string[] pars = dc.ExtendedProperties["Previously"].ToString().Split(':');
                m_controller.MaxTop = Convert.ToInt32(pars[0]);
                m_controller.Group = Convert.ToInt32(pars[1]);

            }
            // Data is loaded before the controller is stored. This method must run before
            // CreateChildControls in the same request for FillData to list the controller's rows.
            m_controller.GetData();

            Controller = m_controller;
        }
        private void ApplyStyles()
        {
            var style = new System.Web.UI.WebControls.Style();
            // The font size defaults to 14 pixels when none is set, and the same style goes to
            // both children so their text matches.
            style.Font.Size = Font.Size.IsEmpty ? new FontUnit(Unit.Pixel(14)) : Font.Size;


            m_ddl.ApplyStyle(style);
            m_textBox.ApplyStyle(style);
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void AddValue(string value, string id)
        {
            // The id names the session entry directly. A key built like the Controller property's
            // (ClientID followed by PageId) reaches the controller stored there, and a missing
            // entry raises an exception back to the caller.
            var controller = HttpContext.Current.Session[id] as PreviousListController;
            if (controller == null)
            {
                throw new Exception("Нет данных!");
            }
            controller.Add(value);
        }
        #region IProvidesEmbeddableEditor Members

        public bool CanEditType(Type type)
        {
            return true;
        }

        public bool CanRenderType(Type type)
        {
            return true;
        }

        public string RenderValue(object value)
        {
            if (value == null)
                return "";
            else
                return value.ToString();
        }

        public string EditorID
        {
            get;
            set;
        }

        public string EditorClientID
        {
            get;
            set;
        }
        #endregion
    }
}
