<%@ Application Codebehind="Global.asax.cs" Inherits="velsaVex.Global" Language="C#" %>
