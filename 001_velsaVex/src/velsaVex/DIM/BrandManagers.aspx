<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.BrandManagers" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="LabelErroreInvioMail" runat="server" />
<dx:ASPxGridView ID="GridUtenti" runat="server" DataSourceID="LoginUsersDataSource" KeyFieldName="Id" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="LogName" />
<dx:GridViewDataTextColumn FieldName="Email" />
</Columns>
</dx:ASPxGridView>
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:HiddenField ID="SessionGuid" runat="server" />
<asp:ObjectDataSource ID="LoginUsersDataSource" runat="server" OnSelecting="LoginUsersDataSource_Selecting" TypeName="velsaVex.BLL.OfferteTestataBLL" SelectMethod="GetBrandManagersForBrandManagerAdministrator" />
<asp:ObjectDataSource ID="SelectedCountriesDataSource" runat="server" OnSelecting="SelectedCountriesDataSource_Selecting" />
<asp:ObjectDataSource ID="ListsDataSource" runat="server" OnSelecting="ListsDataSource_Selecting" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<asp:Label ID="CurrentIDLabel" runat="server" />
<asp:Label ID="LabelLogName" runat="server" />
<dx:ASPxTextBox ID="TextBoxLogName" runat="server" />
<dx:ASPxTextBox ID="TextBoxName" runat="server" />
<dx:ASPxTextBox ID="TextBoxSurname" runat="server" />
<dx:ASPxTextBox ID="TextBoxEmail" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxAbilitaUtente" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<dx:ASPxGridView ID="GridCountries" runat="server" OnCustomCallback="GridCountries_CustomCallback" />
<dx:ASPxGridView ID="GridListini" runat="server" OnCustomCallback="GridListini_CustomCallback" OnDataBinding="GridListini_DataBinding" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="ButtonNewUser" runat="server" Text="ButtonNewUser" OnClick="ButtonNewUser_Click" />
<asp:Button ID="btnUserDelete" runat="server" Text="btnUserDelete" OnClick="btnUserDelete_Click" />
<asp:Button ID="btnResetPassword" runat="server" Text="btnResetPassword" OnClick="btnResetPassword_Click" />
</dx:ASPxPopupControl>
</asp:Content>
