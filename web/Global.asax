<%@ Application Codebehind="Global.asax.cs" Inherits="Lannorex.Web.CmsApplication" Language="C#" %>
