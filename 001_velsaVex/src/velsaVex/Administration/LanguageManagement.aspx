<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.LanguageManagement" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxGridView ID="GridLanguages" runat="server" OnHtmlRowCreated="GridLanguages_HtmlRowCreated" />
<asp:Button ID="ButtonSave" runat="server" OnClick="ButtonSave_Click" Text="ButtonSave" />
<asp:Button ID="ButtonCancel" runat="server" OnClick="ButtonCancel_Click" Text="ButtonCancel" />
<asp:ObjectDataSource ID="LanguagesDataSource" runat="server" />
</asp:Content>
