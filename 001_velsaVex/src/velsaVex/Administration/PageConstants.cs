namespace velsaVex.Administration
{
    /// <summary>Session keys, preference keys and message pieces of the back office pages.</summary>
    public static class BKConstants
    {
        public const string ErrorSendMail = "ErrorSendMail";
        public const string NumPagina = "NumPagina";
        /// <summary>Same key the master page keeps the server type under.</summary>
        public const string TipoServer = "TipoServer";
        public const string OfflineLoginUser = "OfflineLoginUser";
        /// <summary>Format of the address offline and cloud sessions are sent to: {0} is the WebApiPath setting.</summary>
        public const string HtpUrl = "{0}";
        /// <summary>appSettings key of the web application's address.</summary>
        public const string WebApiPath = "WebApiPath";
        public const string UtentiReportExport = "Administration/UsersPrintPreview.aspx";
        public const string AlertPopup = "alert('";
        public const string AlertPopupEnd = "');";
        public const string ADMIN_PERMISSION_CODE = "AD";
        /// <summary>Preference keys written by the mail settings page.</summary>
        public const string CAMBIO_PASSWORD_NEW_USER_MAIL_BODY = "USER_MAIL_BODY";
        public const string CAMBIO_PASSWORD_CC = "USER_MAIL_CC";
        public const string CHIAVE_GESTIONE_STORICO_PREDITTIVO_SHOW_CENTRO_COSTO = "GESTIONE_STORICO_PREDITTIVO_SHOW_CENTRO_COSTO";
        public const string CLIENT_OFFER_LAYOUT_LOGIN_PREFERENCE = "CLIENT_OFFER_LAYOUT";
        public const string CLIENT_ROW_LAYOUT_LOGIN_PREFERENCE = "CLIENT_ROW_LAYOUT";
        /// <summary>{0} display name, {1} token, {2} login name, {3} application address.</summary>
        public const string MessaggioNewUser = "{0},<br/>user: {2}<br/>{3}Account/ResetPassword.aspx?guid={1}";
        public const string MessaggioNewUserTitle = "velsaVex: {0}";
        /// <summary>Placeholders of the mail body saved by the mail settings page.</summary>
        public const string PLAINCHANGEPASSWORDNEWUSERNAME = "<NewUserName>";
        public const string PLAINCHANGEPASSWORDNEWUSERSURNAME = "<NewUserSurname>";
        public const string PLAINCHANGEPASSWORDNEWUSERLOGNAME = "<NewUserLogName>";
        public const string PLAINCHANGEPASSWORDNEWUSERTOKEN = "<NewUserToken>";
        public const string PLAINCHANGEPASSWORDNEWUSERURL = "<NewUserUrl>";
        /// <summary>Names of the users grid's columns.</summary>
        public const string CentriDiCosto = "CentriDiCosto";
        public const string Gruppi = "Gruppi";
    }

    public static class Constants
    {
        /// <summary>The logged-in user, as DIM/Login.aspx sets it.</summary>
        public const string LOGIN_USER = Models.Constant.LOGINUSER;
    }

    public static class velsaVexStrings
    {
        /// <summary>Same key the master page keeps the server type under.</summary>
        public const string sessionServerType = "TipoServer";
        public const string sessionResellerUser = "ResellerUser";
        /// <summary>appSettings key of the web application's address.</summary>
        public const string ApiSite = "WebApiPath";
        public const string PreventEditPage = "{0}";
    }
}

namespace velsaVex.Models
{
    /// <summary>Session keys set by DIM/Login.aspx and values the option pages show.</summary>
    public static class Constant
    {
        public const string LOGINUSER = "LoggedUser";
        public const string TENANT = "TenantName";
        /// <summary>The workgroup whose own options the options page edits (DIM/Login.aspx's LoggedUserWorkOnId is the user's id).</summary>
        public const string WORKGROUP_ID = "WORKGROUP_ID";
        public const string NUMBERZERO = "0";
    }
}

namespace iQuoteObjectManager.Constants
{
    /// <summary>Session and view state keys of the catalogue pages.</summary>
    public static class Constants
    {
        public const string GUID_SESSION = "GUID_SESSION";
        public const string LAST_GUID_SESSION = "LAST_GUID_SESSION";
        /// <summary>Same key the master page keeps the server type under.</summary>
        public const string SERVER_TYPE = "TipoServer";
        public const string API_SERVER_CLOUD = "API_SERVER_CLOUD";
    }
}
