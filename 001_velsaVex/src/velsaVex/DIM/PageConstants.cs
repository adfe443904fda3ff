namespace velsaVex.DIM
{
    /// <summary>Session keys and settings of the DIM pages. The logged-in user is the one DIM/Login.aspx sets.</summary>
    public static class AppConfig
    {
        public const string SessContLogin = "LoggedUser";
        public const string SessContIdReferente = "IdReferente";
        public const string SessContEsitoRicerca = "EsitoRicerca";
        public const string SessContModelConfigurazioneCorrente = "ModelConfigurazioneCorrente";
        public const string SessContConfigurazioni = "Configurazioni";
        public const string SessContLoad = "Load";
        public const string SessContLinguaSelezionata = "LinguaSelezionata";
        /// <summary>appSettings key of the application's root address.</summary>
        public const string ChiaveApplicationRoot = "ApplicationRoot";
    }

    public static class SessionManager
    {
        public const string KeyUserSession = AppConfig.SessContLogin;
    }

    public static class SessionDataKeys
    {
        public const string Login = AppConfig.SessContLogin;
        public const string CloudTenantId = "TenantName";
    }

    public static class SessionConstantsLogin
    {
        public const string LoginUserParameter = AppConfig.SessContLogin;
    }

    public static class SessionConstantsTickets
    {
        public const string UploadedFilesForAttachment = "UploadedFilesForAttachment";
    }

    public static class SessionKeysBO
    {
        public const string SELECTED_PERMISSIONS = "SELECTED_PERMISSIONS";
    }

    public static class OperationsResource
    {
        public const string CurrentUser = AppConfig.SessContLogin;
        public const string ChangePassword = "ChangePassword";
    }
}

namespace velsaVex.DIM
{
    public static class strings
    {
        public const string LoginUserTag = AppConfig.SessContLogin;
    }
}

namespace velsaVex.DIM
{
    public static class velsaVexUtility
    {
        /// <summary>Session key of the database the statistics read.</summary>
        public const string KeyEnumDatabaseConnected = "EnumDatabaseConnected";
    }

    /// <summary>Folder formats of ticket attachments.</summary>
    public static class Configurations
    {
        /// <summary>{0} the private attachment folder, {1} the ticket id.</summary>
        public const string TicketAttachmentPrivatePath = @"{0}\Tickets\{1}";
        /// <summary>{0} the library folder.</summary>
        public const string TicketAttachmentTemporaryPath = @"{0}\Tickets\Temp";
    }
}

namespace velsaVex.Enums
{
    /// <summary>Pages the request pages send the user back to.</summary>
    public enum ApplicationPages
    {
        DefaultPath,
        Login
    }
}
