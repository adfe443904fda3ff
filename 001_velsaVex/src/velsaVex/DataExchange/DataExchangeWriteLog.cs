using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Web;
using velsaVex.Enums;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// One log entry per instance: set the public fields, then call WriteLogEntry.
    /// </summary>
    public class DataExchangeWriteLog
    {
        /// <summary>
        /// Static and shared by every instance. It is read from config once, and LoadUserLogLevel
        /// never reloads it after that.
        /// </summary>
        public static LivelloLog? LivelloLogUtente;
        private string logFilePath;
        public string LogFileName;
        public string ProcessName;
        public int? RowNumber;
        public string ErrorMessage;
        public int ErrorID;
        public string parameters;
        public LivelloLog LivelloLogMessaggio = LivelloLog.Normal;
        public DataExchangeWriteLog()
        {
            LoadUserLogLevel();
            // One file per day, named after today's date in yyyyMMdd form.
            logFilePath = Path.Combine(AppLocalPath, DateTime.Today.ToString("yyyyMMdd") + ".txt");
        }

        public DataExchangeWriteLog(Guid? IdJob, string username = null, bool isJob = true)
        {
            LoadUserLogLevel();
            // The job id names the file. isJob picks the Jobs or the LogJob subfolder.
            if (isJob == true)
                logFilePath = Path.Combine(AppLocalPath, "Jobs", IdJob + ".txt");
            else
                logFilePath = Path.Combine(AppLocalPath, "LogJob", IdJob + ".txt");
        }

        private static SemaphoreSlim LogFileSem = new SemaphoreSlim(1);

        /// <summary>
        /// Evaluated once at type load. The configured path has environment variables expanded, and
        /// LOGS is appended to it or to LibPath.
        /// </summary>
        public static string AppLocalPath = ConfigurationManager.AppSettings["IQuote_LogFiles_DataExchangePath"] != null
    ? Path.Combine(Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings["IQuote_LogFiles_DataExchangePath"]), "LOGS")
    : Path.Combine(DAL.IQuoteContext.LibPath, "LOGS");

        public static string LocalBrandPath = DAL.IQuoteContext.LibPath;

        /// <summary>
        /// Columns are tab-separated. An empty row number, message or parameters field still emits
        /// its tab, while a missing ProcessName adds none. The last column is the user name taken
        /// from the request, empty when unavailable.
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

            MyString = MyString + "\t" + ReadAuthToken();

            return MyString;
        }

        internal void WriteLogEntry()
        {
            try
            {
                LivelloLog livello = LivelloLogUtente ?? LivelloLog.Normal;
                // Off suppresses every entry. Otherwise only messages at or above the user level
                // are written.
                if (livello == LivelloLog.Off)
                {
                    return;
                }

                if (LivelloLogMessaggio >= livello)
                {
                    // The lock object is static, so appends from all instances are serialised.
                    lock (LogFileSem)
                    {

                        if (!Directory.Exists(Path.GetDirectoryName(logFilePath)))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
                        }

                        StreamWriter sw = new StreamWriter(logFilePath, true);
                        // Current-culture date and time, followed by the milliseconds.
                        string BrandName = DateTime.Now.ToString() + "." + DateTime.Now.Millisecond.ToString();
                        sw.WriteLine(String.Format("{0} {1}", BrandName, this));

                        sw.Close();
                    }
                }
            }
            catch (Exception ExceptionError)
            {
                // The fallback file is named after the log directory plus "_2.txt", so it sits
                // beside that directory, not inside it.
                StreamWriter swe = new StreamWriter(Path.GetDirectoryName(logFilePath) + "_2" + ".txt", true);

                swe.WriteLine("ID Error Number : ");
                swe.WriteLine(ExceptionError.Message);
                swe.Close();
            }
        }

        /// <summary>
        /// Writes regardless of log level and without taking the lock.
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
        /// Only integers defined in LivelloLog are accepted. Parse failures and undefined values
        /// fall back to Normal.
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
        /// Returns null when there is no HTTP context, no header or no IQUOTE prefix (matched in
        /// any case), and on any decoding failure.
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
    }
}
