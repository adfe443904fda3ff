namespace velsaVex.Administration {
    
    
    public partial class OfferRowProperties {
        
        /// <summary>
        /// Control GridProprieta.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::DevExpress.Web.ASPxGridView GridProprieta;
        
        /// <summary>
        /// Control IdEditedObject.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        
        /// <summary>
        /// Control AddEditWindow.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        
        /// <summary>
        /// Control ComboboxProprieta.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::DevExpress.Web.ASPxComboBox ComboboxProprieta;
        
        /// <summary>
        /// Control TextBoxTipo.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox TextBoxTipo;
        
        /// <summary>
        /// Control TextBoxValore.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::DevExpress.Web.ASPxTextBox TextBoxValore;
        
        /// <summary>
        /// Control ButtonOK.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        
        /// <summary>
        /// Control Cancel.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button Cancel;
        
        /// <summary>
        /// Control OfferRowPropertiesDataSource.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ObjectDataSource OfferRowPropertiesDataSource;
        
        /// <summary>
        /// Control PropertiesDataSource.
        /// </summary>
        /// <remarks>
        /// Campo generato automaticamente.
        /// Per modificare, spostare la dichiarazione del campo dal file di progettazione al file code-behind.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ObjectDataSource PropertiesDataSource;
    }
}
