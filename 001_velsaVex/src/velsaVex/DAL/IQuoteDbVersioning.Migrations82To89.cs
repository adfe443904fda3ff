/*
 * Upgrades the quote database schema one version step at a time: each MigrateFromVersion_N method
 * fetches a fixed list of SQL texts from ResourceStrings.StringTable by numeric key and hands each
 * one to RunCommand as CommandType.Text, in the order written. A method returns true only when
 * every one of its statements reported success. The first false from RunCommand returns false at
 * once, so the remaining statements of that step are skipped. Any exception thrown while fetching
 * or running a statement is caught, written through DataExchangeWriteLog with an ErrorID and the
 * exception message, and turned into false. The methods read or write no fields in this file, and
 * all database work goes through RunCommand.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using velsaVex.DataExchange;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        #region Migration 82 to 83

        /// <summary>
        /// Applies the step labelled 82 to 83 by running five statements. The method name carries
        /// the starting version, so each MigrateFromVersion_N moves the schema from N to N+1, as
        /// its region says.
        /// </summary>
        private bool MigrateFromVersion_82()
        {
            try
            {
                // Declared without a value and reassigned for each statement, so it always holds
                // the text that is about to run.
                string sql;

                // The numeric argument is only a lookup key into the string table, and the SQL
                // text itself is stored there, so changing what this statement does means changing
                // the table entry rather than this method.
                sql = ResourceStrings.StringTable.GetParameterName(275350);
                // A false result stops the step here: the statements after this one are not run,
                // and nothing in this method undoes what the earlier ones already did.
                if (!RunCommand(sql, CommandType.Text))
                {
                    // No log entry is written on this path, so any reporting of a false result is
                    // left to RunCommand.
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(275576);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(275697);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(275847);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(275999);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                // Reached only when all five RunCommand calls returned true.
                return true;
            }
            catch (Exception ex)
            {
                // Catches exceptions from both the string lookup and RunCommand. An exception
                // thrown by WriteLogEntry itself would leave this method uncaught.
                new DataExchangeWriteLog()
                {
                    // The 83 and 84 steps log the same ErrorID, so in the log only ErrorMessage
                    // tells those three apart. The exception type and stack trace are not passed
                    // on, because only ex.Message is set.
                    ErrorID = 5110,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                // A thrown exception reaches the caller the same way as a RunCommand failure, as
                // plain false.
                return false;
            }

        }

        #endregion

        #region Migration 83 to 84

        /// <summary>
        /// Single-statement step: its result is exactly whether that one command succeeded, with
        /// exceptions turned into false after logging.
        /// </summary>
        private bool MigrateFromVersion_83()
        {
            try
            {
                string sql = ResourceStrings.StringTable.GetParameterName(276161);

                // With one statement, this single check decides the whole step.
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5110,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Migration 84 to 85 

        /// <summary>
        /// The largest step, with 38 statements run strictly in the listed order. A failure at any
        /// point returns false with the earlier statements of this step already run and the later
        /// ones never attempted, and nothing in this method rolls the earlier ones back.
        /// </summary>
        private bool MigrateFromVersion_84()
        {
            try
            {
                // Declared with its first value here, then reused for each later statement of the
                // step.
                string sql = ResourceStrings.StringTable.GetParameterName(276817);

                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(278379);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(278559);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(278959);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(279213);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(279621);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(279879);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(280287);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(280545);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(282381);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(282579);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(283119);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(283461);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(284049);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(284415);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(284514);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(284648);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(284782);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(284916);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(285056);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(285181);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(285311);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(285457);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(285570);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                // Adding a statement means adding another lookup-and-check pair like this one.
                // Without the if check, the step would carry on past a failed statement and still
                // report true at the end.
                sql = ResourceStrings.StringTable.GetParameterName(287068);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(287216);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(287552);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(287742);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288120);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288330);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288468);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288606);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288736);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288866);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(288996);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(289134);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(289380);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(289512);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                // Reached only after all 38 statements succeeded.
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5110,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Migration 85 to 86

        /// <summary>
        /// Two statements, and the second runs only if the first returned true.
        /// </summary>
        private bool MigrateFromVersion_85()
        {
            try
            {
                string sql = ResourceStrings.StringTable.GetParameterName(302420);

                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(302550);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    // From this step on, the ErrorID differs from the earlier steps: 5195 here and
                    // in the 86 step, 5232 for 87, and 5316 for 88 and 89.
                    ErrorID = 5195,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Migration 86 to 87

        /// <summary>
        /// Five statements in fixed order, with the same stop-at-first-failure rule and the same
        /// log ID as the previous step.
        /// </summary>
        private bool MigrateFromVersion_86()
        {
            try
            {
                string sql = ResourceStrings.StringTable.GetParameterName(302657);

                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(304253);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(304407);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(304755);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(304957);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5195,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Migration 87 to 88 

        /// <summary>
        /// Fourteen statements under the same rule. For example, if RunCommand returns false for
        /// the fourth one (key 305914), the method returns false after three statements have
        /// succeeded, and the remaining ten are never attempted.
        /// </summary>
        private bool MigrateFromVersion_87()
        {
            try
            {
                string sql;

                sql = ResourceStrings.StringTable.GetParameterName(305082);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(305232);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(305440);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(305914);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(306224);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(306564);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(306756);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(308906);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(309136);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(309820);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(310246);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(310754);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(311112);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(311648);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    // Among the steps here, only this one uses 5232, so a log entry with this ID
                    // points to the 87 to 88 migration.
                    ErrorID = 5232,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Migration 88 to 89 

        /// <summary>
        /// Compact form of a one-statement step: RunCommand's result is returned as it is, so true
        /// and false mean the same as in the longer methods.
        /// </summary>
        private bool MigrateFromVersion_88()
        {
            try
            {
                // The lookup happens inside the try, so an exception from GetParameterName is
                // logged and returned as false just like one from RunCommand.
                return RunCommand(ResourceStrings.StringTable.GetParameterName(312020), CommandType.Text);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    // The 89 to 90 step logs the same ID, so the message is what distinguishes a
                    // failure here from one there.
                    ErrorID = 5316,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Migration 89 to 90 

        /// <summary>
        /// Two statements run in order under the same stop-at-first-failure rule. The second runs
        /// only when the first returned true.
        /// </summary>
        private bool MigrateFromVersion_89()
        {
            try
            {
                string sql;

                sql = ResourceStrings.StringTable.GetParameterName(314392);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = ResourceStrings.StringTable.GetParameterName(314522);
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5316,
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                // The caller receives only false, with no indication of which of the two
                // statements failed beyond the logged message, and no log entry at all when
                // RunCommand returned false instead of throwing.
                return false;
            }
        }

        #endregion
    }
}
