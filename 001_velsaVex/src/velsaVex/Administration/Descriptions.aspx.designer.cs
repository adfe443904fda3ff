namespace velsaVex.Administration
{
	public partial class Descriptions
	{
		protected global::System.Web.UI.WebControls.Label TitleLabel;

		protected global::DevExpress.Web.ASPxGridView GridDescrizioni;

		protected global::System.Web.UI.WebControls.HiddenField IdEditedProprietaDescrizione;

		protected global::System.Web.UI.WebControls.HiddenField IdEditedValoreLocalizzatoDescrizione;

		protected global::System.Web.UI.WebControls.HiddenField IdEditedTipoAllacciamentoDescrizione;

		protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;

		protected global::DevExpress.Web.ASPxTextBox TextBoxDescription;

		protected global::DevExpress.Web.ASPxComboBox ComboboxLingua;

		protected global::System.Web.UI.WebControls.Button ButtonOK;

		protected global::System.Web.UI.WebControls.Button Cancel;

		protected global::System.Web.UI.WebControls.ObjectDataSource DescriptionsDataSource;

		protected global::System.Web.UI.WebControls.ObjectDataSource LanguagesDataSource;
	}
}
