namespace velsaVex.Administration
{
    public partial class UserLicense
    {
        protected global::System.Web.UI.WebControls.Label LabelNomeUser;
        protected global::DevExpress.Web.ASPxGridView GridLicenseGroups;
        protected global::System.Web.UI.WebControls.HiddenField OriginalState;
        protected global::System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow TRLicensesToCreate;
        protected global::System.Web.UI.WebControls.Label LabelLicensesToCreate;
        protected global::DevExpress.Web.ASPxSpinEdit SpinEditNumberOfLicensesToCreate;
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxGenerateHardwareSN;
        protected global::DevExpress.Web.ASPxTextBox SerialNumber;
        protected global::System.Web.UI.WebControls.Label LabelAvailableHWKeys;
        protected global::System.Web.UI.WebControls.Button GenerateHardwareSerialNumber;
        protected global::DevExpress.Web.ASPxDateEdit DataScadenza;
        protected global::System.Web.UI.WebControls.Button Button30DaysHW;
        protected global::System.Web.UI.WebControls.Button Button60DaysHW;
        protected global::System.Web.UI.WebControls.Button Button90DaysHW;
        protected global::System.Web.UI.WebControls.Button Button1YearHW;
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxGenerateSoftwareSN;
        protected global::DevExpress.Web.ASPxTextBox SerialNumberSoftware;
        protected global::System.Web.UI.WebControls.Button GenerateSoftwareSerialNumber;
        protected global::DevExpress.Web.ASPxDateEdit DataScadenzaSoftware;
        protected global::System.Web.UI.WebControls.Button Button30DaysSW;
        protected global::System.Web.UI.WebControls.Button Button60DaysSW;
        protected global::System.Web.UI.WebControls.Button Button90DaysSW;
        protected global::System.Web.UI.WebControls.Button Button1YearSW;
        protected global::DevExpress.Web.ASPxCheckBox CheckBoxBlockedState;
        protected global::DevExpress.Web.ASPxGridView GridModules;
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        protected global::System.Web.UI.WebControls.Button Cancel;
        protected global::System.Web.UI.WebControls.ObjectDataSource LicenseUserDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource ModulesDataSource;
    }
}
