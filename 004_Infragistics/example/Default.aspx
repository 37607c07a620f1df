<%@ Page Language="C#" Inherits="InfragisticsExample.Default" %>
<!DOCTYPE html>
<html>
<head>
  <meta charset="utf-8" />
  <title>Элементы управления</title>
  <link rel="icon" href="data:," />
  <style>
    body { font-family: sans-serif; font-size: 13px; }
    h3 { margin: 14px 0 4px; }
    th, td { border: 1px solid #bbb; padding: 2px 6px; }
    .igl_Item { margin-right: 10px; }
    #Events { display: block; min-height: 1.2em; padding: 4px; background: #ffd; border: 1px solid #cc9; }
  </style>
  <script type="text/javascript">
    // Posts what the grids' client script (not shipped) posts: the action or client state in the
    // field named by the grid.
    function postGrid(name, value) {
      var f = document.forms[0], i = document.createElement('input');
      i.type = 'hidden'; i.name = name; i.value = JSON.stringify(value);
      f.appendChild(i); f.submit();
    }
    function postEdit() {
      postGrid('grid', [['EditingCore', 'UpdateRow', { key: [2], index: 1 },
        [{ colIdPair: { key: ['Name'], index: 1 }, value: document.getElementById('newName').value }], null]]);
    }
    function postExpand() {
      postGrid('whdg$GridView', [{}, [], [null, null], [[{ idPair: { key: [1], index: 0 }, expanded: true }]]]);
    }
  </script>
</head>
<body>
<form id="form1" runat="server">
  <h2>Элементы управления поставщика</h2>
  <div>События: <asp:Label ID="Events" runat="server" EnableViewState="false" /></div>

  <h3>WebDataGrid</h3>
  <asp:PlaceHolder ID="GridPlace" runat="server" />
  Новое название строки «Касса»: <input id="newName" value="Касса № 2" />
  <input type="button" id="editRow" value="Изменить строку" onclick="postEdit()" />

  <h3>WebHierarchicalDataGrid</h3>
  <asp:PlaceHolder ID="HierarchyPlace" runat="server" />
  <input type="button" id="expandRow" value="Раскрыть «Склад»" onclick="postExpand()" />

  <h3>WebCombo</h3>
  <asp:PlaceHolder ID="ComboPlace" runat="server" />

  <h3>WebNumericEdit</h3>
  <asp:PlaceHolder ID="EditPlace" runat="server" />

  <h3>UltraWebTree</h3>
  <asp:PlaceHolder ID="TreePlace" runat="server" />

  <h3>UltraWebListbar</h3>
  <asp:PlaceHolder ID="ListbarPlace" runat="server" />

  <h3>WebDayView и WebCalendarView</h3>
  <asp:PlaceHolder ID="SchedulePlace" runat="server" />

  <h3>WebMonthCalendar</h3>
  <asp:PlaceHolder ID="LicencePlace" runat="server" />
</form>
</body>
</html>
