/*
 * Runs one schema-migration step by executing a fixed sequence of text SQL commands through
 * RunCommand, each fetched from the string table by numeric key. The step reports a bool result: a
 * failed checked command or any exception stops it, and exceptions are written to the
 * data-exchange log.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using velsaVex.DataExchange;
namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        private bool MigrateFromVersion_118()
        {
            try
            {
                // If this first command fails, the step stops before any other command runs.
                if (!RunCommand(
                ResourceStrings.StringTable.GetParameterName(485869), CommandType.Text))
                    return false;


                // The results of these four commands are ignored, so a failure here does not stop
                // the step.
                RunCommand(
                ResourceStrings.StringTable.GetParameterName(488673), CommandType.Text);
                RunCommand(
                ResourceStrings.StringTable.GetParameterName(489049), CommandType.Text);

                RunCommand(
                ResourceStrings.StringTable.GetParameterName(489421), CommandType.Text);

                RunCommand(
                ResourceStrings.StringTable.GetParameterName(489783), CommandType.Text);

                // From here on, any failure returns false at once, and commands already run are
                // not undone in this method.
                if (!RunCommand(
                    ResourceStrings.StringTable.GetParameterName(490029), CommandType.Text)) return false;

                if (!RunCommand(
               ResourceStrings.StringTable.GetParameterName(491803), CommandType.Text)) return false;

                if (!RunCommand(
               ResourceStrings.StringTable.GetParameterName(491987), CommandType.Text)) return false;

                if (!RunCommand(
               ResourceStrings.StringTable.GetParameterName(492495), CommandType.Text)) return false;

                if (!RunCommand(
               ResourceStrings.StringTable.GetParameterName(492807), CommandType.Text)) return false;

                if (!RunCommand(
               ResourceStrings.StringTable.GetParameterName(493199), CommandType.Text)) return false;

                if (!RunCommand(
               ResourceStrings.StringTable.GetParameterName(493453), CommandType.Text)) return false;

                if (!RunCommand(
                ResourceStrings.StringTable.GetParameterName(494313), CommandType.Text)) return false;

                if (!RunCommand(
                    ResourceStrings.StringTable.GetParameterName(494467), CommandType.Text)) return false;

                // Reached only when every checked command succeeded.
                return true;
            }
            catch (Exception exException)
            {
                // Any exception from a command or a string lookup is logged under error ID 6057
                // with its message.
                var writelog = new DataExchangeWriteLog
                {
                    ErrorID = 6057,
                    ErrorMessage = exException.Message
                };
                writelog.WriteLogEntry();
                return false;
            }
        }
    }
}
