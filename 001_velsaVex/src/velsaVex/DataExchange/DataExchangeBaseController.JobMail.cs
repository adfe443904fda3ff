namespace velsaVex.DataExchange
{
    /// <summary>Texts and names of the data exchange (log process names, messages, mails).</summary>
    internal static class Resources
    {
        /// <summary>{0}: id of the localized value.</summary>
        internal const string Txt_LoadValoreLocalizzato = "Localized value {0} not loaded";
        internal const string Txt_LoadValoreLocalizzatoTraduzioni = "Translations of localized value {0} not loaded";
        /// <summary>Followed by the file name.</summary>
        internal const string AggiornamentoDatabase = "Database update ";
        /// <summary>Folder, beside the library, that keeps the imported zip files.</summary>
        internal const string OldZipFileName = "OldZipFiles";
        internal const string DataExchangeLog_DELETE_ZIP_FILE = "Delete zip file";
        internal const string FileHashTable = "FileHashTable";

        internal static class DataExchangeResources
        {
            /// <summary>Folder, under the library, of the brands' data mapping files (brand library folder\brand.txt).</summary>
            internal const string DataMappingPath = "DataMapping";
        }

        /// <summary>Texts of the job result mail sent by UpdateJobReturnCode; {0} is the job's first parameter.</summary>
        internal static class DataExchange
        {
            internal const string SuccessJobSubject = "Job {0} executed";
            internal const string FailJobSubject = "Job {0} failed";
            internal const string SuccessJobBody = "The job {0} has been executed successfully.";
            internal const string FailJobBody = "The job {0} ended with errors.";
        }
    }

    internal static class Enumerators
    {
        /// <summary>Job.ReturnCode values: 0 executed, 1 executed with errors, 2 failed.</summary>
        internal enum JobExecutionStatus
        {
            EXECUTED = 0,
        }
    }

    internal static class Utilities
    {
        /// <summary>Plain-text mail through the configured SMTP settings.</summary>
        internal static bool SendMail(string body, string subject, string to) =>
            ArticleImport.CustomerLogger.SendMail(body, subject, to, false, false, false, null, null);
    }
}

namespace iQuoteResources
{
    /// <summary>Messages of the connection export; {0} is the connection id.</summary>
    internal static class Resources
    {
        internal const string Txt_LoadAllacciamentoDescrizioni = "Descriptions of connection {0} not loaded";
    }
}
