<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.Tickets" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Button ID="EmptyButton" runat="server" Text="EmptyButton" />
<asp:Label ID="PermissionTextMargin" runat="server" />
<asp:Label ID="PermissionText" runat="server" />
<dx:ASPxGridView ID="GridTickets" runat="server" AutoGenerateColumns="false">
<Columns>
<dx:GridViewDataTextColumn FieldName="Azienda______" />
</Columns>
</dx:ASPxGridView>
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:HiddenField ID="SessionId" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl" runat="server" />
<asp:Label ID="LabelTicketString" runat="server" />
<asp:Label ID="LabelTicketNumber" runat="server" />
<asp:Label ID="LabelTextCreateDate" runat="server" />
<asp:Label ID="LabelCreateDate" runat="server" />
<dx:ASPxComboBox ID="ComboboxTipo" runat="server" />
<dx:ASPxComboBox ID="ComboboxProdotto" runat="server" />
<asp:Label ID="LabelState" runat="server" />
<dx:ASPxComboBox ID="ComboboxStato" runat="server" />
<asp:Label ID="LabelTextLastEdit" runat="server" />
<asp:Label ID="LabelLastEdit" runat="server" />
<dx:ASPxComboBox ID="ComboboxPriorita" runat="server" />
<asp:Label ID="LabelRifUser" runat="server" />
<dx:ASPxComboBox ID="ComboboxUsers" runat="server" />
<asp:Label ID="LabelPriorityMessage" runat="server" />
<dx:ASPxTextBox ID="MemoPriorityMessage" runat="server" />
<dx:ASPxTextBox ID="MemoSubject" runat="server" />
<table><tr id="AttachmentsLabelRow" runat="server"><td></td></tr></table>
<table><tr id="NewAttachmentsRow" runat="server"><td></td></tr></table>
<dx:ASPxUploadControl ID="UploadControl" runat="server" OnFileUploadComplete="UploadControl_FileUploadComplete" OnLoad="UploadControl_Load" />
<asp:Label ID="LabelUploadFileError" runat="server" />
<asp:Label ID="LabelFilesToUpload" runat="server" />
<table><tr id="AttachmentsLinksRow" runat="server"><td></td></tr></table>
<asp:Repeater ID="repLinks" runat="server" />
<asp:Label ID="Label1" runat="server" />
<dx:ASPxMemo ID="MemoFirstSupportTicketDetail" runat="server" />
<dx:ASPxButton ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="CloseTicketMessage" runat="server">
<dx:ASPxMemo ID="CloseTicketMessageMemo" runat="server" />
<dx:ASPxButton ID="CloseTicketBtn" runat="server" OnClick="CloseTicketBtn_Click" Text="CloseTicketBtn" />
<asp:Button ID="CancelCloseBtn" runat="server" OnClick="CancelCloseBtn_Click" Text="CancelCloseBtn" />
<asp:ObjectDataSource ID="TicketsDataSource" runat="server" />
<asp:ObjectDataSource ID="LoginUsersDataSource" runat="server" />
<asp:ObjectDataSource ID="TicketAttachmentsDataSource" runat="server" OnSelecting="TicketAttachmentsDataSource_Selecting" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="ButtonNewUser" runat="server" Text="ButtonNewUser" OnClick="ButtonNewUser_Click" />
<asp:Button ID="CloseTicket" runat="server" Text="CloseTicket" OnClick="CloseTicket_Click" />
</dx:ASPxPopupControl>
</asp:Content>
