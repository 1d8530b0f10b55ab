<%@ Application Codebehind="Global.asax.cs" Inherits="Unity_MVC6.MvcApplication" Language="C#" %>
