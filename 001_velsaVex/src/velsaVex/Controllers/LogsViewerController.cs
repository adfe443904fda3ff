using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Http;
using velsaVex.Models;
using System.Configuration;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Lists and returns the log files DataExchangeWriteLog writes: the day logs in its AppLocalPath
    /// and the job logs in its Jobs subfolder. Every action logs its failures and returns null.
    /// </summary>
    public class LogsViewerController : ControllerBase<Allegato>
    {
        public LogsViewerController() { }
        public LogsViewerController(string tenantName) : base(tenantName) { }
        public LogsViewerController(DAL.IQuoteContext db) : base(db) { }

        [Route("api/logsviewer/GetLogs")]
        [HttpGet]
        public List<string> GetLogs()
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(DataExchangeWriteLog.AppLocalPath);
                // GetFiles lists only the day logs directly in the log folder, so nothing from its
                // Jobs subfolder appears here. The names keep their extensions.
                FileInfo[] info = di.GetFiles();
                List<string> names = new List<string>();
                foreach (FileInfo fi in info)
                {
                    names.Add(fi.Name);
                }
                return names;
            }
            catch (Exception ex)
            {
                var hmmm = new DataExchangeWriteLog { ErrorID = 3297, ErrorMessage = ex.Message };
                hmmm.WriteLogEntry();

                return null;
            }
        }

        [HttpGet]
        [Route("api/logsviewer/GetLogContent/{logName}")]
        public string GetLogContent(string logName)
        {
            try
            {
                string logFolder = DataExchangeWriteLog.AppLocalPath;
                // Callers pass the name without ".txt", because the extension is always appended
                // here.
                string logFile = Path.Combine(logFolder, "" + logName + ".txt");
                // A name such as "..\x" resolves outside the log folder. It gets null without an error
                // log entry.
                if (!IsInsideFolder(logFolder, logFile))
                {
                    return null;
                }
                return System.IO.File.ReadAllText(logFile);
            }
            catch (Exception ex)
            {
                var hmmm = new DataExchangeWriteLog { ErrorID = 3298, ErrorMessage = ex.Message };
                hmmm.WriteLogEntry();
                return null;
            }
        }

        [Route("api/logsviewer/GetJobLogContent/{JoblogName}")]
        [HttpGet]
        public string GetJobLogContent(string JoblogName)
        {
            try
            {
                string jobLogFolder = Path.Combine(DataExchangeWriteLog.AppLocalPath, "Jobs");
                string jobLogFile = Path.Combine(jobLogFolder, "" + JoblogName + ".txt");
                if (!IsInsideFolder(jobLogFolder, jobLogFile))
                {
                    return null;
                }
                return System.IO.File.ReadAllText(jobLogFile);
            }
            catch (Exception ex)
            {
                // This uses the same code 3298 as GetLogContent, so log entries cannot tell the
                // two actions apart.
                var hmmm = new DataExchangeWriteLog { ErrorID = 3298, ErrorMessage = ex.Message };
                hmmm.WriteLogEntry();
                return null;
            }
        }

        private static bool IsInsideFolder(string folder, string filePath)
        {
            // The trailing separator stops a sibling folder from matching by prefix. With root
            // "C:\lib\Log\", "C:\lib\LogOld\a.txt" is rejected.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
