namespace Resources {
    using System;
    
    
    internal partial class velsaVexResource {

        public static string ListOfBrandManagers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13793), resourceCulture);
            }
        }
        
        public static string ListOfConnections {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13832), resourceCulture);
            }
        }
        
        public static string ListOfConnectionTypes {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13867), resourceCulture);
            }
        }
        
        public static string ListOfCurrencies {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13910), resourceCulture);
            }
        }
        
        public static string ListOfCustomers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13943), resourceCulture);
            }
        }
        
        public static string ListOfLists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13974), resourceCulture);
            }
        }
        
        public static string ListOfMeasures {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13997), resourceCulture);
            }
        }
        
        public static string ListOfOfferHeaderProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14026), resourceCulture);
            }
        }
        
        public static string ListOfOfferRowProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14081), resourceCulture);
            }
        }
        
        public static string ListOfPhysicalQuantities {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14130), resourceCulture);
            }
        }
        
        public static string ListOfProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14179), resourceCulture);
            }
        }
        
        public static string ListOfRegistriesProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14212), resourceCulture);
            }
        }
        
        public static string ListOfRoles {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14265), resourceCulture);
            }
        }
        
        public static string ListOfTickets {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14288), resourceCulture);
            }
        }
        
        public static string ListOfTicketUsers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14315), resourceCulture);
            }
        }
        
        public static string ListOfUsers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14350), resourceCulture);
            }
        }
        
        public static string ListOfWorkgroups {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14373), resourceCulture);
            }
        }
        
        public static string ListPrice {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14406), resourceCulture);
            }
        }
        
        public static string Lists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14425), resourceCulture);
            }
        }
        
        public static string Lists2 {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14436), resourceCulture);
            }
        }
        
        public static string ListSpecialPrice {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14449), resourceCulture);
            }
        }
        
        public static string Local {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14482), resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14493), resourceCulture);
            }
        }
        
        public static string Login_ToolTip {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14504), resourceCulture);
            }
        }
        
        public static string LoginName {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14531), resourceCulture);
            }
        }
        
        public static string LoginNameExists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14550), resourceCulture);
            }
        }
        
        public static string LoginNameMandatory {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14581), resourceCulture);
            }
        }

        public static string LogName {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14618), resourceCulture);
            }
        }

        public static string LogNameLettersNumbers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14633), resourceCulture);
            }
        }

        public static string Logout {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14676), resourceCulture);
            }
        }
        
        public static string MailAssociatedToUser {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14689), resourceCulture);
            }
        }
        
        public static string MailChangedCountriesSent {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14730), resourceCulture);
            }
        }
        
        public static string MailDots {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14779), resourceCulture);
            }
        }
        
        public static string MailSentSuccessfully {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14796), resourceCulture);
            }
        }
        
        public static string MailSettings {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14837), resourceCulture);
            }
        }
        
        public static string Main {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14862), resourceCulture);
            }
        }
        
        public static string MainProject {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14871), resourceCulture);
            }
        }
        
        public static string ManagerDots {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14894), resourceCulture);
            }
        }
        
        public static string MandatoryCompanyName {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14917), resourceCulture);
            }
        }
        
        public static string MandatoryDots {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14958), resourceCulture);
            }
        }
        
        public static string MandatoryMultiple {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(14985), resourceCulture);
            }
        }
        
        public static string MandatorySingle {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15020), resourceCulture);
            }
        }
        
        public static string Margin {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15051), resourceCulture);
            }
        }
        
        public static string MarginAmount {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15064), resourceCulture);
            }
        }
        
        public static string MarginPerc {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15089), resourceCulture);
            }
        }
        
        public static string Margins {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15110), resourceCulture);
            }
        }
        
        public static string MassimaVersioneOfferta {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15125), resourceCulture);
            }
        }
        
        public static string Measure {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15170), resourceCulture);
            }
        }

        public static string MeasureDots {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15185), resourceCulture);
            }
        }
        
        public static string Measures {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15208), resourceCulture);
            }
        }
        
        public static string MeasuresConfiguration {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15225), resourceCulture);
            }
        }
        
        public static string Message {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15268), resourceCulture);
            }
        }
        
        public static string MissingData {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15283), resourceCulture);
            }
        }
        
        public static string Mobile {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15306), resourceCulture);
            }
        }
        
        public static string Model {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15319), resourceCulture);
            }
        }
        
        public static string Modules {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15330), resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15345), resourceCulture);
            }
        }
        
        public static string NameAndSurname {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15354), resourceCulture);
            }
        }
        
        public static string Nation {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15383), resourceCulture);
            }
        }
        
        public static string Nation2 {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15396), resourceCulture);
            }
        }
        
        public static string NewAttachmentPlus {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15411), resourceCulture);
            }
        }
        
        public static string NewLibraryPathWarning {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15446), resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15489), resourceCulture);
            }
        }
        
        public static string NewPasswordNotEquals {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15512), resourceCulture);
            }
        }
        
        public static string NewPricelist {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15553), resourceCulture);
            }
        }
        
        public static string NewUserMail {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15578), resourceCulture);
            }
        }
        
        public static string NextExpireDate {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15601), resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15630), resourceCulture);
            }
        }
        
        public static string NoAvailableBrands {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15635), resourceCulture);
            }
        }
        
        public static string NoAvailablePriceListsFound {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15670), resourceCulture);
            }
        }
        
        public static string NoAvailableProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15723), resourceCulture);
            }
        }
        
        public static string NoAvailableSerialNumbers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15766), resourceCulture);
            }
        }
        
        public static string NoBiographicalData {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15815), resourceCulture);
            }
        }
        
        public static string Nominative {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15852), resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15873), resourceCulture);
            }
        }
        
        public static string NoOfferPermission {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15882), resourceCulture);
            }
        }
        
        public static string NoReindexesRunning {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15917), resourceCulture);
            }
        }
        
        public static string Normal {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15954), resourceCulture);
            }
        }
        
        public static string NoSubjectInserted {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(15967), resourceCulture);
            }
        }
        
        public static string NotActive {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16002), resourceCulture);
            }
        }
        
        public static string NotAuthorized {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16021), resourceCulture);
            }
        }
        
        public static string NotEnoughAvailableHWKeys {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16048), resourceCulture);
            }
        }
        
        public static string Notes {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16097), resourceCulture);
            }
        }
        
        public static string NotesForOrder {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16108), resourceCulture);
            }
        }
        
        public static string NotExpiredOnly {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16135), resourceCulture);
            }
        }
        
        public static string NotValidLayoutName {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16164), resourceCulture);
            }
        }
        
        public static string NotValidNumberOfLicenses {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16201), resourceCulture);
            }
        }
        
        public static string NotValidPort {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16250), resourceCulture);
            }
        }
        
        public static string Number {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16275), resourceCulture);
            }
        }
        
        public static string NumberDecimalDigits {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16288), resourceCulture);
            }
        }
        
        public static string NumberOfAvailableHardwareKeys {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16327), resourceCulture);
            }
        }
        
        public static string NumeroOfferte {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16386), resourceCulture);
            }
        }
        
        public static string Object {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16413), resourceCulture);
            }
        }
        
        public static string Off {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16426), resourceCulture);
            }
        }
        
        public static string Offer {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16433), resourceCulture);
            }
        }
        
        public static string OfferAmount {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16444), resourceCulture);
            }
        }
        
        public static string OfferDeliveryDeadline {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16467), resourceCulture);
            }
        }
        
        public static string OfferHeaderProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16510), resourceCulture);
            }
        }
        
        public static string OfferLossMotivation {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16553), resourceCulture);
            }
        }
        
        public static string OfferRowProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16592), resourceCulture);
            }
        }
        
        public static string OffersList {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16629), resourceCulture);
            }
        }

        public static string OfferState {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16650), resourceCulture);
            }
        }
        
        public static string OfferStatus {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16671), resourceCulture);
            }
        }
        
        public static string OfferTextLanguage {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16694), resourceCulture);
            }
        }
        
        public static string OfferTotal {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16729), resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16750), resourceCulture);
            }
        }
        
        public static string OldPassword {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16755), resourceCulture);
            }
        }
        
        public static string OldPricelist {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16778), resourceCulture);
            }
        }
        
        public static string OpeningText {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16803), resourceCulture);
            }
        }
        
        public static string OperationSuccessful {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16826), resourceCulture);
            }
        }
        
        public static string Optional {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16865), resourceCulture);
            }
        }
        
        public static string OptionalAccessory {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16882), resourceCulture);
            }
        }
        
        public static string OptionalArticle {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16917), resourceCulture);
            }
        }
        
        public static string OptionalMultiple {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16948), resourceCulture);
            }
        }
        
        public static string OptionalSingle {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(16981), resourceCulture);
            }
        }
        
        public static string OptionalSpecialAccessory {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(17010), resourceCulture);
            }
        }
        
        public static string OptionalSpecialArticle {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(17059), resourceCulture);
            }
        }
        
        public static string OtherFilesLimit {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(17104), resourceCulture);
            }
        }
        
        public static string OtherProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(17135), resourceCulture);
            }
        }
        
        public static string Packaging {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(17166), resourceCulture);
            }
        }
        
        public static string PackagingDimensions {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(17185), resourceCulture);
            }
        }
    }
}
