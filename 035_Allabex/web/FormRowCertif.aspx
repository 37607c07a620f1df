<%@ Page Language="C#" Inherits="FormRowCertif" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Справка о проверке</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { padding: 2px; }</style>
    <script type="text/javascript">
        // The certificate's persons and organisations go to the page as "position#checked" pairs
        // (SavePersonsAndOrgs); OK and Apply write the row, Cancel drops it.
        function Checks(id) {
            var s = '', boxes = document.querySelectorAll('[id$="' + id + '"] input[type=checkbox]');
            for (var i = 0; i < boxes.length; i++) s += i + '#' + boxes[i].checked + ';';
            return s;
        }
        function Msg(r) { var t = r.error ? r.error.Message : (r.value && r.value.charAt(0) == '#' ? r.value.substring(1) : ''); document.getElementById('certMessage').textContent = t; return !t; }
        function DT_ValueChanged(e) { FormRowCertif.DUCColumnValueChanged('DT', e.value || null); }
        function DTCertif_ValueChanged(e) { FormRowCertif.DTCertifColumnValueChanged(e.name.split('$').pop(), e.value || null); }
        // The document's property values (the editor's cells of uwgDocProp): a value typed or ticked goes to the
        // document (UpdateDocPropValue); a dictionary property's list opens in the pick dialog (DocPropDictPick, Dict.js),
        // the row chosen there is the value, shown once the page is posted back.
        function DocProp_OnChange(doc, prop, type) {
            var box = window.event.target;
            Msg(FormRowCertif.UpdateDocPropValue(doc, prop, type, box.type == 'checkbox' ? String(box.checked) : box.value));
        }
        function DictDocProp_OnClick(code, doc, prop) { DocPropDictPick(FormRowCertif, Msg, function () { document.forms[0].submit(); }, code, doc, prop); }
        function btnFiles_BeforeClick() { }
        function btnFiles_AfterClick() { }
        function BtnOK_Click() { FormRowCertif.SavePersonsAndOrgs(Checks('listPerson'), Checks('listOrg')); if (Msg(FormRowCertif.OnUnload(true)) && window.opener) window.close(); return false; }
        function BtnApply_Click() { FormRowCertif.SavePersonsAndOrgs(Checks('listPerson'), Checks('listOrg')); Msg(FormRowCertif.ApplyCommit()); return false; }
        function BtnCancel_Click() { FormRowCertif.OnUnload(false); if (window.opener) window.close(); return false; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>Номер</td><td><igtxt:WebTextEdit ID="NUMBER" runat="server" /></td>
                <td>Дата</td><td><kscore:KSWebDateChooser ID="DT" runat="server" /></td></tr>
            <tr><td>Проверяемый период с</td><td><kscore:KSWebDateChooser ID="DTMONEY1" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="DTMONEY2" runat="server" /></td></tr>
            <tr><td>Период проверки с</td><td><kscore:KSWebDateChooser ID="DT1" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="DT2" runat="server" /></td></tr>
            <tr><td>Основание</td><td><rev:DictionaryControl ID="dictOsnov" runat="server" Code="DICTIONARY_SROSNOV" /></td>
                <td>Подписал</td><td><rev:DictionaryControl ID="dictPerson" runat="server" Code="DICTIONARY_SPERSON" /></td></tr>
            <tr><td>Сотрудники</td><td><asp:CheckBoxList ID="listPerson" runat="server" /></td>
                <td>Организации</td><td><asp:CheckBoxList ID="listOrg" runat="server" /></td></tr>
        </table>
        <igtbl:UltraWebGrid ID="uwgDocProp" runat="server" />
        <rev:FilesDropDownButtonControl ID="btnFiles" runat="server" />
        <input type="button" id="btnOK" value="ОК" onclick="BtnOK_Click();" />
        <input type="button" id="btnApply" value="Применить" onclick="BtnApply_Click();" />
        <input type="button" id="btnCancel" value="Отмена" onclick="BtnCancel_Click();" />
        <div id="certMessage"></div>
    </form>
</body>
</html>
