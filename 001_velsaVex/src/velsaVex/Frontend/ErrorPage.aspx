<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.Frontend.ErrorPage" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>velsaVex</title></head>
<body>
<form id="form1" runat="server">

</form>
</body>
</html>
