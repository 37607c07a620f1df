using System;
using System.Collections.Generic;
using System.Web;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Text.RegularExpressions;
using Allabex.Core.Data;
using Allabex.Core.Logging;
using Allabex.Core.Utils;
using System.IO;
using Allabex.Revizor.Web.UI.Utils;

namespace Allabex.Revizor.Reports.Web
{
	/// <summary>
	/// Продукт для генерации отчетов под web
	/// </summary>
	public class WebProductReport : AbstractProductReport
	{
		/// <summary>
		/// Класс работы с отчетами
		/// </summary>
		private ReportsController m_rc;

		/// <summary>
		/// Класс работы с отчетами
		/// </summary>
		public ReportsController RC
		{
			get { return m_rc; }
		}

		/// <summary>
		/// Создание параметров формы отчета
		/// </summary>
		/// <param name="linkVar">Линк запроса</param>
		/// <param name="objCode">Код объекта</param>
		/// <param name="title">Название отчета</param>
		/// <param name="objectLink">Линк объекта</param>
		/// <param name="gateCode">Код шлюза</param>
		/// <returns></returns>
		public override object CreateFormParams(int linkVar, string objCode, string title, int objectLink, string gateCode)
		{
			this.m_rc = new ReportsController(linkVar, objCode, title);
			m_rc.GetSqueryObjects();

            // Without a user session the profile is loaded for an empty user name.
            ConnectionSettings settings = System.Web.HttpContext.Current.Session["UserSession"] as ConnectionSettings;
            string user = settings != null ? settings.UserName : string.Empty;
			m_rc.LoadProfile(user);

			FormParameters resultfpar = m_rc.GetReportFormParameters();

			return resultfpar;
		}

		/// <summary>
		/// Событие, возникающее после генерации параметров отчета
		/// </summary>
		/// <param name="fpars">Параметры формы</param>
		/// <param name="pars">Параметры</param>
		public void AfterGenerateFormParameters(FormParameters fpars, Parameters pars)
		{
			foreach (Misc.FormParameter fpar in fpars)
			{
				// Для словаря добавляем клиентское событие, которое перед его открытием вызывает определенный запрос
				if (fpar.ControlType == "Dictionary")
				{
					Otbor Otb = this.m_rc.Otbors.GetParamByName(fpar.Name) as Otbor;

                    // The handler is attached only when the filter condition holds an '@' after
                    // its first character; an '@' at position zero is not counted.
                    if (Otb != null && Otb.WhereCond.IndexOf('@') > 0)
					{
						DictionaryControl dc = (DictionaryControl)fpar.ParameterControl;
						// Builds a call such as Dict_OnClick('ctl_1','Region') so the client
						// handler knows which control and parameter were clicked.
						dc.ClientOnClick = string.Format("Dict_OnClick('{0}','{1}')", dc.ClientID, fpar.Name);
					}
				}
			}
		}

		/// <summary>
		/// Создает веб-отчет
		/// </summary>
		/// <param name="pars">параметры отчета</param>
		/// <returns>коллекцию строк, содержащих пути к файлам</returns>
        public override List<string> CreateReport(Parameters pars)
        {
            string outpath = GetOutHttp();
            return m_rc.CreateReport(pars, PathHelper.TempPath, outpath);
        }

        public static string GetOutHttp()
        {
            string host = System.Web.HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + HttpRuntime.AppDomainAppVirtualPath;
            if (host.IndexOf("localhost") < 0)
                host = Regex.Replace(host, @":\d+", "");
            // Removing the physical application root turns the temporary folder into a path
            // relative to the site.
            string relpath = PathHelper.TempPath.Replace(System.Web.HttpContext.Current.Server.MapPath("~/"), "");
            // Backslashes from the file system path are turned into slashes so the result is
            // usable as a web address.
            string outpath = Path.Combine(host, relpath).Replace("\\", "/");

            Loggers.Main.InfoFormat("Сформированный виртуальный путь: {0}", outpath);

            return outpath;
        }

        public static string GetUserReportPath()
        {
            ConnectionSettings settings = System.Web.HttpContext.Current.Session["UserSession"] as ConnectionSettings;
            // Falls back to the shared user folder when no user session exists.
            string userpath = settings != null ? PathHelper.GetUserPath(settings.UserName) : PathHelper.UserPath;
            // Trailing backslashes are trimmed first so that exactly one backslash comes before
            // "Reports".
            string pathReports = string.Format(@"{0}\Reports", userpath.TrimEnd('\\'));

            return pathReports;
        }
	}
}
