<%@ Page Language="C#" AutoEventWireup="true" Inherits="velsaVex.Frontend.Offer" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>velsaVex</title></head>
<body>
<form id="form1" runat="server">
<asp:Button ID="DoNothing" runat="server" Text="DoNothing" />
<dx:ASPxComboBox ID="ComboboxLingua" runat="server" OnLoad="ComboboxLingua_Load" />
<asp:Button ID="RefreshOfferRows" runat="server" OnClick="RefreshOfferRows_Click" Text="RefreshOfferRows" />
<asp:Button ID="ButtonLogout" runat="server" Text="ButtonLogout" />
<asp:Label ID="UserNameLabel" runat="server" />
<dx:ASPxLabel ID="ASPxLabel1" runat="server" />
<dx:ASPxLabel ID="ASPxLabel3" runat="server" />
<dx:ASPxLabel ID="CodiceOfferta" runat="server" />
<dx:ASPxLabel ID="ASPxLabel2" runat="server" />
<dx:ASPxLabel ID="ASPxLabel4" runat="server" />
<dx:ASPxLabel ID="DescrizioneOfferta" runat="server" />
<asp:Label ID="PermissionTextMargin" runat="server" />
<asp:Label ID="PermissionText" runat="server" />
<table id="LayoutTable" runat="server"><tr><td></td></tr></table>
<input type="image" id="click" runat="server" />
<dx:ASPxComboBox ID="ComboboxLayouts" runat="server" DataSourceID="LayoutsDataSource" TextField="Codice" ValueField="Id" />
<asp:LinkButton ID="SaveLayoutButton" runat="server" OnClick="SaveLayoutButton_Click" Text="SaveLayoutButton" />
<asp:LinkButton ID="SaveAsNewLayout" runat="server" OnClick="SaveAsNewLayout_Click" Text="SaveAsNewLayout" />
<asp:LinkButton ID="EditLayout" runat="server" OnClick="EditLayout_Click" Text="EditLayout" />
<asp:LinkButton ID="DeleteLayout" runat="server" OnClick="DeleteLayout_Click" Text="DeleteLayout" />
<table id="PrintTable" runat="server"><tr><td></td></tr></table>
<asp:LinkButton ID="PrintOffer" runat="server" OnClick="PrintOffer_Click" Text="PrintOffer" />
<dx:ASPxGridView ID="ASPxGridView1" runat="server" DataSourceID="ObjectDataSource2" KeyFieldName="Id" OnDetailRowExpandedChanged="ASPxGridView1_DetailRowExpandedChanged" OnHtmlDataCellPrepared="ASPxGridView1_HtmlDataCellPrepared" OnDetailRowGetButtonVisibility="ASPxGridView1_DetailRowGetButtonVisibility" OnRowInserting="ASPxGridView1_RowInserting" OnInit="ASPxGridView1_Init" OnHtmlRowCreated="ASPxGridView1_HtmlRowCreated" OnLoad="ASPxGridView1_Load" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="RiferimentoZonaAgente" />
<dx:GridViewDataTextColumn FieldName="txt_emailagente" />
<dx:GridViewDataTextColumn FieldName="Riferimento" />
<dx:GridViewDataTextColumn FieldName="R_Agente" />
<dx:GridViewDataTextColumn FieldName="RifAgente" />
<dx:GridViewDataTextColumn FieldName="NomeAgenteCommerciale" />
<dx:GridViewDataTextColumn FieldName="CognomeAgenteCommerciale" />
<dx:GridViewDataTextColumn FieldName="RipresAgente" />
<dx:GridViewDataTextColumn FieldName="DPrezzoCorr" />
<dx:GridViewDataTextColumn FieldName="DPrezzo" />
<dx:GridViewDataTextColumn FieldName="DPrezScont" />
</Columns>
</dx:ASPxGridView>
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl" runat="server" />
<dx:ASPxTextBox ID="OldPasswordTextBox" runat="server" Password="true" />
<dx:ASPxTextBox ID="NewPasswordTextBox" runat="server" Password="true" />
<dx:ASPxTextBox ID="RepeatedNewPasswordTextBox" runat="server" Password="true" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="LayoutNameWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxLayoutName" runat="server" />
<asp:CheckBox ID="CheckBoxPubblico" runat="server" />
<asp:Button ID="OkLayoutName" runat="server" OnClick="OkLayoutName_Click" Text="OkLayoutName" />
<asp:Button ID="CancelLayoutName" runat="server" OnClick="CancelLayoutName_Click" Text="CancelLayoutName" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="EditLayoutWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxNameEditLayoutWindow" runat="server" />
<asp:Button ID="EditLayoutWindowOkButton" runat="server" OnClick="EditLayoutWindowOkButton_Click" Text="EditLayoutWindowOkButton" />
<asp:Button ID="EditLayoutWindowCancelButton" runat="server" OnClick="EditLayoutWindowCancelButton_Click" Text="EditLayoutWindowCancelButton" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="ASPxTemplateChooser" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" />
<dx:ASPxComboBox ID="TemplateSelectionCombo" runat="server" />
<dx:ASPxDateEdit ID="ASPxDateToPrint" runat="server" OnButtonClick="ASPxDateToPrint_ButtonClick" />
<dx:ASPxButton ID="OkTemplate" runat="server" OnClick="OkTemplate_Click" Text="OkTemplate" />
<dx:ASPxButton ID="CancelTemplate" runat="server" OnClick="CancelTemplate_Click" Text="CancelTemplate" />
<dx:ASPxLoadingPanel ID="LoadingPanel" runat="server" />
<dx:ASPxCallback ID="ASPxCallback1" runat="server" />
<asp:ObjectDataSource ID="ObjectDataSource2" runat="server" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="GetRighe" CacheKeyDependency="OfferRows">
<SelectParameters>
<asp:QueryStringParameter Name="OffertaTestataId" QueryStringField="iQuoteOfferta" />
<asp:Parameter Name="IsZona" />
<asp:CookieParameter Name="SessionId" CookieName="ASP.NET_SessionId" />
</SelectParameters>
</asp:ObjectDataSource>
<asp:ObjectDataSource ID="LayoutsDataSource" runat="server" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="RetrieveWebClientOfferLayouts">
<SelectParameters>
<asp:SessionParameter Name="UserId" SessionField="OffertaCliente" />
<asp:SessionParameter Name="WorkgroupId" SessionField="AziendaId" />
</SelectParameters>
</asp:ObjectDataSource>
<asp:ObjectDataSource ID="TemplatesDataSource" runat="server" />
</dx:ASPxPopupControl>
</form>
</body>
</html>
