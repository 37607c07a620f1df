<%@ Page Language="C#" Inherits="Plugins_Revisions_Damages_TestedDocuments" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Проверенные документы</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        // The documents examined by the audit; one is entered or changed in FormUpdTestedDocuments.
        var pageId = '<%= PageId %>';
        function OpenTestedDoc(doc) {
            window.open('FormUpdTestedDocuments.aspx?PageID=' + encodeURIComponent(pageId) + '&doclink=' + doc, '_blank', 'width=560,height=300');
        }
        function SelectedTestedDoc() {
            var index = document.getElementById('<%= uwgDamagesRevizDoc.ClientID %>_sel').value;
            var row = index === '' ? null : document.querySelectorAll('#<%= uwgDamagesRevizDoc.ClientID %>_main tbody tr')[parseInt(index, 10)];
            return row ? (row.getAttribute('data-link') || row.cells[0].innerText) : null;
        }
        function uwgDamagesRevizDocDblClick() { var doc = SelectedTestedDoc(); if (doc) OpenTestedDoc(doc); }
    </script>
</head>
<body>
    <form id="FormTestedDocuments" runat="server">
        <input type="button" id="btnAddTestedDoc" value="Добавить" onclick="OpenTestedDoc(0);" />
        <input type="button" id="btnEditTestedDoc" value="Изменить" onclick="uwgDamagesRevizDocDblClick();" />
        <input type="submit" id="btnRefresh" value="Обновить" />
        <igtbl:UltraWebGrid ID="uwgDamagesRevizDoc" runat="server" />
    </form>
</body>
</html>
