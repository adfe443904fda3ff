namespace velsaVex.Administration
{
    public partial class AdminMessages
    {
        protected global::System.Web.UI.WebControls.Button EmptyButton;

        protected global::DevExpress.Web.ASPxGridView GridMessages;

        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected global::System.Web.UI.WebControls.HiddenField SessionId;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;

        protected global::DevExpress.Web.ASPxTextBox MessageTitle;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor MessageDetail2;

        protected global::DevExpress.Web.ASPxDateEdit dtDateTimeFrom;

        protected global::System.Web.UI.WebControls.Label LabelState;

        protected global::DevExpress.Web.ASPxDateEdit dtDateTimeTo;

        protected global::DevExpress.Web.ASPxButton ButtonOK;

        protected global::System.Web.UI.WebControls.Button Cancel;

        protected global::System.Web.UI.WebControls.ObjectDataSource MessagesDataSource;
    }
}
