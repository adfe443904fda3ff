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
        /// ErrorID must parse as an int, or this throws FormatException.
        /// </summary>
        public void WriteToLog(string ErrorID, string ErrorString, Exception ex, int Level = 1, bool ShowMessageBox = false)
        {
            if (ex == null)
            {
                velsaVex.DataExchange.DataExchangeWriteLog dxWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                dxWriteLog.ErrorMessage = ErrorString;
                dxWriteLog.ErrorID = int.Parse(ErrorID);
                dxWriteLog.WriteLogEntry();
            }
            else
            {
                velsaVex.DataExchange.DataExchangeWriteLog dxWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                dxWriteLog.ErrorMessage = ex.Message;
                dxWriteLog.ErrorID = int.Parse(ErrorID);
                dxWriteLog.WriteLogEntry();
            }
        }
    }
}
