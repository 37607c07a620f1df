<%@ Page Language="C#" Inherits="Module_Reviz_damages" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Нарушения</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } .wh50 { width: 100%; } .wh100 { width: 100%; } iframe { width: 100%; height: 320px; border: 1px solid #999; }</style>
    <script type="text/javascript">
        // The violations of the audit: a violation is edited in the audit's editor (its row stays in
        // the audit until the audit is saved), its removal in FormRowFactNarRem; red rows have a removal.
        var pageId = '<%= PageId %>', link = '<%= Link %>';
        function SelectedNar() {
            var index = document.getElementById('<%= uwgNar.ClientID %>_sel').value;
            var row = index === '' ? null : document.querySelectorAll('#<%= uwgNar.ClientID %>_main tbody tr')[parseInt(index, 10)];
            return row ? row.getAttribute('data-link') : null;
        }
        function OpenNar(query) {
            window.open('Plugins/Revisions/FactDamage.aspx?PageId=' + pageId + '&Link=' + link + '&rn=' + new Date().getTime() + query, '_blank', 'width=700,height=520');
        }
        // A new violation belongs to the audit's first audited organisation (the key is "org" with a Cyrillic "с", as the editor reads it).
        var orgc = '<%= UpdController.Row.GetChildRows("T_REVIZ_SORG").Length > 0 ? UpdController.Row.GetChildRows("T_REVIZ_SORG")[0]["S_ORGC"] : 0 %>';
        function AddNar() { OpenNar('&' + encodeURIComponent('org\u0441') + '=' + orgc + '&personc=0'); }
        function DblNarClick() { var nar = SelectedNar(); if (nar) OpenNar('&editdamages=' + nar); }
        function RemNar() {
            var nar = SelectedNar();
            if (nar) window.open('FormRowFactNarRem.aspx?PageId=' + pageId + '&Link=' + link + '&checknar=' + nar, '_blank', 'width=600,height=360');
        }
        function DeleteNar() {
            var nar = SelectedNar();
            if (!nar || !confirm('Удалить нарушение?')) return;
            Module_Reviz_damages.DeleteNar(nar);
            document.forms[0].submit();
        }
        function DeleteRem() {
            var nar = SelectedNar();
            if (!nar || !confirm('Удалить устранение нарушения?')) return;
            Module_Reviz_damages.DeleteRem(nar);
            document.forms[0].submit();
        }
    </script>
</head>
<body>
    <form id="formRevizDamages" runat="server">
        <table id="tblTsNar" runat="server">
            <tr><td>
                <input type="button" id="btnAddNar" value="Добавить" onclick="AddNar();" />
                <input type="button" id="btnEditNar" value="Изменить" onclick="DblNarClick();" />
                <input type="button" id="btnRemNar" value="Устранение" onclick="RemNar();" />
                <input type="button" id="btnDeleteNar" value="Удалить" onclick="DeleteNar();" />
                <input type="button" id="btnDeleteRem" value="Удалить устранение" onclick="DeleteRem();" />
                Виды нарушений ревизии: <rev:DictionaryControl ID="dictNar" runat="server" />
            </td></tr>
            <tr id="rowuwgNar" runat="server"><td>
                <igtbl:UltraWebGrid ID="uwgNar" runat="server" />
            </td></tr>
        </table>
        <table id="tblTsFin" runat="server">
            <tr><td>
                <igtab:UltraWebTab ID="uwtRevizEditDamages" runat="server">
                    <Tabs>
                        <igtab:Tab Key="finance" Text="Финансирование" ContentPane-TargetUrl="Finance.aspx" />
                        <igtab:Tab Key="info" Text="Информация" ContentPane-TargetUrl="InfoNar.aspx" />
                        <igtab:Tab Key="test" Text="Проверенные документы" ContentPane-TargetUrl="TestedDocuments.aspx" />
                    </Tabs>
                </igtab:UltraWebTab>
            </td></tr>
        </table>
    </form>
</body>
</html>
