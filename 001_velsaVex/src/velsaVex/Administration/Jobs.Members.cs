/*
 * Gathers the string constants of the jobs page under Resources and the three ranges of finished
 * jobs under SessionTerminatedJobs. Both are nested in the partial Jobs class, so the page's other
 * parts use them without qualification. Seven constants alias values declared elsewhere; every
 * other one, here and in SessionTerminatedJobs, is a literal equal to its own name.
 */
namespace velsaVex.Administration
{
    public partial class Jobs
    {
        /// <summary>
        /// Keys, settings and texts of the jobs page. The page names them as Resources.X; its messages stay in
        /// the program's resources, reached as Resources.velsaVexResource.
        /// </summary>
        internal static class Resources
        {
            /// <summary>
            /// The global:: prefix is needed because inside this class the name Resources would
            /// resolve to Jobs.Resources itself. The empty subclass adds nothing, and static
            /// members of the base are reached through its name.
            /// </summary>
            internal class velsaVexResource : global::Resources.velsaVexResource { }

            /// <summary>Where the master page keeps the server type.</summary>
            internal const string KeySessionServerType = BKConstants.TipoServer;
            /// <summary>The logged-in user, as DIM/Login.aspx sets it.</summary>
            internal const string KeyCurrentSessionUser = Constants.LOGIN_USER;
            /// <summary>
            /// Because both are const, BKConstants.AlertPopup and AlertPopupEnd must be
            /// compile-time constants too.
            /// </summary>
            internal const string AlertScriptFirstPart = BKConstants.AlertPopup;
            internal const string AlertScriptSecondPart = BKConstants.AlertPopupEnd;
            /// <summary>Stored in the session as the range of finished jobs: GetTerminatedJobsCombobox reads them back.</summary>
            internal const string DBKeySessionTerminatedJobsComboboxLastDay = SessionTerminatedJobs.LastDay;
            /// <summary>
            /// This constant, the one before it and the one after it take their values from
            /// SessionTerminatedJobs, so editing a literal there changes what these constants hold.
            /// </summary>
            internal const string DBKeySessionTerminatedJobsComboboxLast10Days = SessionTerminatedJobs.Last10Days;
            internal const string DBKeySessionTerminatedJobsComboboxAll = SessionTerminatedJobs.All;
            /// <summary>
            /// From here to the end of the class each value is its own name as a literal. Renaming
            /// a constant does not change its value, but changing a value changes every key read or
            /// written with it.
            /// </summary>
            internal const string AdminInExcelLogginPageUrl = "AdminInExcelLogginPageUrl";
            internal const string ClassLinkButtonNotSelected = "ClassLinkButtonNotSelected";
            internal const string ClassLinkButtonSelected = "ClassLinkButtonSelected";
            internal const string DBKeyAzureWebSiteUrl = "DBKeyAzureWebSiteUrl";
            internal const string DBKeyHeaderGroupPassword = "DBKeyHeaderGroupPassword";
            internal const string DBKeySessionTerminatedJobsCombobox = "DBKeySessionTerminatedJobsCombobox";
            internal const string JobServiceUrl = "JobServiceUrl";
            internal const string KeyCurrentSessionUserResetPassword = "KeyCurrentSessionUserResetPassword";
            internal const string KeyHttpMessageHandler = "KeyHttpMessageHandler";
            internal const string KeyPreferenzaDIMAccount = "KeyPreferenzaDIMAccount";
            internal const string KeySessionLoginSQLiteDatabase = "KeySessionLoginSQLiteDatabase";
            internal const string KeySessionPageInternalHTML = "KeySessionPageInternalHTML";
            /// <summary>
            /// These are not the same keys as the DBKeySessionTerminatedJobsCombobox group:
            /// KeyTerminatedJobComboboxLastDay holds "KeyTerminatedJobComboboxLastDay", while
            /// DBKeySessionTerminatedJobsComboboxLastDay holds "LastDay".
            /// </summary>
            internal const string KeyTerminatedJobComboboxAll = "KeyTerminatedJobComboboxAll";
            internal const string KeyTerminatedJobComboboxAllJobs = "KeyTerminatedJobComboboxAllJobs";
            internal const string KeyTerminatedJobComboboxAllValue = "KeyTerminatedJobComboboxAllValue";
            internal const string KeyTerminatedJobComboboxLast10Days = "KeyTerminatedJobComboboxLast10Days";
            internal const string KeyTerminatedJobComboboxLast10DaysValue = "KeyTerminatedJobComboboxLast10DaysValue";
            internal const string KeyTerminatedJobComboboxLastDay = "KeyTerminatedJobComboboxLastDay";
            internal const string KeyViewStatePageInternalHTML = "KeyViewStatePageInternalHTML";
            internal const string KeyViewStateQuoteBackgroundJobsAzure = "KeyViewStateQuoteBackgroundJobsAzure";
            internal const string KeyViewStateQuoteBackgroundJobsLocal = "KeyViewStateQuoteBackgroundJobsLocal";
            internal const string LocalCompileErrorFileExtended = "LocalCompileErrorFileExtended";
            internal const string LocalCompileErrorFileExtendedReplaced = "LocalCompileErrorFileExtendedReplaced";
            internal const string LocalCompileErrorFileFormat = "LocalCompileErrorFileFormat";
            internal const string LocalCompileErrorFileName = "LocalCompileErrorFileName";
            internal const string LocalCompileErrorFileNameToReplace = "LocalCompileErrorFileNameToReplace";
            internal const string LocalCompileErrorFileText = "LocalCompileErrorFileText";
            internal const string LocalCompileErrorFileTextReplaced = "LocalCompileErrorFileTextReplaced";
            internal const string PathConfigurazionePrezziSitemap = "PathConfigurazionePrezziSitemap";
            internal const string QueryStringRootReturnURL = "QueryStringRootReturnURL";
            internal const string WebConfigRootKeyDebug = "WebConfigRootKeyDebug";
        }

        /// <summary>The ranges of finished jobs the page keeps in the session.</summary>
        internal static class SessionTerminatedJobs
        {
            /// <summary>
            /// The values are the bare range names, and Resources aliases all three, so they reach
            /// the session through those constants.
            /// </summary>
            internal const string LastDay = "LastDay";
            internal const string Last10Days = "Last10Days";
            internal const string All = "All";
        }
    }
}
