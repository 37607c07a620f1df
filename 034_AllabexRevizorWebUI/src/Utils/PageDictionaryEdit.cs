using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// Base of the pages that edit one dictionary row. The row's controller is the one the list put in
    /// session under "DUC_" + PageId (ListUtilsHandler, DictionaryUtils); the page's [AjaxMethod]s run on
    /// a new instance with no request, so PageId and ProfileKey are kept in session too.
    /// </summary>
    public class PageDictionaryEdit : Page
    {
        private const string PageIdKey = "PageId_PageDictionaryEdit";

        private string m_pageId;

        /// <summary>
        /// Registers the [AjaxMethod]s of this base (ColumnValueChanged) for the page's client script.
        /// </summary>
        public static void RegisterAjax()
        {
            Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));
        }

        /// <summary>
        /// Identifier of the calling list's page; when none is given, the one of the open editor of this type in
        /// this session (a nested editor of another type keeps its own; one of the same type gives it back as it
        /// closes, by Save or Cancel, to the editor it was opened over), else the last one set by any page.
        /// </summary>
        public string PageId
        {
            get { return m_pageId ?? HttpContext.Current.Session[EditorPageIdKey] as string ?? HttpContext.Current.Session[PageIdKey] as string; }
            set
            {
                m_pageId = value;
                HttpContext.Current.Session[PageIdKey] = value;
                if (HttpContext.Current.Session[EditorPageIdKey] as string != value)
                    HttpContext.Current.Session[OuterPageIdKey(value)] = HttpContext.Current.Session[EditorPageIdKey];
                HttpContext.Current.Session[EditorPageIdKey] = value;
            }
        }

        /// <summary>
        /// Session key of the page id of this editor's type.
        /// </summary>
        private string EditorPageIdKey
        {
            get { return PageIdKey + "_" + EditorType.FullName; }
        }

        /// <summary>
        /// Session key of the page id of the editor of this type that the editor with pageId was opened over.
        /// </summary>
        private string OuterPageIdKey(string pageId)
        {
            return EditorPageIdKey + "_" + pageId;
        }

        /// <summary>
        /// The editor closes (Save or Cancel): the editor of this type it was opened over is again the one of PageId.
        /// </summary>
        private void GiveBackPageId()
        {
            HttpContext.Current.Session[EditorPageIdKey] = HttpContext.Current.Session[OuterPageIdKey(m_pageId)];
        }

        /// <summary>
        /// The page's code-behind type, whose new instance runs the page's [AjaxMethod]s (not the "ASP" type
        /// compiled from the markup).
        /// </summary>
        private Type EditorType
        {
            get
            {
                Type type = GetType();
                return type.Namespace == "ASP" && type.BaseType != null ? type.BaseType : type;
            }
        }

        /// <summary>
        /// Controller of the row being edited.
        /// </summary>
        public UpdController Controller
        {
            get { return HttpContext.Current.Session[string.Format("DUC_{0}", PageId)] as UpdController; }
        }

        /// <summary>
        /// The object the calling page gave the list for this editor (ListUtilsHandler keeps it under
        /// "Tag_" + PageId).
        /// </summary>
        public object Tag
        {
            get { return HttpContext.Current.Session["Tag_" + PageId]; }
        }

        /// <summary>
        /// Key of the page's grid profiles (a format with {0} for the grid where the page has several).
        /// </summary>
        public string ProfileKey
        {
            get { return HttpContext.Current.Session[string.Format("ProfileKey_{0}", PageId)] as string; }
            set { HttpContext.Current.Session[string.Format("ProfileKey_{0}", PageId)] = value; }
        }

        /// <summary>
        /// Loading of the page: the row to edit must be there; a row of a list the user may not
        /// change is shown read-only.
        /// </summary>
        protected void OnLoad(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_pageId) && !string.IsNullOrEmpty(Request.QueryString["PageId"]))
                PageId = Request.QueryString["PageId"];
            if (Controller == null || Controller.Row == null)
                throw new Exception("Нет данных!");
            SetReadOnly();
        }

        /// <summary>
        /// Window title: the dictionary's form text for the row's state.
        /// </summary>
        public string GetTitle()
        {
            string action = Controller.Row.RowState == DataRowState.Added ? "New" : "Edit";
            return Misc.PadString(Controller.GetFormText(action));
        }

        /// <summary>
        /// Arguments of the client DictionaryDialog: the page id and the client object of the page's
        /// [AjaxMethod]s (registered here for pages that register only this base).
        /// </summary>
        public string GetBaseArgs()
        {
            Type type = EditorType;
            Utility.RegisterTypeForAjax(type, this);
            var attributes = (AjaxNamespaceAttribute[])type.GetCustomAttributes(typeof(AjaxNamespaceAttribute), true);
            string client = attributes.Length > 0 ? attributes[0].ClientNamespace : type.FullName;
            return string.Format("'{0}', {1}", HttpUtility.JavaScriptStringEncode(PageId), client);
        }

        /// <summary>
        /// Writes a value the user changed into the edited row ("" or null clears it); the row is
        /// written to the database on Save or Apply.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ColumnValueChanged(string pageId, string column, object value)
        {
            PageId = pageId;
            if (Controller == null || Controller.Row == null)
                return "#Нет данных!";
            DataColumn dataColumn = Controller.Row.Table.Columns[column];
            if (dataColumn == null)
                return string.Empty;
            try
            {
                if (value == null || value is string && ((string)value).Trim().Length == 0)
                    Controller.Row[dataColumn] = DBNull.Value;
                else if (value is string && dataColumn.DataType != typeof(string))
                    Controller.Row[dataColumn] = System.Convert.ChangeType(((string)value).Replace(" ", string.Empty), dataColumn.DataType, new CultureInfo("ru-RU"));
                else
                    Controller.Row[dataColumn] = System.Convert.ChangeType(value, dataColumn.DataType, new CultureInfo("ru-RU"));
            }
            catch (FormatException)
            {
                return string.Format("#Неверное значение поля \"{0}\": {1}", dataColumn.Caption, value);
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes the page's fields read-only when the user may not change rows of the list.
        /// </summary>
        public void SetReadOnly()
        {
            ListController list = Controller == null ? null : Controller.List;
            SetReadOnly(list != null && (list.Access & ObjAccessMask.MayUpdate) == 0);
        }

        /// <summary>
        /// Makes the page's fields read-only (a row the user may only look at).
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            if (readOnly && Form != null)
                WebUtils.SetReadOnly(Form);
        }

        /// <summary>
        /// Saves the grid settings sent by the client under the page's profile key.
        /// </summary>
        public void SaveGridSettings(string strGridSettings)
        {
            if (!string.IsNullOrEmpty(strGridSettings) && !string.IsNullOrEmpty(ProfileKey))
                GridUtils.SaveProfile(strGridSettings, string.Format("GRID_{0}", ProfileKey), GridSettingsMask.None);
        }

        /// <summary>
        /// The page's own check before saving: "" when the row may be saved, else "#" and the message, or
        /// "&" and a question (several joined by ";") that the user answers before the row is saved.
        /// </summary>
        protected virtual string CheckSave()
        {
            return string.Empty;
        }

        /// <summary>
        /// Message of the required fields left empty, "" when there are none.
        /// </summary>
        protected string CheckForDBNull()
        {
            var empty = new System.Collections.Generic.List<string>();
            foreach (DataColumn column in Controller.Row.Table.Columns)
                if (!column.GetAllowDBNull() && !column.AutoIncrement && column.ColumnName != "LINK" && Controller.Row.IsNull(column))
                    empty.Add(column.Caption);
            return empty.Count == 0 ? string.Empty : "Не заполнены обязательные поля: " + string.Join(", ", empty.ToArray());
        }

        /// <summary>
        /// Saves the row and ends its editing: "" on success, else "#" and the message.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Save(string pageId)
        {
            PageId = pageId;
            string result = Check();
            if (!string.IsNullOrEmpty(result))
                return result;
            if (!Controller.Save())
                return "#" + Controller.ErrorMessage;
            GiveBackPageId();
            return string.Empty;
        }

        /// <summary>
        /// Saves the row and keeps it open for editing: "" on success, else "#" and the message.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Apply(string pageId)
        {
            PageId = pageId;
            string result = Check();
            if (!string.IsNullOrEmpty(result))
                return result;
            return Controller.Apply() ? string.Empty : "#" + Controller.ErrorMessage;
        }

        /// <summary>
        /// Drops the changes of the row.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void Cancel(string pageId)
        {
            PageId = pageId;
            if (Controller != null)
                Controller.Cancel();
            GiveBackPageId();
        }

        /// <summary>
        /// The user agreed to the questions ("&") of the page's check: the next Save or Apply goes on without them.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void AgreeToSave(string pageId)
        {
            PageId = pageId;
            HttpContext.Current.Session["AgreeToSave_" + PageId] = true;
        }

        private string Check()
        {
            if (Controller == null || Controller.Row == null)
                return "#Нет данных!";
            string result = CheckSave();
            bool agreed = HttpContext.Current.Session["AgreeToSave_" + PageId] != null;
            HttpContext.Current.Session.Remove("AgreeToSave_" + PageId);
            return agreed && result.StartsWith("&", StringComparison.Ordinal) ? string.Empty : result;
        }
    }
}
