<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.MailSettings" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<asp:HiddenField ID="SessionId" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxUseDefaultMail" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxUseCredenzialiDiDefault" runat="server" />
<dx:ASPxTextBox ID="TextBoxUtente" runat="server" />
<dx:ASPxTextBox ID="TextBoxPassword" runat="server" Password="true" />
<dx:ASPxTextBox ID="TextBoxSMTP" runat="server" />
<dx:ASPxTextBox ID="TextBoxPort" runat="server" />
<dx:ASPxCheckBox ID="TextBoxSSL" runat="server" />
<dx:ASPxTextBox ID="TextBoxEmail" runat="server" />
<dx:ASPxTextBox ID="TextBoxTestEmail" runat="server" />
<asp:Button ID="ButtonSendTestMail" runat="server" OnClick="ButtonSendTestMail_Click" Text="ButtonSendTestMail" />
<asp:Label ID="LabelErroreInvioMail" runat="server" />
<dx:ASPxPageControl ID="ASPxPageControl1" runat="server" />
<dxhe:ASPxHtmlEditor ID="NewUserEmailBody" runat="server" />
<asp:Label ID="NewUserFileLabel" runat="server" />
<asp:LinkButton ID="AddNewUserFile" runat="server" Text="AddNewUserFile" />
<asp:LinkButton ID="DeleteNewUserFile" runat="server" Text="DeleteNewUserFile" />
<dxhe:ASPxHtmlEditor ID="ResetPasswordEmailBody" runat="server" />
<asp:Label ID="ResetPasswordFileLabel" runat="server" />
<asp:LinkButton ID="AddResetPWDFile" runat="server" Text="AddResetPWDFile" />
<asp:LinkButton ID="DeleteResetPWDFile" runat="server" Text="DeleteResetPWDFile" />
<asp:Button ID="ButtonSave" runat="server" OnClick="ButtonSave_Click" Text="ButtonSave" />
<asp:Button ID="ButtonCancel" runat="server" OnClick="ButtonCancel_Click" Text="ButtonCancel" />
<dx:ASPxPopupControl ID="PopupWindowNewAttachment" runat="server">
<dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" />
<asp:Label ID="Label2" runat="server" />
<dx:ASPxUploadControl ID="UploadControl" runat="server" OnFileUploadComplete="UploadControl_FileUploadComplete" OnLoad="UploadControl_Load" />
<asp:Label ID="LabelFilesToUpload" runat="server" />
<dx:ASPxButton ID="AttachmentOkButton" runat="server" OnClick="AttachmentOkButton_Click" Text="AttachmentOkButton" />
<asp:Button ID="AttachmentCancelButton" runat="server" OnClick="AttachmentCancelButton_Click" Text="AttachmentCancelButton" />
<asp:Button ID="AddFile" runat="server" Text="AddFile" OnClick="AddFile_Click" />
<asp:Button ID="DeleteFile" runat="server" Text="DeleteFile" OnClick="DeleteFile_Click" />
</dx:ASPxPopupControl>
</asp:Content>
