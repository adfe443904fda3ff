namespace Resources
{
    using System;
    
    
    internal partial class velsaVexResource {
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        public static string PasswordDots {
            get {
                return ResourceManager.GetString("PasswordDots", resourceCulture);
            }
        }
        public static string PasswordLength {
            get {
                return ResourceManager.GetString("PasswordLength", resourceCulture);
            }
        }
        public static string PasswordReset {
            get {
                return ResourceManager.GetString("PasswordReset", resourceCulture);
            }
        }
        public static string PasswordResetDim {
            get {
                return ResourceManager.GetString("PasswordResetDim", resourceCulture);
            }
        }
        public static string PasswordSaved {
            get {
                return ResourceManager.GetString("PasswordSaved", resourceCulture);
            }
        }
        public static string PasswordSavedError {
            get {
                return ResourceManager.GetString("PasswordSavedError", resourceCulture);
            }
        }
        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }
        public static string PDF {
            get {
                return ResourceManager.GetString("PDF", resourceCulture);
            }
        }
        public static string Pec {
            get {
                return ResourceManager.GetString("Pec", resourceCulture);
            }
        }
        public static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        public static string Permission {
            get {
                return ResourceManager.GetString("Permission", resourceCulture);
            }
        }
        public static string Permissions {
            get {
                return ResourceManager.GetString("Permissions", resourceCulture);
            }
        }
        public static string Personalized1 {
            get {
                return ResourceManager.GetString("Personalized1", resourceCulture);
            }
        }
        public static string Personalized2 {
            get {
                return ResourceManager.GetString("Personalized2", resourceCulture);
            }
        }
        public static string Personalized3 {
            get {
                return ResourceManager.GetString("Personalized3", resourceCulture);
            }
        }
        public static string Personalized4 {
            get {
                return ResourceManager.GetString("Personalized4", resourceCulture);
            }
        }
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        public static string Photo {
            get {
                return ResourceManager.GetString("Photo", resourceCulture);
            }
        }
        public static string PhysicalQuantities {
            get {
                return ResourceManager.GetString("PhysicalQuantities", resourceCulture);
            }
        }
        public static string PhysicalQuantity {
            get {
                return ResourceManager.GetString("PhysicalQuantity", resourceCulture);
            }
        }
        public static string PhysicalQuantityDots {
            get {
                return ResourceManager.GetString("PhysicalQuantityDots", resourceCulture);
            }
        }
        public static string Pictures {
            get {
                return ResourceManager.GetString("Pictures", resourceCulture);
            }
        }
        public static string PlantDestination {
            get {
                return ResourceManager.GetString("PlantDestination", resourceCulture);
            }
        }
        public static string PlusNew {
            get {
                return ResourceManager.GetString("PlusNew", resourceCulture);
            }
        }
        public static string PNCCode {
            get {
                return ResourceManager.GetString("PNCCode", resourceCulture);
            }
        }
        public static string PortDots {
            get {
                return ResourceManager.GetString("PortDots", resourceCulture);
            }
        }
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        public static string Position_Short {
            get {
                return ResourceManager.GetString("Position_Short", resourceCulture);
            }
        }
        public static string PostalCode {
            get {
                return ResourceManager.GetString("PostalCode", resourceCulture);
            }
        }
        public static string PostalCode2 {
            get {
                return ResourceManager.GetString("PostalCode2", resourceCulture);
            }
        }
        public static string PowerSupply {
            get {
                return ResourceManager.GetString("PowerSupply", resourceCulture);
            }
        }
        public static string Prefix {
            get {
                return ResourceManager.GetString("Prefix", resourceCulture);
            }
        }
        public static string PreviousVersions {
            get {
                return ResourceManager.GetString("PreviousVersions", resourceCulture);
            }
        }
        public static string PrezzoListino {
            get {
                return ResourceManager.GetString("PrezzoListino", resourceCulture);
            }
        }
        public static string PriceList {
            get {
                return ResourceManager.GetString("PriceList", resourceCulture);
            }
        }
        public static string PricelistReplace {
            get {
                return ResourceManager.GetString("PricelistReplace", resourceCulture);
            }
        }
        public static string PriceLists {
            get {
                return ResourceManager.GetString("PriceLists", resourceCulture);
            }
        }
        public static string PriceListsAdded {
            get {
                return ResourceManager.GetString("PriceListsAdded", resourceCulture);
            }
        }
        public static string PriceType {
            get {
                return ResourceManager.GetString("PriceType", resourceCulture);
            }
        }
        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        public static string Priority {
            get {
                return ResourceManager.GetString("Priority", resourceCulture);
            }
        }
        public static string Product {
            get {
                return ResourceManager.GetString("Product", resourceCulture);
            }
        }
        public static string ProductSalesPrice {
            get {
                return ResourceManager.GetString("ProductSalesPrice", resourceCulture);
            }
        }
        public static string Progress {
            get {
                return ResourceManager.GetString("Progress", resourceCulture);
            }
        }
        public static string ProjectName {
            get {
                return ResourceManager.GetString("ProjectName", resourceCulture);
            }
        }
        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        public static string Property {
            get {
                return ResourceManager.GetString("Property", resourceCulture);
            }
        }
        public static string PropertyAlreadyExists {
            get {
                return ResourceManager.GetString("PropertyAlreadyExists", resourceCulture);
            }
        }
        public static string PropertyDoesNotExists {
            get {
                return ResourceManager.GetString("PropertyDoesNotExists", resourceCulture);
            }
        }
        public static string PropertyDots {
            get {
                return ResourceManager.GetString("PropertyDots", resourceCulture);
            }
        }
        public static string PropertyInUse {
            get {
                return ResourceManager.GetString("PropertyInUse", resourceCulture);
            }
        }
        public static string PropertyLicense {
            get {
                return ResourceManager.GetString("PropertyLicense", resourceCulture);
            }
        }
        public static string PropertyWMaintainance {
            get {
                return ResourceManager.GetString("PropertyWMaintainance", resourceCulture);
            }
        }
        public static string Province {
            get {
                return ResourceManager.GetString("Province", resourceCulture);
            }
        }
        public static string Province2 {
            get {
                return ResourceManager.GetString("Province2", resourceCulture);
            }
        }
        public static string ProxyOptions {
            get {
                return ResourceManager.GetString("ProxyOptions", resourceCulture);
            }
        }
        public static string ProxyServerDots {
            get {
                return ResourceManager.GetString("ProxyServerDots", resourceCulture);
            }
        }
        public static string ProxyServerPortDots {
            get {
                return ResourceManager.GetString("ProxyServerPortDots", resourceCulture);
            }
        }
        public static string Public {
            get {
                return ResourceManager.GetString("Public", resourceCulture);
            }
        }
        public static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        public static string Quantity_Short {
            get {
                return ResourceManager.GetString("Quantity_Short", resourceCulture);
            }
        }
        public static string RatioUnits {
            get {
                return ResourceManager.GetString("RatioUnits", resourceCulture);
            }
        }
        public static string RatioUnitsDots {
            get {
                return ResourceManager.GetString("RatioUnitsDots", resourceCulture);
            }
        }
        public static string RatioUnitsNotValid {
            get {
                return ResourceManager.GetString("RatioUnitsNotValid", resourceCulture);
            }
        }
        public static string ReasonOfferLoss {
            get {
                return ResourceManager.GetString("ReasonOfferLoss", resourceCulture);
            }
        }
        public static string Reference {
            get {
                return ResourceManager.GetString("Reference", resourceCulture);
            }
        }
        public static string ReferencedManager {
            get {
                return ResourceManager.GetString("ReferencedManager", resourceCulture);
            }
        }
        public static string RefrAbbr {
            get {
                return ResourceManager.GetString("RefrAbbr", resourceCulture);
            }
        }
        public static string RefreshAllRatios {
            get {
                return ResourceManager.GetString("RefreshAllRatios", resourceCulture);
            }
        }
        public static string RefreshOffer {
            get {
                return ResourceManager.GetString("RefreshOffer", resourceCulture);
            }
        }
        public static string RefreshOffers {
            get {
                return ResourceManager.GetString("RefreshOffers", resourceCulture);
            }
        }
        public static string RefreshRatioError {
            get {
                return ResourceManager.GetString("RefreshRatioError", resourceCulture);
            }
        }
        public static string RefreshRatioUnits {
            get {
                return ResourceManager.GetString("RefreshRatioUnits", resourceCulture);
            }
        }
        public static string RefreshSymbolsList {
            get {
                return ResourceManager.GetString("RefreshSymbolsList", resourceCulture);
            }
        }
        public static string Refuse {
            get {
                return ResourceManager.GetString("Refuse", resourceCulture);
            }
        }
        public static string Refused {
            get {
                return ResourceManager.GetString("Refused", resourceCulture);
            }
        }
        public static string RefusedNotAnswered {
            get {
                return ResourceManager.GetString("RefusedNotAnswered", resourceCulture);
            }
        }
        public static string Registry {
            get {
                return ResourceManager.GetString("Registry", resourceCulture);
            }
        }
        public static string RegistryProperties {
            get {
                return ResourceManager.GetString("RegistryProperties", resourceCulture);
            }
        }
        public static string ReindexIsAlreadyRunning {
            get {
                return ResourceManager.GetString("ReindexIsAlreadyRunning", resourceCulture);
            }
        }
        public static string ReindexIsRunning {
            get {
                return ResourceManager.GetString("ReindexIsRunning", resourceCulture);
            }
        }
        public static string Remote {
            get {
                return ResourceManager.GetString("Remote", resourceCulture);
            }
        }
        public static string RemoteDataPathDots {
            get {
                return ResourceManager.GetString("RemoteDataPathDots", resourceCulture);
            }
        }
        public static string Rent {
            get {
                return ResourceManager.GetString("Rent", resourceCulture);
            }
        }
        public static string RepeatedNewPassword {
            get {
                return ResourceManager.GetString("RepeatedNewPassword", resourceCulture);
            }
        }
        public static string Request {
            get {
                return ResourceManager.GetString("Request", resourceCulture);
            }
        }
        public static string Requestable {
            get {
                return ResourceManager.GetString("Requestable", resourceCulture);
            }
        }
        public static string RequestAlreadyAccepted {
            get {
                return ResourceManager.GetString("RequestAlreadyAccepted", resourceCulture);
            }
        }
        public static string RequestAlreadyInPending {
            get {
                return ResourceManager.GetString("RequestAlreadyInPending", resourceCulture);
            }
        }
        public static string RequestAlreadyRejected {
            get {
                return ResourceManager.GetString("RequestAlreadyRejected", resourceCulture);
            }
        }
        public static string RequestCode {
            get {
                return ResourceManager.GetString("RequestCode", resourceCulture);
            }
        }
        public static string RequestDate {
            get {
                return ResourceManager.GetString("RequestDate", resourceCulture);
            }
        }
        public static string RequestDeleted {
            get {
                return ResourceManager.GetString("RequestDeleted", resourceCulture);
            }
        }
        public static string RequestError {
            get {
                return ResourceManager.GetString("RequestError", resourceCulture);
            }
        }
        public static string RequestSelected {
            get {
                return ResourceManager.GetString("RequestSelected", resourceCulture);
            }
        }
        public static string RequestSent {
            get {
                return ResourceManager.GetString("RequestSent", resourceCulture);
            }
        }
        public static string Requeue {
            get {
                return ResourceManager.GetString("Requeue", resourceCulture);
            }
        }
        public static string RequeueJobConfirmation {
            get {
                return ResourceManager.GetString("RequeueJobConfirmation", resourceCulture);
            }
        }
        public static string RequiredField {
            get {
                return ResourceManager.GetString("RequiredField", resourceCulture);
            }
        }
        public static string RequiredTypeOfWork {
            get {
                return ResourceManager.GetString("RequiredTypeOfWork", resourceCulture);
            }
        }
        public static string RequiresAuthenticationDots {
            get {
                return ResourceManager.GetString("RequiresAuthenticationDots", resourceCulture);
            }
        }
        public static string ResetMessage {
            get {
                return ResourceManager.GetString("ResetMessage", resourceCulture);
            }
        }
        public static string ResetPassword {
            get {
                return ResourceManager.GetString("ResetPassword", resourceCulture);
            }
        }
        public static string ResetPasswordEmail {
            get {
                return ResourceManager.GetString("ResetPasswordEmail", resourceCulture);
            }
        }
        public static string ResetUserPasswordConfirmation {
            get {
                return ResourceManager.GetString("ResetUserPasswordConfirmation", resourceCulture);
            }
        }
        public static string Resources {
            get {
                return ResourceManager.GetString("Resources", resourceCulture);
            }
        }
        public static string RestoreSystemValue {
            get {
                return ResourceManager.GetString("RestoreSystemValue", resourceCulture);
            }
        }
        public static string ReturnToTickets {
            get {
                return ResourceManager.GetString("ReturnToTickets", resourceCulture);
            }
        }
        public static string RevertAllModifications {
            get {
                return ResourceManager.GetString("RevertAllModifications", resourceCulture);
            }
        }
        public static string Revision {
            get {
                return ResourceManager.GetString("Revision", resourceCulture);
            }
        }
        public static string Revit {
            get {
                return ResourceManager.GetString("Revit", resourceCulture);
            }
        }
        public static string RevitAreaProject {
            get {
                return ResourceManager.GetString("RevitAreaProject", resourceCulture);
            }
        }
        public static string RevitFamilies {
            get {
                return ResourceManager.GetString("RevitFamilies", resourceCulture);
            }
        }
        public static string RevitMainProject {
            get {
                return ResourceManager.GetString("RevitMainProject", resourceCulture);
            }
        }
        public static string Role {
            get {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }
        public static string RoleNameExists {
            get {
                return ResourceManager.GetString("RoleNameExists", resourceCulture);
            }
        }
        public static string Roles {
            get {
                return ResourceManager.GetString("Roles", resourceCulture);
            }
        }
        public static string Rounding {
            get {
                return ResourceManager.GetString("Rounding", resourceCulture);
            }
        }
        public static string RowsPerPage {
            get {
                return ResourceManager.GetString("RowsPerPage", resourceCulture);
            }
        }
        public static string RowType {
            get {
                return ResourceManager.GetString("RowType", resourceCulture);
            }
        }
        public static string Sale {
            get {
                return ResourceManager.GetString("Sale", resourceCulture);
            }
        }
    }
}
