namespace velsaVex.Administration
{
    public partial class Informations
    {
        protected global::System.Web.UI.WebControls.Label TitleLabel;

        protected global::DevExpress.Web.ASPxGridView GridInformations;

        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.ASPxTextBox TextBoxDescrizione;

        protected global::DevExpress.Web.ASPxCheckBox CheckBoxVisible;

        protected global::System.Web.UI.WebControls.ImageButton ButtonResetReferences;

        protected global::DevExpress.Web.ASPxLabel LabelLinkedInfo;

        protected global::DevExpress.Web.ASPxComboBox ComboboxLinkedInfo;

        protected global::System.Web.UI.WebControls.Button ButtonOK;

        protected global::System.Web.UI.WebControls.Button Cancel;

        protected global::System.Web.UI.WebControls.ObjectDataSource InformationsDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource LinkedInfoDataSource;
    }
}
