using System;
using AjaxPro;
using System.Web;
using Allabex.Revizor.DomainControllers;
using SafeCache = Allabex.Revizor.Web.UI.Cache.SafeCache<Allabex.Revizor.DomainControllers.DictionaryListController>;
using Allabex.Revizor.Web.UI.Controls;

namespace Allabex.Revizor.Web.UI.Utils
{
    /// <summary>
    /// Сервисные функции для работы с диалогами.
    /// </summary>
    [AjaxNamespace("DictionaryUtils")]
    public static class DictionaryUtils
    {
        /// <summary>
        /// Загружает данные в буффер с параметрами.
        /// </summary>
        /// <param name="link">Идентификатор связанного объекта.</param>
        /// <param name="linkself">Идентификатор собственного связанного объекта (при рекурсиях).</param>
        /// <param name="action">Тип загрузки данных.</param>
        /// <param name="pageid">Идентификатор страницы.</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public static string GetData(int link, int linkself, string action, int pageid)
        {
            // Holds "page;height" for the client, or "#" followed by an error text; the "#" prefix
            // marks failure.
            string goURl;
            
            // Ключ для доступа к хранилищу, в котором находится объект DictionaryListController.
            string key =HttpContext.Current.Session[string.Format("ListID_{0}", pageid)] as string;
            //В случае когда мы долго сидим на форме или отключен cookie
            if (key == null)
            { throw new Exception("Нет данных!"); }
            // The session only stores the cache key; the controller itself lives in SafeCache
            // under that key.
            DictionaryListController listcontroller = SafeCache.GetObject(key);
            //Метод завязан на закрытии и открытии спец диалогов по SPvarParam
            object extraobject = HttpContext.Current.Session[key+"_ExtraObject"];
            UpdController buffer = listcontroller.UpdController;
            
            // An unknown action leaves res false, so the method returns "#" plus the buffer's
            // current ErrorMessage.
            bool res = false;
            try
            {
                switch (action)
                {
                    case "Edit":
                        // Edit opens an existing row by the list controller's link.
                        res = buffer.Edit(link);/* link - контроллера списка */
                        break;
                    case "New":
                        res = buffer.Add(linkself);/* linkself - контроллера списка */
                        break;
                    case "NewSelf":
                        // Adds under a child controller's link rather than linkself, as in "New".
                        res = buffer.Add(link);/* link - контроллера дочернего контроллера в списке */
                        break;
                    case "NewSame":
                        res = buffer.AddSame(link);
                        break;
                }
                if (!res) return String.Format("#{0}", buffer.ErrorMessage);
                else
                {
                    // Only the first element is used as the generic page's dialog height; for
                    // known codes below it is computed but then overwritten.
                    int height = DictionaryControlsFactory.GetContentHeight(buffer)[0];
                    goURl = "Editing.aspx;" + height;
                    // Dictionaries with their own edit page replace the URL and fixed height;
                    // unlisted codes keep Editing.aspx.
                    switch (buffer.Code)
                    {
                        case "DICTIONARY_SADR":
                            goURl = "EditSAdr.aspx;340";
                            break;
                        case "DICTIONARY_SORG":
                            goURl = "EditSOrg.aspx;582";
                            break;
                        case "DICTIONARY_SPERSON":
                            goURl = "EditSPerson.aspx;492";
                            break;
                        case "DICTIONARY_SVARPARAM":
                            // SVARPARAM keeps the generic page but stores the session's extra
                            // object in FORMNAME first, so it must happen before the buffer is
                            // saved.
                            buffer.Row["FORMNAME"] = extraobject;
                            break;
                        case "DICTIONARY_SDOCVID":
                            goURl = "EditSDOCVID.aspx;291";
                            break;
                        case "DICTIONARY_SINFO":
                            goURl = "EditSInfo.aspx;253";
                            break;
				        case "DICTIONARY_SCALC":
                            goURl = "EditSCalc.aspx;295";
                            break;
                        case "DICTIONARY_STASK":
                            // Width and height given as "100pc", so this one has three parts
                            // instead of two.
                            goURl = "EditSTask.aspx;100pc;100pc";
                            break;
                    }
                    // Saved per page so Cancel can find the same buffer later.
                    HttpContext.Current.Session[string.Format("DUC_" + "{0}", pageid)] = buffer;
                }
            }
            catch (Exception e)
            {
                // Exceptions are returned to the client in the same "#message" form as a failed
                // action.
                goURl = "#" + e.Message;
            }

            return goURl;
       
        }

        /// <summary>
        /// Отмена редактирования.
        /// </summary>
        /// <param name="pageid">Уникальный идентификатор страницы.</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public static void Cancel(int pageid)
        {
            UpdController buffer =
                HttpContext.Current.Session[string.Format("DUC_" + "{0}", pageid)] as UpdController;
            // Missing or expired session entry is ignored; nothing to cancel.
            if (buffer != null) { buffer.Cancel(); }
        }
    }
}
