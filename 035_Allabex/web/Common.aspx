<%@ Page Language="C#" Inherits="Module_Reviz_Common" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Общие</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { padding: 2px; }</style>
    <script type="text/javascript">
        // The common tab (the other version, without participation periods): its fields go to the
        // audit held by the list's controller (PageId); auditors, organisations of a combined audit
        // and costs are picked through the pick dialog (Dictionary_Data.aspx) and Ajax methods.
        function PageId() {
            var m = /[?&]PageId=([^&]*)/i.exec(location.search);
            return m ? decodeURIComponent(m[1]) : '';
        }
        function Reload() { location.replace(location.href); }
        function Ajax(res) {
            var text = res.error ? (res.error.Message || res.error) : res.value;
            if (text) { alert(text); return false; }
            return true;
        }
        function ById(id) { return document.querySelector('[id$="' + id + '"]'); }
        function NewEventBtnClick(btn) {
            var before = btn.getAttribute('ClientOnBeforeClick');
            if (before && (new Function(before))() === false) return false;
            var click = btn.getAttribute('ClientOnClick');
            if (click) (new Function(click))();
            return false;
        }
        var pickKey = null, pickAfter = null;
        function SelectDictionaryWithCallBackForm(code, id) {
            DictionaryPickOpen('Dictionary_Data.aspx?Ctl=' + encodeURIComponent(pickKey) + '&PageId=' + encodeURIComponent(pickKey) + '&Modal=1&Action=MultiSelect');
            return null;
        }
        window.addEventListener('load', function () {
            var pick = window.dictionaryPick;
            window.dictionaryPick = function (ctl, links) {
                if (ctl != pickKey || !pickAfter) return pick(ctl, links);
                DictionaryPickClose();
                pickAfter(links.replace(/;/g, ','));
            };
            ['DateIn', 'DateTo', 'DatePeriodIn', 'DatePeriodTo', 'NamDate'].forEach(function (name) {
                var box = ById(name + '_input');
                if (box) box.addEventListener('change', function () {
                    var res = Module_Reviz_Common[name + '_ValueChanged'](box.value);
                    if (res.error) alert(res.error.Message || res.error);
                });
            });
            var name = ById('Name');
            if (name) name.addEventListener('change', function () { document.forms[0].submit(); });
            // An edited cell of the auditors' or the costs' grid is posted at once (UpdateCell).
            ['uwgRevizor', 'uwgZatr'].forEach(function (id) {
                ById(id).addEventListener('change', function (e) { if (e.target.name) document.forms[0].submit(); });
            });
        });
        function RefreshSORC() { Reload(); }
        function RefreshSWORK() { Reload(); }
        // Auditors: the grid's person dictionary (its links: the audit's auditors) in the pick dialog.
        function BtnRevizorsOnBefore() {
            pickKey = 'Revizors_' + PageId();
            pickAfter = BtnRevizorsOnAfter;
            return Ajax(Module_Reviz_Common.BtnRevizorOnBefore(pickKey, '', ById('uwgRevizor').id));
        }
        function BtnRevizorsOnAfter(links) {
            if (Ajax(Module_Reviz_Common.BtnRevizorOnAfter(links, ById('uwgRevizor').id))) Reload();
        }
        // A combined audit: the other auditing organisations.
        function BtnCombineOnBefore() {
            pickKey = 'Combine_' + PageId();
            pickAfter = BtnCombineOnAfter;
            return Ajax(Module_Reviz_Common.BtnCombineOnBefore(pickKey));
        }
        function BtnCombineOnAfter(links) {
            if (Ajax(Module_Reviz_Common.BtnCombineOnAfter(links))) Reload();
        }
        // Costs: the norms for the audit's kind of work.
        function BtnZatratyOnBefore() {
            pickKey = 'Zatraty_' + PageId();
            pickAfter = BtnZatratyOnAfter;
            return Ajax(Module_Reviz_Common.BtnZatratyOnBefore(pickKey, '', ById('uwgZatr').id));
        }
        function BtnZatratyOnAfter(links) {
            var work = ById('DictionaryControl_SWORK').getAttribute('links') || '';
            if (Ajax(Module_Reviz_Common.BtnZatratyOnAfter(links, work, ById('uwgZatr').id))) Reload();
        }
    </script>
</head>
<body>
    <form id="Common" runat="server">
        <table>
            <tr>
                <td>Номер</td><td><igtxt:WebTextEdit ID="Name" runat="server" /></td>
                <td>Дата акта</td><td><kscore:KSWebDateChooser ID="NamDate" runat="server" /></td>
            </tr>
            <tr><td>Проверяемые организации</td><td colspan="3"><rev:DictionaryControl ID="DictionaryControl_SORG" runat="server" /></td></tr>
            <tr><td>Вид работ</td><td colspan="3"><rev:DictionaryControl ID="DictionaryControl_SWORK" runat="server" /></td></tr>
            <tr><td>Основание</td><td colspan="3"><rev:DictionaryControl ID="DictionaryControl_SROSNOV" runat="server" /></td></tr>
            <tr><td>Документ-основание</td><td colspan="3"><rev:DocumentControl ID="docOsnov" runat="server" /></td></tr>
            <tr>
                <td>Сроки ревизии с</td><td><kscore:KSWebDateChooser ID="DateIn" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="DateTo" runat="server" /></td>
            </tr>
            <tr>
                <td>Проверяемый период с</td><td><kscore:KSWebDateChooser ID="DatePeriodIn" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="DatePeriodTo" runat="server" /></td>
            </tr>
        </table>
        <div>
            <asp:Button ID="btnRevizors" runat="server" Text="Ревизоры" />
            <asp:Button ID="btnCombine" runat="server" Text="Совместная ревизия" />
        </div>
        <igtbl:UltraWebGrid ID="uwgRevizor" runat="server" />
        <div><asp:Button ID="btnZatraty" runat="server" Text="Затраты" /></div>
        <igtbl:UltraWebGrid ID="uwgZatr" runat="server" />
    </form>
</body>
</html>
