<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.EditConfigurationUM" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxTextBox ID="TextBoxConfigurationName" runat="server" />
<asp:LinkButton ID="ButtonResetAll" runat="server" OnClick="ButtonResetAll_Click" Text="ButtonResetAll" />
<dx:ASPxGridView ID="GridConfigurations" runat="server" />
<asp:Button ID="ButtonSave" runat="server" OnClick="ButtonSave_Click" Text="ButtonSave" />
<asp:Button ID="ButtonUndo" runat="server" OnClick="ButtonUndo_Click" Text="ButtonUndo" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxComboBox ID="ComboBoxUnitaMisura" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxUseDecimal" runat="server" />
<dx:ASPxLabel ID="LabelShowAsFraction" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxShowAsFraction" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:ObjectDataSource ID="ConfigurationsDataSource" runat="server" />
<asp:ObjectDataSource ID="UnitaMisuraDataSource" runat="server" OnSelected="UnitaMisuraDataSource_Selected" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
</dx:ASPxPopupControl>
</asp:Content>
