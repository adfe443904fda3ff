<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.AdminMessages" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Button ID="EmptyButton" runat="server" Text="EmptyButton" />
<dx:ASPxGridView ID="GridMessages" runat="server" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:HiddenField ID="SessionId" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl" runat="server" />
<dx:ASPxTextBox ID="MessageTitle" runat="server" />
<asp:Label ID="Label1" runat="server" />
<dxhe:ASPxHtmlEditor ID="MessageDetail2" runat="server" />
<dx:ASPxDateEdit ID="dtDateTimeFrom" runat="server" />
<asp:Label ID="LabelState" runat="server" />
<dx:ASPxDateEdit ID="dtDateTimeTo" runat="server" />
<dx:ASPxButton ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:ObjectDataSource ID="MessagesDataSource" runat="server" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:Button ID="ButtonNewMessage" runat="server" Text="ButtonNewMessage" OnClick="ButtonNewMessage_Click" />
</dx:ASPxPopupControl>
</asp:Content>
