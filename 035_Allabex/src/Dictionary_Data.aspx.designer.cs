public partial class Dictionary_Data
{
    protected global::System.Web.UI.HtmlControls.HtmlTitle PageTitle;
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::Allabex.Core.WebControls.KSWebToolbar toolBar;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDictionary;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel gridRefreshPanel;
    protected global::System.Web.UI.WebControls.PlaceHolder ExtControlsHolder;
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
    protected global::System.Web.UI.WebControls.Button BtnSelect;
    protected global::System.Web.UI.WebControls.Button BtnClose;
    protected global::System.Web.UI.WebControls.HiddenField LINKS;
    protected global::System.Web.UI.WebControls.HiddenField hfProfileKey;
    protected global::System.Web.UI.WebControls.HiddenField hfCodeDict;
    protected global::System.Web.UI.WebControls.HiddenField hfRowCount;
    protected global::System.Web.UI.WebControls.HiddenField hfFiltered;
    protected global::System.Web.UI.WebControls.HiddenField hfExtraField;
    protected global::System.Web.UI.WebControls.HiddenField hfRefreshFromDB;
    protected global::System.Web.UI.WebControls.HiddenField hfRestrictedLinks;
    protected global::System.Web.UI.WebControls.PlaceHolder phUtils;
    protected global::System.Web.UI.HtmlControls.HtmlForm data;
}
