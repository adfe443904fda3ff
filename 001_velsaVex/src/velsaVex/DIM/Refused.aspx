<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.Refused" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxGridView ID="GridPendingRequests" runat="server" OnDataBound="GridPendingRequests_DataBound" />
<dx:ASPxPopupControl ID="PopupAnagraficaWindow" runat="server">
<asp:Label ID="TextAnaClienteRagioneSociale" runat="server" />
<asp:Label ID="TextWebSite" runat="server" />
<asp:Label ID="TextAnaClienteIndirizzoNominativo" runat="server" />
<asp:Label ID="TextAnaClienteEmail" runat="server" />
<asp:Label ID="AnaClienteIndirizzoIndirizzo" runat="server" />
<asp:Label ID="TextAnaClienteIndirizzoCap" runat="server" />
<asp:Label ID="TextAnaClienteIndirizzoLocalita" runat="server" />
<asp:Label ID="TextAnaClienteIndirizzoProvincia" runat="server" />
<asp:Label ID="TextAnaClienteIndirizzoSigla" runat="server" />
<asp:Label ID="TextAnaClienteIndirizzoNazione" runat="server" />
<asp:Label ID="TextAnaClienteTelefono" runat="server" />
<asp:Label ID="TextAnaClienteTelefax" runat="server" />
<asp:Button ID="AnagraficaOk" runat="server" OnClick="AnagraficaOk_Click" Text="AnagraficaOk" />
<asp:ObjectDataSource ID="RequestsDataSource" runat="server" />
<asp:Button ID="DatiAnagraficiButton" runat="server" Text="DatiAnagraficiButton" OnClick="DatiAnagraficiButton_Click" />
</dx:ASPxPopupControl>
</asp:Content>
