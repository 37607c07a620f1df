/*
 * Edits one finance record held as a row in an edit controller, which is taken from a list
 * controller cached under PageId and kept in session between requests. Page_Load reads the
 * organisation, record and page identifiers from the query string and opens or keeps the edit. It
 * binds each dictionary picker to a column of the row and turns DT1/DT2 into a month or quarter
 * selection. Picker and amount changes write straight into the row through their handlers. The
 * Ajax methods OnApply and OnUnload take year, period, amount and status from the client, write
 * them to the row, apply, save or cancel, and store the list controller back in the cache.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;

using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.DomainControllers;
using Infragistics.WebUI.WebDataInput;
using Allabex.Revizor.Web.UI.Utils;

using AjaxPro;

using Allabex.Core.WebViews;
using Allabex.Core.DomainObjects;
using Allabex.Core.WebResources;
using Infragistics.WebUI.WebSchedule;
using QUAVANIA.Views;
using QUAVANIA.Views.Gantt;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Styles;
using Utils = Allabex.Revizor.Web.UI.Utils;
using Core = Allabex.Core;


public partial class FormUpdFinanc : System.Web.UI.Page, IRequiresSessionState
    {

      /// <summary>
      /// Holds the edit DataSet for this request only. GetData sets it and Page_Load sets it again
      /// from Controller.DSEdit once the edit is open.
      /// </summary>
      private DataSet m_dataset;

      /// <summary>
      /// The session keys are fixed strings, so every open instance of this form in one session
      /// shares the same edit controller.
      /// </summary>
      private FinancUpdController Controller {
          get { return (FinancUpdController)(Page.Session["FormUpdFinanc_FinancUpdController"]); }
          set { Page.Session["FormUpdFinanc_FinancUpdController"] = value; }
      }
      private FinancListController ListController {
          get { return (FinancListController)(Page.Session["FormUpdFinanc_FinancListController"] ); }
          set { Page.Session["FormUpdFinanc_FinancListController"] = value; }
      }
        /// <summary>
        /// Prefers the query string and yields "0" when PageId is absent there. The session copy is
        /// returned only when reading the query string throws. The setter writes only to session.
        /// </summary>
        private string PageId {
          get
          {
              try
              {
                  string pageId = Request.QueryString["PageId"];
                  return pageId ?? "0";
              }
              catch (Exception)
              {
                  return Page.Session["FinanceList_PageId"] as string;
              }
           }
          set { Page.Session["FinanceList_PageId"] = value; }
      }
      /// <summary>
      /// Like PageId, this reads the query string first and yields "" when orglink is absent.
      /// Session is the fallback only on an exception.
      /// </summary>
      private string orglink {
          get
          {
              try
              {
                  string orgLink = Request.QueryString["orglink"];
                  return orgLink ?? "";
              }
              catch (Exception)
              {
                  return Page.Session["FormUpdFinanc_orglink"] as string;
              }
          }
          set { Page.Session["FormUpdFinanc_orglink"] = value; }
      }
      /// <summary>
      /// Read from session only, so Ajax calls see the value the last Page_Load stored. If no value
      /// is stored, it reads back as "0".
      /// </summary>
      private string FinancLink {
          get
          {
              string financLink = Page.Session["FormUpdFinanc_FinancLink"] as string;
              return financLink ?? "0";
          }
          set { Page.Session["FormUpdFinanc_FinancLink"] = value; }
      }
      /// <summary>
      /// Stores the FormUpdFinancSame query value. A null here selects the two-argument AddOrEdit
      /// call in Page_Load.
      /// </summary>
      public string Same {
        get { return Page.Session["FormUpdFinanc_same"] as string; }
        set { Page.Session["FormUpdFinanc_same"] = value; }
      }
      [JavaScriptLoad(ScriptsAllKey.IsAjaxErrorHandlePageScript, ScriptsAllKey.IsStatusWindowStyle, ScriptsAllKey.IsInfragisticsScripts, ScriptsAllKey.IsRevizorFormsScripts)]
      protected void Page_Load(object sender, EventArgs e)
      {
        // Registers the page type so that the client script can call the [AjaxMethod] members
        // OnUnload and OnApply.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FormUpdFinanc));

        Type cstype = GetType();
        // The check keeps the stylesheet link from being emitted twice when another component has
        // already registered the same key.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(cstype, "jquery_style",
                                                          String.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                                                          WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }

        Utils.Scripts.RegisterAllScripts(Page);
        // The three identifiers come from the query string and are written to session. The Ajax
        // methods have no page request behind them: they read FinancLink back from session and
        // take PageId from the page's script.
        orglink = Request.QueryString["orglink"];
        // A missing orglink reads back as "", so this check does fire.
        if (String.IsNullOrEmpty(orglink))
            throw new ArgumentException("Не присвоен идентификатор организации");

        // If financlink is missing, null is stored, but the getter returns "0". The check passes
        // and a new record is opened instead.
        FinancLink = Request.QueryString["financlink"];
        if (String.IsNullOrEmpty(FinancLink))
            throw new ArgumentException("Не присвоен идентификатор связи");

        // A missing PageID also reads back as "0" through the getter, so the check below does not
        // fire in that case.
        PageId = Request.QueryString["PageID"];
        if (String.IsNullOrEmpty(PageId))
            throw new ArgumentException("Не присвоен идентификатор страницы");

        Same = Request.QueryString["FormUpdFinancSame"];

        // GetData must run before the try block, because Controller is read there. GetData throws
        // if the cached list controller cannot be reached.
        GetData();

        try
        {
            // A row already present on a postback or a field's callback (ControlManager) means an
            // edit is in progress, so it is kept instead of being opened again; a first request
            // opens its record (the controller still holds the row it saved last). A FinancLink of
            // 0 opens a new record. Same, when given, is passed on as the third argument.
            if ((!IsPostBack && Request.Form[ControlManager.ControlField] == null) || Controller.Row == null)
            {
                if (String.IsNullOrEmpty(Same))
                {
                    // int.Parse throws on a non-numeric financlink. The catch below then logs the
                    // error and cancels the edit.
                    if (int.Parse(FinancLink) == 0)
                    {
                        Page.Title += "- добавление";
                    }
                    Controller.AddOrEdit(Int32.Parse(FinancLink), 0);
                }
                else
                {
                    if (int.Parse(FinancLink) == 0)
                    {
                        Page.Title += "- добавление";
                    }
                    Controller.AddOrEdit(Int32.Parse(FinancLink), 0, System.Convert.ToInt32(Same));
                }
            }

            Title = Misc.PadString(Title);

            m_dataset = Controller.DSEdit;


            // Org
            if (Controller.Row.IsNull("SORGC") && (System.Convert.ToInt32(orglink) != 0))
            {
                Controller.Row["SORGC"] = System.Convert.ToInt32(orglink);
            }
            dictFinOrg.Code = "DICTIONARY_SORG";
            // This picker is bound to the first table of DSEdit, while the others use
            // Controller.Row.Table. Its handler writes to row 0 of that table.
            dictFinOrg.DataSource = m_dataset.Tables[0];
            dictFinOrg.DataSourceFieldLinks = "SORGP";
            dictFinOrg.WhereArgs = SORGListController.GetTypeOrgWhereArgs(TypeOrg.FinOrgan);
            // Change handlers are attached again on every request. ASP.NET raises change events
            // after Load, so without them a posted picker value would not reach the row.
            dictFinOrg.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictFinOrg_ValueChanged);
            dictFinOrg.DataBind();

            dictSOrg.Code = "DICTIONARY_SORG";
            dictSOrg.DataSource = Controller.Row.Table;
            dictSOrg.DataSourceFieldLinks = "SORGC";
            dictSOrg.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictSOrg_ValueChanged);
            // Lists only organisations filtered by the current user's region.
            dictSOrg.WhereArgs = SORGListController.GetRegionOrgWhereArgs(Allabex.Revizor.Misc.User.Region, 0);
            dictSOrg.DataBind();

            // Departament
            dictPodrazdel.Code = "DICTIONARY_SPODRAZDEL";
            dictPodrazdel.DataSource = Controller.Row.Table;
            dictPodrazdel.DataSourceFieldLinks = "S_PODRAZDEL";
            dictPodrazdel.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictPodrazdel_ValueChanged);
            dictPodrazdel.DataBind();

            //direct
            dictMinvo.Code = "DICTIONARY_SMINVO";
            dictMinvo.DataSource = Controller.Row.Table;
            dictMinvo.DataSourceFieldLinks = "S_MINVO";
            dictMinvo.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictMinvo_ValueChanged);
            dictMinvo.DataBind();

            //cst
            dictCST.Code = "DICTIONARY_SCST";
            dictCST.DataSource = Controller.Row.Table;
            dictCST.DataSourceFieldLinks = "S_CST";
            dictCST.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictCST_ValueChanged);
            dictCST.DataBind();

            //st
            dictST.Code = "DICTIONARY_SST";
            dictST.DataSource = Controller.Row.Table;
            dictST.DataSourceFieldLinks = "S_ST";
            dictST.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictST_ValueChanged);
            dictST.DataBind();

            //rt
            dictRash.Code = "DICTIONARY_SRASH";
            dictRash.DataSource = Controller.Row.Table;
            dictRash.DataSourceFieldLinks = "S_RASH";
            dictRash.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictRash_ValueChanged);
            dictRash.DataBind();


            //istfin
            dictBudj.Code = "DICTIONARY_SVBUDJ";
            dictBudj.DataSource = Controller.Row.Table;
            dictBudj.DataSourceFieldLinks = "S_VBUDJ";
            dictBudj.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictBudj_ValueChanged);
            dictBudj.DataBind();

            //natproj
            dictNacProj.Code = "DICTIONARY_SNACPROJ";
            dictNacProj.DataSource = Controller.Row.Table;
            dictNacProj.DataSourceFieldLinks = "S_NACPROJ";
            dictNacProj.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictNacProj_ValueChanged);
            dictNacProj.DataBind();




            dictAddBk.Code = "DICTIONARY_SADDBK";
            dictAddBk.DataSource = Controller.Row.Table;
            dictAddBk.DataSourceFieldLinks = "S_ADDBK";
            dictAddBk.ValueChanged += new DictionaryControl.CheckChangedDelegate(dictAddBk_ValueChanged);
            dictAddBk.DataBind();

            // The cast throws if DT1 is DBNull. The catch then logs the error and cancels the
            // edit.
            prdPeriodYear.Value = ((DateTime)(Controller.Row["DT1"])).Year;
            prdPeriodKvartal.DataSource = Utils.Dates.GetQuarter();
            prdPeriodKvartal.DataTextField = "Name";
            prdPeriodKvartal.DataValueField = "ID";
            // Set before DataBind, so the default selection is the whole-year entry at index 4.
            // The branches below override it when DT1/DT2 form a quarter.
            prdPeriodKvartal.SelectedIndex = 4;
            prdPeriodKvartal.DataBind();
            // Months are added with values 1 to 12, so month m sits at index m - 1.
            for (int i = 1; i <= 12; i++)
            {
                prdPeriodKvartalMonth.Items.Add(new ListItem(DateManager.GetMonthName(i), i.ToString()));
            }

            // Quarter mode (cmbPer "1") needs DT1 on the first day of its quarter and DT2 on the
            // last day of its own quarter. For example, 1 Apr to 30 Jun selects index 1. Each date
            // is tested against its own quarter, so 1 Jan to 30 Jun also lands here and shows
            // quarter 1. The values 1 Mar to 31 Mar fail the DT2 test and show month index 2.
            if (((DateTime)(Controller.Row["DT1"])) == DateManager.GetKvartalFirstDay(DateManager.GetKvartal(((DateTime)(Controller.Row["DT1"])).Month), ((DateTime)(Controller.Row["DT1"])).Year))
            {
                if (((DateTime)(Controller.Row["DT2"])) == DateManager.GetKvartalLastDay(DateManager.GetKvartal(((DateTime)(Controller.Row["DT2"])).Month), ((DateTime)(Controller.Row["DT2"])).Year))
                {
                    // cmbPer "1" for a quarter and "0" for a month match the mode the Ajax methods
                    // read from the part of arr[1] before the colon.
                    cmbPer.SelectedValue = 1.ToString();
                    // The list from GetQuarter holds quarter n at index n - 1 (index 4 is the
                    // whole year).
                    prdPeriodKvartal.SelectedIndex = DateManager.GetKvartal(((DateTime)(Controller.Row["DT1"])).Month) - 1;
                    // Only one of the two period lists is shown, matching the mode chosen in
                    // cmbPer.
                    prdPeriodKvartalMonth.Style.Add(HtmlTextWriterStyle.Display, "none");

                }
                else
                {
                    cmbPer.SelectedValue = 0.ToString();
                    prdPeriodKvartalMonth.SelectedIndex = ((DateTime)(Controller.Row["DT1"])).Month - 1;
                    prdPeriodKvartal.Style.Add(HtmlTextWriterStyle.Display, "none");
                }
            }
            else
            {
                cmbPer.SelectedValue = 0.ToString();
                prdPeriodKvartalMonth.SelectedIndex = ((DateTime)(Controller.Row["DT1"])).Month - 1;
                prdPeriodKvartal.Style.Add(HtmlTextWriterStyle.Display, "none");
            }
            cbSumma.NumberFormat = CurrencyFormat.GetFormat;
            // Unlike the picker handlers, the amount handler writes through Controller.Row.
            cbSumma.Value = Controller.Row["Summa"];
            cbSumma.ValueChange += new ValueChangeHandler(cbSumma_ValueChange);
            cbSumma.MinValue = 0;
            WebUtils.FillComboByEnum(cmbStatus, typeof(FinancStatus));
            // The status list item is chosen by the string form of the stored STATUS value. That
            // works only when it matches the values FillComboByEnum assigns.
            cmbStatus.SelectedValue = m_dataset.Tables[0].Rows[0]["STATUS"].ToString();

         }
        catch (Exception ex)
        {

            Core.Logging.Loggers.Main.Error("Ошибка установки параметров FormUpdFinanc", ex);
            // The page still renders after a failure, with whatever controls were set before the
            // exception.
            Controller.Cancel();
        }
      }

      /// <summary>
      /// Binds Controller and m_dataset to the edit controller of the list controller cached under
      /// PageId. Any failure, including a missing PageId, is logged and then passed on to the
      /// caller.
      /// </summary>
      public void GetData()
      {
          try
          {
              // On a postback the query-string value read by the PageId getter stands. Only the
              // first request writes PageID to session here, and an HttpException from that read
              // is ignored.
              if (!IsPostBack)
              {
                  try
                  {
                    PageId = Request.QueryString["PageID"];
                  }
                  catch (HttpException) { }
              }
              if (String.IsNullOrEmpty(PageId))
              {
                  throw new ArgumentException("Не присвоен идентификатор страницы");
              }
              // Both the list controller and its UpdController are stored in session through the
              // properties. The Ajax calls later replace the list controller with a fresh copy
              // from the cache.
              ListController = SafeCache<FinancListController>.GetObject(PageId);

              Controller = ListController.UpdController;
              m_dataset = ListController.UpdController.DSEdit;
          }
          catch (Exception ex)
          {
              Core.Logging.Loggers.Main.Error("Не возможно получить данные", ex);
              throw;
          }
      }
    /// <summary>
    /// The amount is written as the control reports it. Its range comes from the MinValue set in
    /// Page_Load.
    /// </summary>
    private void cbSumma_ValueChange(object sender, ValueChangeEventArgs e)
    {
        Controller.Row["Summa"] = e.Value;
    }

    /// <summary>
    /// Each picker handler takes only value[0] and parses it as an int. An empty array or a
    /// non-numeric value throws, and the change is not written.
    /// </summary>
    void dictFinOrg_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["SORGP"] = int.Parse(value[0]);
    }
    void dictSOrg_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["SORGC"] = int.Parse(value[0]);
    }
    void dictMinvo_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_MINVO"] = int.Parse(value[0]);
    }
    void dictCST_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_CST"] = int.Parse(value[0]);
    }
    void dictST_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_ST"] = int.Parse(value[0]);
    }
    void dictRash_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_RASH"] = int.Parse(value[0]);
    }
    void dictBudj_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_VBUDJ"] = int.Parse(value[0]);
    }
    void dictNacProj_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_NACPROJ"] = int.Parse(value[0]);
    }
    void dictAddBk_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_ADDBK"] = int.Parse(value[0]);
    }
    void dictPodrazdel_ValueChanged(string[] value)
    {
        Controller.DSEdit.Tables[0].Rows[0]["S_PODRAZDEL"] = int.Parse(value[0]);
    }

      /// <summary>
      /// On true, the values in arr are written and the edit is saved. On false, the edit is
      /// cancelled. Either way, the list controller goes back to the cache and the session
      /// references are cleared.
      /// </summary>
      [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
      public void OnUnload(bool oEvent, string[] arr, string pageId)
      {
          try
          {
              // The setter stores pageId in session only. The getter still prefers a PageId in
              // this request's query string, yields "0" when there is none, and reads session only
              // when reading the query string throws.
              PageId = pageId;
              // FinancLink comes from session, which Page_Load filled. The check tests only that a
              // value is there, and the getter's "0" default also passes it.
              if (String.IsNullOrEmpty(FinancLink))
              {
                  throw new ArgumentException("Не присвоен идентификатор связи");
              }
              if (String.IsNullOrEmpty(PageId))
              {
                  throw new ArgumentException("Не присвоен идентификатор страницы");
              }
              // The edit is made on the cached list controller's UpdController, not on the
              // Controller session property.
              ListController = SafeCache<FinancListController>.GetObject(PageId);
              // The layout of arr: arr[0] is the year. arr[1] is "mode:number", where mode "0"
              // means a month number and any other mode means a quarter number. arr[2] is the
              // amount. arr[3] is a FinancStatus name or value. For example,
              // {"2023","0:3","150,5","1"} sets DT1 and DT2 to the first and last day of March
              // 2023.
              if (oEvent)
              {
                  int year = Int32.Parse(arr[0]);
                  string[] perst = arr[1].Split(':');
                  if (perst[0] == 0.ToString())
                  {
                      int mon = Int32.Parse(arr[1].Split(':')[1]);
                      ListController.UpdController.Row["DT1"] = DateManager.GetMonthFirstDay(mon, year);
                      ListController.UpdController.Row["DT2"] = DateManager.GetMonthLastDay(mon, year);
                  }
                  else
                  {
                      int k = Int32.Parse(arr[1].Split(':')[1]);
                      ListController.UpdController.Row["DT1"] = DateManager.GetKvartalFirstDay(k, year);
                      ListController.UpdController.Row["DT2"] = DateManager.GetKvartalLastDay(k, year);
                  }
                  // Double.Parse uses the server's current culture, so the decimal separator sent
                  // by the client must match it.
                  ListController.UpdController.Row["Summa"] = Double.Parse(arr[2]);
                  // Enum.Parse accepts either a member name or its numeric string, for example
                  // "1".
                  ListController.UpdController.Row["STATUS"] = (FinancStatus)Enum.Parse(typeof(FinancStatus), arr[3]);

                  ListController.UpdController.Save();

              }
              else
              {
                  ListController.UpdController.Cancel();
              }
              // The list controller is written back even after a cancel, so the cache holds its
              // state after the cancel.
              SafeCache<FinancListController>.SaveObject(PageId, ListController);

              // Clearing both session properties drops the form's references. A later Page_Load
              // gets them again through GetData.
              Controller = null;
              ListController = null;
          }
          catch (Exception ex)
          {

              // On any failure, the error is logged and reported back to the caller. The edit stays
              // open, so the user can correct the values and save again, or cancel.
              Core.Logging.Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
              throw;
          }
      }

      /// <summary>
      /// Takes the same arr layout as OnUnload, but calls Apply and keeps the session controllers,
      /// so the form stays open for more edits.
      /// </summary>
      [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
      public void OnApply(string[] arr, string pageId)
      {
          try
          {
              PageId = pageId;
              if (String.IsNullOrEmpty(FinancLink))
              {
                  throw new ArgumentException("Не присвоен идентификатор связи");
              }
              if (String.IsNullOrEmpty(PageId))
              {
                  throw new ArgumentException("Не присвоен идентификатор страницы");
              }
              ListController = SafeCache<FinancListController>.GetObject(PageId);
              int year = Int32.Parse(arr[0]);
              string[] perst = arr[1].Split(':');
              if (perst[0] == 0.ToString())
              {
                  int mon = Int32.Parse(arr[1].Split(':')[1]);
                  ListController.UpdController.Row["DT1"] = DateManager.GetMonthFirstDay(mon, year);
                  ListController.UpdController.Row["DT2"] = DateManager.GetMonthLastDay(mon, year);
              }
              else
              {
                  int k = Int32.Parse(arr[1].Split(':')[1]);
                  ListController.UpdController.Row["DT1"] = DateManager.GetKvartalFirstDay(k, year);
                  ListController.UpdController.Row["DT2"] = DateManager.GetKvartalLastDay(k, year);
              }
              ListController.UpdController.Row["Summa"] = Double.Parse(arr[2]);
              ListController.UpdController.Row["STATUS"] = (FinancStatus)Enum.Parse(typeof(FinancStatus), arr[3]);

              // Apply runs before the cache is updated. If it throws, SaveObject is skipped and
              // the exception is logged and passed back to the caller.
              ListController.UpdController.Apply();

              SafeCache<FinancListController>.SaveObject(PageId, ListController);
          }
          catch (Exception ex)
          {

              Core.Logging.Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
              throw;
          }
      }


    }
