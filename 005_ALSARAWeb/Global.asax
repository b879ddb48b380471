<%@ Application Codebehind="Global.asax.cs" Inherits="ALSARA.Web.WebApiApplication" Language="C#" %>
