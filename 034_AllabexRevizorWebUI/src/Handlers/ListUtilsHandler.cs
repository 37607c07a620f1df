/*
 * Serves AJAX calls from list pages. A request must carry the ListUtilsHandler header and the
 * pageid and action query keys; the action picks a filter, delete, replace, currency-rate or
 * record-editing helper. The outcome goes back as one JSON object holding "value", "error" or keys
 * specific to the action. The helpers share per-page state through the ASP.NET session, keyed by
 * the page id: the list controller sits under the bare id, filter data under FORMPARAMS_ and
 * PARAMETERS_ prefixes, and the edited record controller under DUC_. "set" reads the PARAMETERS_
 * entry that "prepare" may store, and "cancel" acts only on a controller left there by an earlier
 * edit action.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Data;
using System.Reflection;

using Allabex.Core.ResourcesHelper;
using Infragistics.WebUI.UltraWebGrid;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;

using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Utils;

using Storage = Allabex.Revizor.Web.UI.Cache.SafeCache<Allabex.Revizor.DomainControllers.DictionaryListController>;

using LogLevel = Allabex.Core.Logging.LogManager.Level;

using Allabex.Core.Utils;
using Allabex.Core.WebResources;
using Allabex.Core.Logging;

using System.Web.Script.Serialization;
using System.Collections.Generic;
using Allabex.Revizor.Web.UI.Pages.ExecControllers;

using System.Text;

using utils = Allabex.Revizor.Web.UI.Utils;
using Convert = System.Convert;


#endregion

namespace Allabex.Revizor.Web.UI.Handlers
{
	/// <summary>
	/// Сводный шаблон для обработки вызовов по AJAX (контроли из Revizor, пока что)
	/// </summary>
	public class ListUtilsHandler : IHttpHandler, IRequiresSessionState
	{

		/// <summary>
		/// Context of the current request, set first in ProcessRequest and read by the private
		/// helpers. Because IsReusable is false, ASP.NET does not reuse an instance, so this field
		/// is not shared between requests.
		/// </summary>
		private HttpContext m_context;
		/// <summary>
		/// Page id from the query string; every session key the helpers use is built from it.
		/// </summary>
		private string m_pageID;

		#region IHttpHandler Members

		/// <summary>
		/// Обработчик запроса
		/// </summary>
		/// <param name="context">Контекст вызова</param>
		public void ProcessRequest(HttpContext context)
		{
			m_context = context;

		    HttpRequest request = context.Request;
			// Requests without this header end here with nothing written, so only callers that set
			// it get a JSON reply.
			if (string.IsNullOrEmpty(request.Headers["ListUtilsHandler"]))
				return;
			
            // Collected once so the presence checks below can use Contains on the key names.
            var query = request.QueryString.AllKeys.ToList();			

			Utils.Json result = new Utils.Json();
			try
			{
				// A missing key is not sent as an HTTP error; the catch below turns it into an
				// "error" entry.
				if (!query.Contains("pageid") || !query.Contains("action"))
					throw new ArgumentException("Не найдены обязательные параметры");
				m_pageID = request.QueryString["pageid"];
				string action = request.QueryString["action"];
				
				string value = string.Empty;
				// Actions that fill value have it wrapped under "value" afterwards. kursexists and
				// the edit actions replace the whole result object instead, while cancel and
				// cleandata leave it empty, and so does an unknown action.
				switch (action)
				{
					case "prepare":
						value = PrepareFilter().ToString();
						break;
					case "set":
						value = SetFilter();
						break;
					case "clear":
						value = ClearFilter();
						break;
					case "delete":
						// For delete, link holds one id or a ';'-separated id list, and what
						// selects how it is parsed (see Delete).
						string link = query.Contains("link") ? request.QueryString["link"] : null;
						string what = query.Contains("what") ? request.QueryString["what"] : null;
						string paramtype = query.Contains("paramtype") ? request.QueryString["paramtype"] : null;
						value = Delete(link, what, paramtype);
						break;
					case "replace":
						// Convert treats a null string as 0 or false, so a missing dict, to or
						// delete key does not throw here; malformed text does throw and is
						// reported under "error".
						int dict = Convert.ToInt32(request.QueryString["dict"]);
						string linksFrom = request.QueryString["from"];
						int linkTo = Convert.ToInt32(request.QueryString["to"]);
						bool deleteAfter = Convert.ToBoolean(request.QueryString["delete"]);
						value = ReplaceLink(dict, linksFrom, linkTo, deleteAfter);
						break; 
					case "kursexists":
						result = KursExists(request.QueryString["val"], request.QueryString["date"]);
						break;
					case "kursrecalc":
						value = ReCalcSumma(request.QueryString["val"], request.QueryString["date"], request.QueryString["summa"], request.QueryString["toVal"]);
						break;
					case "New":
					case "NewSelf":
					case "NewSame":
					case "Edit":
						// All four edit actions parse both link and linkSelf with int.Parse, so
						// both must be present and numeric even though each action uses only one
						// of them; otherwise the exception ends up under "error".
						result = GetData(int.Parse(request.QueryString["link"]), int.Parse(request.QueryString["linkSelf"]), action);
						break;
					case "cancel":
						Cancel();
						break;
					case "cleandata":
						CleanData.Exec();
						break;
				}

				// Line breaks become the two-character text \n so the value stays on one line. An
				// empty value, such as a successful replace, adds no "value" key at all.
				if (!string.IsNullOrEmpty(value))
				{ value = value.Replace(Environment.NewLine, @"\n"); result.Add("value", value); }

			}
			catch (Exception ex)
			{
				// Any failure is reduced to its message, including the "Нет данных"
				// ArgumentExceptions thrown by the helpers.
				result.Add("error", ex.Message);
			}

			HttpResponse response = context.Response;
			// Caching is disabled because identical query strings, such as a repeated "set", must
			// return fresh row counts.
			response.Cache.SetCacheability(HttpCacheability.NoCache);
		
			response.Write(result.ToString());
			// Processing of the request stops once the JSON has been written.
			response.End();
		}

		/// <summary>
		/// Выключение повторного использования объекта
		/// </summary>
		public bool IsReusable
		{ get { return false; } }

		#endregion

		#region Фильтрация записей

		/// <summary>
		/// Подготавливает данные для фильтра (формы)
		/// </summary>
		/// <returns>Высота (количество строк в форме)</returns>
		private int PrepareFilter() 
		{
			// The list controller must already be in the session under the bare page id; otherwise
			// the reply is the "Нет данных" error.
			ListController _controller = m_context.Session[m_pageID] as ListController;
			if (_controller == null)
				throw new ArgumentException("Нет данных");

			WebFormParams _params = new WebFormParams();
			_params.FormParams = _controller.FilterFormParameters;
			_params.Caption = _controller.GetFormText(string.Empty) + " - Фильтр";
			_params.Name = _controller.Code + "Filter";
			_params.Dialog = true;

			// Stored per page id, so each list page in the same session keeps its own filter form
			// description.
			m_context.Session[string.Format("FORMPARAMS_{0}", m_pageID)] = _params;

			// Filter values are copied only when present, so an older PARAMETERS_ entry stays
			// untouched if the controller has none.
			if (_controller.FilterParameters != null)
				m_context.Session[string.Format("PARAMETERS_{0}", m_pageID)] = _controller.FilterParameters;

			m_context.Session[m_pageID] = _controller;
			// The returned height comes from the same form parameters that were stored above;
			// ProcessRequest sends it as a string under "value".
			return ParamControlsFactory.GetContentHeight(_controller.FilterFormParameters);
		}

		/// <summary>
		/// Устанавливает указанный фильтр формы для использования в выборке
		/// </summary>
		/// <returns>Количество строк в списке</returns>
		private string SetFilter() 
		{
			ListController _controller = m_context.Session[m_pageID] as ListController;
			if (_controller == null)
				throw new ArgumentException("Нет данных");

			// With no stored parameters there is nothing to apply: "0" is returned and the list
			// data is not reloaded.
			Parameters _parameters = HttpContext.Current.Session[string.Format("PARAMETERS_{0}", m_pageID)] as Parameters;
			if (_parameters == null) 
				return "0";
		
			_controller.FilterParameters = _parameters;
			// GetData reloads the list under the new filter before counting, so the count reflects
			// only the filtered rows.
			_controller.GetData();

			// The controller is written back under the same key after it changes, as the other
			// filter helpers also do.
			m_context.Session[m_pageID] = _controller;
			return DataUtils.GetRowCount(_controller.Data.DataSet, true).ToString();
		}

		/// <summary>
		/// Убирает фильтрацию в списке
		/// </summary>
		/// <returns>Количество строк в списке</returns>
		private string ClearFilter() 
		{
			ListController _controller = m_context.Session[m_pageID] as ListController;
			if (_controller == null)
				throw new ArgumentException("Нет данных");

			// Both the controller's filter and the session copy are cleared, so a later "set"
			// without new parameters returns "0" instead of restoring the old filter.
			_controller.FilterParameters = null;
			HttpContext.Current.Session[string.Format("PARAMETERS_{0}",m_pageID)] = null;

			_controller.GetData();
			m_context.Session[m_pageID] = _controller;
			return DataUtils.GetRowCount(_controller.Data.DataSet, true).ToString();
		}
		#endregion

		private void PrepareColumns(string pageId, string strGridSettings)
		{
			// Takes the page id as an argument rather than using m_pageID, and passes the raw grid
			// settings string to GridUtilits for that controller.
			ListController _controller = m_context.Session[pageId] as ListController;
			if (_controller == null)
				throw new ArgumentException("Нет данных");

			// обработка полученных настроек грида
			GridUtilits.PrepareGridSettings(strGridSettings, _controller, pageId);
		}

		#region Удаление записей из списка

		/// <summary>
		/// Удаляет данные из списка
		/// </summary>
		/// <param name="links">Код удаляемой записи, либо список кодов, разделенных ";"</param>
		/// <param name="action">Режим удаления.</param>
		/// <param name="paramtype">Свойство с вложенным списком, из которого идет удаление</param>
		/// <returns></returns>
		private string Delete(string links, string action, string paramtype)
		{
			ListController _controller = m_context.Session[m_pageID] as ListController;
			if (_controller == null)
				throw new ArgumentException("Нет данных");

			//Проверим есть ли вложенный объект
			if (!string.IsNullOrEmpty(paramtype))
			{
				// When paramtype is given, the deletion targets a nested list. The property named
				// by paramtype, upper-cased, is read from the controller's UpdController, so
				// "items" looks up "ITEMS".
				var properties = TypeDescriptor.GetProperties(_controller.UpdController);
				var property = properties[paramtype.ToUpper()];
				if (property == null)
					throw new Exception(string.Format("Свойства {0} у объекта {1} не существует!", paramtype, _controller));
				// If the property holds something other than a ListController, this yields null,
				// which the check below reports as "Нет данных".
				_controller = property.GetValue(_controller.UpdController) as ListController;
			}
			
			//Это не должно происходить
				if (_controller == null)
				throw new ArgumentException("Нет данных");

			UpdController updController = _controller.UpdController;

			string result = string.Empty;

			// "all" and "self" both split links on ';' and skip empty pieces, so "12;15;" gives
			// [12, 15]. With no action a single id is parsed. Any other action leaves the list
			// empty, nothing is deleted, and "" is returned.
			List<int> linksList = new List<int>();
			if (action == "all")
			{
				foreach (string t in links.Split(new char[] { ';' }))
					if (!string.IsNullOrEmpty(t))
						linksList.Add(Convert.ToInt32(t));
			}

			if (action == "self")
			{
				foreach (string t in links.Split(new char[] { ';' }))
					if (!string.IsNullOrEmpty(t))
						linksList.Add(Convert.ToInt32(t));
			}

			if (string.IsNullOrEmpty(action) && !string.IsNullOrEmpty(links))
				linksList.Add(Convert.ToInt32(links));

			foreach (int id in linksList)
			{
				// A success sets result to the current row count unless an earlier failure has
				// already put a '#' message there. A failure overwrites result with '#', the
				// localized cannot-delete text and, if present, the controller's error on a new
				// line. For ids [1, 2] where 1 fails and 2 succeeds, the reply is the error for 1.
				var flag = updController.Delete(id);
				if (flag)
					result = result.StartsWith("#") ? result : Misc.DataUtils.GetRowCount(_controller.Data.DataSet, true).ToString();
				else
				{
					StringBuilder mess = new StringBuilder();
					mess.Append(ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotDeleteMessage"));
					if (updController.HasErrors)
					{
						mess.AppendLine();
						mess.Append(updController.ErrorMessage);
					}
					result = "#" + mess;
				}
			}

			return result;
		}
		#endregion

		#region Замена в списке найденных ссылок значением из другого списка

		private string ReplaceLink(int linkDict, string linksFrom, int linkTo, bool deleteAfter)
		{
			// The dictionary list for replacement is kept under "dictChooseDict" plus the page id,
			// not under the bare page id.
			var list = HttpContext.Current.Session["dictChooseDict" + m_pageID] as DictionaryListController;
			if (list == null)
				throw new ApplicationException("Нет данных!");

			// Rows.Find searches by the table's primary key, so linkDict must be that key; with no
			// match the reply is "Код не найден!".
			var _row = list.Data.DataSet.Tables[0].Rows.Find(linkDict);

			if (_row == null)
				throw new ApplicationException("Код не найден!");

			// The row's DICTCODE column selects the UpdController that carries out the
			// replacement.
			var updController = UpdManager.Get(_row["DICTCODE"].ToString());

			List<int> listLinksFrom = Utils.Convert.StringToList(linksFrom);

			string result = string.Empty;
			
			try
			{
				// A false return becomes a '#' message built from the localized text and the
				// controller's error. Success leaves result empty.
				var replaced = updController.ReplaceLink(listLinksFrom, linkTo, deleteAfter, false, deleteAfter);

				Loggers.Main.InfoFormat("FormReplace.aspx, Замена выполнена, replaced = {0}", replaced);
				if (!replaced)
					result = string.Format("#{0}{1}{2}", ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotReplaceMessage"), Environment.NewLine, updController.ErrorMessage);
			}
			catch (Exception ex)
			{
				// Exceptions are caught here and turned into a '#' message naming the dictionary
				// form. They never reach ProcessRequest's catch, so the client receives them under
				// "value", not "error".
				result = string.Format("#Ошибка при замене записи справочника {0}{1}{2}", updController.GetFormText(string.Empty), Environment.NewLine, ex.Message);
			}

			return result;
		}
		#endregion

		#region Проверка курса валюты у выбранного контрагента

		/// <summary>
		/// Проверяет существует ли курс для валюты и даты
		/// </summary>
		/// <param name="val">Код валюты</param>
		/// <param name="date">Дата документа</param>
		/// <returns>Возвращает true, если курс существует, в противном случае false</returns>
		public static Utils.Json KursExists(string val, string date)
		{
			int valCode = Convert.ToInt32(val);
            DateTime docDate = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(date);
			bool exist = KursListController.KursExist(valCode, docDate);

			Utils.Json json = new Utils.Json();
			// "exists" and "valName" are always sent; "valKurs" is sent only when a rate exists
			// for that currency and date.
			json.Add("exists", exist);
			json.Add("valName", SVALListController.GetValName(valCode));

			if (exist)
			{
				decimal kurs = KursListController.GetValKurs(valCode, docDate);
				// The decimal separator is forced to '.', so the client gets "92.5" even where the
				// current culture writes "92,5".
				json.Add("valKurs", kurs.ToString().Replace(",", "."));
			}

			return json;
		}

		/// <summary>
		/// Пересчитывает сумму по курсу валюты на дату
		/// </summary>
		/// <param name="val">Код валюты</param>
		/// <param name="date">Дата документа</param>
		/// <returns>Возвращает перерасчитанную сумму</returns>
		public static string ReCalcSumma(string val, string date, string summa, string toVal)
		{
			int valCode = Convert.ToInt32(val);
            DateTime docDate = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(date);
			// '.' is turned into ',' before Convert.ToDecimal parses with the current culture, so
			// "10.50" is read as "10,50".
			Decimal summaValue = Convert.ToDecimal(summa.Replace('.', ','));
			// Only the exact text "1" means true; anything else, null included, means false.
			bool _toVal = toVal == "1";
			Decimal resSumma = KursListController.CalcSummaEx(valCode, docDate, summaValue, _toVal);
			// The result uses '.' as its separator, the same as valKurs.
			return resSumma.ToString().Replace(",",".");
		}

		#endregion
		
		
		#region Редактирование записи

		private Utils.Json GetData(int link, int linkSelf, string action) 
		{
			Utils.Json result = new Utils.Json();

			// The session holds only a cache key under ListID_<pageid>; the
			// DictionaryListController itself is fetched from SafeCache with that key.
			string session = HttpContext.Current.Session[string.Format("ListID_{0}", m_pageID)] as string;
			if (session == null)
				throw new Exception("Нет данных!");

			DictionaryListController list = Allabex.Revizor.Web.UI.Cache.SafeCache<DictionaryListController>.GetObject(session);
			if (list == null)
				throw new Exception("Нет данных!");

			var updController = list.UpdController as UpdController;

			// Edit and NewSame use link, New adds with linkSelf, and NewSelf adds with link.
			switch (action) 
			{ 
				case "Edit": 
					updController.Edit(link); break; 
				case "New":
					updController.Add(linkSelf); break;
				case "NewSelf":
					updController.Add(link); break;
				case "NewSame":
					updController.AddSame(link); break;
				default:
					result.Add("error", "Не удалось получить данные");
					return result;
			}

			// Controller errors after Edit or Add are returned as "error", and this call then
			// stores nothing under DUC_.
			if (updController.HasErrors)
			{
				result.Add("error", updController.ErrorMessage);
				return result;
			}
			
			string page = string.Empty;

			//таблицы, у которых есть общая форма
			var dictname = updController.Code.StartsWith("DICTIONARY_SKLADR") ? "DICTIONARY_SKLADR" : updController.Code;

			// Each entry has the form "page;height" and is split at the end, so
			// "EditSOrg.aspx;550" sends page "EditSOrg.aspx" and height "550". Codes without their
			// own form use Editing.aspx with a height computed from the controller.
			switch (dictname) 
			{
			case "DICTIONARY_SADR":
				page = "EditSAdr.aspx;313"; break;
			case "DICTIONARY_SORG":
				page = "EditSOrg.aspx;550"; break;
			case "DICTIONARY_SPERSON":
				page = "EditSPerson.aspx;492"; break;
			case "DICTIONARY_SPROP":
				page = "EditSDocprop.aspx;135"; break;
			case "DICTIONARY_SDOCVID":
				page = "EditSDOCVID.aspx;315"; break;
			case "DICTIONARY_SINFO":
				page = "EditSInfo.aspx;253"; break;
			case "DICTIONARY_SCALC":
				page = "EditSCalc.aspx;295"; break;
			case "DICTIONARY_SNAR":
				page = "EditSNar.aspx;230"; break;
			case "DICTIONARY_STASK":
				// Only this case also adds a "width" entry, holding the same text as its height.
				page = "EditSTask.aspx;100pc"; result.Add("width","100pc"); break;
			case "DICTIONARY_SKLADR":
				page = "EditSKladr.aspx;300"; break;
			case "DICTIONARY_SVARPARAM":
				// The extra object stored next to the list's cache key is copied into the row's
				// FORMNAME column before the height is computed.
				updController.Row["FORMNAME"] = HttpContext.Current.Session[session + "_ExtraObject"];
				page = "Editing.aspx;" + DictionaryControlsFactory.GetContentHeight(updController)[0]; break;
			default:
				var height = DictionaryControlsFactory.GetContentHeight(updController)[0];
				page = "Editing.aspx;" + height; break;
			}

			// Kept so that a later "cancel" for this page reaches the same controller; the extra
			// object is also copied to Tag_<pageid>.
			HttpContext.Current.Session[string.Format("DUC_{0}", m_pageID)] = updController;
			HttpContext.Current.Session["Tag_" + m_pageID] = HttpContext.Current.Session[session + "_ExtraObject"];

			result.Add("page", page.Split(new[] { ';' })[0]);
			result.Add("height", page.Split(new[] { ';' })[1]);
			return result;
			
		}

		private void Cancel() 
		{
			// A missing entry, or one of another type, is ignored, so "cancel" without an earlier
			// edit does nothing and returns an empty JSON object.
			var controller = HttpContext.Current.Session[string.Format("DUC_{0}", m_pageID)] as UpdController;
			if (controller != null)
				controller.Cancel();
		}
		#endregion
	}
}
