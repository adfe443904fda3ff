using System;
using System.Windows.Forms;

namespace iQuoteReport.Structure
{
    public class WriteLog
    {
        public WriteLog()
        {
        }

        /// <summary>
        /// Only ErrorID and a message are written. An exception's message replaces ErrorString.
        /// Callers also pass descriptive text as ErrorID; such an entry is written with id 0.
        /// </summary>
        public void WriteToLog(string ErrorID, string ErrorString, Exception ex, int Level = 1, bool ShowMessageBox = false)
        {
            if (ex == null)
            {
                velsaVex.DataExchange.DataExchangeWriteLog dxWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                dxWriteLog.ErrorMessage = ErrorString;
                int.TryParse(ErrorID, out dxWriteLog.ErrorID);
                dxWriteLog.WriteLogEntry();
            }
            else
            {
                velsaVex.DataExchange.DataExchangeWriteLog dxWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                dxWriteLog.ErrorMessage = ex.Message;
                int.TryParse(ErrorID, out dxWriteLog.ErrorID);
                dxWriteLog.WriteLogEntry();
            }
        }
    }
}
