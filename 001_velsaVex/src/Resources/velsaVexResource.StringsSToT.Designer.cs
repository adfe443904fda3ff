namespace Resources {
    
    
    internal partial class velsaVexResource {
        
        public static string SaleCurrency {
            get {
                return ResourceManager.GetString("SaleCurrency", resourceCulture);
            }
        }
        
        public static string SaleList {
            get {
                return ResourceManager.GetString("SaleList", resourceCulture);
            }
        }
        
        public static string SalesManager {
            get {
                return ResourceManager.GetString("SalesManager", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        public static string SaveAsLayout {
            get {
                return ResourceManager.GetString("SaveAsLayout", resourceCulture);
            }
        }
        
        public static string SaveError {
            get {
                return ResourceManager.GetString("SaveError", resourceCulture);
            }
        }
        
        public static string SaveLayout {
            get {
                return ResourceManager.GetString("SaveLayout", resourceCulture);
            }
        }
        
        public static string SaveUMAs {
            get {
                return ResourceManager.GetString("SaveUMAs", resourceCulture);
            }
        }
        
        public static string SaveUMConfiguration {
            get {
                return ResourceManager.GetString("SaveUMConfiguration", resourceCulture);
            }
        }
        
        public static string Sdi {
            get {
                return ResourceManager.GetString("Sdi", resourceCulture);
            }
        }
        
        public static string SearchBrand {
            get {
                return ResourceManager.GetString("SearchBrand", resourceCulture);
            }
        }
        
        public static string SearchCode {
            get {
                return ResourceManager.GetString("SearchCode", resourceCulture);
            }
        }
        
        public static string SearchInternalName {
            get {
                return ResourceManager.GetString("SearchInternalName", resourceCulture);
            }
        }
        
        public static string SearchSerialNumber {
            get {
                return ResourceManager.GetString("SearchSerialNumber", resourceCulture);
            }
        }
        
        public static string SearchWorkgroup {
            get {
                return ResourceManager.GetString("SearchWorkgroup", resourceCulture);
            }
        }
        
        public static string Sections {
            get {
                return ResourceManager.GetString("Sections", resourceCulture);
            }
        }
        
        public static string SelectAtLeastOnePriceList {
            get {
                return ResourceManager.GetString("SelectAtLeastOnePriceList", resourceCulture);
            }
        }
        
        public static string SelectBrand {
            get {
                return ResourceManager.GetString("SelectBrand", resourceCulture);
            }
        }
        
        public static string SelectProperty {
            get {
                return ResourceManager.GetString("SelectProperty", resourceCulture);
            }
        }
        
        public static string SelectRecipient {
            get {
                return ResourceManager.GetString("SelectRecipient", resourceCulture);
            }
        }
        
        public static string SelectUser {
            get {
                return ResourceManager.GetString("SelectUser", resourceCulture);
            }
        }
        
        public static string SellPricelist_Inverse {
            get {
                return ResourceManager.GetString("SellPricelist_Inverse", resourceCulture);
            }
        }
        
        public static string SellPricelist_Standard {
            get {
                return ResourceManager.GetString("SellPricelist_Standard", resourceCulture);
            }
        }
        
        public static string Sells {
            get {
                return ResourceManager.GetString("Sells", resourceCulture);
            }
        }
        
        public static string SendAnotherRequest {
            get {
                return ResourceManager.GetString("SendAnotherRequest", resourceCulture);
            }
        }
        
        public static string SendCCMail {
            get {
                return ResourceManager.GetString("SendCCMail", resourceCulture);
            }
        }
        
        public static string SendMail {
            get {
                return ResourceManager.GetString("SendMail", resourceCulture);
            }
        }
        
        public static string SendMailError {
            get {
                return ResourceManager.GetString("SendMailError", resourceCulture);
            }
        }
        
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        public static string SetStrongPassword {
            get {
                return ResourceManager.GetString("SetStrongPassword", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string ShortDescription {
            get {
                return ResourceManager.GetString("ShortDescription", resourceCulture);
            }
        }
        
        public static string ShowAsFraction {
            get {
                return ResourceManager.GetString("ShowAsFraction", resourceCulture);
            }
        }
        
        public static string ShowColumnChooser {
            get {
                return ResourceManager.GetString("ShowColumnChooser", resourceCulture);
            }
        }
        
        public static string ShowOffersInCurrentCheckout {
            get {
                return ResourceManager.GetString("ShowOffersInCurrentCheckout", resourceCulture);
            }
        }
        
        public static string ShowTerminatedJobs {
            get {
                return ResourceManager.GetString("ShowTerminatedJobs", resourceCulture);
            }
        }
        
        public static string Sign {
            get {
                return ResourceManager.GetString("Sign", resourceCulture);
            }
        }
        
        public static string SignCantEmpty {
            get {
                return ResourceManager.GetString("SignCantEmpty", resourceCulture);
            }
        }
        
        public static string SignDots {
            get {
                return ResourceManager.GetString("SignDots", resourceCulture);
            }
        }
        
        public static string SignExists {
            get {
                return ResourceManager.GetString("SignExists", resourceCulture);
            }
        }
        
        public static string SMTPDots {
            get {
                return ResourceManager.GetString("SMTPDots", resourceCulture);
            }
        }
        
        public static string SoftwareDeadline {
            get {
                return ResourceManager.GetString("SoftwareDeadline", resourceCulture);
            }
        }
        
        public static string SoftwareSerialNumber {
            get {
                return ResourceManager.GetString("SoftwareSerialNumber", resourceCulture);
            }
        }
        
        public static string SoftwareSerialNumberAlreadyPresent {
            get {
                return ResourceManager.GetString("SoftwareSerialNumberAlreadyPresent", resourceCulture);
            }
        }
        
        public static string SpareParts {
            get {
                return ResourceManager.GetString("SpareParts", resourceCulture);
            }
        }
        
        public static string Special {
            get {
                return ResourceManager.GetString("Special", resourceCulture);
            }
        }
        
        public static string SpecialAccessory {
            get {
                return ResourceManager.GetString("SpecialAccessory", resourceCulture);
            }
        }
        
        public static string SpecialAlternativeAccessory {
            get {
                return ResourceManager.GetString("SpecialAlternativeAccessory", resourceCulture);
            }
        }
        
        public static string SpecialArticle {
            get {
                return ResourceManager.GetString("SpecialArticle", resourceCulture);
            }
        }
        
        public static string SpecialSurchargePerc {
            get {
                return ResourceManager.GetString("SpecialSurchargePerc", resourceCulture);
            }
        }
        
        public static string SSLDots {
            get {
                return ResourceManager.GetString("SSLDots", resourceCulture);
            }
        }
        
        public static string StartDate {
            get {
                return ResourceManager.GetString("StartDate", resourceCulture);
            }
        }
        
        public static string StartDateRequired {
            get {
                return ResourceManager.GetString("StartDateRequired", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string Statistics {
            get {
                return ResourceManager.GetString("Statistics", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string Steam {
            get {
                return ResourceManager.GetString("Steam", resourceCulture);
            }
        }
        
        public static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        public static string StrongPasswordPolicies {
            get {
                return ResourceManager.GetString("StrongPasswordPolicies", resourceCulture);
            }
        }
        
        public static string Subject {
            get {
                return ResourceManager.GetString("Subject", resourceCulture);
            }
        }
        
        public static string Suffix {
            get {
                return ResourceManager.GetString("Suffix", resourceCulture);
            }
        }
        
        public static string Supervision {
            get {
                return ResourceManager.GetString("Supervision", resourceCulture);
            }
        }
        
        public static string Supplier {
            get {
                return ResourceManager.GetString("Supplier", resourceCulture);
            }
        }
        
        public static string SupportDeadline {
            get {
                return ResourceManager.GetString("SupportDeadline", resourceCulture);
            }
        }
        
        public static string SupportEnabled {
            get {
                return ResourceManager.GetString("SupportEnabled", resourceCulture);
            }
        }
        
        public static string Surcharge1 {
            get {
                return ResourceManager.GetString("Surcharge1", resourceCulture);
            }
        }
        
        public static string Surcharge1_Short {
            get {
                return ResourceManager.GetString("Surcharge1_Short", resourceCulture);
            }
        }
        
        public static string Surcharge2 {
            get {
                return ResourceManager.GetString("Surcharge2", resourceCulture);
            }
        }
        
        public static string Surcharge2_Short {
            get {
                return ResourceManager.GetString("Surcharge2_Short", resourceCulture);
            }
        }
        
        public static string Surcharge3 {
            get {
                return ResourceManager.GetString("Surcharge3", resourceCulture);
            }
        }
        
        public static string Surcharge3_Short {
            get {
                return ResourceManager.GetString("Surcharge3_Short", resourceCulture);
            }
        }
        
        public static string SurchargePerc {
            get {
                return ResourceManager.GetString("SurchargePerc", resourceCulture);
            }
        }
        
        public static string Surname {
            get {
                return ResourceManager.GetString("Surname", resourceCulture);
            }
        }
        
        public static string SWState {
            get {
                return ResourceManager.GetString("SWState", resourceCulture);
            }
        }
        
        public static string Symbol {
            get {
                return ResourceManager.GetString("Symbol", resourceCulture);
            }
        }
        
        public static string Symbols {
            get {
                return ResourceManager.GetString("Symbols", resourceCulture);
            }
        }
        
        public static string SymbolsFor {
            get {
                return ResourceManager.GetString("SymbolsFor", resourceCulture);
            }
        }
        
        public static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }
        
        public static string SystemValueDots {
            get {
                return ResourceManager.GetString("SystemValueDots", resourceCulture);
            }
        }
        
        public static string Technics {
            get {
                return ResourceManager.GetString("Technics", resourceCulture);
            }
        }
        
        public static string Telephone {
            get {
                return ResourceManager.GetString("Telephone", resourceCulture);
            }
        }
        
        public static string TempMailSendTo {
            get {
                return ResourceManager.GetString("TempMailSendTo", resourceCulture);
            }
        }
        
        public static string TenantNameEmpty {
            get {
                return ResourceManager.GetString("TenantNameEmpty", resourceCulture);
            }
        }
        
        public static string TenantNameExisting {
            get {
                return ResourceManager.GetString("TenantNameExisting", resourceCulture);
            }
        }
        
        public static string Terminated {
            get {
                return ResourceManager.GetString("Terminated", resourceCulture);
            }
        }
        
        public static string TerminatedWithError {
            get {
                return ResourceManager.GetString("TerminatedWithError", resourceCulture);
            }
        }
        
        public static string TerminatedWithWarnings {
            get {
                return ResourceManager.GetString("TerminatedWithWarnings", resourceCulture);
            }
        }
        
        public static string TestMailDots {
            get {
                return ResourceManager.GetString("TestMailDots", resourceCulture);
            }
        }
        
        public static string TestSettings {
            get {
                return ResourceManager.GetString("TestSettings", resourceCulture);
            }
        }
        
        public static string ThisMonth {
            get {
                return ResourceManager.GetString("ThisMonth", resourceCulture);
            }
        }
        
        public static string ThisYear {
            get {
                return ResourceManager.GetString("ThisYear", resourceCulture);
            }
        }
        
        public static string TI_Alimentazione {
            get {
                return ResourceManager.GetString("TI_Alimentazione", resourceCulture);
            }
        }
        
        public static string TI_Consegna {
            get {
                return ResourceManager.GetString("TI_Consegna", resourceCulture);
            }
        }
        
        public static string TI_Consulente {
            get {
                return ResourceManager.GetString("TI_Consulente", resourceCulture);
            }
        }
        
        public static string TI_CostiAggiuntivi {
            get {
                return ResourceManager.GetString("TI_CostiAggiuntivi", resourceCulture);
            }
        }
        
        public static string TI_DescrStatoOfferta {
            get {
                return ResourceManager.GetString("TI_DescrStatoOfferta", resourceCulture);
            }
        }
        
        public static string TI_Garanzia {
            get {
                return ResourceManager.GetString("TI_Garanzia", resourceCulture);
            }
        }
        
        public static string TI_Imballaggio {
            get {
                return ResourceManager.GetString("TI_Imballaggio", resourceCulture);
            }
        }
        
        public static string TI_Installazione {
            get {
                return ResourceManager.GetString("TI_Installazione", resourceCulture);
            }
        }
        
        public static string TI_OneriBancari {
            get {
                return ResourceManager.GetString("TI_OneriBancari", resourceCulture);
            }
        }
        
        public static string TI_OperatoreAssegnato {
            get {
                return ResourceManager.GetString("TI_OperatoreAssegnato", resourceCulture);
            }
        }
        
        public static string TI_Pagamento {
            get {
                return ResourceManager.GetString("TI_Pagamento", resourceCulture);
            }
        }
        
        public static string TI_Personalizz1 {
            get {
                return ResourceManager.GetString("TI_Personalizz1", resourceCulture);
            }
        }
        
        public static string TI_Personalizz1_Etichetta {
            get {
                return ResourceManager.GetString("TI_Personalizz1_Etichetta", resourceCulture);
            }
        }
        
        public static string TI_Personalizz2 {
            get {
                return ResourceManager.GetString("TI_Personalizz2", resourceCulture);
            }
        }
        
        public static string TI_Personalizz2_Etichetta {
            get {
                return ResourceManager.GetString("TI_Personalizz2_Etichetta", resourceCulture);
            }
        }
        
        public static string TI_Personalizz3 {
            get {
                return ResourceManager.GetString("TI_Personalizz3", resourceCulture);
            }
        }
        
        public static string TI_Personalizz3_Etichetta {
            get {
                return ResourceManager.GetString("TI_Personalizz3_Etichetta", resourceCulture);
            }
        }
        
        public static string TI_Personalizz4 {
            get {
                return ResourceManager.GetString("TI_Personalizz4", resourceCulture);
            }
        }
        
        public static string TI_Personalizz4_Etichetta {
            get {
                return ResourceManager.GetString("TI_Personalizz4_Etichetta", resourceCulture);
            }
        }
        
        public static string TI_Porto {
            get {
                return ResourceManager.GetString("TI_Porto", resourceCulture);
            }
        }
        
        public static string TI_Resa {
            get {
                return ResourceManager.GetString("TI_Resa", resourceCulture);
            }
        }
        
        public static string TI_RespCommerciale {
            get {
                return ResourceManager.GetString("TI_RespCommerciale", resourceCulture);
            }
        }
        
        public static string TI_Ricambistica {
            get {
                return ResourceManager.GetString("TI_Ricambistica", resourceCulture);
            }
        }
        
        public static string TI_Supervisione {
            get {
                return ResourceManager.GetString("TI_Supervisione", resourceCulture);
            }
        }
        
        public static string TI_TipoCliente1 {
            get {
                return ResourceManager.GetString("TI_TipoCliente1", resourceCulture);
            }
        }
        
        public static string TI_TipoCliente2 {
            get {
                return ResourceManager.GetString("TI_TipoCliente2", resourceCulture);
            }
        }
        
        public static string TI_TipologiaLavoro {
            get {
                return ResourceManager.GetString("TI_TipologiaLavoro", resourceCulture);
            }
        }
        
        public static string TI_TipoPrezzo {
            get {
                return ResourceManager.GetString("TI_TipoPrezzo", resourceCulture);
            }
        }
        
        public static string TI_Trasporto {
            get {
                return ResourceManager.GetString("TI_Trasporto", resourceCulture);
            }
        }
    }
}
