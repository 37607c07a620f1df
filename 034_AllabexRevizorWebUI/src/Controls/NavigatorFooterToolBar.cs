/*
 * Builds a client-side pager strip for a grid. It turns each visible entry of Items into an
 * ImageButton, a TextBox or a Label, and joins the entry's before, click and after scripts into
 * that control's client handler. The entries are plain data held in a List-derived collection. The
 * child controls are rebuilt from them on every DataBind and again in OnPreRender, which also
 * registers the footerbar script and a per-instance init block on a live page. Images and the
 * script come from ImageDirectory and JavaScript in the designer, and from embedded web resources
 * at run time. Setting CssClass turns off the inline images, sizes and rollover, leaving those
 * parts to a stylesheet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing;

namespace Allabex.Revizor.Web.UI.Controls
{
    [Designer(typeof(Allabex.Revizor.Web.UI.Controls.Designer.NavigatorFooterToolBarDesigner))]
    [DefaultProperty("Visible")]
    [ToolboxData("<{0}:NavigatorFooterToolBar runat=server Width=100% ></{0}:NavigatorFooterToolBar>")]
    [ToolboxBitmap(typeof(NavigatorFooterToolBar), "Allabex.Revizor.Web.UI.Controls.dict.png")]
    public class NavigatorFooterToolBar : WebControl, INamingContainer
    {
        const string IncludeScriptFormat = "<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>";
        /// <summary>
        /// Filled by ApplyRolloverStyle with an HTML colour string, for example
        /// "this.style.BorderColor = 'Blue';" for the default RolloverColor.
        /// </summary>
        const string OnMouseOverScript = "this.style.BorderColor = '{0}';";
        const string OnMouseOutScript = "this.style.BorderColor = '{0}';";

        /// <summary>
        /// Created lazily by Items and not stored in view state, so the entries come from markup or
        /// the create constructor on every request.
        /// </summary>
        private NavigatorFooterToolBarItemColection m_items;

        /// <summary>
        /// Default grid name for UltraGrid when view state holds none; it becomes the argument of
        /// the client paging calls.
        /// </summary>
        [Browsable(false)]
        static string  m_UltraGrid = "uwgDictionary";

        [Browsable(false)]
        static string _JavaScript = "~/scripts/footerbar.js";

        [Browsable(false)]
        static string _ImageDirectory = "~/Images/Navigator/";
        #region Ctor.
        public NavigatorFooterToolBar() { }

        /// <summary>
        /// With true, fills Items with the standard pager: four navigation buttons with the page
        /// box between Prev and Next, then labels that frame the current and total page in
        /// brackets. The client calls are formatted here, while view state is still empty, so they
        /// use the default grid name; for example BtnFirst gets OnClick
        /// "PageFirst(uwgDictionary);". A later change to UltraGrid does not reach them.
        /// </summary>
        public NavigatorFooterToolBar(bool create) : this()
        {
            if (create)
            {
                this.Items.Clear();

                this.Items.Add(new NavigatorFooterToolBarItem("BtnFirst", "На первую", "", "", string.Format("PageFirst({0});", this.UltraGrid), ""));
                this.Items.Add(new NavigatorFooterToolBarItem("BtnPrev", "Предыдущая", "", string.Empty, string.Format("PagePrev('{0}',{1});", this.ID, this.UltraGrid), ""));
                // The keypress call sits in the OnClick slot. The box's onKeyPress therefore
                // becomes " return PageNumber_onKeypress(uwgDictionary);  return false;", and the
                // handler's own result decides whether the key is accepted.
                this.Items.Add(new NavigatorFooterToolBarItem("PageNumber", "Номер страницы", "", Element.Box, "", string.Format("return PageNumber_onKeypress({0});", this.UltraGrid), ""));
                this.Items.Add(new NavigatorFooterToolBarItem("BtnNext", "Следующая", "", "", string.Format("PageNext({0});", this.UltraGrid), ""));
                this.Items.Add(new NavigatorFooterToolBarItem("BtnLast", "На Последнюю", "", "", string.Format("PageLast({0});", this.UltraGrid), ""));
                this.Items.Add(new NavigatorFooterToolBarItem("LbPage", "LbPage", "Страница", Element.Label, "", "", ""));
                this.Items.Add(new NavigatorFooterToolBarItem("LbBracketLeft", "LbBracketLeft", "[", Element.Label, "", "", ""));
                // lbCurrentPage and lbTotalPages start with their own IDs as text. That text stays
                // as a placeholder until something sets it.
                this.Items.Add(new NavigatorFooterToolBarItem("lbCurrentPage", "lbCurrentPage", "lbCurrentPage", Element.Label, "", "", ""));
                this.Items.Add(new NavigatorFooterToolBarItem("LbBracketRigth", "LbBracketRigth", "]", Element.Label, "", "", ""));
                this.Items.Add(new NavigatorFooterToolBarItem("LbFrom", "LbFrom", "из", Element.Label, "", "", ""));
                this.Items.Add(new NavigatorFooterToolBarItem("LbBracketLeft1", "LbBracketLeft1", "[", Element.Label, "", "", ""));
                this.Items.Add(new NavigatorFooterToolBarItem("lbTotalPages", "lbTotalPages", "lbTotalPages", Element.Label, "", "", ""));
                this.Items.Add(new NavigatorFooterToolBarItem("LbBracketRigth1", "LbBracketRigth1", "]", Element.Label, "", "", ""));
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// True when the control, its site or its page's site reports design mode. It is false only
        /// when all three checks fail, and a missing site or page counts as not in design mode.
        /// </summary>
        internal Boolean IsDesign
        {
            get
            {
                if (!this.DesignMode)
                    if (((this.Site == null) || !this.Site.DesignMode) &&
                    ((this.Page == null) || (this.Page.Site == null) || !this.Page.Site.DesignMode))
                    {
                        return false;
                    }
                return true;
            }
        }

        /// <summary>
        /// Without a CssClass this is a file under ImageDirectory in the designer, or the embedded
        /// begin.png URL on a live page. With a CssClass it is empty, and the button keeps only its
        /// "first" class for the stylesheet to style. The same rule holds for the other three image
        /// getters.
        /// </summary>
        public string GetImageBegin { get { return string.IsNullOrEmpty(this.CssClass) ? (this.IsDesign ? this.ImageDirectory + "begin.png" : Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.begin.png")) : string.Empty; } }
        public string GetImageEnd { get { return string.IsNullOrEmpty(this.CssClass) ? (this.IsDesign ? this.ImageDirectory + "end.png" : Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.end.png")) : string.Empty; } }
        public string GetImagePrev { get { return string.IsNullOrEmpty(this.CssClass) ? (this.IsDesign ? this.ImageDirectory + "prev.png" : this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.prev.png")) : string.Empty; } }
        public string GetImageNext { get { return string.IsNullOrEmpty(this.CssClass) ? (this.IsDesign ? this.ImageDirectory + "next.png" : Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.next.png")) : string.Empty; } }

        /// <summary>
        /// The designer gets the JavaScript property's path; a live page gets the URL of the
        /// embedded footerbar.js.
        /// </summary>
        public string GetJavaScript { get { return this.IsDesign ? JavaScript : Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.Scripts.footerbar.js"); } }

        /// <summary>
        /// Name of the client grid object used in paging calls. View state overrides the static
        /// default.
        /// </summary>
        [Description("Язык сценария EditToolBar")]
        public virtual string UltraGrid
        {
            get { String s = (String)ViewState["m_UltraGrid"]; return ((s == null) ? m_UltraGrid : s); }
            set { ViewState["m_UltraGrid"] = value; }
        }

        /// <summary>
        /// Saved as inner content, so the designer writes the entries as nested elements of the
        /// control's tag.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Description("Gets the collection of the tab items")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual NavigatorFooterToolBarItemColection Items
        {
            get
            {
                if (this.m_items == null)
                    this.m_items = new NavigatorFooterToolBarItemColection();
                return this.m_items;
            }
        }

        [Description("Язык сценария EditToolBar")]
        public virtual string JavaScript
        {
            get { String s = (String)ViewState["_JavaScript"]; return ((s == null) ? _JavaScript : s); }
            set { ViewState["_JavaScript"] = value; }
        }
        [Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(UITypeEditor))]
        [Category("ImageToolBar")]
        [Description("Путь на картинки")]
        public string ImageDirectory
        {
            get { String s = (String)ViewState["_ImageDirectory"]; return ((s == null) ? _ImageDirectory : s); }
            set { ViewState["_ImageDirectory"] = value; }
        }
        #endregion

        protected override void OnPreRender(EventArgs e)
        {
            // On a postback the children were made (for the page box's posted value) before the page
            // set the items' texts and calls: they are made again from the items as they are now, a
            // text the page set on its first request only (the page count) kept in the view state.
            foreach (NavigatorFooterToolBarItem item in Items)
                if (string.IsNullOrEmpty(item.Text)) item.Text = (string)ViewState["Text_" + item.ID]; else ViewState["Text_" + item.ID] = item.Text;
            CreateChildControls();
            // Scripts are registered only on a live page, since GetJavaScript and the init block
            // both need Page.ClientScript.
            if (!IsDesign)
            {
                Type scriptType = this.GetType();

                ClientScriptManager cs = Page.ClientScript;
                if (!cs.IsClientScriptBlockRegistered(scriptType, "NavigatorFooterToolBar"))
                {
                    // Includes footerbar.js, which defines the NavigatorFooterToolBar client type
                    // used by the init block.
                    cs.RegisterClientScriptInclude("NavigatorFooterToolBar", GetJavaScript);
                }

                // Declares a client variable named after the server ID. For ID "nav1" outside any
                // naming container this writes "var nav1 = new
                // NavigatorFooterToolBar('nav1','nav1');".
                if (!cs.IsClientScriptBlockRegistered(scriptType, string.Format("{0}_Init", this.ClientID)))
                    this.Page.ClientScript.RegisterClientScriptBlock(scriptType, string.Format("{0}_init", this.ClientID), string.Format("<script type=\"text/javascript\">var {0} = new NavigatorFooterToolBar('{1}','{2}');</script>", this.ID, this.ClientID, this.UniqueID));

            }
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Runs before the base render so any copied attributes appear on the child's tag.
            PrepareControlHierarchyForRendering();

            base.Render(writer);
        }


        protected virtual void PrepareControlHierarchyForRendering()
        {
            // If there is only one child control, copy the attributes to it.
            if (Controls.Count != 1) return;

            // With a CssClass the stylesheet styles the parts, so nothing is copied.
            if (!(string.IsNullOrEmpty(this.CssClass))) return;
            
            // The sole child may not be a Table; in that case toolBar is null and nothing is copied.
            Table toolBar = Controls[0] as Table;

            if (toolBar == null) return;

            // Copies the toolbar's own attributes onto the table.
            toolBar.CopyBaseAttributes(this);
            
            // Checking ControlStyleCreated first avoids creating an empty style just to apply it.
            if (ControlStyleCreated)
                toolBar.ApplyStyle(ControlStyle);
        }

        private void ApplyRolloverStyle(ImageButton btn)
        {
            if (!(string.IsNullOrEmpty(this.CssClass))) return;
            // Mouse-out restores the button's BackColor. For an unset colour
            // ColorTranslator.ToHtml gives "", which yields "this.style.BorderColor = '';".
            btn.Attributes["onmouseover"] = string.Format(OnMouseOverScript, ColorTranslator.ToHtml(RolloverColor));
            btn.Attributes["onmouseout"] = string.Format(OnMouseOutScript, ColorTranslator.ToHtml(btn.BackColor));
        }

        /// <summary>
        /// Kept in view state, with Color.Blue when unset.
        /// </summary>
        public virtual Color RolloverColor
        {
            get
            {
                Object o = ViewState["RolloverColor"];
                return ((o == null) ? Color.Blue : (Color)o);
            }
            set { ViewState["RolloverColor"] = value; }
        }

        public override void DataBind()
        {
            // The base data binding runs first, and then the children are rebuilt from the items.
            base.DataBind();
            // Control hierarchy must be built for data-binding to be effective
            CreateChildControls();
        }

        /// <summary>
        /// True when the app-relative form of the path begins with "~/vrdir", ignoring case.
        /// </summary>
        private static bool IsPathVirtual(string virtualPath)
        {
            string absPath = VirtualPathUtility.ToAppRelative(virtualPath);
            return absPath.StartsWith("~/vrdir", StringComparison.InvariantCultureIgnoreCase);
        }

        protected override void CreateChildControls()
        {
            // Clearing is needed because this runs on DataBind and again in OnPreRender; without
            // it each run would append another full set of children.
            Controls.Clear();
            CreateControlHierarchy();
            base.CreateChildControls();
            // Marking the children as created stops EnsureChildControls from building them again.
            ChildControlsCreated = true;
        }

        protected void CreateControlHierarchy()
        {
            if (this.Items != null)
            {
                // Children follow the order of Items. An entry with Visible false produces no
                // control at all, not a hidden one.
                foreach (NavigatorFooterToolBarItem item in this.Items)
                {
                    if (item.Visible)
                    {
                        // Each entry's control value picks the kind of child, and a value other
                        // than these three adds nothing.
                        switch (item.control)
                        {
                            case Element.Button:
                                using (ImageButton btn = new ImageButton())
                                {
                                    btn.ID = item.ID;
                                    btn.ToolTip = item.ToolTip;
                                    // With no ImageUrl the built-in image and class are chosen by
                                    // ID. Any other ID gets neither an image nor a class.
                                    if (string.IsNullOrEmpty(item.ImageUrl))
                                    {
                                        switch (item.ID)
                                        {
                                            case "BtnFirst":
                                                {
                                                    btn.ImageUrl = GetImageBegin;
                                                    btn.CssClass = "first"; break;
                                                }
                                            case "BtnPrev":
                                                {
                                                    btn.ImageUrl = GetImagePrev;
                                                    btn.CssClass = "prev"; break;
                                                }
                                            case "BtnNext":
                                                {
                                                    btn.ImageUrl = GetImageNext;
                                                    btn.CssClass = "next"; break;
                                                }
                                            case "BtnLast":
                                                {
                                                    btn.ImageUrl = GetImageEnd;
                                                    btn.CssClass = "last"; break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        btn.ImageUrl = item.ImageUrl;
                                    }
                                    btn.AlternateText = item.ToolTip;
                                    // Sizes are set only without a CssClass; both default to 20
                                    // pixels from the entry.
                                    if (string.IsNullOrEmpty(this.CssClass))
                                    {
                                        btn.Height = item.Height;
                                        btn.Width = item.Width;
                                    }
                                    // For BtnFirst this gives " PageFirst(uwgDictionary);  return
                                    // false;". The closing "return false" stops the postback the
                                    // ImageButton would otherwise make.
                                    btn.OnClientClick = string.Format("{0} {1} {2} return false;", item.OnBeforeClick, item.OnClick, item.OnAfterClick);

                                    ApplyRolloverStyle(btn);

                                    this.Controls.Add(btn);
                                }
                                break;
                            case Element.Box:
                                using (TextBox tb = new TextBox())
                                {
                                    tb.ID = item.ID;
                                    tb.ToolTip = item.ToolTip;
                                    tb.Text = item.Text;
                                    
                                    if (string.IsNullOrEmpty(CssClass))
                                    {
                                        tb.Height = item.Height;
                                        tb.Width = item.Width;
                                    }
                                    else
                                    {
                                        // Under a CssClass the box is styled by its "PageNumber"
                                        // class instead of a fixed size.
                                        tb.CssClass = "PageNumber";
                                    }
                                    tb.Attributes["onKeyPress"] = string.Format("{0} {1} {2} return false;", item.OnBeforeClick, item.OnClick, item.OnAfterClick);
                                    this.Controls.Add(tb);
                                }
                                break;
                            case Element.Label:
                                using (Label lb = new Label())
                                {
                                    lb.ID = item.ID;
                                    lb.ToolTip = item.ToolTip;
                                    lb.Text = item.Text;
                                    // A label with no scripts gets onclick "   return false;".
                                    lb.Attributes["onclick"] = string.Format("{0} {1} {2} return false;", item.OnBeforeClick, item.OnClick, item.OnAfterClick);
                                    this.Controls.Add(lb);
                                }
                                break;
                        }
                    }
                }
            }
        }

    }

    #region NavigatorFooterToolBarItem
    /// <summary>
    /// Plain description of one toolbar part. CreateControlHierarchy reads it to build the matching
    /// child control.
    /// </summary>
    public class NavigatorFooterToolBarItem
    {

        [Browsable(false)]
        private string m_id;
        [Category("Отображение")]
        [Description("Установить Идентификатор")]
        public string ID 
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }
        [Browsable(false)]
        private string m_toolTip;
        [Category("Отображение")]
        [Description("Установите текст отражающий при наведений мыши")]
        public string ToolTip
        {
            get { return this.m_toolTip; }
            set { this.m_toolTip = value; }
        }
        [Browsable(false)]
        private string m_imageUrl;
        [Category("Отображение")]
        [Description("Установите картинку")]
        public string ImageUrl 
        {
            get { return this.m_imageUrl; }
            set { this.m_imageUrl = value; }
        }
        [Browsable(false)]
        private string m_text = string.Empty;
        [Category("Отображение")]
        [Description("Установите Текст")]        
        public string Text 
        {
            get { return this.m_text; }
            set { this.m_text = value; }
        }
        [Browsable(false)]
        private string m_onClick = string.Empty;
        [Category("Событие")]
        [Description("Установите действие на клиенте")]
        public string OnClick
        {
            get { return this.m_onClick; }
            set { this.m_onClick = value; }
        }
        [Browsable(false)]
        private Element m_control;
        [Category("Элемент")]
        [Description("Установите элемент")]
        public Element control 
        {
            get { return this.m_control; }
            set { this.m_control = value; }
        }
        [Browsable(false)]
        private string m_onAfterClick = string.Empty;
        [Category("Событие")]
        [Description("Установите действие на клиенте")]
        public string OnAfterClick
        {
            get { return this.m_onAfterClick; }
            set { this.m_onAfterClick = value; }
        }
        [Browsable(false)]
        private string m_onBeforeClick = string.Empty;
        [Category("Событие")]
        [Description("Установите действие на клиенте")]
        public string OnBeforeClick
        {
            get { return this.m_onBeforeClick; }
            set { this.m_onBeforeClick = value; }
        }

        /// <summary>
        /// Entries are shown unless turned off.
        /// </summary>
        [Browsable(false)]
        private bool m_visible = true;
        [Category("Отображение")]
        [Description("Показать Кнопку")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Visible 
        {
            get { return this.m_visible; }
            set { this.m_visible = value; }
        }

        /// <summary>
        /// Width and height both default to 20 pixels and apply only when the toolbar has no
        /// CssClass.
        /// </summary>
        [Browsable(false)]
        private Unit m_height = Unit.Pixel(20);
        [Category("Отображение")]
        [Description("Высота")]
        [TypeConverter(typeof(UnitConverter))]
        public Unit Height
        {
            get { return this.m_height; }
            set { this.m_height = value; }
        }

        [Browsable(false)]
        private Unit m_width = Unit.Pixel(20);
        [Category("Отображение")]
        [Description("Ширина")]
        [TypeConverter(typeof(UnitConverter))]
        public Unit Width
        {
            get { return this.m_width; }
            set { this.m_width = value; }
        }

        public NavigatorFooterToolBarItem()
        { }

        /// <summary>
        /// Always makes a Button entry; Text stays at its empty default.
        /// </summary>
        public NavigatorFooterToolBarItem(String ID, String ToolTip, String ImageUrl, String onBefore, String OnClick, String onAfter)
        {
            this.control = Element.Button;
            this.ID = ID;
            this.ToolTip = ToolTip;
            this.ImageUrl = ImageUrl;
            this.OnBeforeClick = onBefore;
            this.OnClick = OnClick;
            this.OnAfterClick = onAfter;
        }

        /// <summary>
        /// The flag picks a text box when true and a label when false.
        /// </summary>
        public NavigatorFooterToolBarItem(String ID, String ToolTip, String Text, bool isTextBox, String onBefore, String OnClick, String onAfter)
        {

            if (isTextBox)
                this.control = Element.Box;
            else
                this.control = Element.Label;

            this.ID = ID;
            this.ToolTip = ToolTip;
            this.Text = Text;
            this.OnBeforeClick = onBefore;
            this.OnClick = OnClick;
            this.OnAfterClick = onAfter;
        }

        /// <summary>
        /// Takes the kind of control directly and leaves ImageUrl unset.
        /// </summary>
        public NavigatorFooterToolBarItem(String ID, String ToolTip, string Text, Element elem, String onBefore, String OnClick, String onAfter)
        {
            this.ID = ID;
            this.ToolTip = ToolTip;
            this.Text = Text;
            this.OnBeforeClick = onBefore;
            this.OnClick = OnClick;
            this.OnAfterClick = onAfter;
            this.control = elem;
        }

        /// <summary>
        /// Gives the ID and kind, for example "BtnFirst Button".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {1}", this.ID, this.m_control);
        }
    }

    public class NavigatorFooterToolBarItemColection : List<NavigatorFooterToolBarItem>
    {
        /// <summary>
        /// Shortcut that adds a Button entry built from the six values.
        /// </summary>
        public void Add(string ID, string ToolTip, string ImageUrl, string onBefore, string OnClick, string onAfter)
        {
            Add(new NavigatorFooterToolBarItem(ID, ToolTip, ImageUrl, onBefore, OnClick, onAfter));
        }

        /// <summary>
        /// Linear search that compares IDs case-insensitively through ToLower and returns the first
        /// match, or null when none matches.
        /// </summary>
        public NavigatorFooterToolBarItem Find(string ID)
        {
            NavigatorFooterToolBarItem item = null;
            foreach (NavigatorFooterToolBarItem e in this)
            {
                if (e.ID.ToLower() == ID.ToLower())
                {
                    item = e;
                    break;
                }
            }
            return item;
        }
    }

    #endregion
}
