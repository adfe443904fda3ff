<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.ConfigurationUM" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="TitleLabel" runat="server" />
<dx:ASPxGridView ID="GridConfigurations" runat="server" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxDescrizione" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="ReplaceUmConfig" runat="server">
<dx:ASPxComboBox ID="ComboBoxConfUnitaMisura" runat="server" />
<asp:Button ID="ButtonAccept" runat="server" OnClick="ButtonAccept_Click" Text="ButtonAccept" />
<asp:Button ID="Button2" runat="server" Text="Button2" />
<asp:ObjectDataSource ID="ConfigurationsDataSource" runat="server" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:Button ID="ButtonNew" runat="server" Text="ButtonNew" OnClick="ButtonNew_Click" />
<asp:Button ID="ButtonCopy" runat="server" Text="ButtonCopy" OnClick="ButtonCopy_Click" />
</dx:ASPxPopupControl>
</asp:Content>
