<%@ Page Language="C#" Inherits="FormUpdFinanc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Финансирование</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { vertical-align: middle; }</style>
    <script type="text/javascript">
        // Period kind 0: a month of the year, 1: a quarter; OnUnload(true, ...) stores the period,
        // the sum and the status, OnUnload(false) drops the changes.
        var pageId = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["PageID"]) %>';
        function PeriodChanged() {
            var month = document.getElementById('cmbPer').value == '0';
            document.getElementById('prdPeriodKvartalMonth').style.display = month ? '' : 'none';
            document.getElementById('prdPeriodKvartal').style.display = month ? 'none' : '';
        }
        function Save() {
            var month = document.getElementById('cmbPer').value == '0';
            var per = month ? '0:' + document.getElementById('prdPeriodKvartalMonth').value
                            : '1:' + (parseInt(document.getElementById('prdPeriodKvartal').value, 10) + 1);
            var r = FormUpdFinanc.OnUnload(true, [document.getElementById('prdPeriodYear').value, per,
                document.getElementById('cbSumma').value.replace(/\s/g, '').replace('.', ','), document.getElementById('cmbStatus').value], pageId);
            document.getElementById('message').innerHTML = r.error ? r.error.Message : 'Сохранено';
            if (!r.error && window.opener && !window.opener.closed) window.opener.location.reload();
        }
        function Cancel() { FormUpdFinanc.OnUnload(false, [], pageId); window.close(); }
    </script>
</head>
<body>
    <form id="FormUpdFinance" runat="server" onsubmit="return false;">
        <table>
            <tr><td>Организация</td><td><rev:DictionaryControl ID="dictSOrg" runat="server" /></td></tr>
            <tr><td>Финансовый орган</td><td><rev:DictionaryControl ID="dictFinOrg" runat="server" /></td></tr>
            <tr><td>Подразделение</td><td><rev:DictionaryControl ID="dictPodrazdel" runat="server" /></td></tr>
            <tr><td>Бюджет</td><td><rev:DictionaryControl ID="dictBudj" runat="server" /></td></tr>
            <tr><td>Министерство, ведомство</td><td><rev:DictionaryControl ID="dictMinvo" runat="server" /></td></tr>
            <tr><td>Целевая статья</td><td><rev:DictionaryControl ID="dictCST" runat="server" /></td></tr>
            <tr><td>Статья</td><td><rev:DictionaryControl ID="dictST" runat="server" /></td></tr>
            <tr><td>Вид расходов</td><td><rev:DictionaryControl ID="dictRash" runat="server" /></td></tr>
            <tr><td>Национальный проект</td><td><rev:DictionaryControl ID="dictNacProj" runat="server" /></td></tr>
            <tr><td>Доп. бюджетная классификация</td><td><rev:DictionaryControl ID="dictAddBk" runat="server" /></td></tr>
            <tr><td>Год</td><td><igtxt:WebNumericEdit ID="prdPeriodYear" runat="server" /></td></tr>
            <tr><td>Период</td><td>
                <asp:DropDownList ID="cmbPer" runat="server" onchange="PeriodChanged();">
                    <asp:ListItem Value="0" Text="Месяц" />
                    <asp:ListItem Value="1" Text="Квартал" />
                </asp:DropDownList>
                <asp:DropDownList ID="prdPeriodKvartal" runat="server" />
                <asp:DropDownList ID="prdPeriodKvartalMonth" runat="server" /></td></tr>
            <tr><td>Сумма</td><td><igtxt:WebCurrencyEdit ID="cbSumma" runat="server" /></td></tr>
            <tr><td>Статус</td><td><asp:DropDownList ID="cmbStatus" runat="server" /></td></tr>
        </table>
        <input type="button" id="BtnSave" value="Сохранить" onclick="Save();" />
        <input type="button" id="BtnCancel" value="Отмена" onclick="Cancel();" />
        <span id="message"></span>
    </form>
</body>
</html>
