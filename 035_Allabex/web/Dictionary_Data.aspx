<%@ Page Language="C#" Inherits="Dictionary_Data" %>
<%@ Import Namespace="Allabex.Core.DomainObjects.Nodes" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title id="PageTitle" runat="server">Справочник</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }
        #listButtons input { margin-right: 4px; }
        #uwgDictionary_main tr.selected td { background: #cde; }
        #listMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Data.js"></script>
</head>
<body>
    <form id="data" runat="server" onsubmit="return false;">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <div id="listButtons">
            <%-- The user's access to the dictionary: adding and deleting need their own rights; its editor shows a row read-only without the right to change it. --%>
            <% ObjAccessMask access = Allabex.Revizor.DomainControllers.RevizorDataController.GetAccess(TableName, true); %>
            <input type="button" id="btnNew" value="Добавить" onclick="dictionaryList.Edit('New');" <%= (access & ObjAccessMask.MayInsert) == 0 ? "disabled" : "" %> />
            <input type="button" id="btnEdit" value="Изменить" onclick="dictionaryList.Edit('Edit');" />
            <input type="button" id="btnDelete" value="Удалить" onclick="dictionaryList.Delete();" <%= (access & ObjAccessMask.MayDelete) == 0 ? "disabled" : "" %> />
            <input type="button" id="btnFilter" value="Фильтр" onclick="dictionaryList.Filter();" />
            <input type="button" id="btnClearFilter" value="Снять фильтр" onclick="dictionaryList.ClearFilter();" />
            <input type="button" id="btnColumns" value="Столбцы" onclick="dictionaryList.Columns();" />
            <input type="button" id="btnUp" value="Выше" onclick="dictionaryList.Reorder(1);" />
            <input type="button" id="btnDown" value="Ниже" onclick="dictionaryList.Reorder(2);" />
            <span id="listMessage"></span>
        </div>
        <igmisc:WebAsyncRefreshPanel ID="gridRefreshPanel" runat="server">
            <igtbl:UltraWebGrid ID="uwgDictionary" runat="server" OnInit="uwgDictionary_Init" DisplayLayout-Pager-AllowPaging="True" OnUpdateCell="uwgDictionary_UpdateCell" />
        </igmisc:WebAsyncRefreshPanel>
        <asp:PlaceHolder ID="ExtControlsHolder" runat="server" />
        <rev:NavigatorFooterToolBar ID="NavigatorFooterToolBar1" runat="server">
            <Items>
                <rev:NavigatorFooterToolBarItem ID="BtnFirst" control="Button" Text="&lt;&lt;" />
                <rev:NavigatorFooterToolBarItem ID="BtnPrev" control="Button" Text="&lt;" />
                <rev:NavigatorFooterToolBarItem ID="LbPage" control="Label" Text="Страница" />
                <rev:NavigatorFooterToolBarItem ID="PageNumber" control="Box" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketLeft" control="Label" Text="(" />
                <rev:NavigatorFooterToolBarItem ID="lbCurrentPage" control="Label" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketRigth" control="Label" Text=")" />
                <rev:NavigatorFooterToolBarItem ID="LbFrom" control="Label" Text="из" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketLeft1" control="Label" Text="" />
                <rev:NavigatorFooterToolBarItem ID="lbTotalPages" control="Label" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketRigth1" control="Label" Text="" />
                <rev:NavigatorFooterToolBarItem ID="BtnNext" control="Button" Text="&gt;" />
                <rev:NavigatorFooterToolBarItem ID="BtnLast" control="Button" Text="&gt;&gt;" />
            </Items>
        </rev:NavigatorFooterToolBar>
        <div>
            <asp:Button ID="BtnSelect" runat="server" Text="Выбрать" />
            <asp:Button ID="BtnClose" runat="server" Text="Закрыть" />
        </div>
        <asp:HiddenField ID="LINKS" runat="server" />
        <asp:HiddenField ID="hfProfileKey" runat="server" />
        <asp:HiddenField ID="hfCodeDict" runat="server" />
        <asp:HiddenField ID="hfRowCount" runat="server" />
        <asp:HiddenField ID="hfFiltered" runat="server" />
        <asp:HiddenField ID="hfExtraField" runat="server" />
        <asp:HiddenField ID="hfRefreshFromDB" runat="server" />
        <asp:HiddenField ID="hfRestrictedLinks" runat="server" />
        <asp:PlaceHolder ID="phUtils" runat="server" />
    </form>
</body>
</html>
