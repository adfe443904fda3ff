<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.UserLicense" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="LabelNomeUser" runat="server" />
<dx:ASPxGridView ID="GridLicenseGroups" runat="server" />
<asp:HiddenField ID="OriginalState" runat="server" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<table><tr id="TRLicensesToCreate" runat="server"><td></td></tr></table>
<asp:Label ID="LabelLicensesToCreate" runat="server" />
<dx:ASPxSpinEdit ID="SpinEditNumberOfLicensesToCreate" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxGenerateHardwareSN" runat="server" />
<dx:ASPxTextBox ID="SerialNumber" runat="server" />
<asp:Label ID="LabelAvailableHWKeys" runat="server" />
<asp:Button ID="GenerateHardwareSerialNumber" runat="server" OnClick="GenerateHardwareSerialNumber_Click" Text="GenerateHardwareSerialNumber" />
<dx:ASPxDateEdit ID="DataScadenza" runat="server" />
<asp:Button ID="Button30DaysHW" runat="server" OnClick="Button30DaysHW_Click" Text="Button30DaysHW" />
<asp:Button ID="Button60DaysHW" runat="server" OnClick="Button60DaysHW_Click" Text="Button60DaysHW" />
<asp:Button ID="Button90DaysHW" runat="server" OnClick="Button90DaysHW_Click" Text="Button90DaysHW" />
<asp:Button ID="Button1YearHW" runat="server" OnClick="Button1YearHW_Click" Text="Button1YearHW" />
<dx:ASPxCheckBox ID="CheckBoxGenerateSoftwareSN" runat="server" />
<dx:ASPxTextBox ID="SerialNumberSoftware" runat="server" />
<asp:Button ID="GenerateSoftwareSerialNumber" runat="server" OnClick="GenerateSoftwareSerialNumber_Click" Text="GenerateSoftwareSerialNumber" />
<dx:ASPxDateEdit ID="DataScadenzaSoftware" runat="server" />
<asp:Button ID="Button30DaysSW" runat="server" OnClick="Button30DaysSW_Click" Text="Button30DaysSW" />
<asp:Button ID="Button60DaysSW" runat="server" OnClick="Button60DaysSW_Click" Text="Button60DaysSW" />
<asp:Button ID="Button90DaysSW" runat="server" OnClick="Button90DaysSW_Click" Text="Button90DaysSW" />
<asp:Button ID="Button1YearSW" runat="server" OnClick="Button1YearSW_Click" Text="Button1YearSW" />
<dx:ASPxCheckBox ID="CheckBoxBlockedState" runat="server" />
<dx:ASPxGridView ID="GridModules" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:ObjectDataSource ID="LicenseUserDataSource" runat="server" OnSelecting="LicenseUserDataSource_Selecting" />
<asp:ObjectDataSource ID="ModulesDataSource" runat="server" OnSelecting="ModulesDataSource_Selecting" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="btnDelete" runat="server" Text="btnDelete" OnClick="btnDelete_Click" />
<asp:Button ID="ButtonNew" runat="server" Text="ButtonNew" OnClick="ButtonNew_Click" />
</dx:ASPxPopupControl>
</asp:Content>
