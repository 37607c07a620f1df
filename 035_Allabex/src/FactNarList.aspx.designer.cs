public partial class FactNarList
{
  protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
  protected global::Allabex.Core.WebControls.KSWebToolbar toolBar;
  protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit wnProv;
  protected global::System.Web.UI.WebControls.DropDownList cbKvartal;
  protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSVBudjs;
  protected global::Allabex.Core.WebControls.KSWebDateChooser periodDTIn;
  protected global::Allabex.Core.WebControls.KSWebDateChooser periodDTOut;
  protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSNars;
  protected global::System.Web.UI.HtmlControls.HtmlTableRow MoneyPeriod;
  protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDictionary;
  protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel1;
  protected global::System.Web.UI.WebControls.TextBox ebContent;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem BtnFirst;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem BtnPrev;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem PageNumber;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem BtnNext;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem BtnLast;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem LbPage;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem LbBracketLeft;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem lbCurrentPage;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem LbBracketRigth;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem LbFrom;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem LbBracketLeft1;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem lbTotalPages;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBarItem LbBracketRigth1;
  protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBar NavigatorFooterToolBar1;
  protected global::System.Web.UI.HtmlControls.HtmlForm FactNarListForm;
}
