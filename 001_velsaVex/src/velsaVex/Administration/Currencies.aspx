<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Currencies" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxGridView ID="GridValute" runat="server" OnLoad="GridValute_Load" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="Id" />
</Columns>
</dx:ASPxGridView>
<asp:HiddenField ID="IdEditedObject" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxSigla" runat="server" />
<dx:ASPxTextBox ID="TextBoxDescrizione" runat="server" />
<dx:ASPxSpinEdit ID="TextBoxRapportoUnita" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:ObjectDataSource ID="CurrenciesDataSource" runat="server" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:Button ID="ButtonNew" runat="server" Text="ButtonNew" OnClick="ButtonNew_Click" />
<asp:Button ID="ReloadExchangeRates" runat="server" Text="ReloadExchangeRates" OnClick="ReloadExchangeRates_Click" />
<asp:Button ID="ButtonRefreshExchangeRates" runat="server" Text="ButtonRefreshExchangeRates" OnClick="ButtonRefreshExchangeRates_Click" />
<asp:Button ID="ButtonRefreshAllRatios" runat="server" Text="ButtonRefreshAllRatios" OnClick="ButtonRefreshAllRatios_Click" />
<asp:Button ID="RefreshRatio" runat="server" Text="RefreshRatio" OnClick="RefreshRatio_Click" />
</dx:ASPxPopupControl>
</asp:Content>
