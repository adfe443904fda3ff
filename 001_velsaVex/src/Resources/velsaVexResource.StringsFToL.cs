/*
 * Provides localized texts as read-only static string properties, each resolved at the moment it
 * is read. Every getter passes its own fixed integer to ArticleImport.StringTable.GetParameterName
 * to get a lookup key. It then gives that key, together with the shared resourceCulture, to
 * ResourceManager.GetString and returns the result unchanged. All getters use the same two
 * class-level members, ResourceManager and resourceCulture, so a change to either affects every
 * property at once. No property reads another, nothing is cached, and the properties can be read
 * in any order.
 */
namespace Resources {
    internal partial class velsaVexResource {

        /// <summary>
        /// FileType, like every property below, has only a static getter, so callers read it as
        /// velsaVexResource.FileType without an instance and cannot assign it. Because the
        /// enclosing class is internal, the public modifier still leaves these properties reachable
        /// only from inside the same assembly.
        /// </summary>
        public static string FileType {
            get {
                // The global:: qualifier makes the compiler resolve ArticleImport from the root
                // namespace. A type or namespace named ArticleImport declared inside Resources
                // therefore cannot capture this reference; without the qualifier, name resolution
                // would depend on what else is declared near this class.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10102), resourceCulture);
            }
        }
        
        public static string Filters {
            get {
                // Each read runs two calls in a fixed order: GetParameterName first turns the
                // integer into a key string, and only then does GetString look that key up.
                // Neither result is checked here, so an exception from either call propagates
                // directly to whoever read Filters.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10119), resourceCulture);
            }
        }
        
        public static string FiscalCode {
            get {
                // The integer is the only thing that sets FiscalCode apart from its neighbours. A
                // getter copied to add a new text but left with the old argument would return the
                // same entry as the property it was copied from.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10134), resourceCulture);
            }
        }
        
        public static string ForgotPassword {
            get {
                // resourceCulture is read on every call rather than captured once, so if it
                // changes between two reads of ForgotPassword, the second read looks the text up
                // under the new value.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10155), resourceCulture);
            }
        }
        
        public static string Forward {
            get {
                // Because nothing is stored after the lookup, every read costs both calls again.
                // Filling 100 rows that each show Forward means 100 GetParameterName calls and 100
                // GetString calls, so code that needs the text repeatedly can keep the returned
                // string in a local variable.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10184), resourceCulture);
            }
        }
        
        public static string FreePricesDots {
            get {
                // Strings in .NET are immutable, so the same returned string can be handed to many
                // callers without any of them changing the characters another caller sees. No
                // caller can alter what the next read of FreePricesDots returns.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10199), resourceCulture);
            }
        }
        
        public static string From {
            get {
                // Down the file the integer arguments strictly increase, from 10102 at FileType to
                // 13746 at ListOfArticleProperties, matching the order of the declarations. The
                // lookup does not depend on this order, since each getter names its integer
                // explicitly.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10228), resourceCulture);
            }
        }
        
        public static string FTPAccount {
            get {
                // The declarations are sorted by name without regard to case: From precedes
                // FTPAccount because r comes before t, and their arguments follow suit at 10228
                // and 10237.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10237), resourceCulture);
            }
        }
        
        public static string Gas {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10258), resourceCulture);
            }
        }
        
        public static string General {
            get {
                // General, GeneralOptions and Generate share a prefix but pass 10265, 10280 and
                // 10309. Each is a separate entry, so editing the text for one leaves the others
                // as they were.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10265), resourceCulture);
            }
        }
        
        public static string GeneralOptions {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10280), resourceCulture);
            }
        }
        
        public static string Generate {
            get {
                // The value from GetString is returned as is, with no trimming, formatting or
                // fallback text. With System.Resources.ResourceManager, that includes null when no
                // entry matches the key in the requested culture or its fallback chain, so a
                // caller that displays Generate directly receives that null.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10309), resourceCulture);
            }
        }
        
        public static string GetInfoFromIE {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10326), resourceCulture);
            }
        }
        
        public static string GoToDIM {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10353), resourceCulture);
            }
        }
        
        public static string HardwareDeadline {
            get {
                // With System.Resources.ResourceManager, a null culture argument means the calling
                // thread's CurrentUICulture is used. While resourceCulture is null, the same
                // property can therefore return different text on threads set to different UI
                // cultures.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10368), resourceCulture);
            }
        }
        
        public static string HardwareKey {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10401), resourceCulture);
            }
        }
        
        public static string HardwareSerialNumber {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10424), resourceCulture);
            }
        }
        
        public static string HardwareSerialNumberAlreadyPresent {
            get {
                // HardwareSerialNumber at 10424 and HardwareSerialNumberAlreadyPresent at 10465
                // are fetched independently. The longer name does not build on the shorter one's
                // text, so each entry's wording stands on its own.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10465), resourceCulture);
            }
        }
        
        public static string Height_Short {
            get {
                // Height_Short here and Length_Short further down are looked up with their own
                // integers, 10534 and 13247. The underscore in the property name plays no part in
                // the lookup.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10534), resourceCulture);
            }
        }
        
        public static string HelpDeskNotAvailable {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10559), resourceCulture);
            }
        }
        
        public static string HWState {
            get {
                // The all-capital start of HWState does not move it ahead of HelpDeskNotAvailable.
                // Sorting ignores case, so e before w decides, and 10600 continues the ascending
                // run after 10559.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10600), resourceCulture);
            }
        }
        
        public static string Immagine {
            get {
                // At run time the property name plays no part. Renaming Immagine changes only the
                // identifier callers write, while the returned text still comes from the entry
                // chosen by 10615.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10615), resourceCulture);
            }
        }
        
        public static string ImpossibleMoveLibPath {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10632), resourceCulture);
            }
        }
        
        public static string InfoParent {
            get {
                // These getters run no code until they are read, so the two lookups behind
                // InfoParent happen only when a caller actually asks for it.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10675), resourceCulture);
            }
        }
        
        public static string Informations {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10696), resourceCulture);
            }
        }
        
        public static string InProgress {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10721), resourceCulture);
            }
        }
        
        public static string InsertADescription {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10742), resourceCulture);
            }
        }
        
        public static string InsertCurrentPassword {
            get {
                // InsertCurrentPassword and the other properties starting with Insert each pass a
                // distinct integer between 10742 and 10942, so no two texts in that group share an
                // entry.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10779), resourceCulture);
            }
        }
        
        public static string InsertError {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10822), resourceCulture);
            }
        }
        
        public static string InsertLayoutName {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10845), resourceCulture);
            }
        }
        
        public static string InsertMessage {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10878), resourceCulture);
            }
        }
        
        public static string InsertSerialNumber {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10905), resourceCulture);
            }
        }
        
        public static string InsertTestMail {
            get {
                // Because every property fetches exactly one entry, a caller that needs combined
                // text, such as a label followed by a value, has to concatenate the results
                // itself; nothing here joins two lookups.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10942), resourceCulture);
            }
        }
        
        public static string Installation {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10971), resourceCulture);
            }
        }
        
        public static string InstallationDetails {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(10996), resourceCulture);
            }
        }
        
        public static string InstalledLanguages {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11035), resourceCulture);
            }
        }
        
        public static string Internal {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11072), resourceCulture);
            }
        }
        
        public static string InternalName {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11089), resourceCulture);
            }
        }
        
        public static string InternalNameDots {
            get {
                // InternalName at 11089 and InternalNameDots at 11114 are distinct entries. The
                // Dots variant is not formed by appending anything to the plain text; it is a
                // lookup of its own.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11114), resourceCulture);
            }
        }
        
        public static string InternalNameExists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11147), resourceCulture);
            }
        }
        
        public static string InternalNameNotEmpty {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11184), resourceCulture);
            }
        }
        
        public static string InternalNameNotValid {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11225), resourceCulture);
            }
        }
        
        public static string InternalProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11266), resourceCulture);
            }
        }
        
        public static string InternalReference {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11303), resourceCulture);
            }
        }
        
        public static string Intestazione {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11338), resourceCulture);
            }
        }
        
        public static string InvalidCredentials {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11363), resourceCulture);
            }
        }
        
        public static string InvalidDates {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11400), resourceCulture);
            }
        }
        
        public static string InvalidFTPCredentials {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11425), resourceCulture);
            }
        }
        
        public static string InvalidToken {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11468), resourceCulture);
            }
        }
        
        public static string iQuoteAccount {
            get {
                // The block of names beginning with a lowercase i sits right after InvalidToken,
                // which again shows the sort ignores case: inv precedes iqu, and the arguments run
                // 11468 then 11493.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11493), resourceCulture);
            }
        }
        
        public static string iQuoteAccount2 {
            get {
                // This property and the one above differ in name only by the trailing 2, yet they
                // pass 11520 and 11493 and so resolve to separate entries.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11520), resourceCulture);
            }
        }
        
        public static string iQuoteAdminMessages {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11549), resourceCulture);
            }
        }
        
        public static string iQuoteArticleProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11588), resourceCulture);
            }
        }
        
        public static string iQuoteBiographicalData {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11635), resourceCulture);
            }
        }
        
        public static string iQuoteBrandManagers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11680), resourceCulture);
            }
        }
        
        public static string iQuoteCloud {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11719), resourceCulture);
            }
        }
        
        public static string iQuoteConnectionSymbols {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11742), resourceCulture);
            }
        }
        
        public static string iQuoteConnectionTypeProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11789), resourceCulture);
            }
        }
        
        public static string iQuoteConnectionTypes {
            get {
                // The plural ConnectionTypes comes after ConnectionTypeProperties because, at the
                // first differing letter, p precedes s; the arguments 11789 and 11850 keep that
                // order.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11850), resourceCulture);
            }
        }
        
        public static string iQuoteCurrencies {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11893), resourceCulture);
            }
        }
        
        public static string iQuoteCustomers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11926), resourceCulture);
            }
        }
        
        public static string iQuoteCustomMessages {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11957), resourceCulture);
            }
        }
        
        public static string iQuoteDescriptions {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(11998), resourceCulture);
            }
        }
        
        public static string iQuoteGeneralOptions {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12035), resourceCulture);
            }
        }
        
        public static string iQuoteLanguageManagement {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12076), resourceCulture);
            }
        }
        
        public static string iQuoteListOfConnections {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12125), resourceCulture);
            }
        }
        
        public static string iQuoteLists2 {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12172), resourceCulture);
            }
        }
        
        public static string iQuoteLogin {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12197), resourceCulture);
            }
        }
        
        public static string iQuoteMailSettings {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12220), resourceCulture);
            }
        }
        
        public static string iQuoteMeasures {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12257), resourceCulture);
            }
        }
        
        public static string iQuoteOffer {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12286), resourceCulture);
            }
        }
        
        public static string iQuoteOfferHeaderProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12309), resourceCulture);
            }
        }
        
        public static string iQuoteOfferList {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12364), resourceCulture);
            }
        }
        
        public static string iQuoteOfferRowProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12395), resourceCulture);
            }
        }
        
        public static string iQuotePhysicalQuantities {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12444), resourceCulture);
            }
        }
        
        public static string iQuoteProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12493), resourceCulture);
            }
        }
        
        public static string iQuoteProxyOptions {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12526), resourceCulture);
            }
        }
        
        public static string iQuoteRegistriesProperties {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12563), resourceCulture);
            }
        }
        
        public static string iQuoteRoles {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12616), resourceCulture);
            }
        }
        
        public static string iQuoteSymbolFiles {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12639), resourceCulture);
            }
        }
        
        public static string iQuoteTickets {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12674), resourceCulture);
            }
        }
        
        public static string iQuoteUMConfiguration {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12701), resourceCulture);
            }
        }
        
        public static string iQuoteUMConfigurationEditor {
            get {
                // A name that extends another sorts directly after it: the Editor variant follows
                // UMConfiguration, and its 12744 follows 12701, with no entry in between.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12744), resourceCulture);
            }
        }
        
        public static string iQuoteUsers {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12799), resourceCulture);
            }
        }
        
        public static string iQuoteWorkgroups {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12822), resourceCulture);
            }
        }
        
        public static string ItemDimensions {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12855), resourceCulture);
            }
        }
        
        public static string ItemTotals {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12884), resourceCulture);
            }
        }
        
        public static string IVA {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12905), resourceCulture);
            }
        }
        
        public static string JobParams {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12912), resourceCulture);
            }
        }
        
        public static string Jobs {
            get {
                // Jobs follows JobParams because p precedes s at the fourth letter, not because
                // the shorter name sorts first; the arguments are 12912 and 12931.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12931), resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12940), resourceCulture);
            }
        }
        
        public static string LanguageDoesNotExists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(12957), resourceCulture);
            }
        }
        
        public static string LanguageManagement {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13000), resourceCulture);
            }
        }
        
        public static string Last10Days {
            get {
                // Last10Days, Last30Days and Last7Days are ordered character by character, not by
                // the number in the name. The first digits 1, 3 and 7 compare in turn, so the
                // seven-day name comes last, and 13037, 13058 and 13079 follow that order.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13037), resourceCulture);
            }
        }
        
        public static string Last30Days {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13058), resourceCulture);
            }
        }
        
        public static string Last7Days {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13079), resourceCulture);
            }
        }
        
        public static string LastAccess {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13098), resourceCulture);
            }
        }
        
        public static string LastAdminMessage {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13119), resourceCulture);
            }
        }
        
        public static string LastDay {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13152), resourceCulture);
            }
        }
        
        public static string LastEdit {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13167), resourceCulture);
            }
        }
        
        public static string LastMonth {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13184), resourceCulture);
            }
        }
        
        public static string LastYear {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13203), resourceCulture);
            }
        }
        
        public static string LaunchReindex {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13220), resourceCulture);
            }
        }
        
        public static string Length_Short {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13247), resourceCulture);
            }
        }
        
        public static string Level {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13272), resourceCulture);
            }
        }
        
        public static string LibraryPathDots {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13283), resourceCulture);
            }
        }
        
        public static string LibraryPathPathNotExists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13314), resourceCulture);
            }
        }
        
        /// <summary>
        /// The License properties from LicenseActive to LicenseType span 13363 to 13607, and this
        /// class makes no choice among them. A caller decides which one to read, and each read
        /// fetches exactly one entry.
        /// </summary>
        public static string LicenseActive {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13363), resourceCulture);
            }
        }
        
        public static string LicenseAlreadyExists {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13390), resourceCulture);
            }
        }
        
        public static string LicenseBlocked {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13431), resourceCulture);
            }
        }
        
        public static string LicenseExpired {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13460), resourceCulture);
            }
        }
        
        public static string LicenseExpiring {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13489), resourceCulture);
            }
        }
        
        public static string LicenseGracePeriod {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13520), resourceCulture);
            }
        }
        
        public static string Licenses {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13557), resourceCulture);
            }
        }
        
        /// <summary>
        /// Licenses, LicensesToCreate and LicenseType show the character-by-character comparison
        /// that ignores case. After the shared Licenses, the s in LicensesToCreate precedes the T
        /// in LicenseType, giving 13557, 13574 and 13607.
        /// </summary>
        public static string LicensesToCreate {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13574), resourceCulture);
            }
        }
        
        public static string LicenseType {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13607), resourceCulture);
            }
        }
        
        public static string LinkCodeModelDots {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13630), resourceCulture);
            }
        }
        
        public static string LinkedInfo {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13665), resourceCulture);
            }
        }
        
        public static string ListAmount {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13686), resourceCulture);
            }
        }
        
        public static string ListOfAdminMessages {
            get {
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13707), resourceCulture);
            }
        }
        
        public static string ListOfArticleProperties {
            get {
                // ListOfArticleProperties closes the file with 13746, the largest argument here,
                // right after ListOfAdminMessages at 13707, since ad sorts before ar.
                return ResourceManager.GetString(global::ArticleImport.StringTable.GetParameterName(13746), resourceCulture);
            }
        }
    }
}
