/*
 * Schema migrations for database versions 21 through 34, each a private method that returns true
 * on success and false on failure. Every method passes the SQL text stored in its resource group
 * Resources.IQuoteDbVersioning._N to RunCommand one entry at a time, in index order starting at
 * _0, and stops at the first command that reports false. The methods share the class's connection
 * field and RunCommand helper, and none of them calls another. Any exception is caught, its
 * message logged through DataExchangeWriteLog under an ErrorID unique to the method, and turned
 * into a false result.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;


namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Applies four version-21 commands. The last two are format strings that receive a table
        /// name passed through TabellaBase.Encrypt rather than fixed text. Returns false without
        /// logging if the connection is missing or a command reports false.
        /// </summary>
        private bool MigrateFromVersion_21()
        {
            // This guard sits before the try, so a missing connection yields false with no log
            // entry.
            if (connection == null)
                return false;

            // Everything that can throw sits inside this block, including string.Format and
            // Encrypt below, so any exception ends up as a logged false instead of escaping to the
            // caller.
            try
            {
                // Each step runs only after the previous one returned true. A false result returns
                // at once and leaves the later resources unrun. Earlier steps stay as RunCommand
                // left them, because this method undoes nothing.
                if (this.RunCommand(Resources.IQuoteDbVersioning._21._0, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._21._1, CommandType.Text) == false)
                    return false;

                // The resource must hold a {0} placeholder, which receives the Encrypt output for
                // dbo.tblProducts. A malformed format string throws FormatException, which the
                // catch below logs as 3629.
                if (this.RunCommand(string.Format(Resources.IQuoteDbVersioning._21._2, TabellaBase.Encrypt("dbo.tblProducts")), CommandType.Text) == false)
                    return false;

                // Same format pattern as the previous step, this time with the Encrypt output for
                // iquote.tblProducts. The two resources therefore differ only in which table name
                // is substituted.
                if (this.RunCommand(string.Format(Resources.IQuoteDbVersioning._21._3, TabellaBase.Encrypt("iquote.tblProducts")), CommandType.Text) == false)
                    return false;
            }
            catch (Exception ex)
            {
                // Only the exception message is recorded, not the stack trace or the failing step,
                // so the ErrorID is what identifies which migration failed. The codes follow the
                // versions as 3629 plus (N − 21), so version 21 gives 3629 and version 30 gives
                // 3638.
                var provider = new DataExchangeWriteLog() { ErrorID = 3629, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                // Returning false instead of rethrowing means callers see the same result for a
                // thrown error as for a command that reported false. Only the thrown case leaves a
                // log entry.
                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the seven version-22 commands _0 to _6 in order, with the same connection guard and
        /// stop-on-first-false rule as version 21.
        /// </summary>
        private bool MigrateFromVersion_22()
        {
            if (connection == null)
                return false;

            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._22._0, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._22._1, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._22._2, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._22._3, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._22._4, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._22._5, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._22._6, CommandType.Text) == false)
                    return false;
            }
            catch (Exception ex)
            {
                // 3630 = 3629 + (22 − 21), which keeps the one-code-per-version pattern.
                var provider = new DataExchangeWriteLog() { ErrorID = 3630, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Version 23 has a single command, so the method's result is that command's result. It
        /// returns false instead if the connection is null or an exception is thrown.
        /// </summary>
        private bool MigrateFromVersion_23()
        {
            if (connection == null)
                return false;

            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._23._0, CommandType.Text) == false)
                    return false;
            }
            catch (Exception ex)
            {
                // ErrorID 3631 marks a thrown failure during the version-23 command.
                var provider = new DataExchangeWriteLog() { ErrorID = 3631, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the 31 version-24 commands _0 through _30, the largest group in this set. A false
        /// at step k leaves steps k+1 through _30 unrun.
        /// </summary>
        private bool MigrateFromVersion_24()
        {
            if (connection == null)
                return false;

            try
            {
                // Example: if _24._5 returns false, steps _0 to _4 have already run, the method
                // returns false at once, and nothing is logged because no exception occurred.
                if (this.RunCommand(Resources.IQuoteDbVersioning._24._0, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._1, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._2, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._3, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._4, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._5, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._6, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._7, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._8, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._9, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._10, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._11, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._12, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._13, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._14, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._15, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._16, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._17, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._18, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._19, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._20, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._21, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._22, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._23, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._24, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._25, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._26, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._27, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._28, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._29, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._24._30, CommandType.Text) == false)
                    return false;
            }
            catch (Exception ex)
            {
                // ErrorID 3632 marks a thrown failure in any of the 31 version-24 steps. The log
                // does not say which step it was.
                var provider = new DataExchangeWriteLog() { ErrorID = 3632, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }



        /// <summary>
        /// Runs the sixteen version-25 commands _0 to _15. Unlike versions 21 to 24 and 26, it has
        /// no connection check before the try. With no connection, the outcome therefore rests on
        /// what RunCommand does; a thrown exception still reaches the catch below.
        /// </summary>
        private bool MigrateFromVersion_25()
        {
            try
            {
                // The first command runs straight away, with no early return for a null
                // connection.
                if (this.RunCommand(Resources.IQuoteDbVersioning._25._0, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._1, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._2, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._3, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._4, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._5, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._6, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._7, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._8, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._9, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._10, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._11, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._12, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._13, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._14, CommandType.Text) == false)
                    return false;

                if (this.RunCommand(Resources.IQuoteDbVersioning._25._15, CommandType.Text) == false)
                    return false;
            }
            catch (Exception ex)
            {
                // ErrorID 3633 = 3629 + (25 − 21).
                var provider = new DataExchangeWriteLog() { ErrorID = 3633, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the four version-26 commands, storing each result in a named local before testing
        /// it. The locals are not read afterwards, so the flow is the same stop-on-first-false
        /// sequence as in the other methods.
        /// </summary>
        private bool MigrateFromVersion_26()
        {
            if (connection == null)
                return false;

            try
            {
                bool IQuoteDbCreationResult = this.RunCommand(Resources.IQuoteDbVersioning._26._0, CommandType.Text);
                if (IQuoteDbCreationResult == false)
                    return false;

                bool DBSArgomenti = this.RunCommand(Resources.IQuoteDbVersioning._26._1, CommandType.Text);
                if (DBSArgomenti == false)
                    return false;

                bool DBSArgomenti2 = this.RunCommand(Resources.IQuoteDbVersioning._26._2, CommandType.Text);
                if (DBSArgomenti2 == false)
                    return false;

                bool DBSArgomenti3 = this.RunCommand(Resources.IQuoteDbVersioning._26._3, CommandType.Text);
                if (DBSArgomenti3 == false)
                    return false;
            }
            catch (Exception ex)
            {
                // ErrorID 3634 marks a thrown failure in version 26.
                var provider = new DataExchangeWriteLog() { ErrorID = 3634, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the seven version-27 commands _0 to _6. Like every method from here to version 34,
        /// it has no connection check. The braces around each return do not change the flow.
        /// </summary>
        private bool MigrateFromVersion_27()
        {
            try
            {
                // A false from any step returns immediately, so later resources in this group are
                // never sent.
                if (this.RunCommand(Resources.IQuoteDbVersioning._27._0, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._27._1, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._27._2, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._27._3, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._27._4, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._27._5, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._27._6, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3635 = 3629 + (27 − 21).
                var provider = new DataExchangeWriteLog() { ErrorID = 3635, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the four version-28 commands _0 to _3, stopping at the first that reports false.
        /// </summary>
        private bool MigrateFromVersion_28()
        {
            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._28._0, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._28._1, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._28._2, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._28._3, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3636 identifies a thrown failure in version 28.
                var provider = new DataExchangeWriteLog() { ErrorID = 3636, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the four version-29 commands _0 to _3, following the same pattern as version 28.
        /// </summary>
        private bool MigrateFromVersion_29()
        {
            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._29._0, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._29._1, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._29._2, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._29._3, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3637 identifies a thrown failure in version 29.
                var provider = new DataExchangeWriteLog() { ErrorID = 3637, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Version 30 is a single command, and its result is the method's result unless an
        /// exception is thrown.
        /// </summary>
        private bool MigrateFromVersion_30()
        {
            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._30._0, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3638 = 3629 + (30 − 21).
                var provider = new DataExchangeWriteLog() { ErrorID = 3638, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the two version-31 commands. The second runs only if the first returned true.
        /// </summary>
        private bool MigrateFromVersion_31()
        {
            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._31._0, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._31._1, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3639 identifies a thrown failure in either version-31 step.
                var provider = new DataExchangeWriteLog() { ErrorID = 3639, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Version 32 is a single command. Its false or exception becomes the method's false.
        /// </summary>
        private bool MigrateFromVersion_32()
        {
            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._32._0, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3640 = 3629 + (32 − 21).
                var provider = new DataExchangeWriteLog() { ErrorID = 3640, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the twelve version-33 commands _0 to _11 in order. An exception from any of them
        /// ends the run and is logged under one code, so the log does not show which step threw.
        /// </summary>
        private bool MigrateFromVersion_33()
        {
            try
            {
                if (this.RunCommand(Resources.IQuoteDbVersioning._33._0, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._1, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._2, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._3, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._4, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._5, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._6, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._7, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._8, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._9, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._10, CommandType.Text) == false)
                {
                    return false;
                }

                if (this.RunCommand(Resources.IQuoteDbVersioning._33._11, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3641 identifies a thrown failure in version 33.
                var provider = new DataExchangeWriteLog() { ErrorID = 3641, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }


        /// <summary>
        /// Version 34 is a single command, the last migration in this set.
        /// </summary>
        private bool MigrateFromVersion_34()
        {
            try
            {
                // With only one step, a false here means nothing from version 34 was applied by
                // this method.
                if (this.RunCommand(Resources.IQuoteDbVersioning._34._0, CommandType.Text) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // ErrorID 3642 = 3629 + (34 − 21), which closes the sequence of codes from 3629 to
                // 3642.
                var provider = new DataExchangeWriteLog() { ErrorID = 3642, ErrorMessage = ex.Message };
                provider.WriteLogEntry();

                return false;
            }

            return true;
        }
    }
}
