<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.Account.ResetPasswordRequest" %>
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
<dx:ASPxTextBox ID="txtUser" runat="server" />
<asp:Button ID="ConfirmPasswordBtn" runat="server" OnClick="ConfirmPasswordBtn_Click" Text="ConfirmPasswordBtn" />
</form>
</body>
</html>
