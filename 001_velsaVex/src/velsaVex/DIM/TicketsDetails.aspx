<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.TicketsDetails" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:Label ID="TicketNumber" runat="server" />
<asp:Label ID="LabelTextCreateDate" runat="server" />
<asp:Label ID="LabelCreateDate" runat="server" />
<asp:Label ID="LabelType" runat="server" />
<asp:Label ID="LabelProduct" runat="server" />
<asp:Label ID="LabelStato" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="LabelUrgentReason" runat="server" />
<asp:Label ID="LabelTextLastEdit" runat="server" />
<asp:Label ID="LabelLastEdit" runat="server" />
<asp:Label ID="LabelPriority" runat="server" />
<asp:Label ID="LabelRifUser" runat="server" />
<asp:Label ID="LabelCreatedBy" runat="server" />
<asp:Label ID="LabelCreatorMail" runat="server" />
<asp:Label ID="LabelCreatorTelephone" runat="server" />
<asp:Label ID="LabelCreatorAzienda" runat="server" />
<asp:Label ID="LabelSubject" runat="server" />
<asp:Repeater ID="repLinks" runat="server" OnLoad="repLinks_Load" />
<asp:Label ID="PermissionTextMargin" runat="server" />
<asp:Label ID="PermissionText" runat="server" />
<a id="ReturnToTickets" runat="server"></a>
<dx:ASPxGridView ID="GridTickets" runat="server" />
<dx:ASPxGlobalEvents ID="ge" runat="server" />
<asp:HiddenField ID="IdEditedObject" runat="server" />
<asp:HiddenField ID="SessionId" runat="server" />
<dx:ASPxPopupControl ID="AddEditWindow" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl" runat="server" />
<asp:Label ID="LabelPriorityMessage" runat="server" />
<dx:ASPxMemo ID="MemoContent" runat="server" />
<asp:Button ID="ButtonOK" runat="server" OnClick="ButtonOK_Click" Text="ButtonOK" />
<asp:Button ID="Cancel" runat="server" OnClick="Cancel_Click" Text="Cancel" />
</dx:ASPxPopupControl>
<dx:ASPxPopupControl ID="PopupWindowNewAttachment" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" />
<asp:Label ID="Label2" runat="server" />
<dx:ASPxUploadControl ID="UploadControl" runat="server" OnFileUploadComplete="UploadControl_FileUploadComplete" OnLoad="UploadControl_Load" />
<asp:Label ID="LabelFilesToUpload" runat="server" />
<dx:ASPxButton ID="AttachmentOkButton" runat="server" Text="AttachmentOkButton" />
<asp:Button ID="AttachmentCancelButton" runat="server" OnClick="AttachmentCancelButton_Click" Text="AttachmentCancelButton" />
<asp:ObjectDataSource ID="TicketsDetailsDataSource" runat="server" />
<asp:Button ID="PopupButton" runat="server" Text="PopupButton" OnClick="PopupButton_Click" />
<asp:Button ID="ButtonNewUser" runat="server" Text="ButtonNewUser" OnClick="ButtonNewUser_Click" />
<asp:Button ID="ButtonNewAttachment" runat="server" Text="ButtonNewAttachment" OnClick="ButtonNewAttachment_Click" />
</dx:ASPxPopupControl>
</asp:Content>
