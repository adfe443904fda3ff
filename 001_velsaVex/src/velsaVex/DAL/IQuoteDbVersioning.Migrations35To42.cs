/*
 * Each method here runs one numbered step, 35 through 42, as a fixed, ordered list of
 * CommandType.Text commands passed to RunCommand. The text of each command is looked up from
 * ResourceStrings.StringTable.GetParameterName by a numeric key, so the commands themselves do not
 * appear in this code. A step returns true only when every RunCommand call in it returns true. The
 * first false result ends the step, and the commands listed after it are not run. An exception
 * thrown inside a step is caught, logged through DataExchangeWriteLog with that step's own error
 * ID, and returned to the caller as false.
 */
using System;
using System.Data;
using velsaVex.DataExchange;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Step 35 runs thirteen commands in the listed order, and each must succeed before the
        /// next one is tried. For example, if the third command returns false, two commands have
        /// already run, the remaining ten are skipped, and the method returns false without writing
        /// a log entry.
        /// </summary>
        private bool MigrateFromVersion_35()
        {
            // The try covers both the key lookups and the RunCommand calls. An exception from
            // either one reaches the same catch and becomes a false result instead of propagating
            // to the caller.
            try
            {
                // Moving one of these lines changes the order in which the commands run. It also
                // changes which commands still run when an earlier one fails.
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(82241),CommandType.Text))
                {
                    // When RunCommand returns false, this method passes that on without writing
                    // anything to the log. The catch below handles only exceptions, not false
                    // results.
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(82368),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(84756),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(85144),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(85364),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(85748),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(85966),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(87866),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(88278),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(88522),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(88930),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(89172),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(89592),CommandType.Text))
                {
                    return(false);
                }
                // Reached only when all thirteen calls returned true.
                return(true);
            }
            catch(Exception error)
            {
                // The logger is a local object created for each failure. Only the exception's
                // Message is recorded with ErrorID 3643, so the entry identifies step 35 but not
                // which of its thirteen commands threw.
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3643;
                m_writeLog.ErrorMessage=error.Message;
                // After logging, the method still returns false, so a thrown exception and a
                // reported command failure look the same to the caller. Nothing in this method
                // reverses commands that ran before the failure.
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 36 has a single command, so its result is that command's result. If an exception
        /// occurs instead, it is logged with ErrorID 3644 and the step returns false.
        /// </summary>
        private bool MigrateFromVersion_36()
        {
            try
            {
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(89840),CommandType.Text))
                {
                    return(false);
                }

                return(true);
            }
            catch(Exception error)
            {
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3644;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 37 runs eleven commands and stops at the first one that returns false, the same
        /// pattern as step 35. Exceptions from any of the eleven are logged under ErrorID 3645.
        /// </summary>
        private bool MigrateFromVersion_37()
        {
            try
            {
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(89953),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(90099),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(90255),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(90603),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(90789),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(90959),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(91068),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(91202),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(91524),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(91704),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(91842),CommandType.Text))
                {
                    return(false);
                }
                // Reached only after all eleven commands succeeded.
                return(true);
            }
            catch(Exception error)
            {
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3645;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 38 has a single command. It returns that command's result, or false after logging
        /// ErrorID 3646 if an exception is thrown.
        /// </summary>
        private bool MigrateFromVersion_38()
        {
            try
            {
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(91965),CommandType.Text))
                {
                    return(false);
                }
                return(true);
            }
            catch(Exception error)
            {
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3646;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 39 runs thirty commands one after another. Each line runs its command only
        /// while bResult is still true, so the first reported failure skips the rest.
        /// </summary>
        private bool MigrateFromVersion_39()
        {
            // As in the other steps, the try covers every lookup and call. An exception from any
            // of the thirty lines goes to the same catch.
            try
            {
                // The first call sets bResult directly, and each later line combines its result
                // with the running value. After a false result, the remaining lines still execute
                // but only reassign false, because && does not evaluate its right side. To add a
                // command, add one more line in this form at the point in the sequence where it
                // should run.
                bool bResult=RunCommand(ResourceStrings.StringTable.GetParameterName(92109),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(92257),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(92405),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(92553),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(92701),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(92849),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(92997),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(93145),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(93293),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(93441),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(93589),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(93737),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(93885),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94033),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94181),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94329),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94477),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94625),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94773),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(94921),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95069),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95217),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95365),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95513),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95661),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95809),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(95957),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(96105),CommandType.Text);
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(96253),CommandType.Text);
                // This is the last command of the step. It is evaluated only when all twenty-nine
                // before it returned true.
                bResult=bResult&&RunCommand(ResourceStrings.StringTable.GetParameterName(96401),CommandType.Text);

                // This step returns true only when all thirty commands reported success.
                return(bResult);
            }
            catch(Exception error)
            {
                // A single error ID, 3704, covers all thirty commands. A log entry from this step
                // therefore cannot say which of them threw, only that step 39 failed with the
                // recorded message.
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3704;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 40 has a single command. Its result is that command's result, or false after
        /// logging ErrorID 3705 when an exception occurs.
        /// </summary>
        private bool MigrateFromVersion_40()
        {
            try
            {
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(96549),CommandType.Text))
                {
                    return(false);
                }
                return(true);
            }
            catch(Exception error)
            {
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3705;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 41 runs four commands in order and stops at the first one that returns false. For
        /// example, if the second returns false, the first has already run, the last two never run,
        /// and the method returns false.
        /// </summary>
        private bool MigrateFromVersion_41()
        {
            try
            {
                // Any exception from these four lines is logged under ErrorID 3731, which does not
                // identify which of the four commands threw.
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(96674),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(99740),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(99894),CommandType.Text))
                {
                    return(false);
                }
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(100044),CommandType.Text))
                {
                    return(false);
                }

                // Reached only when all four commands returned true.
                return(true);
            }
            catch(Exception error)
            {
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3731;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }

        /// <summary>
        /// Step 42 has a single command. It returns that command's result, or false after logging
        /// ErrorID 3732 if an exception is thrown.
        /// </summary>
        private bool MigrateFromVersion_42()
        {
            try
            {
                if(!RunCommand(ResourceStrings.StringTable.GetParameterName(100198),CommandType.Text))
                {
                    return(false);
                }
                return(true);
            }
            catch(Exception error)
            {
                // As in every step here, the exception is written to the log and turned into a
                // false result instead of propagating.
                DataExchangeWriteLog m_writeLog=new DataExchangeWriteLog();
                m_writeLog.ErrorID=3732;
                m_writeLog.ErrorMessage=error.Message;
                m_writeLog.WriteLogEntry();
                return(false);
            }
        }
    }
}
