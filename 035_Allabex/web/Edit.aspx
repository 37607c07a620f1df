<%@ Page Language="C#" Inherits="Module_Reviz_Edit" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="ks" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Ревизия</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; } iframe { height: 560px; border: 0; }</style>
    <script type="text/javascript">
        // The audit window: the tab pages edit the audit held by the list's controller (PageID);
        // Save writes it and closes the window, Apply writes it and keeps it open, Cancel drops it;
        // a refusal of Save or Apply (no audited organisation) is shown.
        var pageId = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["PageID"]) %>';
        function RevizEdit_AccessClose() {
            var box = document.getElementById('<%= chkAccessClose.ClientID %>');
            document.getElementById('pnlAccessClose').style.display = box.checked ? '' : 'none';
        }
        function RevizEdit_Save() {
            var res = Module_Reviz_Edit.OnUnload(true, pageId);
            if (res.value) alert(res.value);
            RevizEdit_Close();
        }
        function RevizEdit_Cancel() {
            Module_Reviz_Edit.OnUnload(false, pageId);
            RevizEdit_Close();
        }
        function RevizEdit_Close() {
            if (window.opener && window.opener.Reviz_Refresh) window.opener.Reviz_Refresh();
            window.close();
        }
        function RevizEdit_Apply() {
            var res = Module_Reviz_Edit.Apply(pageId);
            if (res.value) alert(res.value);
            document.forms[0].submit();
        }
        function RevizEdit_Recalc() {
            var res = Module_Reviz_Edit.RecalcDSCalc(pageId);
            alert(res.value ? res.value : 'Пересчет выполнен.');
        }
        function RevizEdit_CalcCheck() {
            var res = Module_Reviz_Edit.CalcCheck(false, pageId);
            alert(res.value ? res.value : 'Ошибок расчета не найдено.');
        }
        function RevizEdit_Print() {
            var res = Module_Reviz_Edit.PrintReport(document.getElementById('chkNotNull').checked, pageId);
            if (res.error) { alert(res.error.Message); return; }
            // A leading "#" marks an error text instead of the report's address.
            if (res.value.charAt(0) == '#') { alert(res.value.substring(1)); return; }
            window.open(res.value);
        }
    </script>
</head>
<body>
    <form id="RevizEdit" runat="server">
        <div>
            <asp:Button ID="BtnSave" runat="server" Text="Сохранить" OnClientClick="RevizEdit_Save(); return false;" />
            <asp:Button ID="BtnApply" runat="server" Text="Применить" OnClientClick="RevizEdit_Apply(); return false;" />
            <input type="button" id="BtnCancel" value="Отмена" onclick="RevizEdit_Cancel();" />
            <input type="button" id="BtnRecalc" value="Пересчет" onclick="RevizEdit_Recalc();" />
            <input type="button" id="BtnCalcCheck" value="Проверка расчета" onclick="RevizEdit_CalcCheck();" />
            <input type="button" id="BtnPrint" value="Печать" onclick="RevizEdit_Print();" />
            <label><input type="checkbox" id="chkNotNull" />только заполненные</label>
            <asp:CheckBox ID="chkAccessClose" runat="server" Text="Закрыть доступ" />
            <span id="pnlAccessClose" style="display: none"><ks:DictionaryControl ID="dictAccessClose" runat="server" /></span>
        </div>
        <igtab:UltraWebTab ID="uwtRevizEdit" runat="server">
            <Tabs>
                <igtab:Tab Key="Common" Text="Общие" ContentPane-TargetUrl="RevizCommon.aspx" />
                <igtab:Tab Key="Preparation" Text="Подготовка" ContentPane-TargetUrl="Preparation.aspx" />
                <igtab:Tab Key="Perfect" Text="Выполненные работы" ContentPane-TargetUrl="Perfect.aspx" />
                <igtab:Tab Key="Damages" Text="Нарушения" ContentPane-TargetUrl="Reviz_Damages.aspx" />
                <igtab:Tab Key="Respons" Text="Ответы" ContentPane-TargetUrl="Response.aspx" />
            </Tabs>
        </igtab:UltraWebTab>
    </form>
</body>
</html>
