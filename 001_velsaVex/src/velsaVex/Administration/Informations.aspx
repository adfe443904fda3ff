<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Informations" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="TitleLabel" runat="server" />
<dx:ASPxGridView ID="GridInformations" runat="server" DataSourceID="InformationsDataSource" KeyFieldName="Id" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="DescrizioneLocalizzata" />
</Columns>
</dx:ASPxGridView>
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:ObjectDataSource ID="InformationsDataSource" runat="server" OnSelecting="InformationsDataSource_Selecting" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="GetInformazioni">
<SelectParameters>
<asp:QueryStringParameter Name="tipoInformazione" QueryStringField="tipoInformazione" Type="Int32" />
<asp:Parameter Name="LanguageID" Type="Int32" />
</SelectParameters>
</asp:ObjectDataSource>
<asp:ObjectDataSource ID="LinkedInfoDataSource" runat="server" OnSelected="LinkedInfoDataSource_Selected" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxTextBox ID="TextBoxDescrizione" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxVisible" runat="server" />
<asp:ImageButton ID="ButtonResetReferences" runat="server" OnClick="ButtonResetReferences_Click" />
<dx:ASPxLabel ID="LabelLinkedInfo" runat="server" />
<dx:ASPxComboBox ID="ComboboxLinkedInfo" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:Button ID="ButtonNew" runat="server" Text="ButtonNew" OnClick="ButtonNew_Click" />
</dx:ASPxPopupControl>
</asp:Content>
