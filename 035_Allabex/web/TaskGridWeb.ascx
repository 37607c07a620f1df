<%@ Control Language="C#" Inherits="TaskGridWeb" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebToolbar" TagPrefix="igtbar" %>
<igtbar:UltraWebToolbar ID="UltraWebToolbar1" runat="server" />
<igtbl:UltraWebGrid ID="uwgGrid" runat="server" />
