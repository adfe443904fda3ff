<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.DIM.Login" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>velsaVex</title></head>
<body>
<form id="form1" runat="server">
<dx:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server" HeaderText="Login">
<dx:ASPxLabel ID="ASPxLabel1" runat="server" Text="User" AssociatedControlID="txtUser" />
<dx:ASPxTextBox ID="txtUser" runat="server" />
<dx:ASPxLabel ID="ASPxLabel2" runat="server" Text="Password" AssociatedControlID="txtPWD" />
<dx:ASPxTextBox ID="txtPWD" runat="server" Password="true" />
<asp:Button ID="Button1" runat="server" Text="Login" OnCommand="ASPxButton1_Command" />
<asp:LinkButton ID="ForgotPasswordBtn" runat="server" OnClick="ForgotPasswordBtn_Click" Text="Forgot password" />
</dx:ASPxRoundPanel>
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxDescrizione" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
</dx:ASPxPopupControl>
</form>
</body>
</html>
