namespace velsaVex.DIM
{
    public partial class Tickets
    {
        protected global::System.Web.UI.WebControls.Button EmptyButton;
        protected global::System.Web.UI.WebControls.Label PermissionTextMargin;
        protected global::System.Web.UI.WebControls.Label PermissionText;
        protected global::DevExpress.Web.ASPxGridView GridTickets;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected global::System.Web.UI.WebControls.HiddenField SessionId;
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;
        protected global::System.Web.UI.WebControls.Label LabelTicketString;
        protected global::System.Web.UI.WebControls.Label LabelTicketNumber;
        protected global::System.Web.UI.WebControls.Label LabelTextCreateDate;
        protected global::System.Web.UI.WebControls.Label LabelCreateDate;
        protected global::DevExpress.Web.ASPxComboBox ComboboxTipo;
        protected global::DevExpress.Web.ASPxComboBox ComboboxProdotto;
        protected global::System.Web.UI.WebControls.Label LabelState;
        protected global::DevExpress.Web.ASPxComboBox ComboboxStato;
        protected global::System.Web.UI.WebControls.Label LabelTextLastEdit;
        protected global::System.Web.UI.WebControls.Label LabelLastEdit;
        protected global::DevExpress.Web.ASPxComboBox ComboboxPriorita;
        protected global::System.Web.UI.WebControls.Label LabelRifUser;
        protected global::DevExpress.Web.ASPxComboBox ComboboxUsers;
        protected global::System.Web.UI.WebControls.Label LabelPriorityMessage;
        protected global::DevExpress.Web.ASPxTextBox MemoPriorityMessage;
        protected global::DevExpress.Web.ASPxTextBox MemoSubject;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow AttachmentsLabelRow;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow NewAttachmentsRow;
        protected global::DevExpress.Web.ASPxUploadControl UploadControl;
        protected global::System.Web.UI.WebControls.Label LabelUploadFileError;
        protected global::System.Web.UI.WebControls.Label LabelFilesToUpload;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow AttachmentsLinksRow;
        protected global::System.Web.UI.WebControls.Repeater repLinks;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::DevExpress.Web.ASPxMemo MemoFirstSupportTicketDetail;
        protected global::DevExpress.Web.ASPxButton ButtonOK;
        protected global::System.Web.UI.WebControls.Button Cancel;
        protected global::DevExpress.Web.ASPxPopupControl CloseTicketMessage;
        protected global::DevExpress.Web.ASPxMemo CloseTicketMessageMemo;
        protected global::DevExpress.Web.ASPxButton CloseTicketBtn;
        protected global::System.Web.UI.WebControls.Button CancelCloseBtn;
        protected global::System.Web.UI.WebControls.ObjectDataSource TicketsDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource LoginUsersDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource TicketAttachmentsDataSource;
    }
}
