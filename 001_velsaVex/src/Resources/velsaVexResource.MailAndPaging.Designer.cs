namespace Resources {
    internal partial class velsaVexResource {

        public static string AndTooManyAttachments {
            get {
                return ResourceManager.GetString("AndTooManyAttachments", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestDetailRequestDate {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestDetailRequestDate", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitle {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitle", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetail1 {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetail1", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetail2 {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetail2", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetail3 {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetail3", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetailCAP {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetailCAP", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetailIndirizzo {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetailIndirizzo", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetailLocalita {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetailLocalita", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetailNazione {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetailNazione", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetailProvincia {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetailProvincia", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleDetailRagioneSociale {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleDetailRagioneSociale", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleEmail {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleEmail", resourceCulture);
            }
        }

        public static string CommonMemailNewRequestTitleTelephone {
            get {
                return ResourceManager.GetString("CommonMemailNewRequestTitleTelephone", resourceCulture);
            }
        }

        public static string EmailAdded {
            get {
                return ResourceManager.GetString("EmailAdded", resourceCulture);
            }
        }

        public static string EmailChangePasswordObject {
            get {
                return ResourceManager.GetString("EmailChangePasswordObject", resourceCulture);
            }
        }

        public static string EmailForNewPwdTextPwdPart1 {
            get {
                return ResourceManager.GetString("EmailForNewPwdTextPwdPart1", resourceCulture);
            }
        }

        public static string EmailWithCredentials {
            get {
                return ResourceManager.GetString("EmailWithCredentials", resourceCulture);
            }
        }

        public static string ErrorSessions {
            get {
                return ResourceManager.GetString("ErrorSessions", resourceCulture);
            }
        }

        public static string ErrorSessionsPage {
            get {
                return ResourceManager.GetString("ErrorSessionsPage", resourceCulture);
            }
        }

        public static string FormId {
            get {
                return ResourceManager.GetString("FormId", resourceCulture);
            }
        }

        public static string InitialCulture {
            get {
                return ResourceManager.GetString("InitialCulture", resourceCulture);
            }
        }

        public static string MailBodyBrandManager {
            get {
                return ResourceManager.GetString("MailBodyBrandManager", resourceCulture);
            }
        }

        public static string MailBodyChangedCountriesBrandManager {
            get {
                return ResourceManager.GetString("MailBodyChangedCountriesBrandManager", resourceCulture);
            }
        }

        public static string MailChangeCredentialsMail {
            get {
                return ResourceManager.GetString("MailChangeCredentialsMail", resourceCulture);
            }
        }

        public static string MailObjectBrandManager {
            get {
                return ResourceManager.GetString("MailObjectBrandManager", resourceCulture);
            }
        }

        public static string MailObjectChangedCountriesBrandManager {
            get {
                return ResourceManager.GetString("MailObjectChangedCountriesBrandManager", resourceCulture);
            }
        }

        public static string MailRichiestaPwdTitolo {
            get {
                return ResourceManager.GetString("MailRichiestaPwdTitolo", resourceCulture);
            }
        }

        public static string MaxMailSizeMB {
            get {
                return ResourceManager.GetString("MaxMailSizeMB", resourceCulture);
            }
        }

        public static string NewTicketMessageReplyMessage {
            get {
                return ResourceManager.GetString("NewTicketMessageReplyMessage", resourceCulture);
            }
        }

        public static string NewTicketMessageReplyTitle {
            get {
                return ResourceManager.GetString("NewTicketMessageReplyTitle", resourceCulture);
            }
        }

        public static string NewTicketMessageReplyWithAttachmentMessage {
            get {
                return ResourceManager.GetString("NewTicketMessageReplyWithAttachmentMessage", resourceCulture);
            }
        }

        public static string NewTicketMessageReplyWithAttachmentTitle {
            get {
                return ResourceManager.GetString("NewTicketMessageReplyWithAttachmentTitle", resourceCulture);
            }
        }

        public static string NextPage {
            get {
                return ResourceManager.GetString("NextPage", resourceCulture);
            }
        }

        public static string NoRequests {
            get {
                return ResourceManager.GetString("NoRequests", resourceCulture);
            }
        }

        public static string OffertaMailSignature1 {
            get {
                return ResourceManager.GetString("OffertaMailSignature1", resourceCulture);
            }
        }

        public static string OffertaMailSignature2 {
            get {
                return ResourceManager.GetString("OffertaMailSignature2", resourceCulture);
            }
        }

        public static string PageFormId {
            get {
                return ResourceManager.GetString("PageFormId", resourceCulture);
            }
        }

        public static string PageInfo {
            get {
                return ResourceManager.GetString("PageInfo", resourceCulture);
            }
        }

        public static string PreviousPage {
            get {
                return ResourceManager.GetString("PreviousPage", resourceCulture);
            }
        }

        public static string PricelistInformUserBody {
            get {
                return ResourceManager.GetString("PricelistInformUserBody", resourceCulture);
            }
        }

        public static string PricelistInformUserSubject {
            get {
                return ResourceManager.GetString("PricelistInformUserSubject", resourceCulture);
            }
        }

        public static string RequestNewBrandBody1 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody1", resourceCulture);
            }
        }

        public static string RequestNewBrandBody2 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody2", resourceCulture);
            }
        }

        public static string RequestNewBrandBody4 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody4", resourceCulture);
            }
        }

        public static string RequestNewBrandBody5 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody5", resourceCulture);
            }
        }

        public static string RequestNewBrandBody6 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody6", resourceCulture);
            }
        }

        public static string RequestNewBrandBody6_2 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody6_2", resourceCulture);
            }
        }

        public static string RequestNewBrandBody7 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody7", resourceCulture);
            }
        }

        public static string RequestNewBrandBody7_2 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody7_2", resourceCulture);
            }
        }

        public static string RequestNewBrandBody8 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody8", resourceCulture);
            }
        }

        public static string RequestNewBrandBody8_2 {
            get {
                return ResourceManager.GetString("RequestNewBrandBody8_2", resourceCulture);
            }
        }

        public static string RequestNewBrandSubject {
            get {
                return ResourceManager.GetString("RequestNewBrandSubject", resourceCulture);
            }
        }

        public static string SendMailBrandBrandAccessibility1 {
            get {
                return ResourceManager.GetString("SendMailBrandBrandAccessibility1", resourceCulture);
            }
        }

        public static string SendMailBrandBrandAccessibility2 {
            get {
                return ResourceManager.GetString("SendMailBrandBrandAccessibility2", resourceCulture);
            }
        }

        public static string SendMailBrandBrandAccessibility3 {
            get {
                return ResourceManager.GetString("SendMailBrandBrandAccessibility3", resourceCulture);
            }
        }

        public static string SendMailBrandBrandAccessibilitySubject {
            get {
                return ResourceManager.GetString("SendMailBrandBrandAccessibilitySubject", resourceCulture);
            }
        }

        public static string SendMailBrandBrandAccessibilitySubjectAccepted {
            get {
                return ResourceManager.GetString("SendMailBrandBrandAccessibilitySubjectAccepted", resourceCulture);
            }
        }

        public static string SendMailBrandBrandAccessibilitySubjectNotAccepted {
            get {
                return ResourceManager.GetString("SendMailBrandBrandAccessibilitySubjectNotAccepted", resourceCulture);
            }
        }

        public static string StrFirstUpperCase {
            get {
                return ResourceManager.GetString("StrFirstUpperCase", resourceCulture);
            }
        }

        public static string SubjectMailChangeCredentialsMail {
            get {
                return ResourceManager.GetString("SubjectMailChangeCredentialsMail", resourceCulture);
            }
        }

        public static string SubjectMailPwd {
            get {
                return ResourceManager.GetString("SubjectMailPwd", resourceCulture);
            }
        }

        public static string TestMailBody {
            get {
                return ResourceManager.GetString("TestMailBody", resourceCulture);
            }
        }

        public static string TestMailSubject {
            get {
                return ResourceManager.GetString("TestMailSubject", resourceCulture);
            }
        }

        public static string TooManyAttachments {
            get {
                return ResourceManager.GetString("TooManyAttachments", resourceCulture);
            }
        }

        public static string UrlHostNotPermitted2 {
            get {
                return ResourceManager.GetString("UrlHostNotPermitted2", resourceCulture);
            }
        }
    }
}
