<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.Frontend.SalesforceOfferDocuments" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>velsaVex</title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="UserNameLabel" runat="server" />
<dx:ASPxComboBox ID="ComboboxLingua" runat="server" OnLoad="ComboboxLingua_Load" />
<asp:Button ID="DoNothing" runat="server" Text="DoNothing" />
<asp:Label ID="CodiceOfferta" runat="server" />
<asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="velsaVex.BLL.SalesforceDocumentsBLL" SelectMethod="GetOfferteConDettagliOpportunity" CacheKeyDependency="OpportunityOffers">
<SelectParameters>
<asp:SessionParameter Name="UserId" SessionField="session_login_user" />
<asp:SessionParameter Name="Username" SessionField="session_username" />
<asp:Parameter Name="Workgroup" />
<asp:CookieParameter Name="SessionId" CookieName="ASP.NET_SessionId" />
<asp:QueryStringParameter Name="OpportunityId" QueryStringField="iQuoteUser" />
</SelectParameters>
</asp:ObjectDataSource>
<dx:ASPxGridView ID="GridListaOfferte" runat="server" OnDataBound="GridListaOfferte_DataBound" DataSourceID="ObjectDataSource1" KeyFieldName="Id" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="Codice" />
<dx:GridViewDataTextColumn FieldName="Descrizione" />
</Columns>
</dx:ASPxGridView>
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxTextBox ID="OldPasswordTextBox" runat="server" Password="true" />
<dx:ASPxTextBox ID="NewPasswordTextBox" runat="server" Password="true" />
<dx:ASPxTextBox ID="RepeatedNewPasswordTextBox" runat="server" Password="true" />
<asp:Button ID="ButtonLogout" runat="server" Text="ButtonLogout" OnClick="ButtonLogout_Click" />
<asp:Button ID="ButtonOK" runat="server" Text="ButtonOK" OnClick="ButtonOK_Click" />
</dx:ASPxPopupControl>
</form>
</body>
</html>
