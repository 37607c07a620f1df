<%@ WebHandler Language="C#" Class="QUAVANIA.Views.Web.UI.DocumentServerHttpHandler" %>
