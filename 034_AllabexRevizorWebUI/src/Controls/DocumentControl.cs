/*
 * Shows a document's number and date next to a drop-down button, keeping the document row in a
 * DocumentsUpdController stored in the base FUC.UC slot. The control adds a number text box, a
 * date chooser, a button, an image with a context menu and a hidden progress panel.
 * CreateControlHierarchy fills the number and date from DUC.SavedRow before laying out the cells.
 * OnPreRender registers the script file and a per-instance script object named after ClientID,
 * which the text box, date chooser and menu items call into. ItemClicked takes command strings
 * such as "N:value", "open:0" or "create", applies them through DUC, saves, and writes the
 * resulting SavedLink into the base JSON reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.Logging;

using Allabex.Core.WebResources;
using Allabex.Core.WebControls;

namespace Allabex.Revizor.Web.UI.Controls
{
  [
  ToolboxBitmap(typeof(DocumentControl), "Allabex.Revizor.Web.UI.Controls.Down.png"),
  DefaultProperty("Visible"),
  ToolboxData("<{0}:DocumentControl runat=server></{0}:DocumentControl>"),
  Designer(typeof(Allabex.Revizor.Web.UI.Controls.Designer.DocumentControlDesigner))
  ]
  public class DocumentControl : FilesDropDownButtonControl
  {
    #region Свойства 

    /// <summary>
    /// This is the second argument of DUC.AddOrEdit for the number, date and open commands; nothing
    /// in this class assigns it, so it stays -1.
    /// </summary>
    private int m_linkSelf = -1;
    private int m_task = -1;

    public DocumentControl()
    {
      // The number and date handlers are the server side of the N: and D: calls of ItemClicked.
      m_onClientChangeNumber += DocumentControl_onClientChangeNumber;
      m_onClientChangeDate += DocumentControl_onClientChangeDate;
    }

    public int STask
    {
      get { return this.m_task; }
      set
      {
        this.m_task = value;
      }
    }
    [
    Description("Показать Номер документа "),
    Category("Common")
    ]
    public bool VisibleNumber
    {
      get
      {
        // With nothing in ViewState this returns true, so the number label and text box appear
        // unless the property is set to false; VisibleDate follows the same rule for the date
        // cells.
        object obj = this.ViewState[nameof(VisibleNumber)];
        if (obj == null)
          return true;
        else
          return (bool)obj;
      }
      set
      {
        this.ViewState[nameof(VisibleNumber)] = value;
      }
    }

    [
    Description("Показать Дату документа "),
    Category("Common")
    ]
    public bool VisibleDate
    {
      get
      {
        object obj = this.ViewState[nameof(VisibleDate)];
        if (obj == null)
          return true;
        else
          return (bool)obj;
      }
      set
      {
        this.ViewState[nameof(VisibleDate)] = value;
      }
    }

    [Category("Common"),
    Description("Тип документа")]
    public TaskDocs TaskDocs
    {
      set;
      private get;
    }

    [Browsable(false), ReadOnly(true)]
    public DocumentsUpdController DUC
    {
      // Creates the controller on first use and stores it in FUC.UC, so later accesses share one
      // instance; if FUC.UC already holds an object of another type, the as cast yields null.
      get
      {
        if (this.FUC.UC == null) this.FUC.UC = new DocumentsUpdController();
        return this.FUC.UC as DocumentsUpdController;
      }
    }


    [DefaultValue("~/scripts/DocumentControl.js"), Description("Язык сценария DocumnetControl"),
      Editor(
          typeof(System.Web.UI.Design.UrlEditor),
          typeof(System.Drawing.Design.UITypeEditor))
    ]
    public override string JavaScript
    {
      get
      {
        // When nothing is stored, the default path is returned; OnPreRender turns this value into
        // the script src URL.
        object obj = this.ViewState[nameof(JavaScript)];
        if (obj != null)
          return obj as string;
        return "~/scripts/DocumentControl.js";
      }
      set
      {
        this.ViewState[nameof(JavaScript)] = value;
      }
    }

    #region Data-bound properties

    #region DataSource
    private object m_dataSource;

    [
    Description("Источник данных,Таблица или Объект(IList ивли IEnumerable)"),
    Editor(
            typeof(System.Web.UI.Design.DataSourceDesigner),
            typeof(System.Drawing.Design.UITypeEditor)
            ),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Category("Data")
    ]
    public virtual object DataSource
    {

      get { return m_dataSource; }
      set
      {
        // Accepts null, an IListSource or any IEnumerable, and throws ArgumentException for
        // anything else: a string passes because it is IEnumerable, an int throws. The value lives
        // only in a field, not in ViewState, so it must be assigned again on each request.
        if (value != null &&
            !(value is IListSource) &&
            !(value is System.Collections.IEnumerable))
        {
          throw new ArgumentException("Invalid_DataSource_Type");
        }

        m_dataSource = value;
      }
    }
    #endregion

    #region DataMember
    [Description("Таблица или Объект(IList или IEnumerable)"), Category("Data")]
    public virtual string DataMember
    {
      get
      {
        object obj = this.ViewState[nameof(DataMember)];
        return (string)obj ?? string.Empty;
      }
      set
      {
        this.ViewState[nameof(DataMember)] = value;
      }
    }
    #endregion


    #region FieldNumber
    [
    Description("Поле в таблице Для показа Номера Документа"),
    Category("Data")
    ]
    public virtual string FieldNumber
    {
      get
      {
        object obj = this.ViewState[nameof(FieldNumber)];
        // Defaults to "NUMBER", the same column RefreshSender reads and the number handler writes
        // by name; FieldDate likewise defaults to "DT".
        if (obj == null)
          return "NUMBER";
        return obj as string;
      }
      set
      {
        this.ViewState[nameof(FieldNumber)] = value;
      }

    }
    #endregion

    #region FieldDate
    [
    Description("Поле в таблице Для показа Даты Документа"),
    Category("Data")
    ]
    public virtual string FieldDate
    {
      get
      {
        object obj = this.ViewState[nameof(FieldDate)];
        if (obj == null)
          return "DT";
        return obj as string;
      }
      set
      {
        this.ViewState[nameof(FieldDate)] = value;
      }

    }
    #endregion

    #endregion

    #endregion Свойства

    #region События

    #region onClientChangeNumber

    private event EventChangeNumber m_onClientChangeNumber;

    public delegate void EventChangeNumber(string value);

    private void DocumentControl_onClientChangeNumber(string value)
    {
      // When AddOrEdit returns false the number is dropped. This handler does not call DUC.Save;
      // of ItemClicked's branches, select, open, create, createdocumentoropen, recreate and clear
      // do.
      if (!this.DUC.AddOrEdit(this.DUC.SavedLink, this.m_linkSelf))
        return;
      this.DUC.ChangeValue("NUMBER", value);
    }

    #endregion

    #region onClientChangeDate

    private event EventChangeDate m_onClientChangeDate;

    public delegate void EventChangeDate(DateTime value);

    private void DocumentControl_onClientChangeDate(DateTime value)
    {
      // Same guard as the number handler; the value arrives already converted by
      // Utils.Convert.ConvertStringToDate in ItemClicked and goes to the DT column.
      if (!this.DUC.AddOrEdit(this.DUC.SavedLink, this.m_linkSelf))
        return;
      this.DUC.ChangeValue("DT", value);
    }

    #endregion

    #region OnLoadDocument

    public event DocumentBeforeLoad OnLoadDocument;

    private void BeforeLoadingDocument(string path)
    {
      if (this.OnLoadDocument != null)
        this.OnLoadDocument(this, new FilesEventArgs(path));
    }
    #endregion

    #endregion События

    #region RefreshControlsValues
    private void RefreshSender(object sender, DataRow row)
    {
      // Acts only when this control is the sender; any other sender leaves the fields unchanged.
      if (sender == this)
      {
        if (row == null)
        {
          // With no saved row both fields are emptied: DBNull.Value.ToString() is an empty string,
          // and the date chooser gets DBNull, matching its NullValueRepresentation setting.
          this.LabelNumberCode.Text = DBNull.Value.ToString();
          this.DateOf.Value = DBNull.Value;
        }
        else
        {
          this.LabelNumberCode.Text = row["NUMBER"].ToString();
          if (row["DT"] != DBNull.Value)
            this.DateOf.Value = (DateTime)row["DT"];
          else
            this.DateOf.Value = DBNull.Value;
        }
      }
    }
    #endregion RefreshControlsValues

    #region CreateControlHierarchy

    /// <summary>
    /// Child controls are fields created with the instance, so RefreshSender can set their values
    /// before CreateControlHierarchy places them in cells; the null checks there recreate any that
    /// were cleared.
    /// </summary>
    private System.Web.UI.WebControls.Label LabelNumber = new Label();
    private System.Web.UI.WebControls.TextBox LabelNumberCode = new TextBox();
    private Label LabelOf = new Label();
    private KSWebDateChooser DateOf = new KSWebDateChooser();

    /// <summary>
    /// Builds a one-row table with a "№" label and number box when VisibleNumber is true, and a
    /// "От" label and date chooser when VisibleDate is true. A last cell holds the base button, the
    /// image, its context menu and a hidden progress panel, and the table goes into Controls.
    /// </summary>
    protected override void CreateControlHierarchy()
    {
      // Values are loaded from the controller's saved row first; the controls keep them when added
      // to the cells below.
      RefreshSender(this, DUC.SavedRow);
      #region перекомпановка и Создание новой иерархии элементов
      Table T = new Table();
      T.Width = Unit.Percentage(100);
      T.BorderWidth = Unit.Pixel(0);
      T.CellPadding = 0;
      T.CellSpacing = 0;
      TableRow R = new TableRow();
      R.VerticalAlign = VerticalAlign.Middle;
      R.HorizontalAlign = HorizontalAlign.Left;



      if (VisibleNumber)
      {
        TableCell A = new TableCell(); A.Wrap = false;
        if (LabelNumber == null)
          LabelNumber = new Label();
        LabelNumber.ApplyStyle(this.ControlStyle);
        LabelNumber.Style[System.Web.UI.HtmlTextWriterStyle.VerticalAlign] = "middle";
        LabelNumber.Style[System.Web.UI.HtmlTextWriterStyle.Margin] = "auto 3pt";
        LabelNumber.Text = "№";
        LabelNumber.Width = Unit.Pixel(30);
        A.Width = LabelNumber.Width;
        A.Controls.Add(LabelNumber);
        A.VerticalAlign = VerticalAlign.Middle;
        R.Cells.Add(A);

        TableCell B = new TableCell(); B.Wrap = false;
        if (LabelNumberCode == null)
          LabelNumberCode = new TextBox();
        LabelNumberCode.ApplyStyle(this.ControlStyle);
        LabelNumberCode.Style[System.Web.UI.HtmlTextWriterStyle.VerticalAlign] = "middle";
        LabelNumberCode.Style[System.Web.UI.HtmlTextWriterStyle.Margin] = "auto 3pt";
        LabelNumberCode.Width = Unit.Pixel(100);
        // On change, the box calls onChangeNumber on the script object that OnPreRender declares
        // under this control's ClientID, then returns false.
        LabelNumberCode.Attributes.Add("onchange", string.Format(" {0}.onChangeNumber(); return false;", ClientID));
        LabelNumberCode.ID = "NUMBER";
        B.Width = LabelNumberCode.Width;
        B.VerticalAlign = VerticalAlign.Middle;
        B.Controls.Add(LabelNumberCode);
        R.Cells.Add(B);
      }

      if (VisibleDate)
      {
        TableCell C = new TableCell(); C.Wrap = false;
        if (LabelOf == null)
          LabelOf = new Label();
        LabelOf.ApplyStyle(this.ControlStyle);
        LabelOf.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
        LabelOf.Style[HtmlTextWriterStyle.Margin] = "auto 3pt";
        LabelOf.Text = "От";
        LabelOf.Width = Unit.Pixel(30);
        C.Width = LabelOf.Width;
        C.Controls.Add(LabelOf);
        C.VerticalAlign = VerticalAlign.Middle;
        R.Cells.Add(C);

        TableCell D = new TableCell(); D.Wrap = false;
        DateOf.ApplyStyle(this.ControlStyle);
        DateOf.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
        DateOf.Style[HtmlTextWriterStyle.Margin] = "auto 3pt";
        DateOf.Width = Unit.Pixel(100);
        DateOf.CalendarLayout.FooterFormat = "Сегодня: {0:d}";
        DateOf.CalendarLayout.Culture = new System.Globalization.CultureInfo("ru-RU");
        DateOf.NullDateLabel = string.Empty;
        // Empty dates are represented as DBNull, the same value RefreshSender assigns when the row
        // or its DT field is empty.
        DateOf.NullValueRepresentation = Infragistics.WebUI.WebSchedule.NullValueRepresentation.DBNull;

        // Both value and text changes call the same onChangeDate function of the instance script
        // object.
        DateOf.ClientSideEvents.ValueChanged = string.Format("{0}.onChangeDate", ClientID);
        this.DateOf.ClientSideEvents.TextChanged = string.Format("{0}.onChangeDate", ClientID);
        DateOf.RedInput = true;
        StyleProject.ApplyStyle(DateOf);
        D.Width = DateOf.Width;
        D.VerticalAlign = VerticalAlign.Middle;
        D.Controls.Add(DateOf);
        R.Cells.Add(D);
      }


      TableCell E = new TableCell(); E.Wrap = false;

      CreateElementButton();
      E.Controls.Add(WImageBtn);

      CreateElementImage();
      E.Controls.Add(ImageBtn);


      ContextMenu contextMenu = new ContextMenu { ID = "contextMenu" };
      ContextMenuItem item;
      // Пункт Создать
      if (!ReadOnly)
      {
        item = new ContextMenuItem("Создать", String.Format("{0}.CreateDocument(); return false;", this.ClientID));
        contextMenu.ContextMenuItems.Add(item);
      }
      // Пункт Документ
      item = new ContextMenuItem("Документ", String.Format("{0}.OpenDocument(); return false;", this.ClientID));
      contextMenu.ContextMenuItems.Add(item);
      // The Flash item needs a client URL: the app-relative path is made absolute, then resolved
      // against this control.
      string url = ResolveClientUrl(System.Web.VirtualPathUtility.ToAbsolute("~/file.swf"));
      
      // Пункт Выбрать
      item = new ContextMenuItemFlash("Выбрать", url,
                                                         String.Format("{0}.SelectDocument(value); ", this.ClientID));
      contextMenu.ContextMenuItems.Add(item);

      // Пункт Очистить
      item = new ContextMenuItem("Очистить", String.Format("{0}.ClearDocument(); return false;", this.ClientID));
      contextMenu.ContextMenuItems.Add(item);

      contextMenu.BoundControls.Add(ImageBtn);
      contextMenu.DataBind();
      E.Controls.Add(contextMenu);

      //Добавим скрытый элемент для прогресса
      Panel TempPG = new Panel();
      // Hidden, absolutely positioned panel; its image starts with tooltip 0% and shows the
      // loading gif from the web resources of this control's type.
      TempPG.ID = "_Progress";
      TempPG.Style[System.Web.UI.HtmlTextWriterStyle.Position] = "absolute";
      TempPG.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
      System.Web.UI.WebControls.Image TempImgPG = new System.Web.UI.WebControls.Image();
      TempImgPG.ID = "_Progress_Val";
      TempImgPG.ToolTip = "0%";
      TempImgPG.Width = Unit.Pixel(20);
      TempImgPG.Height = Unit.Pixel(20);
      TempImgPG.ImageUrl = Page.ClientScript.GetWebResourceUrl(this.GetType(), "Allabex.Revizor.Web.UI.loading.gif");
      TempPG.Controls.Add(TempImgPG);
      E.Controls.Add(TempPG);

      R.Cells.Add(E);

      T.Rows.Add(R);
      Controls.Add(T);
      #endregion

    }
    #endregion CreateControlHierarchy

    #region OnPreRender

    protected override void OnPreRender(EventArgs e)
    {
      // Script registration is skipped at design time, while base.OnPreRender still runs in both
      // cases.
      if (!this.IsDesign)
      {
        Type cstype = GetType();
        ClientScriptManager cs = Page.ClientScript;
        // регистрация скриптового файла
        if (!cs.IsClientScriptBlockRegistered(cstype, cstype.Name))
        {
          string script = string.Empty;
          // If resolving the configured path throws, the raw JavaScript value is used as the src.
          try
          {
            if (!Allabex.Revizor.Web.UI.Utils.Misc.IsPathVirtual(this.JavaScript))
              script = System.Web.VirtualPathUtility.ToAbsolute(this.JavaScript);
            script = ResolveClientUrl(script);
          }
          catch (Exception) { script = this.JavaScript; }
          string stringScript = string.Format("<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>", "javascript", script);
          try
          {
            cs.RegisterClientScriptBlock(cstype, cstype.Name, stringScript);
          }
          catch (Exception) { }

        }


        // регистрация инициализационного скрипта
        if (!cs.IsClientScriptBlockRegistered(cstype, string.Format("{0}_Init", ClientID)))
        {
          // The icon URL comes from the extension of the file row in DUC.FUC.SavedRow; with no
          // DUC.FUC it is an empty string.
          string icon_file = (DUC.FUC != null) ? WebResourceHelper.GetAssociatedImageUrl(FilesUpdController.GetExt(DUC.FUC.SavedRow)) : string.Empty;
          // Declares a page-level variable named by ClientID, holding a DocumnetControl built from
          // the client ID, DUC.SavedLink, UploadModuleSkipKB and the icon URL; the onchange,
          // calendar and menu scripts above call methods on it.
          this.Page.ClientScript.RegisterClientScriptBlock(cstype,
                                                           string.Format("{0}_init", this.ClientID),
                                                           string.Format("<script type=\"text/javascript\">var {0} = new DocumnetControl('{0}',{1},'{2}','{3}');</script>",
                                                                         ClientID,

                                                                         DUC.SavedLink,
                                                                         UploadModuleSkipKB,
                                                                         icon_file));
        }
      }

      base.OnPreRender(e);
    }
    #endregion

    #region RenderContents

    protected override HtmlTextWriterTag TagKey
    {
      get
      {
        return HtmlTextWriterTag.Div;

      }
    }

    #endregion

    #region AddAttributesToRender

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {

      base.AddAttributesToRender(writer);
      // The base click hooks are written as custom attributes on the outer div, after the base
      // attributes.
      writer.AddAttribute("ClientOnAfterClick", ClientOnAfterClick);//ClientOnAfterClick
      writer.AddAttribute("ClientOnBeforeClick", ClientOnBeforeClick);//ClientOnBeforeClick

    }
    #endregion
    #region ItemClicked

    /// <summary>
    /// A command whose first colon is past index 0 is split into area and parameter, so "N:123"
    /// gives area N and parameter 123. Text without one is matched whole against
    /// createdocumentoropen, create, recreate and clear. Anything no branch handles, including
    /// select or open when AddOrEdit returns false, goes to base.ItemClicked unchanged.
    /// </summary>
    [Method]
    public override string ItemClicked(string e)
    {
      if (e.IndexOf(":") > 0)
      {
        string[] s = e.Split(':');
        string area = s[0];
        string parametr = s.Length > 1 ? s[1] : string.Empty;
        //Для смены номера
        if (area.Equals(@"N", StringComparison.InvariantCultureIgnoreCase))
        {
          // The number handler runs and a JSON reply with action changeN is returned; the reply is
          // built the same way whether or not AddOrEdit let the value change.
          if (m_onClientChangeNumber != null)
            m_onClientChangeNumber(parametr);

          Utils.Json massage = new Utils.Json();
          massage.Add("action", "changeN");
          massage.Add("changeN", true);
          return massage.ToString();
        }


        //Для смены даты
        if (area.Equals(@"D", StringComparison.InvariantCultureIgnoreCase))
        {
          // The parameter is converted to a DateTime before the date handler runs; the reply
          // mirrors the number branch with action changeD.
          if (m_onClientChangeDate != null)
            m_onClientChangeDate(Utils.Convert.ConvertStringToDate(parametr));

          Utils.Json massage = new Utils.Json();
          massage.Add("action", "changeD");
          massage.Add("changeD", true);
          return massage.ToString();
        }

        //Для Выбрать документ
        if (area.Equals(@"select", StringComparison.InvariantCultureIgnoreCase) && this.DUC.AddOrEdit(this.DUC.SavedLink))
        {
          // The base handler builds the reply and DUC.Save runs; then DocumentSavedLink in the
          // reply is replaced with DUC.SavedLink as read after saving.
          string massage = base.ItemClicked(e);
          this.DUC.Save();
          massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
          return massage;
        }
        //Для Открыть документ
        if (area.Equals(@"open", StringComparison.InvariantCultureIgnoreCase) && this.DUC.AddOrEdit(this.DUC.SavedLink, m_linkSelf))
        {

          // A parameter of 0, as in "open:0", creates a document through the base create command
          // and relabels the reply action as createdocumentoropen. Any other number opens through
          // the base with the original command, and a non-numeric parameter makes Int32.Parse
          // throw FormatException.
          if (Int32.Parse(parametr) == 0)
          {
            string massage = base.ItemClicked("create");
            this.DUC.Save();
            massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
            massage = WebUtils.ReplaceParamJSON("action", massage, @"'createdocumentoropen'");
            return massage;
          }
          else
          {
            string massage = base.ItemClicked(e);
            this.DUC.Save();
            massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
            return massage;
          }

        }
      }
      //Для createandopen документ
      if (e.Equals(@"createdocumentoropen", StringComparison.InvariantCultureIgnoreCase) && this.DUC.AddOrEdit(this.DUC.SavedLink))
      {
        string massage = base.ItemClicked("create");
        this.DUC.Save();
        massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
        massage = WebUtils.ReplaceParamJSON("action", massage, @"'createdocumentoropen'");
        return massage;
      }
      //Для Создать документ
      if (e.Equals(@"create", StringComparison.InvariantCultureIgnoreCase) && this.DUC.AddOrEdit(this.DUC.SavedLink))
      {
        string massage = base.ItemClicked(e);
        this.DUC.Save();
        massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
        return massage;
      }
      //Для recreate документ
      if (e.Equals(@"recreate", StringComparison.InvariantCultureIgnoreCase) && this.DUC.AddOrEdit(this.DUC.SavedLink))
      {
        string massage = base.ItemClicked(e);
        this.DUC.Save();
        massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
        return massage;
      }
      //Для Очистить документ
      if (e.Equals(@"clear", StringComparison.InvariantCultureIgnoreCase))
      {
        string massage = base.ItemClicked(e);

        this.DUC.Delete(this.DUC.SavedLink);
        this.DUC.Save();
        massage = WebUtils.ReplaceParamJSON("DocumentSavedLink", massage, DUC.SavedLink.ToString());
        return massage;
      }
      return base.ItemClicked(e);
    }





    #endregion
  }
}
