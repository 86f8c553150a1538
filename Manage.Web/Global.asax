<%@ Application Codebehind="Global.asax.cs" Inherits="Manage.Web.MvcApplication" Language="C#" %>
