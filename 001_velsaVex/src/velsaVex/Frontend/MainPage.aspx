<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.Frontend.MainPage" %>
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
<table id="LayoutTable" runat="server"><tr><td></td></tr></table>
<dx:ASPxComboBox ID="ComboboxLayouts" runat="server" DataSourceID="LayoutsDataSource" TextField="Codice" ValueField="Id" OnDataBound="ComboboxLayouts_DataBound" />
<dx:ASPxComboBox ID="ComboboxShowCurrentCheckouts" runat="server" OnLoad="ComboboxShowCurrentCheckouts_Load" />
<asp:ObjectDataSource ID="LayoutsDataSource" runat="server" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="RetrieveWebClientMainPageLayouts">
<SelectParameters>
<asp:SessionParameter Name="UserId" SessionField="userId" />
<asp:SessionParameter Name="WorkgroupId" SessionField="ec633fc9-bce1-4574-87fd-75a2fdf520a5" />
</SelectParameters>
</asp:ObjectDataSource>
<asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="GetOfferteConDettagli" CacheKeyDependency="MainPageOffers">
<SelectParameters>
<asp:SessionParameter Name="UserId" SessionField="userId" />
<asp:SessionParameter Name="Username" SessionField="username" />
<asp:Parameter Name="Workgroup" />
<asp:CookieParameter Name="SessionId" CookieName="ASP.NET_SessionId" />
<asp:SessionParameter Name="ShowCurrentCheckouts" SessionField="ShowCheckouts" Type="Boolean" DefaultValue="false" />
<asp:Parameter Name="OfferId" />
</SelectParameters>
</asp:ObjectDataSource>
<dx:ASPxGridView ID="GridListaOfferte" runat="server" DataSourceID="ObjectDataSource1" KeyFieldName="Id" OnDataBound="GridListaOfferte_DataBound" OnLoad="GridListaOfferte_Load" OnCustomColumnDisplayText="GridListaOfferte_CustomColumnDisplayText" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="Codice" />
<dx:GridViewDataTextColumn FieldName="Descrizione" />
<dx:GridViewDataTextColumn FieldName="ofrSalesTotCurrency" />
<dx:GridViewDataTextColumn FieldName="salesPercentage" />
<dx:GridViewDataTextColumn FieldName="costs" />
<dx:GridViewDataTextColumn FieldName="ofrCostTotCurrency" />
<dx:GridViewDataTextColumn FieldName="margins" />
</Columns>
</dx:ASPxGridView>
<dx:ASPxPopupControl ID="LayoutNameWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxLayoutName" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxPubblico" runat="server" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="EditLayoutWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxNameEditLayoutWindow" runat="server" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxTextBox ID="OldPasswordTextBox" runat="server" Password="true" />
<dx:ASPxTextBox ID="NewPasswordTextBox" runat="server" Password="true" />
<dx:ASPxTextBox ID="RepeatedNewPasswordTextBox" runat="server" Password="true" />
<asp:Button ID="RefreshOffers" runat="server" Text="RefreshOffers" OnClick="RefreshOffers_Click" />
<asp:Button ID="ButtonLogout" runat="server" Text="ButtonLogout" OnClick="ButtonLogout_Click" />
<asp:Button ID="ButtonOK" runat="server" Text="ButtonOK" OnClick="ButtonOK_Click" />
<asp:Button ID="LoadLayoutButton" runat="server" Text="LoadLayoutButton" OnClick="LoadLayoutButton_Click" />
<asp:Button ID="SaveAsNewLayout" runat="server" Text="SaveAsNewLayout" OnClick="SaveAsNewLayout_Click" />
<asp:Button ID="DeleteLayout" runat="server" Text="DeleteLayout" OnClick="DeleteLayout_Click" />
<asp:Button ID="SaveLayoutButton" runat="server" Text="SaveLayoutButton" OnClick="SaveLayoutButton_Click" />
<asp:Button ID="OkLayoutName" runat="server" Text="OkLayoutName" OnClick="OkLayoutName_Click" />
<asp:Button ID="CancelLayoutName" runat="server" Text="CancelLayoutName" OnClick="CancelLayoutName_Click" />
<asp:Button ID="EditLayout" runat="server" Text="EditLayout" OnClick="EditLayout_Click" />
<asp:Button ID="EditLayoutWindowOkButton" runat="server" Text="EditLayoutWindowOkButton" OnClick="EditLayoutWindowOkButton_Click" />
<asp:Button ID="EditLayoutWindowCancelButton" runat="server" Text="EditLayoutWindowCancelButton" OnClick="EditLayoutWindowCancelButton_Click" />
</dx:ASPxPopupControl>
</form>
</body>
</html>
