<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Symbols" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="TitleLabel" runat="server" />
<dx:ASPxGridView ID="GridDescrizioni" runat="server" />
<asp:HiddenField ID="IdEditedProprietaDescrizione" runat="server" />
<asp:HiddenField ID="IdEditedValoreLocalizzatoDescrizione" runat="server" />
<asp:HiddenField ID="IdEditedTipoAllacciamentoDescrizione" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxUploadControl ID="UploadControl" runat="server" OnLoad="UploadControl_Load" OnFileUploadComplete="UploadControl_FileUploadComplete" />
<asp:Button ID="ButtonOK" runat="server" Text="ButtonOK" OnClick="ButtonOK_Click" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:Button ID="DownloadFileButton" runat="server" Text="DownloadFileButton" OnClick="DownloadFileButton_Click" />
<asp:Button ID="ButtonRefresh" runat="server" Text="ButtonRefresh" OnClick="ButtonRefresh_Click" />
</dx:ASPxPopupControl>
</asp:Content>
