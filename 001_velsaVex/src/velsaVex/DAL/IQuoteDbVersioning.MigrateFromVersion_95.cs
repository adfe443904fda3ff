/*
 * Applies one schema migration step by fetching a series of command texts from the resource string
 * table by numeric id and running each one as a text command through RunCommand. The commands run
 * strictly in the order written. Only the first command's result, or an exception, can make the
 * step report failure. An exception is logged with a fixed error id.
 */
using System;
using System.Data;
using velsaVex.DataExchange;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {

        #region Individual Migration Functions
        /// <summary>
        /// Returns false if the first command reports false or if anything throws; otherwise
        /// returns true once every command has run.
        /// </summary>
        private bool MigrateFromVersion_95()
        {
            try
            {
                // This is the only result that is checked. A false result here ends the migration
                // before any later command runs.
                bool bIsPromoProductsToWebhooksConverted = RunCommand(ResourceStrings.StringTable.GetParameterName(325457), CommandType.Text);
                if (!bIsPromoProductsToWebhooksConverted) return false;

                // From this command on, a false result from RunCommand does not stop the sequence
                // or change the return value.
                bool bNeedToDropCPPCPWID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(325589), CommandType.Text);

                bool bNeedToDropCPC_PID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(325753), CommandType.Text);

                bool bNeedToDropCPEC_PID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(328493), CommandType.Text);

                bool bNeedToDropCPOPC_PID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(331245), CommandType.Text);

                bool bNeedToDropCPD_PID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(331475), CommandType.Text);

                bool bNeedToDropCPL_PID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(331719), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(331925), CommandType.Text);
                bool bNeedToDropCPOS_PID_IX = RunCommand(ResourceStrings.StringTable.GetParameterName(332161), CommandType.Text);
                bool bNeedToDropCPEC_PID_IX2 = RunCommand(ResourceStrings.StringTable.GetParameterName(332693), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(332947), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(333167), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(335939), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(336201), CommandType.Text);
                bool bNeedToDropCPEC_PID_IX3 = RunCommand(ResourceStrings.StringTable.GetParameterName(336437), CommandType.Text);
                bool bNeedToDropCPEC_PID_IX4 = RunCommand(ResourceStrings.StringTable.GetParameterName(336623), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(336889), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(337235), CommandType.Text);
                bool bNeedToDropCPEC_PID_IX5 = RunCommand(ResourceStrings.StringTable.GetParameterName(337465), CommandType.Text);
                // Runs string-table entry 332947 a second time, now after the commands issued
                // since its first run.
                RunCommand(ResourceStrings.StringTable.GetParameterName(332947), CommandType.Text);
                bool bNeedToDropCPEC_PID_IX6 = RunCommand(ResourceStrings.StringTable.GetParameterName(337699), CommandType.Text);
                RunCommand(ResourceStrings.StringTable.GetParameterName(337955), CommandType.Text);

                // Reaching this point means the first command succeeded and no call threw.
                return true;
            }
            catch (Exception e)
            {
                // Any exception from a lookup or command ends the sequence at that point. Its
                // message is logged under error ID 5405, and the method reports failure.
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 5405;
                log.ErrorMessage = e.Message;
                log.WriteLogEntry();
                return false;
            }
        }


        #endregion
    }
}
