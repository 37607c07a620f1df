/*
 * Edits one row of the TASKDOC table in a web form, with the row held in ROW and the table in
 * DsEditRow. On first load Page_Load chooses or creates the row from the Link and LinkSame query
 * values, starts an edit on it, and binds the checkboxes, the auto-sign combo and the dictionary
 * controls to it, pointing their client events at the formRowTaskDoc script object. OnPreRender
 * emits the script that builds that object from the starting auto-sign index and a new-or-edit
 * flag. The Ajax methods then write single column values, fill fields from the chosen document
 * kind, set filters for the prev/next dictionaries, and check prev/next constraints before the row
 * is saved, applied or cancelled through the base page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxPro;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Convert = System.Convert;

[AjaxNamespace("Module_Dictionary_FormRowTaskDoc")]
public partial class Module_Dictionary_FormRowTaskDoc : PageRowEdit
{
  #region Константы

  /// <summary>
  /// Shared after-click handler for the works, person and prev/next dictionaries, so a change in
  /// any of them is reported to the client object.
  /// </summary>
  private const string eventOnChange = "formRowTaskDoc.OnChange();";

  #endregion

  #region Поля

  /// <summary>
  /// Selected index of the auto-sign combo, or -1 when the row has no AUTOSIGN; it is set only on
  /// first load and passed to the client constructor in OnPreRender.
  /// </summary>
  private int m_autoSign;
  protected DictionaryControl dictPrev;
  protected DictionaryControl dictNext;
  protected DictionaryControl dictDocVid;
  protected DictionaryControl dictWork;
  protected DocTypesControl docType;
  protected DictionaryControl dictPerson;
  protected WebNumericEdit nbDuration;
  protected CheckBox chbInitial;
  protected CheckBox chbOptional;
  protected CheckBox chbAutoDo;
  protected CheckBox chbAutoNar;
  protected DropDownList cmbAutoSign;
  protected AutoCorrControl autoCorr;
  #endregion

  #region Обработчики событий страницы

  [JavaScriptLoad(ScriptsAllKey.AjaxPro,
                  ScriptsAllKey.Combo,
                  ScriptsAllKey.DictionaryDialog,
                  ScriptsAllKey.FormRowTaskDoc,
                  ScriptsAllKey.Input,
                  ScriptsAllKey.JEdit)]
  protected void Page_Load(object sender, EventArgs e)
  {
    // Registration lets client script call the AjaxMethod members below.
    AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_FormRowTaskDoc));
    Scripts.RegisterAllScripts(this);

    if (!IsPostBack)
      PageId = Request.QueryString["PageId"];

    this.Title = Misc.PadString(this.Title);

    // Both query values must be integer text, since Int32.Parse throws on a missing or non-numeric
    // value.
    int link = Int32.Parse(Request.QueryString["Link"]);
    int linkSame = Int32.Parse(Request.QueryString["LinkSame"]);
    // LINK of the task being edited, which becomes S_TASK of a newly added row.
    int linkEditTask = Convert.ToInt32(this.Controller.Row["LINK"]);

    // Session list of document kinds; its first table is searched by the row's S_DOCVID.
    DictionaryListController lc = Session["DVLC"] as DictionaryListController;

    #region Инициализация формы

    if (!IsPostBack)
    {
      DataRow row;

      // ROW is null only on the first entry into the form. Non-zero Link edits that row; otherwise
      // non-zero LinkSame copies that row; otherwise a new row is made. Example: Link=0,
      // LinkSame=15 copies row 15 and sets ForEdit to false.
      if (ROW == null)
      {
        PrepareDSEdit();

        DataTable dt = DsEditRow.Tables["TASKDOC"];

        if (link != 0)
        {
          this.ForEdit = true;
          row = dt.Rows.Find(link);
        }
        else if (linkSame != 0)
        {
          this.ForEdit = false;

          DataRow oldRow = dt.Rows.Find(linkSame);
          row = DataUtils.AddSameRow(dt, oldRow);

          // This looks up the same source row in the same table as oldRow and passes it together
          // with the copy to AfterAddSameTaskDoc.
          DataRow secondDsEditRowOldRow = this.DsEditRow.Tables["TASKDOC"].Rows.Find(linkSame);
          STASKUpdController.AfterAddSameTaskDoc(secondDsEditRowOldRow, row);
        }
        else //добавление нового
        {
          this.ForEdit = false;

          row = dt.NewRow();
          row["S_TASK"] = linkEditTask;

          // The sequence is set up while the row is still detached, and only then is the row added
          // to the table.
          STASKUpdController.AfterAddTaskDocSequence(row);

          dt.Rows.Add(row);
        }

        ROW = row;
      }
      else
      {
        row = ROW;
      }

      // The edit is opened before the controls and the Ajax methods write into the row.
      ROW.BeginEdit();

      // A null TYPE becomes 0 so the byte cast below never meets DBNull.
      if(row.IsNull("TYPE"))
        row["TYPE"] = 0;

      docType.DBTypes = (byte)row["TYPE"];
      docType.ClientOnAfterClick =
        string.Format("formRowTaskDoc.docType_OnAfterClick('{0}'); return false;", docType.ClientID);

      nbDuration.Value = row["DURATION"];
      nbDuration.ClientSideEvents.ValueChange = "formRowTaskDoc.Duration_ValueChanged";

      // INITIAL and OPTIONAL count as checked for any non-null value, while AUTODO and AUTONAR
      // below count only when their value equals 1.
      chbInitial.Checked = !row.IsNull("INITIAL");
      chbInitial.Attributes.Add("onclick",
                                string.Format("formRowTaskDoc.Chb_ValueChanged('{0}')", chbInitial.ClientID));


      chbOptional.Checked = !row.IsNull("OPTIONAL");
      chbOptional.Attributes.Add("onclick",
                                 string.Format("formRowTaskDoc.Chb_ValueChanged('{0}')", chbOptional.ClientID));

      chbAutoDo.Checked = !row.IsNull("AUTODO") && Convert.ToInt16(row["AUTODO"]) == 1;
      chbAutoDo.Attributes.Add("onclick",
                               string.Format("formRowTaskDoc.Chb_ValueChanged('{0}')", chbAutoDo.ClientID));

      // The auto-nar option is shown only for tasks listed in STasksResp; for other tasks the
      // checkbox is hidden and gets no handler.
      if (STASKUpdController.STasksResp.Contains((int)row["S_TASK"]))
      {
        chbAutoNar.Checked = !row.IsNull("AUTONAR") && Convert.ToInt16(row["AUTONAR"]) == 1;
        chbAutoNar.Attributes.Add("onclick",
                                  string.Format("formRowTaskDoc.Chb_ValueChanged('{0}')", chbAutoNar.ClientID));
      }
      else
      {
        chbAutoNar.Visible = false;
      }

      WebUtils.FillComboByEnum(cmbAutoSign, typeof(AutoSignMethod));

      // Each branch assigns SelectedValue, and the result is assigned again: empty text for a null
      // AUTOSIGN, otherwise the stored value as text.
      cmbAutoSign.SelectedValue = row.IsNull("AUTOSIGN") ? (cmbAutoSign.SelectedValue = string.Empty) : (cmbAutoSign.SelectedValue = row["AUTOSIGN"].ToString());

      // Example: a stored AUTOSIGN matching the third enum item gives 2, and a null AUTOSIGN gives
      // -1 whatever item is selected.
      m_autoSign = row.IsNull("AUTOSIGN") ? -1 : cmbAutoSign.SelectedIndex;

      cmbAutoSign.Attributes.Add("onchange",
                                   string.Format("formRowTaskDoc.cmbAutoSign_SelectionChanged('{0}')", cmbAutoSign.ClientID));
      cmbAutoSign.Attributes.Add("onkeydown", "formRowTaskDoc.cmbAutoSign_KeyDown(event)");

      dictDocVid.DataSource = ROW;
      dictDocVid.DataSourceFieldLinks = "S_DOCVID";
      dictDocVid.Action = SelectListAction.Open;

      // Once a document kind is chosen, the type picker is narrowed to that kind's TYPE.
      if (!ROW.IsNull("S_DOCVID"))
      {
        DataRow docVidRow = lc.Data.DataSet.Tables[0].Rows.Find((int)ROW["S_DOCVID"]);

        if (docVidRow != null)
        {
          DocType type = (DocType)Convert.ToInt32(docVidRow["TYPE"]);
          docType.FilterTypes = type;
        }
      }
      dictDocVid.ClientOnAfterClick = "formRowTaskDoc.dictDocvid_OnAfterClick();";
      dictDocVid.DataBind();

      DictionaryListController dlc = Session["dictWork" + PageId] as DictionaryListController;
      
      dictWork.WhereArgs.Clear(); 
      // Works are limited to the links of the session list saved under "dictWork" plus PageId;
      // when that list is absent or empty, a list holding only 0 is passed.
      dictWork.WhereArgs.Add("InLinks", dlc != null && dlc.Links.Count > 0 ? dlc.Links : (new List<int>{0}));
      dictWork.DataSource = ROW;
      dictWork.Relation = "T_TASKDOC_SWORK";
      dictWork.DataSourceFieldLinks = "S_WORK";
      dictWork.Action = SelectListAction.MultipleWithClear;
      dictWork.ClientOnAfterClick = eventOnChange;
      dictWork.DataBind();

      dictPerson.DataSource = ROW;
      dictPerson.DataSourceFieldLinks = "S_PERSON";
      dictPerson.Action = SelectListAction.Open;
      dictPerson.ClientOnAfterClick = eventOnChange;

      // People are limited to the current user's organisation as of the current time.
      dictPerson.WhereArgs = SPERSONListController.GetOrgPersonWhereArgs(Allabex.Revizor.Misc.User.Org, DateTime.Now);

      dictPerson.DataBind();

      // Item 0 of the result holds the previous-document links and item 1 the next-document links.
      List<int>[] links = STASKUpdController.GetNexPrevDocs(ROW, "S_DOCVID");
      List<int> pLinks = links[0];
      List<int> nLinks = links[1];

      dictPrev.Links = pLinks;
      dictPrev.Action = SelectListAction.MultipleWithClear;
      // The before-click handler gets the control ID so the client can tell the previous list from
      // the next one.
      dictPrev.ClientOnBeforeClick = string.Format("formRowTaskDoc.dictPrevNext_beforeClick('{0}')",
                                           dictPrev.ID);
      dictPrev.ClientOnAfterClick = eventOnChange;
      dictPrev.DataBind();

      dictNext.Links = nLinks;
      dictNext.Action = SelectListAction.MultipleWithClear;
      dictNext.ClientOnBeforeClick = string.Format("formRowTaskDoc.dictPrevNext_beforeClick('{0}')",
                                           dictNext.ID);
      dictNext.ClientOnAfterClick = eventOnChange;
      dictNext.DataBind();

      autoCorr.DataSource = ROW;
      autoCorr.ClientOnAfterClick = "dictionaryDialog.OnChange();";
      autoCorr.DataBind();
    }

    #endregion
  }
    #endregion

  protected override void OnPreRender(EventArgs e)
  {
    Type csType = this.GetType();
    ClientScriptManager cs = Page.ClientScript;
    if (!cs.IsClientScriptBlockRegistered(csType, ClientID + "_Init"))
    {
      // This defines the global formRowTaskDoc used by every handler string above; the third
      // argument is 0 when editing and 1 for a new or copied row. Example: a new row with a null
      // AUTOSIGN gives "new FormRowTaskDoc(-1, null, 1, null)".
      Page.ClientScript.RegisterClientScriptBlock(csType,
                                                  ClientID + "_init",
                                                  string.Format(
                                                    "<script type=\"text/javascript\">var formRowTaskDoc = new FormRowTaskDoc({0}, null, {1}, null);</script>",
                                                    m_autoSign, ForEdit ? 0 : 1));
    }

    base.OnPreRender(e);
  }


  /// <summary>
  /// ajax-метод записывает выбранное значение гиперссылки
  /// </summary>
  /// <param name="column">Изменяемое поле в БД</param>
  /// <param name="value">Новое значение</param>
  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void ColumnValueChanged(string column, object value)
  {
    if (ROW == null)
      throw new Exception("Нет данных!");

    // A null from the client becomes DBNull, so the column is cleared rather than set.
    object newValue = value ?? DBNull.Value;

    ROW[column] = newValue;
  }

  #region Кнопки сохранения/закрытия окна

  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public string SaveCommit(string[] args)
  {
    // args[1] and args[2] carry the previous and next link lists as text, and args[0] is not read
    // here. Constraints are checked before the base unload, whose string result goes back to the
    // client.
    SaveConstraints(args[1], args[2]);
    return base.OnUnload(true);
  }

  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void CancelCommit(string pageID)
  {
    base.OnUnload(false);
  }

  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void ApplyCommit(string[] args)
  {
    // Same constraint check as SaveCommit, followed by Apply instead of an unload.
    SaveConstraints(args[1], args[2]);

    Apply();
  }

  private void SaveConstraints(string pLinks, string nLinks)
  {
    List<int> pl = Allabex.Revizor.Web.UI.Utils.Convert.StringToList(pLinks);
    List<int> nl = Allabex.Revizor.Web.UI.Utils.Convert.StringToList(nLinks);
    // The check uses the row's own LINK together with the whole DsEditRow set.
    TaskManager.CheckConstraints(Convert.ToInt32(ROW["LINK"]), pl, nl, DsEditRow);
  }
  #endregion

  /// <summary>
  /// Метод заполнения полей тпразначаемого документа,
  /// после выбора вида документа
  /// </summary>
  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public string GetDocInfo()
  {
    // The result is JSON with "empty" set to true when the row has no kind or the kind is missing
    // from the session list. Otherwise it holds the kind's fields, and the kind's correspondence
    // and AUTOSIGN are copied into the row.
    Json js = new Json();

    DictionaryListController lc = Session["DVLC"] as DictionaryListController;

    if (!ROW.IsNull("S_DOCVID"))
    {
      DataRow docVidRow = lc != null ? lc.Data.DataSet.Tables[0].Rows.Find((int)ROW["S_DOCVID"]) : null;

      if (docVidRow != null)
      {
        DocType type = (DocType)Convert.ToInt32(docVidRow["TYPE"]);

        // The filter is sent as the numeric byte value of DocType.
        js.Add("filter", ((byte)type).ToString());
        js.Add("autosign", docVidRow["AUTOSIGN"].ToString());
        js.Add("autocorr", docVidRow["AUTOCORR"].ToString());
        js.Add("directorc", docVidRow["DIRECTORC"].ToString());
        js.Add("orgc", docVidRow["S_ORGC"].ToString());
        js.Add("otdelc", docVidRow["S_OTDELC"].ToString());
        js.Add("personc", docVidRow["S_PERSONC"].ToString());
        js.Add("empty", false);

        //Проставляем корреспонденцию
        SDOCVIDUpdController.AssignAutoCorr(docVidRow, ROW);

        ROW["AUTOSIGN"] = docVidRow["AUTOSIGN"];
      }
      else // Строчка не найдена
      {
        js.Add("empty", true);
      }
    }
    else // вид документа пустой
    {
      js.Add("empty", true);
    }

    return js.ToString();
  }

  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void dict_BeforeCallDictionary(string listID)
  {
    // listID is the session key of the dictionary's list controller, and a missing controller
    // raises an error.
    DictionaryListController lc = Session[listID] as DictionaryListController;
    if(lc == null)
      throw new Exception("Нет данных");

    // The where-args are built from the current row and limit which document kinds may be picked
    // as previous or next.
    Dictionary<string, object> whereArgs = STASKUpdController.GetAllowDocVidForPrevAndNextWhereArgs(ROW);

    lc.SetPropertyFromWhereArgs(whereArgs);
  }
}
