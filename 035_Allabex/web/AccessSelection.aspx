<%@ Page Language="C#" Inherits="AccessSelection" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Права доступа</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
    <script type="text/javascript">
        // The access mask chosen: the sum of the checked options (item value "Value^Inv"); an
        // inverted option counts when it is not checked. It goes back to the opener's dialog.
        function AccessSelectionMask() {
            var mask = 0;
            var boxes = document.getElementById('chkBLAccessSel').getElementsByTagName('input');
            for (var i = 0; i < boxes.length; i++) {
                var parts = boxes[i].parentNode.getAttribute('somevalue').split('^');
                if (boxes[i].checked != (parts[1] == 'True'))
                    mask |= parseInt(parts[0], 10);
            }
            return mask;
        }

        function AccessSelectionAgree() {
            window.returnValue = AccessSelectionMask();
            document.getElementById('AccessSelectionResult').innerHTML = window.returnValue;
            if (window.opener && window.opener.AccessSelectionDone) {
                window.opener.AccessSelectionDone(window.returnValue);
                window.close();
            }
            return false;
        }
    </script>
</head>
<body>
    <form id="AccessEditSelect" runat="server" onsubmit="return false;">
        <h4><asp:Label ID="lblCaption" runat="server" /></h4>
        <asp:Panel ID="pnlGroupBox" runat="server" GroupingText="Права">
            <asp:CheckBoxList ID="chkBLAccessSel" runat="server" />
        </asp:Panel>
        <asp:Button ID="BtnAgree" runat="server" Text="Применить" OnClientClick="return AccessSelectionAgree();" />
        <asp:Button ID="BtnCancel" runat="server" Text="Отмена" OnClientClick="window.close(); return false;" />
        <span id="AccessSelectionResult" style="display: none"></span>
    </form>
    <script type="text/javascript">
        // The object's access the opener gives (access= in the query) ticks its options.
        (function () {
            var access = /[?&]access=(\d+)/.exec(window.location.search);
            var boxes = document.getElementById('chkBLAccessSel').getElementsByTagName('input');
            for (var i = 0; access && i < boxes.length; i++) {
                var parts = boxes[i].parentNode.getAttribute('somevalue').split('^');
                boxes[i].checked = ((parseInt(access[1], 10) & parseInt(parts[0], 10)) != 0) != (parts[1] == 'True');
            }
        })();
    </script>
</body>
</html>
