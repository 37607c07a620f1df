<%@ Page Language="C#" Inherits="ASP.RevizCommon" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebCombo" TagPrefix="igcmbo" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Общие</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { padding: 2px; }</style>
    <script type="text/javascript">
        // The common tab of the audit window: its fields go to the audit held by the list's
        // controller (PageId); the auditors, their participation periods and the costs are picked
        // through the pick dialog (Dictionary_Data.aspx) and the page's Ajax methods.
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
        function GridId(name) { return ById(name).id; }

        // A button runs its before-script, then its click script (the pick dialog).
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
            var dates = ['DateIn', 'DateTo', 'DatePeriodIn', 'DatePeriodTo', 'NamDate'];
            dates.forEach(function (name) {
                var box = ById(name + '_input');
                if (box) box.addEventListener('change', function () { DateChanged(name, box.value); });
            });
            ['Name', 'ebExtOsnov'].forEach(function (name) {
                var box = ById(name);
                if (box) box.addEventListener('change', function () { document.forms[0].submit(); });
            });
            // An edited cell of the auditors' or the costs' grid is posted at once (UpdateCell).
            ['uwgRevizor', 'uwgZatr'].forEach(function (name) {
                ById(name).addEventListener('change', function (e) { if (e.target.name) document.forms[0].submit(); });
            });
            var grid = document.getElementById(GridId('uwgRevizor'));
            grid.addEventListener('click', function (e) {
                var row = e.target.closest('tr[data-link]');
                if (!row) return;
                var rows = grid.querySelectorAll('tr[data-link]');
                for (var i = 0; i < rows.length; i++) rows[i].style.fontWeight = rows[i] == row ? 'bold' : '';
                selectedRow = row;
            });
        });

        // The dates of the audit: with the audit's own dates the participation periods of the
        // auditors may follow them; the programme questions must stay within them.
        function DateChanged(name, value) {
            var res;
            if (name == 'DateIn' || name == 'DateTo') {
                var agree = confirm('Установить периоды участия ревизоров по срокам ревизии?');
                res = RevizCommon[name + '_ValueChanged'](value, agree);
                if (res.error) { alert(res.error.Message || res.error); return; }
                if (res.value == 'False') alert('Сроки вопросов программы выходят за сроки ревизии.');
                if (agree) Reload();
                return;
            }
            res = RevizCommon[name + '_ValueChanged'](value);
            if (res.error) alert(res.error.Message || res.error);
        }

        // Organisations audited, kind of work: the page is read anew with the audit's changes.
        function RefreshSORC() { Reload(); }
        function RefreshSWORK() { Reload(); }
        function SWorkOnBefore() {
            var e = ById('DictionaryControl_SWORK');
            return Ajax(RevizCommon.SWorkOnBefore(e.id + PageId()));
        }
        function Obj_Changed() { document.forms[0].submit(); }
        function grid_SetActiveRow() { }
        function BtnCombineOnBefore() {
            var e = ById('dictOrgP');
            return Ajax(RevizCommon.BtnCombineOnBefore(e.id, PageId()));
        }

        // The auditors: the pick dialog shows the persons of the auditing organisations.
        function BtnRevizorsOnBefore() {
            pickKey = 'Revizors_' + PageId();
            pickAfter = function (links) { BtnRevizorsOnAfter(pickKey, links); };
            return Ajax(RevizCommon.BtnRevizorOnBefore(pickKey, GridId('uwgRevizor')));
        }
        function BtnRevizorsOnAfter(id, links) {
            if (Ajax(RevizCommon.BtnRevizorOnAfter(links, pickKey, GridId('uwgRevizor')))) Reload();
        }

        // Participation periods: a new period of the chosen auditor, or the chosen period deleted.
        var selectedRow = null;
        function AddPersonPart() {
            if (!selectedRow) { alert('Выберите ревизора.'); return false; }
            var dt1 = prompt('Начало периода участия (дд.мм.гггг)', '');
            if (dt1 == null) return false;
            var dt2 = prompt('Окончание периода участия (дд.мм.гггг)', '');
            if (dt2 == null) return false;
            var res = RevizCommon.AddPersonPart(selectedRow.getAttribute('data-link'), GridId('uwgRevizor'), dt1, dt2);
            if (res.error) { alert(res.error.Message || res.error); return false; }
            if (res.value) { (new Function(res.value))(); return false; }
            Reload();
            return false;
        }
        function DelPersonPart() {
            if (!selectedRow) { alert('Выберите период участия.'); return false; }
            var link = selectedRow.getAttribute('data-link');
            var res = RevizCommon.CanDeletePersonPart(link);
            if (res.error) { alert(res.error.Message || res.error); return false; }
            if (res.value) { alert('Единственный период участия ревизора удалить нельзя.'); return false; }
            if (Ajax(RevizCommon.DelPersonPart(link))) Reload();
            return false;
        }

        // Costs: the norms picked for the audit's kind of work.
        function BtnZatratyOnBefore() {
            pickKey = 'Zatraty_' + PageId();
            pickAfter = BtnZatratyOnAfter;
            return Ajax(RevizCommon.BtnZatratyOnBefore(pickKey));
        }
        function BtnZatratyOnAfter(links) {
            var work = ById('DictionaryControl_SWORK').getAttribute('links') || '';
            if (Ajax(RevizCommon.BtnZatratyOnAfter(links, work, GridId('uwgZatr')))) Reload();
        }
    </script>
</head>
<body>
    <form id="Common" runat="server">
        <div id="wrapper" runat="server">
            <table>
                <tr>
                    <td>Номер</td><td><igtxt:WebTextEdit ID="Name" runat="server" /></td>
                    <td>Дата акта</td><td><kscore:KSWebDateChooser ID="NamDate" runat="server" /></td>
                    <td>Объект ревизии</td><td><igcmbo:WebCombo ID="cmbRevizObjType" runat="server" /></td>
                </tr>
                <tr><td>Проверяемые организации</td><td colspan="5"><rev:DictionaryControl ID="DictionaryControl_SORG" runat="server" /></td></tr>
                <tr><td>Проверяемое лицо</td><td colspan="5"><rev:DictionaryControl ID="dictPerson" runat="server" /></td></tr>
                <tr><td>Вид работ</td><td colspan="5"><rev:DictionaryControl ID="DictionaryControl_SWORK" runat="server" /></td></tr>
                <tr><td>Основание</td><td colspan="5"><rev:DictionaryControl ID="DictionaryControl_SROSNOV" runat="server" /></td></tr>
                <tr><td>Документ-основание</td><td colspan="2"><rev:DocumentControl ID="docOsnov" runat="server" /></td>
                    <td colspan="3"><igtxt:WebTextEdit ID="ebExtOsnov" runat="server" /></td></tr>
                <tr>
                    <td>Сроки ревизии с</td><td><kscore:KSWebDateChooser ID="DateIn" runat="server" /></td>
                    <td>по</td><td><kscore:KSWebDateChooser ID="DateTo" runat="server" /></td>
                </tr>
                <tr>
                    <td id="ManeyPeriodLabelDateIn" runat="server">Проверяемый период с</td>
                    <td id="ManeyPeriod" runat="server"><kscore:KSWebDateChooser ID="DatePeriodIn" runat="server" /></td>
                    <td id="ManeyPeriodLabelDefis" runat="server">по</td>
                    <td id="ManeyPeriodLabelDateTo" runat="server"><kscore:KSWebDateChooser ID="DatePeriodTo" runat="server" /></td>
                </tr>
                <tr><td>Совместно с</td><td colspan="5"><rev:DictionaryControl ID="dictOrgP" runat="server" /></td></tr>
            </table>
            <div id="Revizors" runat="server">
                <table id="tblButton" runat="server">
                    <tr>
                        <td><asp:Button ID="btnRevizors" runat="server" Text="Ревизоры" /></td>
                        <td id="pnlAddPersonPart" runat="server">
                            <asp:Button ID="btnAddPersonPart" runat="server" Text="Добавить период участия" OnClientClick="return AddPersonPart();" />
                            <asp:Button ID="btnDelPersonPart" runat="server" Text="Удалить период участия" OnClientClick="return DelPersonPart();" />
                        </td>
                    </tr>
                </table>
                <igtbl:UltraWebGrid ID="uwgRevizor" runat="server" />
                <kscore:KSWebDateChooser ID="wdcUtil" runat="server" />
            </div>
            <div id="Zatraty" runat="server">
                <table id="tblZatraty" runat="server"><tr><td>
                    <table id="tblZatraty1" runat="server"><tr><td><asp:Button ID="btnZatraty" runat="server" Text="Затраты" /></td></tr></table>
                </td></tr></table>
                <igtbl:UltraWebGrid ID="uwgZatr" runat="server" />
            </div>
        </div>
    </form>
</body>
</html>
