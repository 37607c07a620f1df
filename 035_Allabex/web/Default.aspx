<%@ Page Language="C#" Inherits="Allabex.Core.WebForms._default" %>
