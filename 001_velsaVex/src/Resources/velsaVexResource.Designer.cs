namespace Resources {
    internal partial class velsaVexResource {
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string ConfirmClearRef {
            get {
                return ResourceManager.GetString("ConfirmClearRef", resourceCulture);
            }
        }

        public static string ConfirmClearUMRef {
            get {
                return ResourceManager.GetString("ConfirmClearUMRef", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteAdminMessage {
            get {
                return ResourceManager.GetString("ConfirmDeleteAdminMessage", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteBiographicalData {
            get {
                return ResourceManager.GetString("ConfirmDeleteBiographicalData", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteConnectionSymbol {
            get {
                return ResourceManager.GetString("ConfirmDeleteConnectionSymbol", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteCurrency {
            get {
                return ResourceManager.GetString("ConfirmDeleteCurrency", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteDescription {
            get {
                return ResourceManager.GetString("ConfirmDeleteDescription", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteLicense {
            get {
                return ResourceManager.GetString("ConfirmDeleteLicense", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteMeasure {
            get {
                return ResourceManager.GetString("ConfirmDeleteMeasure", resourceCulture);
            }
        }
        
        public static string ConfirmDeletePhysicalQuantity {
            get {
                return ResourceManager.GetString("ConfirmDeletePhysicalQuantity", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteProperty {
            get {
                return ResourceManager.GetString("ConfirmDeleteProperty", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteRole {
            get {
                return ResourceManager.GetString("ConfirmDeleteRole", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteSymbolFiles {
            get {
                return ResourceManager.GetString("ConfirmDeleteSymbolFiles", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteTenant {
            get {
                return ResourceManager.GetString("ConfirmDeleteTenant", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteValue {
            get {
                return ResourceManager.GetString("ConfirmDeleteValue", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteWorkgroup {
            get {
                return ResourceManager.GetString("ConfirmDeleteWorkgroup", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteWorkgroupUser {
            get {
                return ResourceManager.GetString("ConfirmDeleteWorkgroupUser", resourceCulture);
            }
        }
        
        public static string ConfirmUpdateRatio {
            get {
                return ResourceManager.GetString("ConfirmUpdateRatio", resourceCulture);
            }
        }
        
        public static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        public static string Connections {
            get {
                return ResourceManager.GetString("Connections", resourceCulture);
            }
        }
        
        public static string ConnectionSymbols {
            get {
                return ResourceManager.GetString("ConnectionSymbols", resourceCulture);
            }
        }
        
        public static string ConnectionType {
            get {
                return ResourceManager.GetString("ConnectionType", resourceCulture);
            }
        }
        
        public static string ConnectionTypes {
            get {
                return ResourceManager.GetString("ConnectionTypes", resourceCulture);
            }
        }

        public static string Cost {
            get {
                return ResourceManager.GetString("Cost", resourceCulture);
            }
        }
        
        public static string CostCurrency {
            get {
                return ResourceManager.GetString("CostCurrency", resourceCulture);
            }
        }
        
        public static string CostListAmount {
            get {
                return ResourceManager.GetString("CostListAmount", resourceCulture);
            }
        }
        
        public static string CostPriceList {
            get {
                return ResourceManager.GetString("CostPriceList", resourceCulture);
            }
        }
        
        public static string CostPricelist_Inverse {
            get {
                return ResourceManager.GetString("CostPricelist_Inverse", resourceCulture);
            }
        }
        
        public static string CostPricelist_Standard {
            get {
                return ResourceManager.GetString("CostPricelist_Standard", resourceCulture);
            }
        }
        
        public static string Costs {
            get {
                return ResourceManager.GetString("Costs", resourceCulture);
            }
        }
        
        public static string CountriesDots {
            get {
                return ResourceManager.GetString("CountriesDots", resourceCulture);
            }
        }
        
        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        public static string CountryNotSetError {
            get {
                return ResourceManager.GetString("CountryNotSetError", resourceCulture);
            }
        }
        
        public static string CreateDate {
            get {
                return ResourceManager.GetString("CreateDate", resourceCulture);
            }
        }
        
        public static string CreatedBy {
            get {
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        
        public static string CreateTenant {
            get {
                return ResourceManager.GetString("CreateTenant", resourceCulture);
            }
        }
        
        public static string CrmId {
            get {
                return ResourceManager.GetString("CrmId", resourceCulture);
            }
        }
        
        public static string Currencies {
            get {
                return ResourceManager.GetString("Currencies", resourceCulture);
            }
        }

        public static string Currency {
            get {
                return ResourceManager.GetString("Currency", resourceCulture);
            }
        }
        
        public static string CurrentZone {
            get {
                return ResourceManager.GetString("CurrentZone", resourceCulture);
            }
        }
        
        public static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        
        public static string CustomerClassification {
            get {
                return ResourceManager.GetString("CustomerClassification", resourceCulture);
            }
        }

        public static string CustomerReference {
            get {
                return ResourceManager.GetString("CustomerReference", resourceCulture);
            }
        }
        
        public static string Customers {
            get {
                return ResourceManager.GetString("Customers", resourceCulture);
            }
        }
        
        public static string CustomerType2List {
            get {
                return ResourceManager.GetString("CustomerType2List", resourceCulture);
            }
        }
        
        public static string CustomerTypeClassification {
            get {
                return ResourceManager.GetString("CustomerTypeClassification", resourceCulture);
            }
        }
        
        public static string CustomInfo1List {
            get {
                return ResourceManager.GetString("CustomInfo1List", resourceCulture);
            }
        }
        
        public static string CustomInfo2List {
            get {
                return ResourceManager.GetString("CustomInfo2List", resourceCulture);
            }
        }
        
        public static string CustomInfo3List {
            get {
                return ResourceManager.GetString("CustomInfo3List", resourceCulture);
            }
        }
        
        public static string CustomInfo4List {
            get {
                return ResourceManager.GetString("CustomInfo4List", resourceCulture);
            }
        }
        
        public static string CustomMessages {
            get {
                return ResourceManager.GetString("CustomMessages", resourceCulture);
            }
        }
        
        public static string CustomRange {
            get {
                return ResourceManager.GetString("CustomRange", resourceCulture);
            }
        }
        
        public static string DashboardPageDim {
            get {
                return ResourceManager.GetString("DashboardPageDim", resourceCulture);
            }
        }
        
        public static string DatabaseReindex {
            get {
                return ResourceManager.GetString("DatabaseReindex", resourceCulture);
            }
        }
        
        public static string DatasheetsLanguages {
            get {
                return ResourceManager.GetString("DatasheetsLanguages", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DateRange {
            get {
                return ResourceManager.GetString("DateRange", resourceCulture);
            }
        }
        
        public static string DBDimension {
            get {
                return ResourceManager.GetString("DBDimension", resourceCulture);
            }
        }
        
        public static string Deadline {
            get {
                return ResourceManager.GetString("Deadline", resourceCulture);
            }
        }
        
        public static string DefaultCurrencyDots {
            get {
                return ResourceManager.GetString("DefaultCurrencyDots", resourceCulture);
            }
        }
        
        public static string DefaultMeasuresDots {
            get {
                return ResourceManager.GetString("DefaultMeasuresDots", resourceCulture);
            }
        }
        
        public static string DefaultQuantity {
            get {
                return ResourceManager.GetString("DefaultQuantity", resourceCulture);
            }
        }
        
        public static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteError {
            get {
                return ResourceManager.GetString("DeleteError", resourceCulture);
            }
        }
        
        public static string DeleteJobConfirmation {
            get {
                return ResourceManager.GetString("DeleteJobConfirmation", resourceCulture);
            }
        }
        
        public static string DeleteLayout {
            get {
                return ResourceManager.GetString("DeleteLayout", resourceCulture);
            }
        }
        
        public static string DeleteTenant {
            get {
                return ResourceManager.GetString("DeleteTenant", resourceCulture);
            }
        }
        
        public static string Delivery {
            get {
                return ResourceManager.GetString("Delivery", resourceCulture);
            }
        }
        
        public static string DeliveryDeadline {
            get {
                return ResourceManager.GetString("DeliveryDeadline", resourceCulture);
            }
        }
        
        public static string Depth_Short {
            get {
                return ResourceManager.GetString("Depth_Short", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string DescriptionDots {
            get {
                return ResourceManager.GetString("DescriptionDots", resourceCulture);
            }
        }
        
        public static string DescriptionInLanguageExists {
            get {
                return ResourceManager.GetString("DescriptionInLanguageExists", resourceCulture);
            }
        }
        
        public static string DescriptionMandatory {
            get {
                return ResourceManager.GetString("DescriptionMandatory", resourceCulture);
            }
        }
        
        public static string Descriptions {
            get {
                return ResourceManager.GetString("Descriptions", resourceCulture);
            }
        }
        
        public static string DescriptionsFor {
            get {
                return ResourceManager.GetString("DescriptionsFor", resourceCulture);
            }
        }
        
        public static string DescriptionTwoCharsMin {
            get {
                return ResourceManager.GetString("DescriptionTwoCharsMin", resourceCulture);
            }
        }
        
        public static string DestinationCountry {
            get {
                return ResourceManager.GetString("DestinationCountry", resourceCulture);
            }
        }
        
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        public static string Dimensions {
            get {
                return ResourceManager.GetString("Dimensions", resourceCulture);
            }
        }
        
        public static string Discount1 {
            get {
                return ResourceManager.GetString("Discount1", resourceCulture);
            }
        }
        
        public static string Discount2 {
            get {
                return ResourceManager.GetString("Discount2", resourceCulture);
            }
        }
        
        public static string Discount3 {
            get {
                return ResourceManager.GetString("Discount3", resourceCulture);
            }
        }
        
        public static string DiscountPerc {
            get {
                return ResourceManager.GetString("DiscountPerc", resourceCulture);
            }
        }
        
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string EditDate {
            get {
                return ResourceManager.GetString("EditDate", resourceCulture);
            }
        }
        
        public static string EditLayout {
            get {
                return ResourceManager.GetString("EditLayout", resourceCulture);
            }
        }
        
        public static string Electricity {
            get {
                return ResourceManager.GetString("Electricity", resourceCulture);
            }
        }
        
        public static string ElectricityAbbr {
            get {
                return ResourceManager.GetString("ElectricityAbbr", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string EmailMandatory {
            get {
                return ResourceManager.GetString("EmailMandatory", resourceCulture);
            }
        }
        
        public static string EmailNotValid {
            get {
                return ResourceManager.GetString("EmailNotValid", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap EmptyImage {
            get {
                object obj = ResourceManager.GetObject("EmptyImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string EmptyUser {
            get {
                return ResourceManager.GetString("EmptyUser", resourceCulture);
            }
        }
        
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        public static string EnableJobProcessor {
            get {
                return ResourceManager.GetString("EnableJobProcessor", resourceCulture);
            }
        }
        
        public static string EnableListToWorkgroup {
            get {
                return ResourceManager.GetString("EnableListToWorkgroup", resourceCulture);
            }
        }
        
        public static string EnableUser {
            get {
                return ResourceManager.GetString("EnableUser", resourceCulture);
            }
        }
        
        public static string EndDate {
            get {
                return ResourceManager.GetString("EndDate", resourceCulture);
            }
        }

        public static string EndDateRequired {
            get {
                return ResourceManager.GetString("EndDateRequired", resourceCulture);
            }
        }
        
        public static string Enter {
            get {
                return ResourceManager.GetString("Enter", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorNotSetPriorityMessage {
            get {
                return ResourceManager.GetString("ErrorNotSetPriorityMessage", resourceCulture);
            }
        }
        
        public static string ErrorSendMail {
            get {
                return ResourceManager.GetString("ErrorSendMail", resourceCulture);
            }
        }
        
        public static string ExecutionDate {
            get {
                return ResourceManager.GetString("ExecutionDate", resourceCulture);
            }
        }
        
        public static string Existent {
            get {
                return ResourceManager.GetString("Existent", resourceCulture);
            }
        }
        
        public static string ExistingAccessory {
            get {
                return ResourceManager.GetString("ExistingAccessory", resourceCulture);
            }
        }
        
        public static string ExistingArticle {
            get {
                return ResourceManager.GetString("ExistingArticle", resourceCulture);
            }
        }
        
        public static string Expired {
            get {
                return ResourceManager.GetString("Expired", resourceCulture);
            }
        }
        
        public static string Expiring {
            get {
                return ResourceManager.GetString("Expiring", resourceCulture);
            }
        }
        
        public static string ExpiryDate {
            get {
                return ResourceManager.GetString("ExpiryDate", resourceCulture);
            }
        }
        
        public static string External {
            get {
                return ResourceManager.GetString("External", resourceCulture);
            }
        }
        
        public static string ExternalProperties {
            get {
                return ResourceManager.GetString("ExternalProperties", resourceCulture);
            }
        }
        
        public static string ExtraQuantity {
            get {
                return ResourceManager.GetString("ExtraQuantity", resourceCulture);
            }
        }
        
        public static string Fax {
            get {
                return ResourceManager.GetString("Fax", resourceCulture);
            }
        }
        
        public static string FileForSymbol {
            get {
                return ResourceManager.GetString("FileForSymbol", resourceCulture);
            }
        }
        
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        public static string FileSizeOver10Mb {
            get {
                return ResourceManager.GetString("FileSizeOver10Mb", resourceCulture);
            }
        }
    }
}
