<%@ Page Language="C#" Inherits="Module_Task" %>
<%@ Register Assembly="QUAVANIA.Views" Namespace="QUAVANIA.Views.Gantt.Web.UI" TagPrefix="qv" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Задачи</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="TaskList" runat="server">
        <asp:MultiView ID="mvGantt" runat="server" ActiveViewIndex="0">
            <asp:View ID="vwGanttChart" runat="server">
                <qv:GanttChart ID="ganttChart" runat="server" Width="1000px" Height="400px" />
            </asp:View>
            <asp:View ID="vwScheduleChart" runat="server">
                <qv:ScheduleChart ID="scheduleChart" runat="server" Width="1000px" Height="400px" />
            </asp:View>
            <asp:View ID="vwCalendar" runat="server">
                <qv:CalendarView ID="calendarView" runat="server" Width="1000px" Height="600px" />
            </asp:View>
        </asp:MultiView>
    </form>
</body>
</html>
