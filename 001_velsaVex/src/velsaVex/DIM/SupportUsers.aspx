<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.SupportUsers" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Button ID="EmptyButton" runat="server" Text="EmptyButton" />
<asp:Label ID="PermissionTextMargin" runat="server" />
<asp:Label ID="PermissionText" runat="server" />
<asp:Label ID="LabelErroreInvioMail" runat="server" />
<dx:ASPxGridView ID="GridUtenti" runat="server" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl" runat="server" />
<asp:Label ID="CurrentIDLabel" runat="server" />
<asp:Label ID="LabelLogName" runat="server" />
<dx:ASPxTextBox ID="TextBoxLogName" runat="server" />
<dx:ASPxTextBox ID="TextBoxName" runat="server" />
<dx:ASPxTextBox ID="TextBoxSurname" runat="server" />
<dx:ASPxTextBox ID="TextBoxEmail" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxAbilitaUtente" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:ObjectDataSource ID="LoginUsersDataSource" runat="server" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="ButtonNewUser" runat="server" Text="ButtonNewUser" OnClick="ButtonNewUser_Click" />
<asp:Button ID="btnUserDelete" runat="server" Text="btnUserDelete" OnClick="btnUserDelete_Click" />
<asp:Button ID="btnResetPassword" runat="server" Text="btnResetPassword" OnClick="btnResetPassword_Click" />
</dx:ASPxPopupControl>
</asp:Content>
