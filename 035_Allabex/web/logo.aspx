<%@ Page Language="C#" Inherits="Logo" %>
