namespace Resources {
    using System;
    
    
    internal partial class velsaVexResource {
        
        /// <summary>
        ///   Looks up a localized string similar to Offer validity.
        /// </summary>
        public static string TI_ValiditaOfferta {
            get {
                return ResourceManager.GetString("TI_ValiditaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout Zone.
        /// </summary>
        public static string TI_ZoneLayout {
            get {
                return ResourceManager.GetString("TI_ZoneLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ticket.
        /// </summary>
        public static string Ticket {
            get {
                return ResourceManager.GetString("Ticket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical.
        /// </summary>
        public static string TicketCritical {
            get {
                return ResourceManager.GetString("TicketCritical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed.
        /// </summary>
        public static string TicketFixed {
            get {
                return ResourceManager.GetString("TicketFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In progress.
        /// </summary>
        public static string TicketInProgress {
            get {
                return ResourceManager.GetString("TicketInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minor.
        /// </summary>
        public static string TicketMinor {
            get {
                return ResourceManager.GetString("TicketMinor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string TicketNormal {
            get {
                return ResourceManager.GetString("TicketNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number.
        /// </summary>
        public static string TicketNumber {
            get {
                return ResourceManager.GetString("TicketNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string TicketOpen {
            get {
                return ResourceManager.GetString("TicketOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User.
        /// </summary>
        public static string TicketUser {
            get {
                return ResourceManager.GetString("TicketUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cad - Application.
        /// </summary>
        public static string TipoSoftware_Cad_App {
            get {
                return ResourceManager.GetString("TipoSoftware_Cad_App", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cad - OEM.
        /// </summary>
        public static string TipoSoftware_Cad_OEM {
            get {
                return ResourceManager.GetString("TipoSoftware_Cad_OEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows.
        /// </summary>
        public static string TipoSoftware_Win {
            get {
                return ResourceManager.GetString("TipoSoftware_Win", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title.
        /// </summary>
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title *.
        /// </summary>
        public static string TitleMandatory {
            get {
                return ResourceManager.GetString("TitleMandatory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Today.
        /// </summary>
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total.
        /// </summary>
        public static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total amount.
        /// </summary>
        public static string TotalAmount {
            get {
                return ResourceManager.GetString("TotalAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total cost.
        /// </summary>
        public static string TotalCost {
            get {
                return ResourceManager.GetString("TotalCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total sales.
        /// </summary>
        public static string TotalSales {
            get {
                return ResourceManager.GetString("TotalSales", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total with accessories.
        /// </summary>
        public static string TotalWithAccessories {
            get {
                return ResourceManager.GetString("TotalWithAccessories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translations.
        /// </summary>
        public static string Translations {
            get {
                return ResourceManager.GetString("Translations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transport.
        /// </summary>
        public static string Transport {
            get {
                return ResourceManager.GetString("Transport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This ttip is in use.
        /// </summary>
        public static string TtipInUse {
            get {
                return ResourceManager.GetString("TtipInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two characters minimum.
        /// </summary>
        public static string TwoCharsMinimum {
            get {
                return ResourceManager.GetString("TwoCharsMinimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type...
        /// </summary>
        public static string TypeDots {
            get {
                return ResourceManager.GetString("TypeDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of rounding.
        /// </summary>
        public static string TypeOfRounding {
            get {
                return ResourceManager.GetString("TypeOfRounding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of work required.
        /// </summary>
        public static string TypeOfWorkRequired {
            get {
                return ResourceManager.GetString("TypeOfWorkRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit ratio.
        /// </summary>
        public static string UnitRatio {
            get {
                return ResourceManager.GetString("UnitRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;Unit ratio&quot; does not contain a valid value: &apos;False&apos;.
        /// </summary>
        public static string UnitRatioIsNull {
            get {
                return ResourceManager.GetString("UnitRatioIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;Unit ratio&apos; can not contain values equal to zero.
        /// </summary>
        public static string UnitRatioNotValid {
            get {
                return ResourceManager.GetString("UnitRatioNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update date.
        /// </summary>
        public static string UpdateDate {
            get {
                return ResourceManager.GetString("UpdateDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Urgent reason.
        /// </summary>
        public static string UrgentReason {
            get {
                return ResourceManager.GetString("UrgentReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use alternative library path.
        /// </summary>
        public static string UseAlternativeLibraryPath {
            get {
                return ResourceManager.GetString("UseAlternativeLibraryPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use decimal format.
        /// </summary>
        public static string UseDecimalFormat {
            get {
                return ResourceManager.GetString("UseDecimalFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select decimal format. If you select no the wide format is set.
        /// </summary>
        public static string UseDecimalFormatTooltip {
            get {
                return ResourceManager.GetString("UseDecimalFormatTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use default credentials...
        /// </summary>
        public static string UseDefaultCredentialsDots {
            get {
                return ResourceManager.GetString("UseDefaultCredentialsDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use default Windows mail program.
        /// </summary>
        public static string UseDefaultMailDots {
            get {
                return ResourceManager.GetString("UseDefaultMailDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use FTP passive version.
        /// </summary>
        public static string UseFtpPassiveMode {
            get {
                return ResourceManager.GetString("UseFtpPassiveMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use HTTP protocol to download updates.
        /// </summary>
        public static string UseHttpProtocolDownload {
            get {
                return ResourceManager.GetString("UseHttpProtocolDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use default proxy configuration...
        /// </summary>
        public static string UseProxyDots {
            get {
                return ResourceManager.GetString("UseProxyDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Problems creating an user.
        /// </summary>
        public static string UserCreationError {
            get {
                return ResourceManager.GetString("UserCreationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User...
        /// </summary>
        public static string UserDots {
            get {
                return ResourceManager.GetString("UserDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User licenses.
        /// </summary>
        public static string UserLicenses {
            get {
                return ResourceManager.GetString("UserLicenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        public static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username*:.
        /// </summary>
        public static string UsernameDots {
            get {
                return ResourceManager.GetString("UsernameDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username is an email.
        /// </summary>
        public static string UsernameEmail {
            get {
                return ResourceManager.GetString("UsernameEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter the username and password provided. The username is an email and the lenght minimum of the password is 8 characters.
        /// </summary>
        public static string UsernameLength {
            get {
                return ResourceManager.GetString("UsernameLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iQuoteManager: The user is not administrator: you can&apos;t manage the Licences.
        /// </summary>
        public static string UserNotAdmin {
            get {
                return ResourceManager.GetString("UserNotAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User not found.
        /// </summary>
        public static string UserNotFound {
            get {
                return ResourceManager.GetString("UserNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users.
        /// </summary>
        public static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is already an user with the request in pending.
        /// </summary>
        public static string UserWithTheRequestInPending {
            get {
                return ResourceManager.GetString("UserWithTheRequestInPending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gerarchia utenti collegati (in 24h).
        /// </summary>
        public static string UtentiCollegatiGiorno {
            get {
                return ResourceManager.GetString("UtentiCollegatiGiorno", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gerarchia utenti in linea (ultimi 5 min).
        /// </summary>
        public static string UtentiCollegatiIstante {
            get {
                return ResourceManager.GetString("UtentiCollegatiIstante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validity.
        /// </summary>
        public static string Validity {
            get {
                return ResourceManager.GetString("Validity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value does not exists.
        /// </summary>
        public static string ValueDoesNotExists {
            get {
                return ResourceManager.GetString("ValueDoesNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value*.
        /// </summary>
        public static string ValueDots {
            get {
                return ResourceManager.GetString("ValueDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not valid DateTime value.
        /// </summary>
        public static string ValueNotValidDateTime {
            get {
                return ResourceManager.GetString("ValueNotValidDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not valid double value.
        /// </summary>
        public static string ValueNotValidDouble {
            get {
                return ResourceManager.GetString("ValueNotValidDouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not valid int value.
        /// </summary>
        public static string ValueNotValidInt {
            get {
                return ResourceManager.GetString("ValueNotValidInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values.
        /// </summary>
        public static string Values {
            get {
                return ResourceManager.GetString("Values", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values for...
        /// </summary>
        public static string ValuesForDots {
            get {
                return ResourceManager.GetString("ValuesForDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VAT(# only for org):.
        /// </summary>
        public static string VATnumber {
            get {
                return ResourceManager.GetString("VATnumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version:.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media version.
        /// </summary>
        public static string VersioneMediaOfferta {
            get {
                return ResourceManager.GetString("VersioneMediaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        public static string Visible {
            get {
                return ResourceManager.GetString("Visible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visualization.
        /// </summary>
        public static string Visualization {
            get {
                return ResourceManager.GetString("Visualization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string VM_StatoOfferta_Aperta {
            get {
                return ResourceManager.GetString("VM_StatoOfferta_Aperta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Negative offer.
        /// </summary>
        public static string VM_StatoOfferta_ChiusaNegativa {
            get {
                return ResourceManager.GetString("VM_StatoOfferta_ChiusaNegativa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Positive offer.
        /// </summary>
        public static string VM_StatoOfferta_ChiusaPositiva {
            get {
                return ResourceManager.GetString("VM_StatoOfferta_ChiusaPositiva", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost.
        /// </summary>
        public static string VM_TipoListino_Costo {
            get {
                return ResourceManager.GetString("VM_TipoListino_Costo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sales.
        /// </summary>
        public static string VM_TipoListino_Vendita {
            get {
                return ResourceManager.GetString("VM_TipoListino_Vendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vol.
        /// </summary>
        public static string Volume_Short {
            get {
                return ResourceManager.GetString("Volume_Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting.
        /// </summary>
        public static string Waiting {
            get {
                return ResourceManager.GetString("Waiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning: If You previously did not Designer, this settings will create a new specific account at Solid2###op Can not reverse procedure.
        /// </summary>
        public static string WarningSetDIMAccount {
            get {
                return ResourceManager.GetString("WarningSetDIMAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warranty.
        /// </summary>
        public static string Warranty {
            get {
                return ResourceManager.GetString("Warranty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout offers for web.
        /// </summary>
        public static string WebOffersLayout {
            get {
                return ResourceManager.GetString("WebOffersLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Layout rows for web.
        /// </summary>
        public static string WebRowsLayout {
            get {
                return ResourceManager.GetString("WebRowsLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Website.
        /// </summary>
        public static string Website {
            get {
                return ResourceManager.GetString("Website", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wei.
        /// </summary>
        public static string Weight_Short {
            get {
                return ResourceManager.GetString("Weight_Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable the column with the picture in windows.
        /// </summary>
        public static string WIN_DisablePictureColumn {
            get {
                return ResourceManager.GetString("WIN_DisablePictureColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full text index in windows searches.
        /// </summary>
        public static string WIN_FullTextIndexInSearches {
            get {
                return ResourceManager.GetString("WIN_FullTextIndexInSearches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search in code list.
        /// </summary>
        public static string WIN_SearchInListino {
            get {
                return ResourceManager.GetString("WIN_SearchInListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no valid licence.
        /// </summary>
        public static string WithoutValidLicenses {
            get {
                return ResourceManager.GetString("WithoutValidLicenses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string Workgroup {
            get {
                return ResourceManager.GetString("Workgroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Workgroup deleted.
        /// </summary>
        public static string WorkgroupDeleted {
            get {
                return ResourceManager.GetString("WorkgroupDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is another team with the same description.
        /// </summary>
        public static string WorkgroupDescriptionExists {
            get {
                return ResourceManager.GetString("WorkgroupDescriptionExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups lists.
        /// </summary>
        public static string WorkgroupLists {
            get {
                return ResourceManager.GetString("WorkgroupLists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Working groups.
        /// </summary>
        public static string Workgroups {
            get {
                return ResourceManager.GetString("Workgroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group users.
        /// </summary>
        public static string WorkgroupUsers {
            get {
                return ResourceManager.GetString("WorkgroupUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user has been removed successfully from the workgroup.
        /// </summary>
        public static string WorkgroupUtenteDeleted {
            get {
                return ResourceManager.GetString("WorkgroupUtenteDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yesterday.
        /// </summary>
        public static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Margin zone.
        /// </summary>
        public static string ZoneMargin {
            get {
                return ResourceManager.GetString("ZoneMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase price zone.
        /// </summary>
        public static string ZonePurchasePrice {
            get {
                return ResourceManager.GetString("ZonePurchasePrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zones.
        /// </summary>
        public static string Zones {
            get {
                return ResourceManager.GetString("Zones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total amount zone.
        /// </summary>
        public static string ZoneTotalAmount {
            get {
                return ResourceManager.GetString("ZoneTotalAmount", resourceCulture);
            }
        }
    }
}
