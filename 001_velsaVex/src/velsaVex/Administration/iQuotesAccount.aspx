<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.iQuoteAccount" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxTextBox ID="TextBoxUsername" runat="server" />
<dx:ASPxTextBox ID="TextBoxPassword" runat="server" Password="true" />
<dx:ASPxButton ID="ButtonSave" runat="server" OnClick="ButtonSave_Click" Text="ButtonSave" />
<asp:Button ID="ButtonCancel" runat="server" Text="ButtonCancel" OnClick="ButtonCancel_Click" />
<asp:Button ID="GoToDimButton" runat="server" Text="GoToDimButton" OnClick="GoToDimButton_Click" />
</asp:Content>
