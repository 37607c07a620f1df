<%@ Control Language="C#" Inherits="Allabex.Core.WebForms.Calendar" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebSchedule" TagPrefix="igsch" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<igsch:WebScheduleInfo ID="WebScheduleInfo1" runat="server" />
<igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel1" runat="server">
    <igsch:WebCalendarView ID="WebCalendarView1" runat="server" WebScheduleInfoID="WebScheduleInfo1" />
</igmisc:WebAsyncRefreshPanel>
<div>
    <asp:Label ID="Label1" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="Заполнить по умолчанию" />
</div>
