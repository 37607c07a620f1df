<%@ Page Language="C#" Inherits="Plugins_Revisions_Damages_InfoNar" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Информация</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        // The objects of the audit with their information records; a record is entered in
        // FormUpdInfoExt for the object chosen (the first audited organisation by default) and a
        // record of the list is edited in FormUpdInfo (an information list of its own, under its key).
        var pageId = '<%= Request.QueryString["PageId"] %>';
        var orgc = '<%= UpdController.Row.GetChildRows("T_REVIZ_SORG").Length > 0 ? UpdController.Row.GetChildRows("T_REVIZ_SORG")[0]["S_ORGC"] : 0 %>';
        function OpenInfo(info) {
            window.open('FormUpdInfoExt.aspx?PageID=' + pageId + '&orglink=' + orgc + '&infolink=' + info, '_blank', 'width=700,height=600');
        }
        function AddInfo() { OpenInfo(0); }
        // The records are the child rows of the objects (+): the row chosen by a click is the grid's
        // selection (<row>.<child row>), its record the row's data-link.
        function uwgDamagesNarDblClick() {
            var index = document.getElementById('<%= uwgDamagesNar.ClientID %>_sel').value;
            var row = index === '' ? null : document.getElementById('<%= uwgDamagesNar.ClientID %>_r_' + index.replace('.', '_'));
            var i = row ? row.getAttribute('data-link') : null;
            if (i) window.open('FormUpdInfo.aspx?PageID=' + pageId + '_INFO' + i + '&orglink=' + orgc + '&infolink=' + i, '_blank', 'width=700,height=600');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <input type="button" id="btnAddInfo" value="Добавить" onclick="AddInfo();" />
        <input type="button" id="btnEditInfo" value="Изменить" onclick="uwgDamagesNarDblClick();" />
        <input type="submit" id="btnRefresh" value="Обновить" />
        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel5" runat="server">
            <igtbl:UltraWebGrid ID="uwgDamagesNar" runat="server" />
        </igmisc:WebAsyncRefreshPanel>
    </form>
</body>
</html>
