<%@ Page Language="C#" Inherits="FormUpdDocuments" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Документ</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { padding: 2px; }</style>
    <script type="text/javascript" src="<%= Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js") %>"></script>
    <script type="text/javascript">
        // The document's fields go to the document as they change (ColumnValueChanged); its persons,
        // removed violations, persons responsible and properties through the page's methods; OK
        // saves it (CheckSave, OnUnload(true)), Apply keeps it open (ApplyCommit), Cancel drops it.
        var docLink = '<%= DUC.Row["LINK"] %>';   // the document's own key (a new one's too)
        function Msg(r) { if (r && r.error) { document.getElementById('docMessage').textContent = r.error.Message; return false; } return true; }
        function Column(name) { var c = name.split('$').pop(); return c == 'dbDtEnd' ? 'DTEND' : c; }
        function IsoDate(v) { var p = /^(\d\d)\.(\d\d)\.(\d{4})$/.exec(v); return p ? p[3] + '-' + p[2] + '-' + p[1] : (v || null); }
        function TXT_ValueChanged(id) { var e = document.getElementById(id); Msg(FormUpdDocuments.ColumnValueChanged(Column(e.name), e.value || null)); }
        function DT_ValueChanged(e) { Msg(FormUpdDocuments.ColumnValueChanged(Column(e.name), IsoDate(e.value))); }
        function OnChange_CallBack() { }
        function dictPersonP_OnClick() { FormUpdDocuments.dictPersonP_BeforeCallDictionary('dictSPERSONP', '<%= Request.QueryString["PageID"] %>'); }
        function Persons() {
            var s = '', boxes = document.querySelectorAll('[id$="lbPerson"] input[type=checkbox]');
            for (var i = 0; i < boxes.length; i++) {
                var label = document.querySelector('label[for="' + boxes[i].id + '"]');
                s += (label ? label.textContent : '') + ':' + boxes[i].checked + ';';
            }
            return s;
        }
        function AddNarRemove() {
            var r = FormUpdDocuments.AddNarRemove();
            if (!Msg(r)) return;
            Msg(FormUpdDocuments.UpdateNarRemove(r.value, 'FACTNAR', parseInt(document.getElementById('narRemoveFactNar').value, 10)));
            Msg(FormUpdDocuments.UpdateNarRemove(r.value, 'SUMMA', parseFloat(document.getElementById('narRemoveSumma').value.replace(',', '.'))));
            Msg(FormUpdDocuments.UpdateNarRemove(r.value, 'CONTENT', document.getElementById('narRemoveContent').value));
            document.getElementById('docMessage').textContent = 'Устранение добавлено';
            ReloadGrid('uwgNarRemove');
        }
        // A grid (uwgRespons, uwgNarRemove, uwgDocProp) shown again as the page renders it, and the key of its row chosen by a click.
        function ReloadGrid(id) { GridShowAgain(document.querySelector('[id$="' + id + '"][data-columns]')); }
        function ChosenLink(id) {
            var grid = document.querySelector('[id$="' + id + '"][data-columns]'), sel = document.getElementById(grid.id + '_sel');
            var row = sel.value !== '' && document.getElementById(grid.id + '_r_' + sel.value);
            return row ? parseInt(row.getAttribute('data-link'), 10) : null;
        }
        function DeleteNarRemove() { var link = ChosenLink('uwgNarRemove'); if (link != null && Msg(FormUpdDocuments.DeleteNarRemove(link))) ReloadGrid('uwgNarRemove'); }
        // Persons responsible: «Добавить» (AddRespons), «Удалить» the row chosen (DeleteRespons), an amount typed
        // (UpdateRespons); a click on a row's violation, measure or person opens that dictionary's list (PrepareLC; the
        // audit's violations, PrepareSNarDLC; the measures of the row's violation, PrepareSReponsDLC), the row chosen there
        // is the row's value.
        var responsNar = {};
        function AddRespons() { if (Msg(FormUpdDocuments.AddRespons())) ReloadGrid('uwgRespons'); }
        function DeleteRespons() { var link = ChosenLink('uwgRespons'); if (link != null && Msg(FormUpdDocuments.DeleteRespons(link))) ReloadGrid('uwgRespons'); }
        document.addEventListener('change', function (ev) {
            var m = /uwgRespons\$r\d+\$(\w+)$/.exec(ev.target.name || ''), row = ev.target.closest('tr[data-link]');
            if (!m || !row) return;
            var text = ev.target.value.replace(/\s/g, '').replace(',', '.'), n = Number(text);
            Msg(FormUpdDocuments.UpdateRespons(parseInt(row.getAttribute('data-link'), 10), m[1], text === '' ? null : isNaN(n) ? text : n));
        });
        document.addEventListener('click', function (ev) {
            var grid = ev.target.closest('[id$="uwgRespons"][data-columns]'), row = ev.target.closest('tr[data-link]'), td = ev.target.closest('td');
            if (!grid || !row || !td || ev.target.tagName == 'INPUT') return;
            var keys = JSON.parse(grid.getAttribute('data-columns')).filter(function (c) { return !c.hidden; }).map(function (c) { return c.key; });
            var m = /^(S_NAR|S_RESPONS|S_PERSON)_(CODE|NAME)$/.exec(keys[td.cellIndex]);
            if (!m) return;
            var code = 'DICTIONARY_' + m[1].replace('_', ''), list = (grid.id + '_' + code + '_' + m[1]).toUpperCase(), link = parseInt(row.getAttribute('data-link'), 10);
            if (!Msg(FormUpdDocuments.PrepareLC(list, code))) return;
            if (m[1] == 'S_NAR') Msg(FormUpdDocuments.PrepareSNarDLC(list));
            if (m[1] == 'S_RESPONS') Msg(FormUpdDocuments.PrepareSReponsDLC(responsNar[link] || 0, list));
            PickFromList(list, function (links) {
                if (m[1] == 'S_NAR') responsNar[link] = parseInt(links, 10);
                if (Msg(FormUpdDocuments.UpdateRespons(link, m[1], parseInt(links, 10)))) ReloadGrid('uwgRespons');
            });
        });
        // A property value typed or ticked in the grid of Реквизиты (the editor's cells call DocProp_OnChange); a dictionary
        // property's row picked from its list (DictDocProp_OnClick, DocPropDictPick of Dict.js), shown again with the grid.
        function DocProp_OnChange(doc, prop, type) {
            var box = window.event.target;
            Msg(FormUpdDocuments.UpdateDocPropValue(doc, prop, type, box.type == 'checkbox' ? String(box.checked) : box.value));
        }
        function DictDocProp_OnClick(code, doc, prop) { DocPropDictPick(FormUpdDocuments, Msg, function () { ReloadGrid('uwgDocProp'); }, code, doc, prop); }
        // A reimbursement sum typed, or its box ticked, in the grid of violation kinds goes to its row (UpdateSumma, UpdateCheck with the row's S_NAR).
        document.addEventListener('change', function (ev) {
            var m = /uwgNarSumm\$r\d+\$(SUMMA|CHECKED)$/.exec(ev.target.name || '');
            if (!m) return;
            var keys = JSON.parse(ev.target.closest('[data-columns]').getAttribute('data-columns')).filter(function (c) { return !c.hidden; }).map(function (c) { return c.key; });
            var nar = parseInt(ev.target.closest('tr').cells[keys.indexOf('S_NAR')].textContent, 10);
            Msg(m[1] == 'CHECKED' ? FormUpdDocuments.UpdateCheck(nar, ev.target.checked) : FormUpdDocuments.UpdateSumma(nar, parseFloat(ev.target.value.replace(/\s/g, '').replace(',', '.')) || 0));
        });
        function BtnOK_Click() {
            if (!Msg(FormUpdDocuments.CheckSave('', '', Persons()))) return false;
            var r = FormUpdDocuments.OnUnload(true);
            if (!Msg(r)) return false;
            if (r.value && r.value.charAt(0) == '#') { document.getElementById('docMessage').textContent = r.value.substring(1); return false; }
            document.getElementById('docMessage').textContent = 'Документ сохранен: ' + r.value;
            if (window.opener && !window.opener.closed) { window.opener.document.forms[0].submit(); window.close(); }
            return false;
        }
        function BtnApply_Click() { Msg(FormUpdDocuments.CheckSave('', '', Persons())); Msg(FormUpdDocuments.ApplyCommit()); return false; }
        // The certificate of the audit on this stored document (FormRowCertif: a new one while the audit has none for it).
        function BtnCertif_Click() {
            window.open('FormRowCertif.aspx?Link=' + document.getElementById('btnCertif').getAttribute('data-reviz') + '&PageID=<%= Request.QueryString["PageID"] %>&DocumentLink=' + docLink +
                (document.getElementById('btnCertif').getAttribute('data-new') ? '&New=1' : ''), 'Certif', 'width=800,height=600');
            return false;
        }
        function BtnCancel_Click() { FormUpdDocuments.OnUnload(false); if (window.opener) window.close(); return false; }
        window.addEventListener('load', function () {
            var fields = ['NUMBER', 'VOL'];
            for (var i = 0; i < fields.length; i++) {
                var e = document.querySelector('input[name$="' + fields[i] + '"]');
                if (e) e.addEventListener('change', function (ev) { Msg(FormUpdDocuments.ColumnValueChanged(Column(ev.target.name), ev.target.value || null)); });
            }
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>Вид документа</td><td><igtxt:WebTextEdit ID="cmbDocVid" runat="server" /></td>
                <td>Номер</td><td><igtxt:WebTextEdit ID="NUMBER" runat="server" /></td>
                <td>Дата</td><td><kscore:KSWebDateChooser ID="DT" runat="server" /></td></tr>
            <tr><td>Источник</td><td><rev:DictionaryControl ID="dictSPERSON" runat="server" Code="DICTIONARY_SPERSON" /></td>
                <td>Дело</td><td><rev:DictionaryControl ID="dictSDELO" runat="server" Code="DICTIONARY_SDELO" /></td>
                <td>Листов</td><td><igtxt:WebNumericEdit ID="VOL" runat="server" /></td></tr>
            <tr><td><asp:Label ID="lblOrg" runat="server" Text="Организация" /></td>
                <td colspan="5"><rev:DictionaryControl ID="dictSORG" runat="server" Code="DICTIONARY_SORG" />
                    <rev:DictionaryControl ID="dictOrgPerson" runat="server" Code="DICTIONARY_SPERSON" /></td></tr>
            <tr><td>Дата утверждения</td><td><kscore:KSWebDateChooser ID="DTUTV" runat="server" /></td>
                <td>Дата окончания</td><td><kscore:KSWebDateChooser ID="dbDtEnd" runat="server" /></td>
                <td>Составил</td><td><rev:DictionaryControl ID="dictSPERSONP" runat="server" Code="DICTIONARY_SPERSON" /></td></tr>
            <tr><td>Замечания</td><td colspan="2"><asp:TextBox ID="COMMENT" runat="server" TextMode="MultiLine" /></td>
                <td>Отзыв организации</td><td colspan="2"><asp:TextBox ID="RESULT" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <asp:HiddenField ID="DT1" runat="server" /><asp:HiddenField ID="DT2" runat="server" /><asp:HiddenField ID="hfTaskPass" runat="server" />
        <igtab:UltraWebTab ID="uwtDocuments" runat="server">
            <Tabs>
                <igtab:Tab Key="tabPerson" Text="Лица">
                    <ContentTemplate><asp:CheckBoxList ID="lbPerson" runat="server" /></ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Key="tabNar" Text="Возмещение">
                    <ContentTemplate><igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel4" runat="server"><igtbl:UltraWebGrid ID="uwgNarSumm" runat="server" /></igmisc:WebAsyncRefreshPanel></ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Key="tabNarRemove" Text="Устраненные нарушения">
                    <ContentTemplate>
                        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel1" runat="server">
                            Нарушение № <input type="text" id="narRemoveFactNar" size="5" /> сумма <input type="text" id="narRemoveSumma" size="10" />
                            содержание <input type="text" id="narRemoveContent" size="30" />
                            <input type="button" id="btnAddNarRemove" value="Добавить" onclick="AddNarRemove();" />
                            <input type="button" id="btnDeleteNarRemove" value="Удалить" onclick="DeleteNarRemove();" />
                            <asp:TextBox ID="CONTENT" runat="server" Visible="false" />
                            <igtbl:UltraWebGrid ID="uwgNarRemove" runat="server" />
                        </igmisc:WebAsyncRefreshPanel>
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Key="tabRespons" Text="Ответственные">
                    <ContentTemplate><igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel3" runat="server">
                        <input type="button" id="btnAddRespons" value="Добавить" onclick="AddRespons();" />
                        <input type="button" id="btnDeleteRespons" value="Удалить" onclick="DeleteRespons();" />
                        <igtbl:UltraWebGrid ID="uwgRespons" runat="server" /></igmisc:WebAsyncRefreshPanel></ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Key="tabCorr" Text="Корреспондент">
                    <ContentTemplate>
                        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel2" runat="server">
                            <table>
                                <tr><td>Организация</td><td><rev:DictionaryControl ID="dictOrgCorr" runat="server" Code="DICTIONARY_SORG" /></td></tr>
                                <tr><td>Отдел</td><td><rev:DictionaryControl ID="dictOtdelCorr" runat="server" Code="DICTIONARY_SOTDEL" /></td></tr>
                                <tr><td>Сотрудник</td><td><rev:DictionaryControl ID="dictPersonCorr" runat="server" Code="DICTIONARY_SPERSON" /></td></tr>
                            </table>
                        </igmisc:WebAsyncRefreshPanel>
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Key="tabDocprop" Text="Реквизиты">
                    <ContentTemplate>
                        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel5" runat="server">
                            <igtbl:UltraWebGrid ID="uwgDocProp" runat="server" />
                        </igmisc:WebAsyncRefreshPanel>
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <igtxt:WebCurrencyEdit ID="CurrencyBox" runat="server" />
        <kscore:KSWebDateChooser ID="wdcUtil" runat="server" />
        <rev:DropDownEditor ID="narContentEditor" runat="server" />
        <rev:DropDownEditor ID="narResultEditor" runat="server" />
        <div>
            <rev:FilesDropDownButtonControl ID="btnFiles" runat="server" />
            <asp:Button ID="btnOK" runat="server" Text="ОК" OnClientClick="return BtnOK_Click();" />
            <asp:Button ID="btnApply" runat="server" Text="Применить" OnClientClick="return BtnApply_Click();" />
            <asp:Button ID="btnCancel" runat="server" Text="Отмена" OnClientClick="return BtnCancel_Click();" />
            <% if (DUC.RUC != null && DUC.RUC.Row != null && DUC.Row.RowState != System.Data.DataRowState.Added) { %><input type="button" id="btnCertif" value="Справка о проверке" onclick="return BtnCertif_Click();"
                data-reviz="<%= DUC.RUC.Row["LINK"] %>" <%= DUC.RUC.DSEdit.Tables["CERTIF"].Select("DOCUMENTS = " + DUC.Row["LINK"]).Length == 0 ? "data-new=\"1\"" : "" %> /><% } %>
        </div>
        <div id="docMessage"></div>
    </form>
</body>
</html>
