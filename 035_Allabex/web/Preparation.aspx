<%@ Page Language="C#" Inherits="Module_Reviz_preparation" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Подготовка</title>
    <script type="text/javascript">
        // The programme questions of the audit (uwgProg), picked from the programme dictionary with
        // the "Вопросы" button; the auditors ticked for the chosen question (lbRevizorsProg).
        function PageId() {
            var m = /[?&]PageId=([^&]*)/i.exec(location.search);
            return m ? decodeURIComponent(m[1]) : '';
        }
        // The page is read anew (not posted back): the grids are bound again from the audit.
        function Reload() { location.replace(location.href); }
        function Ajax(res) {
            var text = res.error ? (res.error.Message || res.error) : res.value;
            if (text) { alert(text); return false; }
            return true;
        }

        // The button runs its before-script, then its click script (the pick dialog).
        function NewEventBtnClick(btn) {
            var before = btn.getAttribute('ClientOnBeforeClick');
            if (before && (new Function(before))() === false) return false;
            var click = btn.getAttribute('ClientOnClick');
            if (click) (new Function(click))();
            return false;
        }
        function QuestionsKey() { return 'Questions_' + PageId(); }
        function GridId() { return document.querySelector('[id$="uwgProg"]').id; }
        // The list of the pick dialog: the programme dictionary without the audit's questions.
        function BtnQuestionsOnBefore() {
            return Ajax(Module_Reviz_preparation.BtnQuestionsOnBefore(QuestionsKey(), GridId()));
        }
        // The pick dialog answers through dictionaryPick (BtnQuestionsOnAfter then gets the links).
        function SelectDictionaryWithCallBackForm(code, id) {
            var key = QuestionsKey();
            DictionaryPickOpen('Dictionary_Data.aspx?Ctl=' + encodeURIComponent(key) + '&PageId=' + encodeURIComponent(key) + '&Modal=1&Action=MultiSelect');
            return null;
        }
        function BtnQuestionsOnAfter(links) {
            if (Ajax(Module_Reviz_preparation.BtnQuestionsOnAfter(links))) Reload();
        }
        window.addEventListener('load', function () {
            var pick = window.dictionaryPick;
            window.dictionaryPick = function (ctl, links) {
                if (ctl != QuestionsKey()) return pick(ctl, links);
                DictionaryPickClose();
                BtnQuestionsOnAfter(links.replace(/;/g, ','));
            };
            var grid = document.getElementById(GridId());
            grid.addEventListener('click', function (e) {
                var row = e.target.closest('tr[data-link]');
                if (row) ShowRevizorsProg(row);
            });
            var first = grid.querySelector('tr[aria-selected] , tr[data-link]');
            if (first) ShowRevizorsProg(first);
        });

        // The auditors of the chosen question: "ФИО:True," for each auditor of the audit.
        var questionLink = null;
        function RevizorBoxes() {
            var list = document.querySelector('[id$="lbRevizorsProg"]');
            return list ? list.querySelectorAll('input[type=checkbox]') : [];
        }
        function RevizorName(box) {
            var label = document.querySelector('label[for="' + box.id + '"]');
            return label ? label.textContent.trim() : '';
        }
        function ShowRevizorsProg(row) {
            var rows = row.parentNode.querySelectorAll('tr[data-link]');
            for (var i = 0; i < rows.length; i++) rows[i].style.fontWeight = rows[i] == row ? 'bold' : '';
            questionLink = row.getAttribute('data-link');
            var res = Module_Reviz_preparation.LoadCheckedInfo(questionLink);
            if (res.error) { alert(res.error.Message || res.error); return; }
            var checked = {};
            (res.value || '').split(',').forEach(function (pair) {
                var i = pair.lastIndexOf(':');
                if (i > 0) checked[pair.substring(0, i).trim().toLowerCase()] = pair.substring(i + 1) == 'True';
            });
            var boxes = RevizorBoxes();
            for (var b = 0; b < boxes.length; b++) boxes[b].checked = !!checked[RevizorName(boxes[b]).toLowerCase()];
        }
        function RevizorsProg_Changed(e) {
            var box = e.target;
            if (!box || box.type != 'checkbox' || questionLink == null) return;
            var res = Module_Reviz_preparation.SaveCheckedInfo(questionLink, RevizorName(box) + ':' + (box.checked ? 'True' : 'False') + ';');
            if (res.error) alert(res.error.Message || res.error);
        }

        // A new theme of the audit: the questions of the programme may be filled anew.
        function RTema_AfterChanged() {
            var res = Module_Reviz_preparation.GetAutoQuestion();
            if (res.value && !confirm('Заполнить вопросы программы заново?')) return;
            if (Ajax(Module_Reviz_preparation.SetAutoQuestion())) Reload();
        }
        // The periods of the questions follow the dates of the audit.
        function ChangeProgPeriod() {
            if (Ajax(Module_Reviz_preparation.ChangeProgPeriod())) Reload();
            return false;
        }
    </script>
</head>
<body>
    <form id="Preparation" runat="server">
        <table id="tblPreparation" runat="server" style="width: 100%;">
            <tr id="Regions" runat="server">
                <td>
                    <div id="MySplitter" runat="server">
                        <div>Тема ревизии <rev:DictionaryControl ID="DictionaryControl_SRTEMA" runat="server" /></div>
                        <div>
                            <asp:Button ID="Questions" runat="server" Text="Вопросы программы" />
                            <input type="button" value="Сроки вопросов по срокам ревизии" onclick="return ChangeProgPeriod();" />
                        </div>
                        <table style="width: 100%;">
                            <tr>
                                <td style="width: 70%; vertical-align: top;">
                                    <igtbl:UltraWebGrid ID="uwgProg" runat="server" />
                                </td>
                                <td style="vertical-align: top;">
                                    <asp:Panel ID="Panel1" runat="server" GroupingText="Ревизоры вопроса">
                                        <igmisc:WebAsyncRefreshPanel ID="WARP_lbRevizorsProg" runat="server">
                                            <asp:CheckBoxList ID="lbRevizorsProg" runat="server" onclick="RevizorsProg_Changed(event)" />
                                        </igmisc:WebAsyncRefreshPanel>
                                    </asp:Panel>
                                </td>
                            </tr>
                        </table>
                    </div>
                </td>
            </tr>
            <tr id="Documents" runat="server">
                <td>
                    <igmisc:WebAsyncRefreshPanel ID="WARP_gridPrepare" runat="server">
                        <rev:TaskGridControl ID="gridPrepare" runat="server" />
                    </igmisc:WebAsyncRefreshPanel>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
