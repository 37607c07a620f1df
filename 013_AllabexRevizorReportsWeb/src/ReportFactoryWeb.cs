/*
 * Handles an HTTP request that carries a non-empty ReportFactoryWeb header and produces a report
 * for the page named by the pageid query value. It takes a report object and its parameters from
 * session, runs the report, and writes one JSON object with either a "value" or an "error" entry.
 * ProcessRequest stores the context in m_context before ReportGenerate reads the session through
 * it. CreateProductReport supplies WebProductReport instances for the factory.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.Logging;

namespace Allabex.Revizor.Reports.Web
{
    /// <summary>
    /// Класс, предназначенный для создания отчетов для web
    /// </summary>
    public class ReportFactoryWeb : AbstractFactoryReport, IHttpHandler, IRequiresSessionState
    {
        #region Свойства и поля

        /// <summary>
        /// Текущий контекст страницы
        /// </summary>
        private HttpContext m_context;

        #endregion

        #region Методы

        #region HTTPHandler

        /// <summary>
        /// Обработка web-запроса
        /// </summary>
        /// <param name="context">Текущий контекст</param>
        public void ProcessRequest(HttpContext context)
        {
            m_context = context;
            HttpRequest request = context.Request;
            // When the header is missing or empty, nothing is written to the response.
            if (string.IsNullOrEmpty(request.Headers["ReportFactoryWeb"]))
                return;

            string pageid = request.QueryString["pageid"];
            HttpResponse response = context.Response;
            Json result = new Json();
            try
            {
                // Exactly one key is added. The client gets "value" on success, or "error" holding
                // the exception message, including the exceptions ReportGenerate throws.
                result.Add("value", ReportGenerate(pageid));
            }
            catch (Exception ex)
            {
                result.Add("error", ex.Message);
            }

            response.Write(result.ToString());
            response.End();
        }

        /// <summary>
        /// Значение, указывающее на возможность использования экземпляра класса HTTPHandler
        /// </summary>
        public bool IsReusable
        {
            // Returning false keeps an instance from being shared between requests, which matters
            // because m_context holds per-request state.
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Генерирование отчета
        /// </summary>
        /// <param name="pageID"></param>
        /// <returns></returns>
        private string ReportGenerate(string pageID)
        {
            // Both keys come from pageid, so "7" reads REPORTWEB_7 and PARAMETERS_7. Both entries
            // must already be in session, or the call throws.
            WebProductReport report = m_context.Session[string.Format("REPORTWEB_{0}", pageID)] as WebProductReport;
            Parameters pars = m_context.Session[string.Format("PARAMETERS_{0}", pageID)] as Parameters;
            if (report == null || pars == null)
                throw new ArgumentException("Невозможно выполнить получения отчета.");

            List<string> files = report.CreateReport(pars);
            if (files.Count == 0)
                throw new ApplicationException("Список файлов пуст!");

            // Only the first file is used. A value starting with '#' is returned unchanged instead
            // of being converted to a path.
            string outFile = files[0];

            if(outFile.StartsWith("#"))
                return outFile;

            string url = global::Allabex.Revizor.Web.UI.Utils.Misc.GetAbsolutePath(outFile);
            Loggers.Main.InfoFormat("Сформированный путь к файлу: {0}", url);
            return url;
        }

        /// <summary>
        /// Создание нового экземпляра отчета
        /// </summary>
        /// <returns>Новый экземпляр</returns>
        public override AbstractProductReport CreateProductReport()
        {
            return new WebProductReport();
        }

        #endregion
    }
}
