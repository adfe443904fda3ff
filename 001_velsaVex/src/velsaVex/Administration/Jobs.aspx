<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Jobs" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxGridView ID="GridJobs" runat="server" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:ASPxComboBox ID="ComboboxPriorita" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
<asp:Button ID="ButtonSetLocalJobs" runat="server" Text="ButtonSetLocalJobs" OnClick="ButtonSetLocalJobs_Click" />
<asp:Button ID="ButtonSetAzureJobs" runat="server" Text="ButtonSetAzureJobs" OnClick="ButtonSetAzureJobs_Click" />
<asp:Button ID="RefreshLinkButton" runat="server" Text="RefreshLinkButton" OnClick="RefreshLinkButton_Click" />
<asp:Button ID="RaiseProrityButton" runat="server" Text="RaiseProrityButton" OnClick="RaiseProrityButton_Click" />
<asp:Button ID="DeleteInWaitingJob" runat="server" Text="DeleteInWaitingJob" OnClick="DeleteInWaitingJob_Click" />
<asp:Button ID="TerminatedJobLogFile" runat="server" Text="TerminatedJobLogFile" OnClick="TerminatedJobLogFile_Click" />
</dx:ASPxPopupControl>
</asp:Content>
