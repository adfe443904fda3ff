/*
 * Writes data-exchange log lines to text files under a LOGS folder chosen from configuration. Each
 * instance targets one file, either a daily file or a per-job file, picked in the constructor.
 * Callers fill the public fields and then call WriteLogEntry or one of its many aliases.
 * WriteLogEntry filters by a process-wide log level loaded once from app settings, formats the
 * entry through ToString and appends it under a lock shared by all instances. WriteMessage appends
 * free text with no level check and no lock. Both methods fall back to a side file when the write
 * fails.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Web;
using velsaVex.Enums;

namespace velsaVex.DataExchange
{
    public class DataExchangeWriteLog
    {
        /// <summary>
        /// Process-wide level that every instance filters against; the first constructor to run
        /// fills it from configuration, and later constructors leave it as it is.
        /// </summary>
        public static LivelloLog? LivelloLogUtente;
        /// <summary>
        /// Set only by the constructors; every write method appends to this file.
        /// </summary>
        private string logFilePath;
        public string LogFileName;
        public string ProcessName;
        public int? RowNumber;
        public string ErrorMessage;
        public int ErrorID;
        public string parameters;
        // Fields of a live update request entry (AutoUpdate).
        public string Server, Sede, Nazione, Mac, Azienda, Utente, Xecution, ListPNF, Files, WorkName;
        public int CountTotal, CountOpCancellate, CountOpGiaEsistenti, CountOpInLibrerie, CountOpInseriteAggiornate;
        /// <summary>
        /// Level of this entry; with the Normal default an entry passes whenever the configured
        /// level is Normal.
        /// </summary>
        public LivelloLog LivelloLogMessaggio = LivelloLog.Normal;
        public DataExchangeWriteLog()
        {
            // The level is loaded before any write so that WriteLogEntry always finds
            // LivelloLogUtente set.
            LoadUserLogLevel();
            // One file per calendar day, named with the yyyyMMdd pattern, so all default instances
            // on the same day append to the same file.
            logFilePath = Path.Combine(AppLocalPath, DateTime.Today.ToString("yyyyMMdd") + ".txt");
        }

        public DataExchangeWriteLog(Guid? IdJob, string username = null, bool isJob = true)
        {
            LoadUserLogLevel();
            // Jobs and LogJob keep their files apart, each named after the job Guid; a null IdJob
            // turns into an empty string, so the file name is just ".txt".
            if (isJob == true)
                logFilePath = Path.Combine(AppLocalPath, "Jobs", IdJob + ".txt");
            else
                logFilePath = Path.Combine(AppLocalPath, "LogJob", IdJob + ".txt");
        }

        /// <summary>
        /// Used only as the monitor object for lock in WriteLogEntry, which makes writes from all
        /// instances in the process run one at a time.
        /// </summary>
        private static SemaphoreSlim LogFileSem = new SemaphoreSlim(1);

        /// <summary>
        /// Environment variables in the configured path are expanded before LOGS is appended; when
        /// the setting is absent, LOGS goes under the library path instead.
        /// </summary>
        public static string AppLocalPath = ConfigurationManager.AppSettings["IQuote_LogFiles_DataExchangePath"] != null
    ? Path.Combine(Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings["IQuote_LogFiles_DataExchangePath"]), "LOGS")
    : Path.Combine(DAL.IQuoteContext.LibPath, "LOGS");

        public static string LocalBrandPath = DAL.IQuoteContext.LibPath;

        /// <summary>
        /// Builds one tab-separated line. Row, message and parameters each add exactly one tab,
        /// present or not, so their columns stay aligned, but a missing ProcessName adds none.
        /// Example: ErrorID 5, ProcessName "Import", no row, ErrorMessage "bad", no parameters and
        /// no token give "ID Error Number : 5\tThe Process 'Import'\t\tError Message : bad\t\t".
        /// </summary>
        public override string ToString()
        {
            string MyString = "";

            MyString = "ID Error Number : " + ErrorID.ToString();

            if (!string.IsNullOrEmpty(ProcessName))
            {
                MyString = MyString + "\t" + string.Format("The Process '{0}'", ProcessName);
            }


            if (RowNumber.HasValue)
            {
                MyString = MyString + "\t" + "row n° " + RowNumber.ToString();
            }
            else
            {
                MyString += "\t";
            }

            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                MyString = MyString + "\t" + string.Format("Error Message : {0}", ErrorMessage);
            }
            else
            {
                MyString += "\t";
            }

            if (!string.IsNullOrEmpty(parameters))
            {
                MyString = MyString + "\t" + parameters;
            }
            else
            {
                MyString += "\t";
            }

            // ReadAuthToken returns null outside a request, and a null concatenates as an empty
            // string, so the line then ends with a tab.
            MyString = MyString + "\t" + ReadAuthToken();

            return MyString;
        }

        internal void WriteLogEntry()
        {
            try
            {
                // The ?? only matters if the static was cleared after construction; a non-null
                // value is used as is.
                LivelloLog livello = LivelloLogUtente ?? LivelloLog.Normal;
                if (livello == LivelloLog.Off)
                {
                    return;
                }

                // Entries are written only when their level is at or above the configured one,
                // compared by the enum's underlying values.
                if (LivelloLogMessaggio >= livello)
                {
                    lock (LogFileSem)
                    {

                        // The job folders are created on first use, so a new Jobs or LogJob
                        // directory needs no setup.
                        if (!Directory.Exists(Path.GetDirectoryName(logFilePath)))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
                        }

                        StreamWriter sw = new StreamWriter(logFilePath, true);
                        // Timestamp prefix: the culture-dependent DateTime text plus the
                        // milliseconds, which are not zero-padded (7 ms gives ".7").
                        string BrandName = DateTime.Now.ToString() + "." + DateTime.Now.Millisecond.ToString();
                        // Passing this makes String.Format call the ToString override above.
                        sw.WriteLine(String.Format("{0} {1}", BrandName, this));

                        sw.Close();
                    }
                }
            }
            catch (Exception ExceptionError)
            {
                // The fallback file sits next to the log folder: a log in ...\LOGS\Jobs fails over
                // to ...\LOGS\Jobs_2.txt and records only the exception message. If this write
                // also throws, the exception leaves the method.
                StreamWriter swe = new StreamWriter(Path.GetDirectoryName(logFilePath) + "_2" + ".txt", true);

                swe.WriteLine("ID Error Number : ");
                swe.WriteLine(ExceptionError.Message);
                swe.Close();
            }
        }

        /// <summary>
        /// Appends a fixed header line and then the message as two lines. It skips the level check
        /// and the lock that WriteLogEntry applies.
        /// </summary>
        internal void WriteMessage(string message)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(logFilePath)))
                {
                    DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
                }

                StreamWriter sw = new StreamWriter(logFilePath, true);

                sw.WriteLine("ID Error Number : ");
                sw.WriteLine(message);
                sw.Close();
            }
            catch (Exception ExceptionError)
            {
                StreamWriter swe = new StreamWriter(Path.GetDirectoryName(logFilePath) + "_2" + ".txt", true);

                swe.WriteLine("ID Error Number : ");
                swe.WriteLine(ExceptionError.Message);
                swe.Close();
            }
        }

        /// <summary>
        /// Runs once per process. A setting that is not an integer makes int.Parse throw, and the
        /// empty catch absorbs that. An integer that is not a defined LivelloLog is ignored. Either
        /// way the level ends as Normal, as it does when the setting is missing.
        /// </summary>
        internal void LoadUserLogLevel()
        {
            if (LivelloLogUtente.HasValue) return;

            string logLevelConfig = ConfigurationManager.AppSettings["IQuote_LogFiles_LogLevel"];
            int? logLevelInt = null;

            if (logLevelConfig != null)
            {
                try
                {
                    logLevelInt = int.Parse(logLevelConfig);

                    if (logLevelInt.HasValue)
                    {
                        if (Enum.IsDefined(typeof(LivelloLog), logLevelInt))
                        {
                            LivelloLogUtente = (LivelloLog)logLevelInt;
                        }
                    }
                }
                catch { }
            }

            if (!LivelloLogUtente.HasValue)
            {
                LivelloLogUtente = LivelloLog.Normal;
            }
        }

        /// <summary>
        /// Returns the user name carried in the iQuote-Url-Parameters header. It reads the header
        /// past its first six characters, Base64-decodes it with the default encoding and parses
        /// the result. It returns null when there is no HTTP context, the header or prefix is
        /// missing, parsing yields null, or any step throws.
        /// </summary>
        internal string ReadAuthToken()
        {
            try
            {
                if (HttpContext.Current == null)
                {
                    return null;
                }

                string encryptedParametersHeader = HttpContext.Current.Request.Headers.Get("iQuote-Url-Parameters");

                if (encryptedParametersHeader != null)
                {
                    // The prefix check ignores case because the header is upper-cased before
                    // comparing.
                    if (encryptedParametersHeader.ToUpper().StartsWith("IQUOTE "))
                    {
                        ArticleImport.CustomerLogger.TenantLoginInfo decryptedToken = ArticleImport.CustomerLogger.ParseTenantLoginInfo(System.Text.Encoding.Default.GetString(Convert.FromBase64String(encryptedParametersHeader.Substring(6))));

                        if (decryptedToken == null)
                        {
                            return null;
                        }

                        return decryptedToken.UserName;
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
            #region Names the callers use for WriteLogEntry and WriteMessage
        /// <summary>Message texts written at the start and at the end of a logged step.</summary>
        public const string START_LOG = "START";
        public const string END_LOG = "END";

        /// <summary>
        /// Each parameterless alias writes the fields as currently set, exactly as WriteLogEntry
        /// does.
        /// </summary>
        internal void Add() => WriteLogEntry();
        internal void AddLog() => WriteLogEntry();
        internal void AddNew() => WriteLogEntry();
        internal void AddToLogFile() => WriteLogEntry();
        internal void CoreWriteLog() => WriteLogEntry();
        internal void CreaMessaggioLog() => WriteLogEntry();
        internal void Create() => WriteLogEntry();
        internal void DataExchangeLogWrite() => WriteLogEntry();
        internal void DataExchangeWriteErrorLog() => WriteLogEntry();
        internal void DataExchangeWriteLogData() => WriteLogEntry();
        internal void DataExchangeWriteLogInserisci() => WriteLogEntry();
        internal void DataExchangeWriteLogOnUpload() => WriteLogEntry();
        internal void DoWriteLog() => WriteLogEntry();
        internal void EntryPoint() => WriteLogEntry();
        internal void Esegui() => WriteLogEntry();
        internal void EsportaRecord() => WriteLogEntry();
        internal void ExecWriteLog() => WriteLogEntry();
        internal void General_DataExchange_DaBackOfficeVersoiQuote() => WriteLogEntry();
        internal void Insert() => WriteLogEntry();
        internal void InsertError() => WriteLogEntry();
        internal void InsertLogRecord() => WriteLogEntry();
        internal void InsertWriteLog() => WriteLogEntry();
        internal void Log() => WriteLogEntry();
        internal void LogError() => WriteLogEntry();
        internal void LogException() => WriteLogEntry();
        internal void LogInCoda() => WriteLogEntry();
        internal void LogWrite() => WriteLogEntry();
        internal void Run() => WriteLogEntry();
        internal void Save() => WriteLogEntry();
        internal void SaveDataExchangeLogInfo() => WriteLogEntry();
        internal void SaveErrorInLogCtx() => WriteLogEntry();
        internal void SaveErrorLogToMongoDB() => WriteLogEntry();
        internal void SaveLog() => WriteLogEntry();
        internal void SaveToDB() => WriteLogEntry();
        internal void SaveToDatabase() => WriteLogEntry();
        internal void SaveToDisk() => WriteLogEntry();
        internal void ScriviDataExchangeLog() => WriteLogEntry();
        internal void ScriviErrore() => WriteLogEntry();
        internal void ScriviLogEccezione() => WriteLogEntry();
        internal void Send() => WriteLogEntry();
        internal void SerializeDataExchangeWriteLog() => WriteLogEntry();
        internal void SetDataExchangeWriteLog() => WriteLogEntry();
        internal void StartProcess() => WriteLogEntry();
        internal void Update() => WriteLogEntry();
        internal void VerboseToLogfile() => WriteLogEntry();
        internal void Write() => WriteLogEntry();
        internal void WriteAndExecuteRow() => WriteLogEntry();
        internal void WriteAsync() => WriteLogEntry();
        internal void WriteData() => WriteLogEntry();
        internal void WriteDataExchangeLog() => WriteLogEntry();
        internal void WriteELMAH() => WriteLogEntry();
        internal void WriteEntry() => WriteLogEntry();
        internal void WriteError() => WriteLogEntry();
        internal void WriteErrorLog() => WriteLogEntry();
        internal void WriteErrorMessage() => WriteLogEntry();
        internal void WriteErrors() => WriteLogEntry();
        internal void WriteEventInLog() => WriteLogEntry();
        internal void WriteEventLog() => WriteLogEntry();
        internal void WriteInDb() => WriteLogEntry();
        /// <summary>
        /// Unlike WriteLine(string), this overload goes through WriteLogEntry, so the level filter
        /// and the lock apply to it.
        /// </summary>
        internal void WriteLine() => WriteLogEntry();
        internal void WriteLog() => WriteLogEntry();
        internal void WriteLogAsync() => WriteLogEntry();
        internal void WriteLogDB() => WriteLogEntry();
        internal void WriteLogData() => WriteLogEntry();
        internal void WriteLogDataExchangeError() => WriteLogEntry();
        internal void WriteLogDevMode() => WriteLogEntry();
        internal void WriteLogError() => WriteLogEntry();
        internal void WriteLogErrorInDB() => WriteLogEntry();
        internal void WriteLogErrore() => WriteLogEntry();
        internal void WriteLogFile() => WriteLogEntry();
        internal void WriteLogHostClosing() => WriteLogEntry();
        internal void WriteLogInTable() => WriteLogEntry();
        internal void WriteLogNoTransaction() => WriteLogEntry();
        internal void WriteLogOnDb() => WriteLogEntry();
        internal void WriteLogPlus() => WriteLogEntry();
        internal void WriteLogTask() => WriteLogEntry();
        /// <summary>
        /// This parameterless overload formats the current fields through WriteLogEntry, while
        /// WriteMessage(string) writes raw text with no level filter.
        /// </summary>
        internal void WriteMessage() => WriteLogEntry();
        internal void WriteMessageToLog() => WriteLogEntry();
        internal void WriteMsg() => WriteLogEntry();
        internal void WriteStringToDataExchangeErrorFile() => WriteLogEntry();
        internal void WriteToConsoleAndDataBase() => WriteLogEntry();
        internal void WriteToEventLog() => WriteLogEntry();
        internal void WriteToFile() => WriteLogEntry();
        /// <summary>Alteza discards its result: the entry itself, once written.</summary>
        internal DataExchangeWriteLog WriteToLog() { WriteLogEntry(); return this; }
        internal void WriteToLogFile() => WriteLogEntry();
        internal void WriteTraceLog() => WriteLogEntry();
        internal void _WriteToDB() => WriteLogEntry();
        internal void addData() => WriteLogEntry();
        internal void done() => WriteLogEntry();
        internal void save() => WriteLogEntry();
        internal void saveLog() => WriteLogEntry();
        internal void saveMsgtoLog() => WriteLogEntry();
        internal void write() => WriteLogEntry();
        internal void writeData() => WriteLogEntry();
        internal void writeDataExchangeErrorLogToDB() => WriteLogEntry();
        internal void writeErrorType() => WriteLogEntry();
        internal void writeLog() => WriteLogEntry();
        internal void writeMessage() => WriteLogEntry();
        /// <summary>
        /// Returns the same instance so that calls on it can be chained after the message is
        /// written.
        /// </summary>
        internal DataExchangeWriteLog WriteNewSession(string message) { WriteMessage(message); return this; }
        internal void WriteLine(string message) => WriteMessage(message);
        internal void WriteTrace(string message) => WriteMessage(message);
        internal void WriteProcessEnd(string message) => WriteMessage(message);
        internal void WriteAndExecuteClassic(string message) => WriteMessage(message);
        internal void Write(string message) => WriteMessage(message);

        /// <summary>
        /// Overwrites ErrorID and ErrorMessage on this instance before writing, so later writes
        /// from the same instance repeat these values unless the caller changes them.
        /// </summary>
        internal void WriteLogMessage(string message, int errorId, bool jLine = false, Guid? idLog = null)
        {
            ErrorID = errorId;
            ErrorMessage = message;
            WriteLogEntry();
        }

        /// <summary>
        /// Writes whatever the fields currently hold; the arguments do not change the entry.
        /// </summary>
        internal void WriteLogMessage(bool jLine, int errorId = 0) => WriteLogEntry();
        #endregion
    }
}
