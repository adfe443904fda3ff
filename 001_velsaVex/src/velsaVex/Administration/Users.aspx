<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Users" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="LabelErroreInvioMail" runat="server" />
<dx:ASPxGridView ID="GridUtenti" runat="server" DataSourceID="LoginUsersDataSource" KeyFieldName="Id" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="LogName" />
<dx:GridViewDataTextColumn FieldName="Nome" />
<dx:GridViewDataTextColumn FieldName="Cognome" />
<dx:GridViewDataTextColumn FieldName="Email" />
<dx:GridViewDataTextColumn Name="CentriDiCosto" Caption="CentriDiCosto" />
<dx:GridViewDataTextColumn Name="Gruppi" Caption="Gruppi" />
</Columns>
</dx:ASPxGridView>
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:ObjectDataSource ID="LoginUsersDataSource" runat="server" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="GetLoginUsers" />
<asp:ObjectDataSource ID="PermissionsDataSource" runat="server" OnSelecting="PermissionsDataSource_Selecting" />
<asp:ObjectDataSource ID="DataSourceClientOffersLayout" runat="server" />
<asp:ObjectDataSource ID="DataSourceClientRowsLayout" runat="server" />
<asp:ObjectDataSource ID="DataSourceWebOffersLayout" runat="server" />
<asp:ObjectDataSource ID="DataSourceWebRowsLayout" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<asp:Label ID="CurrentIDLabel" runat="server" />
<dx:ASPxTextBox ID="TextBoxLogName" runat="server" />
<dx:ASPxTextBox ID="TextBoxName" runat="server" />
<dx:ASPxTextBox ID="TextBoxSurname" runat="server" />
<dx:ASPxTextBox ID="TextBoxEmail" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxAbilitaUtente" runat="server" />
<table><tr id="ClientOffersLayout" runat="server"><td></td></tr></table>
<dx:ASPxComboBox ID="ComboboxClientOffersLayout" runat="server" />
<table><tr id="ClientRowsLayout" runat="server"><td></td></tr></table>
<dx:ASPxComboBox ID="ComboboxClientRowsLayout" runat="server" />
<dx:ASPxComboBox ID="ComboboxWebOffersLayout" runat="server" />
<dx:ASPxComboBox ID="ComboboxWebRowsLayout" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<dx:ASPxGridView ID="GridPermissions" runat="server" OnHtmlRowCreated="GridPermissions_HtmlRowCreated" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="ButtonNewUser" runat="server" Text="ButtonNewUser" OnClick="ButtonNewUser_Click" />
<asp:Button ID="ButtonPrint" runat="server" Text="ButtonPrint" OnClick="ButtonPrint_Click" />
<asp:Button ID="btnUserDelete" runat="server" Text="btnUserDelete" OnClick="btnUserDelete_Click" />
<asp:Button ID="btnResetPassword" runat="server" Text="btnResetPassword" OnClick="btnResetPassword_Click" />
</dx:ASPxPopupControl>
</asp:Content>
