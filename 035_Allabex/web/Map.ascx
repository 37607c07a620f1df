<%@ Control Language="C#" Inherits="Allabex.Core.WebForms.Map" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebChart" TagPrefix="igchart" %>
<igchart:UltraChart ID="UltraChart1" runat="server" Width="600px" Height="400px" />
