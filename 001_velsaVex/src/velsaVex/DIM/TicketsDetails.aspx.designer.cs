namespace velsaVex.DIM
{
    public partial class TicketsDetails
    {
        protected global::System.Web.UI.WebControls.Label TicketNumber;
        protected global::System.Web.UI.WebControls.Label LabelTextCreateDate;
        protected global::System.Web.UI.WebControls.Label LabelCreateDate;
        protected global::System.Web.UI.WebControls.Label LabelType;
        protected global::System.Web.UI.WebControls.Label LabelProduct;
        protected global::System.Web.UI.WebControls.Label LabelStato;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label LabelUrgentReason;
        protected global::System.Web.UI.WebControls.Label LabelTextLastEdit;
        protected global::System.Web.UI.WebControls.Label LabelLastEdit;
        protected global::System.Web.UI.WebControls.Label LabelPriority;
        protected global::System.Web.UI.WebControls.Label LabelRifUser;
        protected global::System.Web.UI.WebControls.Label LabelCreatedBy;
        protected global::System.Web.UI.WebControls.Label LabelCreatorMail;
        protected global::System.Web.UI.WebControls.Label LabelCreatorTelephone;
        protected global::System.Web.UI.WebControls.Label LabelCreatorAzienda;
        protected global::System.Web.UI.WebControls.Label LabelSubject;
        protected global::System.Web.UI.WebControls.Repeater repLinks;
        protected global::System.Web.UI.WebControls.Label PermissionTextMargin;
        protected global::System.Web.UI.WebControls.Label PermissionText;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReturnToTickets;
        protected global::DevExpress.Web.ASPxGridView GridTickets;
        protected global::DevExpress.Web.ASPxGlobalEvents ge;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected global::System.Web.UI.WebControls.HiddenField SessionId;
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;
        protected global::System.Web.UI.WebControls.Label LabelPriorityMessage;
        protected global::DevExpress.Web.ASPxMemo MemoContent;
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        protected global::System.Web.UI.WebControls.Button Cancel;
        protected global::DevExpress.Web.ASPxPopupControl PopupWindowNewAttachment;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::DevExpress.Web.ASPxUploadControl UploadControl;
        protected global::System.Web.UI.WebControls.Label LabelFilesToUpload;
        protected global::DevExpress.Web.ASPxButton AttachmentOkButton;
        protected global::System.Web.UI.WebControls.Button AttachmentCancelButton;
        protected global::System.Web.UI.WebControls.ObjectDataSource TicketsDetailsDataSource;
    }
}
