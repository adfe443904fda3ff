<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Symbols" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="TitleLabel" runat="server" />
<asp:ObjectDataSource ID="SymbolFilesDataSource" runat="server" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="GetSymbolFiles" OnSelecting="SymbolFilesDataSource_Selecting">
<SelectParameters><asp:Parameter Name="Id" Type="Object" /></SelectParameters>
</asp:ObjectDataSource>
<asp:ObjectDataSource ID="LanguagesDataSource" runat="server" TypeName="velsaVex.Controllers.LinguaController" SelectMethod="GetRecords" />
<dx:ASPxGridView ID="GridDescrizioni" runat="server" DataSourceID="SymbolFilesDataSource" KeyFieldName="Id" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="Lingua.Descrizione" Caption="Lingua" />
<dx:GridViewDataTextColumn FieldName="Immagine" Caption="Immagine">
<DataItemTemplate>
<asp:LinkButton ID="DownloadImageLink" runat="server" Text='<%# Eval("Immagine") %>' Visible='<%# IsDownloadable(Eval("Immagine")) %>' OnClick="DownloadFileButton_Click" />
<asp:Button ID="ButtonImage" runat="server" Text="..." CommandName='<%# Eval("Id") %>' Visible='<%# IsNotReadOnly(Eval("Level")) %>' OnClick="PopupButton_Click" />
</DataItemTemplate>
</dx:GridViewDataTextColumn>
<dx:GridViewDataTextColumn FieldName="Blocco" Caption="Blocco">
<DataItemTemplate>
<asp:LinkButton ID="DownloadBlockLink" runat="server" Text='<%# Eval("Blocco") %>' Visible='<%# IsDownloadable(Eval("Blocco")) %>' OnClick="DownloadFileButton_Click" />
<asp:Button ID="ButtonBlock" runat="server" Text="..." CommandName='<%# Eval("Id") %>' Visible='<%# IsNotReadOnly(Eval("Level")) %>' OnClick="PopupButton_Click" />
</DataItemTemplate>
</dx:GridViewDataTextColumn>
<dx:GridViewDataTextColumn FieldName="Id" Caption="">
<DataItemTemplate>
<asp:LinkButton ID="btnDelete" runat="server" Text="X" CommandName='<%# Eval("Id") %>' OnLoad="Button_Load" OnClick="btnDelete_Click" />
</DataItemTemplate>
</dx:GridViewDataTextColumn>
</Columns>
</dx:ASPxGridView>
<asp:HiddenField ID="IdEditedProprietaDescrizione" runat="server" />
<asp:HiddenField ID="IdEditedValoreLocalizzatoDescrizione" runat="server" />
<asp:HiddenField ID="IdEditedTipoAllacciamentoDescrizione" runat="server" />
<asp:Button ID="ButtonRefresh" runat="server" Text="ButtonRefresh" OnClick="ButtonRefresh_Click" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<asp:Label ID="LabelFilesToUpload" runat="server" />
<dx:ASPxUploadControl ID="UploadControl" runat="server" OnLoad="UploadControl_Load" OnFileUploadComplete="UploadControl_FileUploadComplete" />
<asp:Label ID="LabelUploadFileError" runat="server" />
<asp:Button ID="ButtonOK" runat="server" Text="ButtonOK" OnClick="ButtonOK_Click" />
<asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
</dx:ASPxPopupControl>
</asp:Content>
