<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.Enabled" %>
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
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="PopupInoltaWindow" runat="server">
<dx:ASPxComboBox ID="ComboboxManager" runat="server" />
<asp:Button ID="OkManager" runat="server" OnClick="OkManager_Click" Text="OkManager" />
<asp:Button ID="CancelManager" runat="server" OnClick="CancelManager_Click" Text="CancelManager" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:HiddenField ID="IdEditedObject2" runat="server" />
<asp:HiddenField ID="IdEditedObject3" runat="server" />
<asp:HiddenField ID="SessionGuid" runat="server" />
<asp:HiddenField ID="IdEditedObject4" runat="server" />
<asp:HiddenField ID="IdEditedObject6" runat="server" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="PopupListiniWindow" runat="server">
<asp:Label ID="LabelBrandName" runat="server" />
<dx:ASPxGridView ID="GridListini" runat="server" OnCustomCallback="GridListini_CustomCallback" />
<asp:Button ID="ButtonOKListini" runat="server" OnClick="ButtonOKListini_Click" Text="ButtonOKListini" />
<asp:Button ID="ButtonCancelListini" runat="server" OnClick="ButtonCancelListini_Click" Text="ButtonCancelListini" />
<asp:ObjectDataSource ID="ListsDataSource" runat="server" OnSelecting="ListsDataSource_Selecting" />
<asp:ObjectDataSource ID="RequestsDataSource" runat="server" />
<asp:ObjectDataSource ID="ManagersDataSource" runat="server" OnSelecting="ManagersDataSource_Selecting" />
<asp:Button ID="DatiAnagraficiButton" runat="server" Text="DatiAnagraficiButton" OnClick="DatiAnagraficiButton_Click" />
<asp:Button ID="ListiniButton" runat="server" Text="ListiniButton" OnClick="ListiniButton_Click" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
</dx:ASPxPopupControl>
</asp:Content>
