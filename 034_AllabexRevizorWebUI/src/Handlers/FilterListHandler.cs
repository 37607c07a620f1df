/*
 * Answers AJAX filter requests for list pages that keep a ListController in session under their
 * page id. A form field picks the action. "prepare" seeds FORMPARAMS_ and PARAMETERS_ session
 * entries for a filter form and returns its height. "set" applies whatever PARAMETERS_ holds and
 * reloads data. "clear" drops the filter and reloads. Each reply is a JSON object with either
 * "value" or "error".
 */
using System;
using System.Web;
using System.Web.SessionState;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core;

namespace Allabex.Revizor.Web.UI.Handlers
{
    public class FilterListHandler : IHttpHandler, IRequiresSessionState
    {
        #region Private
        private HttpContext m_context = null;
        #endregion

        #region IHttpHandler Members
        public void ProcessRequest(HttpContext context)
        {
            m_context = context;
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            // Requests without this header get an empty response, since nothing is written before
            // returning.
            if (string.IsNullOrEmpty(request.Headers["FilterListHandler"]))
                return;

            Json json = new Json();

            try
            {
                string pageID = request.Form["pageid"];
                string action = request.Form["action"];
                string value = string.Empty;
                // A missing or unknown action leaves value empty, so the reply is {"value": ""}.
                switch (action)
                {
                    case "prepare":
                        value = this.PrepareFilter(pageID).ToString();
                        break;
                    case "set":
                        value = this.SetFilter(pageID);
                        break;
                    case "clear":
                        value = this.ClearFilter(pageID);
                        break;
                }
                json.Add("value", value);
            }
            catch (Exception ex)
            {
                // This includes the ArgumentException thrown when the session holds no controller
                // for the page id.
                json.Add("error", ex.Message);
            }
            response.Write(json.ToString());
            // End sits outside the try, so the ThreadAbortException it raises is not turned into
            // an error entry.
            response.End();
        }

        /// <summary>
        /// Reported not reusable because each request overwrites m_context, so one instance must not
        /// see another request's context.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Public
        public int PrepareFilter(string pageID)
        {
            // The session key is the raw page id; "as" gives null for any other type stored there.
            ListController controller = m_context.Session[pageID] as ListController;
            if (controller == null)
                throw new ArgumentException("Нет данных");

            // Подготовка
            WebFormParams formParams = new WebFormParams();
            formParams.FormParams = controller.FilterFormParameters;
            formParams.Caption = controller.GetFormText(string.Empty) + " - Фильтр";
            formParams.Name = controller.Code + "Filter";
            formParams.Dialog = true;

            // Запись основных данных
            HttpContext.Current.Session[string.Format("FORMPARAMS_{0}", pageID)] = formParams;
            // When the controller has no filter, PARAMETERS_ is left untouched, so a value stored
            // earlier stays.
            if (controller.FilterParameters != null)
                HttpContext.Current.Session[string.Format("PARAMETERS_{0}", pageID)] = controller.FilterParameters;

            m_context.Session[pageID] = controller;

            // ProcessRequest converts this height to text for the reply.
            return ParamControlsFactory.GetContentHeight(controller.FilterFormParameters);
        }

        public string SetFilter(string pageID)
        {
            ListController controller = m_context.Session[pageID] as ListController;
            if (controller == null)
                throw new ArgumentException("Нет данных");

            // Получение параметров
            Parameters parameters = HttpContext.Current.Session[string.Format("PARAMETERS_{0}", pageID)] as Parameters;
            // With nothing stored, this returns "0" without querying, the same text as an empty
            // result.
            if (parameters == null)
                return "0";

            // Установка фильтров
            controller.FilterParameters = parameters;

            // Выборка
            controller.GetData();
            // The same object is stored back under the page id after its data is reloaded.
            m_context.Session[pageID] = controller;

            // Кол-во отображаемых рядов
            return DataUtils.GetRowCount(controller.Data.DataSet, true).ToString();
        }

        public string ClearFilter(string pageID)
        {
            ListController controller = m_context.Session[pageID] as ListController;
            if (controller == null)
                throw new ArgumentException("Нет данных");

            // Установка фильтров
            controller.FilterParameters = null;
            // Clearing the key means a later "set" finds no parameters and returns "0" until new
            // ones are stored.
            HttpContext.Current.Session[string.Format("PARAMETERS_{0}", pageID)] = null;

            // Выборка
            controller.GetData();
            m_context.Session[pageID] = controller;

            // Кол-во отображаемых рядов
            return DataUtils.GetRowCount(controller.Data.DataSet, true).ToString();
        }

        #endregion
    }
}
