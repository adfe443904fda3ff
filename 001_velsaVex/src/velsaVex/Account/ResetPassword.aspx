<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.Account.ResetPassword" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>velsaVex</title></head>
<body>
<form id="form1" runat="server">
<dx:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server" />
<dx:ASPxTextBox ID="Token" runat="server" />
<dx:ASPxTextBox ID="NewPassword" runat="server" Password="true" />
<dx:ASPxLabel ID="lbMessagePassword" runat="server" />
<dx:ASPxTextBox ID="ConfirmPassword" runat="server" Password="true" />
<asp:Button ID="ConfirmPasswordBtn" runat="server" OnClick="ConfirmPasswordBtn_Click" Text="ConfirmPasswordBtn" />
</form>
</body>
</html>
