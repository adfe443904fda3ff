<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.SBMCustomerList" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dxtl:ASPxTreeList ID="treeList" runat="server" OnHtmlRowPrepared="treeList_HtmlRowPrepared" OnNodeExpanding="treeList_NodeExpanding" />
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
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:HiddenField ID="IdEditedObject2" runat="server" />
<asp:HiddenField ID="IdEditedObject3" runat="server" />
<asp:HiddenField ID="IdEditedObject4" runat="server" />
<asp:HiddenField ID="IdEditedObject5" runat="server" />
<asp:HiddenField ID="SessionGuid" runat="server" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="PopupListiniWindow" runat="server">
<asp:Label ID="LabelRagioneSociale" runat="server" />
<dx:ASPxGridView ID="GridListini" runat="server" OnCustomCallback="GridListini_CustomCallback" />
<asp:Button ID="ButtonOKListini" runat="server" OnClick="ButtonOKListini_Click" Text="ButtonOKListini" />
<asp:Button ID="ButtonCancelListini" runat="server" OnClick="ButtonCancelListini_Click" Text="ButtonCancelListini" />
<asp:ObjectDataSource ID="ListsDataSource" runat="server" OnSelecting="ListsDataSource_Selecting" />
<asp:ObjectDataSource ID="LoginUsersAndBrandsDataSource" runat="server" />
<asp:Button ID="DatiAnagraficiButton" runat="server" Text="DatiAnagraficiButton" OnClick="DatiAnagraficiButton_Click" />
</dx:ASPxPopupControl>
</asp:Content>
