<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.GeneralOptions" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<table><tr id="rowLibPath" runat="server"><td></td></tr></table>
<dx:ASPxTextBox ID="TextBoxLibraryPath" runat="server" />
<asp:HiddenField ID="OriginalLibraryPath" runat="server" />
<table><tr id="altRowLibPath" runat="server"><td></td></tr></table>
<dx:ASPxTextBox ID="TextBoxAlternativeLibraryPath" runat="server" />
<dx:ASPxComboBox ID="ComboBoxUseAlternativePath" runat="server" OnInit="ComboBoxUseAlternativePath_Init" />
<dx:ASPxComboBox ID="ComboboxValuta" runat="server" />
<dx:ASPxDropDownEdit ID="DropDownEditCalculationType" runat="server">
<DropDownWindowTemplate><dx:ASPxListBox ID="ListBox" runat="server" /></DropDownWindowTemplate>
</dx:ASPxDropDownEdit>
<dx:ASPxCheckBox ID="CheckBoxAreaDiscount" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxPrezziLiberi" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxQuantitaAggiuntivaAccessori" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxCodiceModelloLegameListini" runat="server" />
<dx:ASPxTextBox ID="TextBoxPosDefaultArticolo" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxAggiunteAttive" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxSearchInListino" runat="server" />
<table><tr id="rowFullTextIndexSearch" runat="server"><td></td></tr></table>
<dx:ASPxCheckBox ID="CheckBoxFullTextIndex" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxDisablePicture" runat="server" />
<dx:ASPxTextBox ID="TextBoxDashboardPageDim" runat="server" />
<table><tr id="rowJobProcessor" runat="server"><td></td></tr></table>
<dx:ASPxCheckBox ID="CheckBoxAllowJobQueue" runat="server" />
<table><tr id="rowEnableListWorkgroup" runat="server"><td></td></tr></table>
<dx:ASPxCheckBox ID="CheckBoxEnableAllListsToWorkgroup" runat="server" />
<table><tr id="rowAttachmentsLimit" runat="server"><td></td></tr></table>
<dx:ASPxTextBox ID="ASPxTextBoxAttachmentLimit" runat="server" />
<table><tr id="rowOtherFilesLimit" runat="server"><td></td></tr></table>
<dx:ASPxTextBox ID="ASPxTextBoxOtherFilesLimit" runat="server" />
<table><tr id="rowSetStrongPassword" runat="server"><td></td></tr></table>
<dx:ASPxCheckBox ID="CheckboxSetStrongPassword" runat="server" />
<table><tr id="rowReindex" runat="server"><td></td></tr></table>
<asp:Button ID="ReindexButton" runat="server" OnClick="ReindexButton_Click" Text="ReindexButton" />
<asp:Button ID="CheckReindexState" runat="server" OnClick="CheckReindexState_Click" Text="CheckReindexState" />
<asp:Button ID="ButtonSave" runat="server" OnClick="ButtonSave_Click" Text="ButtonSave" />
<asp:Button ID="ButtonCancel" runat="server" OnClick="ButtonCancel_Click" Text="ButtonCancel" />
<dx:ASPxTextBox ID="PreArticoloSpeciale" runat="server" />
<dx:ASPxTextBox ID="SuffArticoloSpeciale" runat="server" />
<dx:ASPxComboBox ID="CampoArticoloSpeciale" runat="server" />
<dx:ASPxTextBox ID="PreArticoloOpzionale" runat="server" />
<dx:ASPxTextBox ID="SuffArticoloOpzionale" runat="server" />
<dx:ASPxComboBox ID="CampoArticoloOpzionale" runat="server" />
<dx:ASPxTextBox ID="PreArticoloOpzionaleSpeciale" runat="server" />
<dx:ASPxTextBox ID="SuffArticoloOpzionaleSpeciale" runat="server" />
<dx:ASPxComboBox ID="CampoArticoloOpzionaleSpeciale" runat="server" />
<dx:ASPxTextBox ID="PreArticoloAlternativo" runat="server" />
<dx:ASPxTextBox ID="SuffArticoloAlternativo" runat="server" />
<dx:ASPxComboBox ID="CampoArticoloAlternativo" runat="server" />
<dx:ASPxTextBox ID="PreArticoloAlternativoSpeciale" runat="server" />
<dx:ASPxTextBox ID="SuffArticoloAlternativoSpeciale" runat="server" />
<dx:ASPxComboBox ID="CampoArticoloAlternativoSpeciale" runat="server" />
<dx:ASPxTextBox ID="PreArticoloEsistente" runat="server" />
<dx:ASPxTextBox ID="SuffArticoloEsistente" runat="server" />
<dx:ASPxComboBox ID="CampoArticoloEsistente" runat="server" />
<dx:ASPxTextBox ID="PreAccessorioSpeciale" runat="server" />
<dx:ASPxTextBox ID="SuffAccessorioSpeciale" runat="server" />
<dx:ASPxComboBox ID="CampoAccessorioSpeciale" runat="server" />
<dx:ASPxTextBox ID="PreAccessorioOpzionale" runat="server" />
<dx:ASPxTextBox ID="SuffAccessorioOpzionale" runat="server" />
<dx:ASPxComboBox ID="CampoAccessorioOpzionale" runat="server" />
<dx:ASPxTextBox ID="PreAccessorioOpzionaleSpeciale" runat="server" />
<dx:ASPxTextBox ID="SuffAccessorioOpzionaleSpeciale" runat="server" />
<dx:ASPxComboBox ID="CampoAccessorioOpzionaleSpeciale" runat="server" />
<dx:ASPxTextBox ID="PreAccessorioAlternativo" runat="server" />
<dx:ASPxTextBox ID="SuffAccessorioAlternativo" runat="server" />
<dx:ASPxComboBox ID="CampoAccessorioAlternativo" runat="server" />
<dx:ASPxTextBox ID="PreAccessorioAlternativoSpeciale" runat="server" />
<dx:ASPxTextBox ID="SuffAccessorioAlternativoSpeciale" runat="server" />
<dx:ASPxComboBox ID="CampoAccessorioAlternativoSpeciale" runat="server" />
<dx:ASPxTextBox ID="PreAccessorioEsistente" runat="server" />
<dx:ASPxTextBox ID="SuffAccessorioEsistente" runat="server" />
<dx:ASPxComboBox ID="CampoAccessorioEsistente" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<asp:Label ID="AlertLabel" runat="server" />
<asp:Button ID="Button1" runat="server" Text="Button1" />
<asp:Button ID="Button2" runat="server" Text="Button2" />
<asp:ObjectDataSource ID="ValuteDataSource" runat="server" />
<asp:ObjectDataSource ID="CalculationTypeDataSource" runat="server" />
<asp:ObjectDataSource ID="CampoAggiunteDataSource" runat="server" />
<asp:PlaceHolder ID="PlaceHolderFullOptions" runat="server" />
<asp:PlaceHolder ID="PlaceHolderWorkgroupOptions" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxDisablePictureWorkgroup" runat="server" />
<asp:Label ID="LabelSystemValueDisablePicture" runat="server" />
<asp:Button ID="ButtonResetDisablePicture" runat="server" OnClick="ButtonResetDisablePicture_Click" Text="ButtonResetDisablePicture" />
<dx:ASPxTextBox ID="TextBoxDashboardPageDimWorkgroup" runat="server" />
<asp:Label ID="LabelSystemValueDashboardPageDim" runat="server" />
<asp:Button ID="ButtonResetDashboardPageDim" runat="server" OnClick="ButtonResetDashboardPageDim_Click" Text="ButtonResetDashboardPageDim" />
<asp:Button ID="ButtonSaveWorkgroup" runat="server" OnClick="ButtonSaveWorkgroup_Click" Text="ButtonSaveWorkgroup" />
<asp:Button ID="ButtonCancelWorkgroup" runat="server" OnClick="ButtonCancelWorkgroup_Click" Text="ButtonCancelWorkgroup" />
<asp:Button ID="ButtonConfirmSave" runat="server" Text="ButtonConfirmSave" OnClick="ButtonConfirmSave_Click" />
<asp:Button ID="ButtonConfirmCancel" runat="server" Text="ButtonConfirmCancel" OnClick="ButtonConfirmCancel_Click" />
</dx:ASPxPopupControl>
</asp:Content>
