/*
 * Runs a fixed, ordered series of text commands, each fetched from the string table by numeric id
 * and executed through RunCommand. A step whose command fails is logged with its one-based step
 * number, and the loop goes on to the next step. Only an exception ends the run early: it is
 * logged and the method returns false.
 */
using velsaVex.DataExchange;
using System;
using System.Data;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        private bool MigrateFromVersion_53()
        {
            try
            {
                // Array order is execution order, so later commands run after earlier ones.
                int[] stepCommandIds =
                {
                    141360, 142623, 143667, 151521, 159335, 159557, 159813, 160003,
                    160249, 160483, 160815, 161097, 161357, 161657, 161903, 162187,
                    162459, 162787, 163077, 163377, 163681, 164057, 164347, 164663,
                    165049, 165571, 166193, 166763, 167253, 167787, 168621, 169451,
                    170735, 171487, 171723, 172229, 172413, 172981, 174033, 174237,
                    174469, 174669, 174859, 175129, 175421, 175731, 176061, 176473,
                    176923, 177431, 177905, 178411, 178927, 180269, 181357, 182635,
                    183971, 185015, 186021, 187281, 188389, 189573, 190697, 191979,
                    193299, 194423, 195511, 196791, 198121, 198973, 199825, 200471
                };

                // Starts at one, so the first id is reported as step 1.
                int StepId = 1;
                foreach (int commandId in stepCommandIds)
                {
                    if (!RunCommand(ResourceStrings.StringTable.GetParameterName(commandId), CommandType.Text))
                    {
                        // The logged message is a string-table format whose placeholder is filled
                        // with StepId.
                        new DataExchangeWriteLog { ErrorID = 4117, ErrorMessage = string.Format(ResourceStrings.StringTable.GetParameterName(142572), StepId) }
                            .WriteLogEntry();
                    }
                    StepId++;
                }

                // Reached once every step has been attempted, including steps whose commands
                // failed.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as one from a string lookup or RunCommand, stops the
                // remaining steps.
                new DataExchangeWriteLog { ErrorID = 4058, ErrorMessage = ex.Message }
                    .WriteLogEntry();

                return false;
            }
        }
    }
}
