/*
 * A composite web control for the file attached to a record: a link with the file's name, a
 * drop-down image, and a ContextMenu whose items call a client object named after ClientID.
 * OnPreRender registers the script file once per control type and, once per control, an init
 * script that builds that object. Clicks come back to ItemClicked, which dispatches on the action
 * word to FUC, raises onClientEvent and returns a JSON-like string for the client. FUC lives in
 * session state under a key made from the page type and UniqueID, so it survives between requests.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Core.WebResources;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Handlers;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Кнопка файла записи: открыть, выбрать (загрузить через UploadFile.axd), очистить.
    /// Файл хранится в таблице FILES, ссылка на него - в колонке FILES записи контроллера FUC.UC.
    /// </summary>
    [
    DefaultProperty("Visible"),
    ToolboxData("<{0}:FilesDropDownButtonControl runat=server></{0}:FilesDropDownButtonControl>")
    ]
    public class FilesDropDownButtonControl : WebControl, INamingContainer
    {
        /// <summary>
        /// Действие пользователя над файлом
        /// </summary>
        public enum ClientEvents
        {
            Select,
            Open,
            Create,
            Recreate,
            Clear
        }

        public delegate void Event(ClientEvents e);

        /// <summary>
        /// Действие пользователя над файлом выполнено
        /// </summary>
        public event Event onClientEvent;

        /// <summary>
        /// Cached for the current request only; the session holds the controller across requests.
        /// </summary>
        private FilesUpdController m_fuc;

        /// <summary>
        /// Файл записи; хранится в сессии между обращениями к контролу
        /// </summary>
        [Browsable(false)]
        public FilesUpdController FUC
        {
            get
            {
                // The session copy is used when present; otherwise a new controller is created and
                // stored. Without an HttpContext or a session, a fresh controller is made the
                // first time this control instance asks.
                if (m_fuc == null)
                {
                    var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                    if (session != null)
                        m_fuc = session[SessionKey] as FilesUpdController;
                    if (m_fuc == null)
                    {
                        m_fuc = new FilesUpdController();
                        if (session != null)
                            session[SessionKey] = m_fuc;
                    }
                }
                return m_fuc;
            }
            set
            {
                // Setting null stores null in the session too, so the next get creates a new
                // controller.
                m_fuc = value;
                var session = HttpContext.Current == null ? null : HttpContext.Current.Session;
                if (session != null)
                    session[SessionKey] = value;
            }
        }

        private string SessionKey
        {
            // With a page type ASP.default_aspx and UniqueID ctl00$file, the key is
            // ASP.default_aspx:ctl00$file:FUC, so two controls on one page, or one control on two
            // pages, keep separate controllers.
            get { return (Page == null ? string.Empty : Page.GetType().FullName + ":") + UniqueID + ":FUC"; }
        }

        internal bool IsDesign
        {
            // A missing HttpContext counts as design, so rendering outside a request skips
            // registration and script output.
            get { return DesignMode || HttpContext.Current == null; }
        }

        public bool ReadOnly
        {
            // Unset means writable.
            get { return ViewState["ReadOnly"] != null && (bool)ViewState["ReadOnly"]; }
            set { ViewState["ReadOnly"] = value; }
        }

        public virtual string JavaScript
        {
            // ResolveClientUrl in OnPreRender turns this path, or the default from Constants, into
            // a client URL.
            get { return ViewState["JavaScript"] as string ?? Constants.JavaScriptPathToFilesDropDownControl; }
            set { ViewState["JavaScript"] = value; }
        }

        public string ClientOnAfterClick
        {
            get { return ViewState["ClientOnAfterClick"] as string ?? string.Empty; }
            set { ViewState["ClientOnAfterClick"] = value; }
        }

        public string ClientOnBeforeClick
        {
            get { return ViewState["ClientOnBeforeClick"] as string ?? string.Empty; }
            set { ViewState["ClientOnBeforeClick"] = value; }
        }

        /// <summary>
        /// Размер части файла, передаваемой за одно обращение к UploadFile.axd
        /// </summary>
        public int UploadModuleSkipKB
        {
            get { return UploadFile.UploadModuleSkipKB; }
        }

        protected HyperLink WImageBtn;
        protected System.Web.UI.WebControls.Image ImageBtn;

        protected void CreateElementButton()
        {
            // Shows the saved row's NAME, or a placeholder caption when no file is saved; clicking
            // calls the client object's OpenDocument and cancels navigation.
            WImageBtn = new HyperLink { ID = "_Button", NavigateUrl = "#", Text = FUC.SavedRow == null ? "Файл" : FUC.SavedRow["NAME"].ToString() };
            WImageBtn.Attributes["onclick"] = string.Format("{0}.OpenDocument(); return false;", ClientID);
        }

        protected void CreateElementImage()
        {
            ImageBtn = new System.Web.UI.WebControls.Image { ID = "_Image", ToolTip = "Меню файла" };
            ImageBtn.ImageUrl = Page.ClientScript.GetWebResourceUrl(typeof(FilesDropDownButtonControl), "Allabex.Revizor.Web.UI.Controls.Down.png");
            // A left click calls the oncontextmenu handler that ContextMenu puts on this image, so
            // it opens the same menu.
            ImageBtn.Attributes["onclick"] = "this.oncontextmenu(event); return false;";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Registration is skipped in design mode or outside a request.
            if (!IsDesign)
                ControlManager.Register(this);
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps a repeated call from adding a second set of children.
            Controls.Clear();
            CreateControlHierarchy();
            ChildControlsCreated = true;
        }

        protected virtual void CreateControlHierarchy()
        {
            CreateElementButton();
            Controls.Add(WImageBtn);
            CreateElementImage();
            Controls.Add(ImageBtn);
            // The menu's showing script is attached in its own OnPreRender, which runs after this
            // control's because children pre-render after their parent.
            var contextMenu = new ContextMenu { ID = "contextMenu" };
            contextMenu.ContextMenuItems.Add(new ContextMenuItem("Открыть", string.Format("{0}.OpenDocument(); return false;", ClientID)));
            // ReadOnly is read when the children are built, so changing it after
            // EnsureChildControls does not change the menu.
            if (!ReadOnly)
            {
                contextMenu.ContextMenuItems.Add(new ContextMenuItemFlash("Выбрать", ResolveClientUrl("~/file.swf"),
                                                                          string.Format("{0}.SelectDocument(value); ", ClientID)));
                contextMenu.ContextMenuItems.Add(new ContextMenuItem("Очистить", string.Format("{0}.ClearDocument(); return false;", ClientID)));
            }
            contextMenu.BoundControls.Add(ImageBtn);
            Controls.Add(contextMenu);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Children are built before base.OnPreRender, so the ContextMenu exists in time for
            // its own pre-render stage.
            EnsureChildControls();
            if (!IsDesign)
            {
                Type cstype = GetType();
                ClientScriptManager cs = Page.ClientScript;
                // The file script is keyed by the type's name, so a page with three of these
                // controls includes it once, while each control gets its own init block keyed by
                // ClientID.
                if (!cs.IsClientScriptBlockRegistered(cstype, cstype.Name))
                    cs.RegisterClientScriptBlock(cstype, cstype.Name,
                                                 string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", ResolveClientUrl(JavaScript)));
                // The init script declares a global variable named after ClientID, which the
                // onclick handlers built above call; FUC.SavedLink is written unquoted.
                if (!cs.IsClientScriptBlockRegistered(cstype, string.Format("{0}_init", ClientID)))
                    cs.RegisterClientScriptBlock(cstype, string.Format("{0}_init", ClientID),
                                                 string.Format("<script type=\"text/javascript\">var {0} = new FilesDropDownButtonControl('{0}','{1}','{2}',{3});</script>",
                                                               ClientID, UniqueID, UploadModuleSkipKB, FUC.SavedLink));
            }
            base.OnPreRender(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // UniqueID is written on the tag as well as passed to the init script.
            writer.AddAttribute("uniqueid", UniqueID);
            // The after-click script of the page (as DocumentControl writes its own), when it sets one.
            if (ClientOnAfterClick.Length > 0)
                writer.AddAttribute("ClientOnAfterClick", ClientOnAfterClick);
            // The icon is empty when no file is saved; otherwise WebResourceHelper derives it from
            // the saved row's extension.
            writer.AddAttribute("icon", FUC.SavedRow == null ? string.Empty : WebResourceHelper.GetAssociatedImageUrl(FilesUpdController.GetExt(FUC.SavedRow)));
        }

        /// <summary>
        /// Действие над файлом: "select:путь загруженного файла", "open", "create", "recreate", "clear".
        /// Ответ - JSON:{action=...;path=...;name=...;link=...} (link - ключ прикрепленного файла, 0 - нет)
        /// </summary>
        [Method]
        public virtual string ItemClicked(string e)
        {
            // The string is split at the first colon only when that colon is past position 0. For
            // example, select:C:\tmp\a.doc gives area select and parameter C:\tmp\a.doc. A string
            // starting with a colon is taken whole as the area and reaches the default case.
            string area = e.IndexOf(":") > 0 ? e.Substring(0, e.IndexOf(":")) : e;
            string parametr = e.IndexOf(":") > 0 ? e.Substring(e.IndexOf(":") + 1) : string.Empty;
            // Runs before every action, but only when UC and its Row are both set.
            if (FUC.UC != null && FUC.UC.Row != null)
                FUC.Fill(FUC.UC);
            ClientEvents clientEvent;
            string path = null;
            string error = null;
            // Action words match in any case; an unknown word throws ArgumentException before
            // onClientEvent is raised.
            switch (area.ToLowerInvariant())
            {
                case "select":
                    clientEvent = ClientEvents.Select;
                    // The parameter arrives URL-encoded and is decoded before FUC.Load gets it.
                    FUC.Load(HttpUtility.UrlDecode(parametr));
                    break;
                case "clear":
                    clientEvent = ClientEvents.Clear;
                    FUC.Clear();
                    break;
                case "create":
                case "recreate":
                case "open":
                    // The three file actions share one path and differ only in the event raised; a
                    // null from ToFile becomes the error text and an empty path in the reply.
                    clientEvent = area.Equals("open", StringComparison.InvariantCultureIgnoreCase) ? ClientEvents.Open
                                  : area.Equals("create", StringComparison.InvariantCultureIgnoreCase) ? ClientEvents.Create : ClientEvents.Recreate;
                    path = FUC.ToFile();
                    if (path == null)
                        error = "Файл не прикреплен";
                    else
                        path = Utils.Misc.GetAbsolutePath(path);
                    break;
                default:
                    throw new ArgumentException(string.Format("Неизвестное действие {0}", e));
            }
            // Handlers run after FUC has changed and before the reply is built, so the reply
            // reflects anything they change.
            if (onClientEvent != null)
                onClientEvent(clientEvent);
            // Doubled braces give literal { and }; path and name are escaped for the single-quoted
            // values. For example, open with no file gives action='open';path='';error='Файл не
            // прикреплен'.
            return string.Format("JSON:{{action='{0}';path='{1}';name='{2}';icon='{3}';error='{4}';link='{5}'}}", area.ToLowerInvariant(),
                                 path == null ? string.Empty : HttpUtility.JavaScriptStringEncode(path),
                                 FUC.SavedRow == null ? string.Empty : HttpUtility.JavaScriptStringEncode(FUC.SavedRow["NAME"].ToString()),
                                 FUC.SavedRow == null ? string.Empty : WebResourceHelper.GetAssociatedImageUrl(FilesUpdController.GetExt(FUC.SavedRow)),
                                 error ?? string.Empty, FUC.SavedLink);
        }
    }
}
