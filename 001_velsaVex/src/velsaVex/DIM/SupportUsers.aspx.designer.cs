namespace velsaVex.DIM
{
    public partial class SupportUsers
    {
        protected global::System.Web.UI.WebControls.Button EmptyButton;

        protected global::System.Web.UI.WebControls.Label PermissionTextMargin;

        protected global::System.Web.UI.WebControls.Label PermissionText;

        protected global::System.Web.UI.WebControls.Label LabelErroreInvioMail;

        protected global::DevExpress.Web.ASPxGridView GridUtenti;

        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;

        protected global::System.Web.UI.WebControls.Label CurrentIDLabel;

        protected global::System.Web.UI.WebControls.Label LabelLogName;

        protected global::DevExpress.Web.ASPxTextBox TextBoxLogName;

        protected global::DevExpress.Web.ASPxTextBox TextBoxName;

        protected global::DevExpress.Web.ASPxTextBox TextBoxSurname;

        protected global::DevExpress.Web.ASPxTextBox TextBoxEmail;

        protected global::DevExpress.Web.ASPxCheckBox CheckBoxAbilitaUtente;

        protected global::System.Web.UI.WebControls.Button ButtonOK;

        protected global::System.Web.UI.WebControls.Button Cancel;

        protected global::System.Web.UI.WebControls.ObjectDataSource LoginUsersDataSource;
    }
}
