namespace velsaVex.Administration
{
    public partial class Measures
    {
        protected global::DevExpress.Web.ASPxGridView GridProprieta;

        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected global::DevExpress.Web.ASPxTextBox TextBoxSigla;

        protected global::DevExpress.Web.ASPxTextBox TextBoxDescrizione;

        protected global::DevExpress.Web.ASPxTextBox TextBoxRapportoUnita;

        protected global::DevExpress.Web.ASPxComboBox ComboboxGrandezza;

        protected global::System.Web.UI.WebControls.Button ButtonOK;

        protected global::System.Web.UI.WebControls.Button Cancel;

        protected global::System.Web.UI.WebControls.ObjectDataSource MeasuresDataSource;

        protected global::System.Web.UI.WebControls.ObjectDataSource GrandezzeDataSource;
    }
}
