/*
 * Runs a fixed sequence of text commands for each version number from 54 to 66. Each private
 * MigrateFromVersion_N method fetches each command string from
 * ResourceStrings.StringTable.GetParameterName by a numeric key and hands it to the class's
 * RunCommand with CommandType.Text. Calls run strictly in the listed order, and a method returns
 * true only when every one of its RunCommand calls returned true. The first false return from
 * RunCommand ends the method on the spot, so the rest of that version's commands never run. Any
 * exception is caught, written through DataExchangeWriteLog with a per-method ErrorID and the
 * exception message, and reported as false.
 */
using velsaVex.DataExchange;
using System;
using System.Data;
using System.Data.SqlClient;


namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Runs the command under key 201091 and then the one under key 201212. The second runs
        /// only if the first returned true. A thrown exception is logged with ErrorID 4058 and
        /// returns false, the same result a failed command gives.
        /// </summary>
        private bool MigrateFromVersion_54()
        {
            // The try covers the string lookups as well as the RunCommand calls, so an exception
            // from GetParameterName is caught and logged the same way.
            try
            {
                // CommandType.Text tells the command layer to treat the string as literal command
                // text, not as the name of a stored procedure.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(201091), CommandType.Text) == false)
                {
                    // Returning here skips key 201212. This method does nothing to undo whatever
                    // the first command already did.
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(201212), CommandType.Text) == false)
                {
                    return false;
                }

                // Reached only after both calls returned true.
                return true;
            }
            catch (Exception ex)
            {
                // The log object gets only ErrorID and the exception's Message text. The exception
                // type and stack trace are not passed on.
                new DataExchangeWriteLog { ErrorID = 4058, ErrorMessage = ex.Message }.WriteLogEntry();
                // An exception and a false from RunCommand both end up as false, so a caller
                // cannot tell them apart from the return value alone.
                return false;
            }
        }

        /// <summary>
        /// Runs keys 201325, 201637 and 201957 in that order, stopping at the first false. It
        /// shares ErrorID 4058 with version 54.
        /// </summary>
        private bool MigrateFromVersion_55()
        {
            try
            {
                // If this first call returns false, neither 201637 nor 201957 is run.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(201325), CommandType.Text) == false)
                {
                    return false;
                }

                // Reached only when 201325 succeeded.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(201637), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the last command for this version. If it returns false, the first two
                // have run but the method still returns false.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(201957), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Because ErrorID 4058 is also used for version 54, only the logged message text
                // shows which of the two methods threw.
                new DataExchangeWriteLog { ErrorID = 4058, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs the single command under key 202117. An exception is logged with ErrorID 4154.
        /// </summary>
        private bool MigrateFromVersion_56()
        {
            try
            {

                // With a single command, the method's result is exactly this call's result, unless
                // something throws.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(202117), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // This ErrorID, 4154, is used only by this method among those shown.
                new DataExchangeWriteLog { ErrorID = 4154, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs the single command under key 202285. An exception is logged with ErrorID 4164.
        /// </summary>
        private bool MigrateFromVersion_57()
        {
            try
            {

                // If this returns false, the method returns false without logging. Only an
                // exception produces a log entry here.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(202285), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // This ErrorID, 4164, belongs to this method alone among those shown.
                new DataExchangeWriteLog { ErrorID = 4164, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs key 202541 and then key 202683, stopping at the first false. An exception is logged
        /// with ErrorID 4180.
        /// </summary>
        private bool MigrateFromVersion_58()
        {
            try
            {

                // A false here means 202683 is never run.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(202541), CommandType.Text) == false)
                {
                    return false;
                }

                // Runs only after 202541 returned true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(202683), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // This ErrorID, 4180, belongs to this method alone among those shown.
                new DataExchangeWriteLog { ErrorID = 4180, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs the single command under key 202827. An exception is logged with ErrorID 4187,
        /// which versions 60 through 64 also use.
        /// </summary>
        private bool MigrateFromVersion_59()
        {
            try
            {

                // A false result returns false without any log entry.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(202827), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // This ErrorID, 4187, is shared with versions 60 to 64, so only the message text
                // identifies the failing method.
                new DataExchangeWriteLog { ErrorID = 4187, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Makes twenty-four RunCommand calls in a fixed order, from key 202942 through key 228428.
        /// The first false stops the method. For example, if 202942 returns true and 205070 returns
        /// false, the method returns false after two calls and the remaining twenty-two never run.
        /// </summary>
        private bool MigrateFromVersion_60()
        {
            try
            {

                // This is the first command of the sequence. A false here means nothing else in
                // this version runs.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(202942), CommandType.Text) == false)
                {
                    return false;
                }

                // Runs only after 202942 returned true. Each later call likewise depends on every
                // call before it returning true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(205070), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(207088), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(208806), CommandType.Text) == false)
                {
                    return false;
                }

                // Reaching this call means the first four calls all returned true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(210482), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(212182), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(214034), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(215436), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(216886), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the tenth call. A false here leaves fourteen calls unrun.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(218354), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(219798), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(221272), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(222750), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(222750), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(222750), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(222750), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(222750), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(224154), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(224154), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(224154), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(224154), CommandType.Text) == false)
                {
                    return false;
                }

                // From here on, each call uses a new key: 225642, then 227032, then 228428.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(225642), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(227032), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the last command. Only when it returns true does the method report
                // success.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(228428), CommandType.Text) == false)
                {
                    return false;
                }

                // Reached only if all twenty-four calls returned true and nothing threw.
                return true;
            }
            catch (Exception ex)
            {
                // This is the same ErrorID 4187 as version 59, so a log entry with this number
                // could come from any of versions 59 to 64.
                new DataExchangeWriteLog { ErrorID = 4187, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Makes eighteen RunCommand calls in order, from key 229496 to key 239232, stopping at the
        /// first false. An exception is logged with ErrorID 4187.
        /// </summary>
        private bool MigrateFromVersion_61()
        {
            try
            {

                // A false from this first call leaves all seventeen later commands unrun.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(229496), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(230790), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(230932), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the fourth call. It runs only if 229496, 230790 and 230932 all returned
                // true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(232998), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(233132), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(233482), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(233664), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(234010), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(234190), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(234488), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(234644), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the twelfth call. If it fails, six commands remain unrun.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(236536), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(236688), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(236990), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(237166), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(238802), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(238946), CommandType.Text) == false)
                {
                    return false;
                }

                // The final call. The method reports true only if this returns true as well.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(239232), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // The same ErrorID 4187 is shared with versions 59, 60 and 62 to 64.
                new DataExchangeWriteLog { ErrorID = 4187, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs the single command under key 239392. An exception is logged with ErrorID 4187.
        /// </summary>
        private bool MigrateFromVersion_62()
        {
            try
            {

                // The method's result is this call's result, unless it throws.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(239392), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message tells this method's log entries apart from those of
                // the other versions that use 4187.
                new DataExchangeWriteLog { ErrorID = 4187, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs key 240798 and then key 240970, stopping at the first false. An exception is logged
        /// with ErrorID 4187.
        /// </summary>
        private bool MigrateFromVersion_63()
        {
            try
            {

                // If this returns false, 240970 is not attempted.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(240798), CommandType.Text) == false)
                {
                    return false;
                }

                // Runs only after 240798 succeeded.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(240970), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // ErrorID 4187 again, as in versions 59 to 62 and 64.
                new DataExchangeWriteLog { ErrorID = 4187, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Makes fourteen RunCommand calls in order, from key 241228 to key 243512, stopping at the
        /// first false. An exception is logged with ErrorID 4187.
        /// </summary>
        private bool MigrateFromVersion_64()
        {
            try
            {

                // The first of fourteen calls. A false here ends the method before any other
                // command runs.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241228), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241283), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241459), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241576), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the fifth call. It runs only if the four before it returned true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241677), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241776), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241891), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(241990), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(242087), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(242206), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(242398), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(242610), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(242796), CommandType.Text) == false)
                {
                    return false;
                }

                // The last call. If it returns false, the thirteen earlier commands have already
                // run.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(243512), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // This is the last method here to log with ErrorID 4187.
                new DataExchangeWriteLog { ErrorID = 4187, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Makes thirty-three RunCommand calls in order, from key 244256 to key 250260. The first
        /// two are checked together and the third is held in a local. The rest follow the usual
        /// one-call-per-check pattern. An exception is logged with ErrorID 4294.
        /// </summary>
        private bool MigrateFromVersion_65()
        {
            try
            {
                // The result is kept in companyInfoResult instead of being tested inline, but it
                // is still checked before anything else runs.
                bool companyInfoResult = RunCommand(ResourceStrings.StringTable.GetParameterName(244256), CommandType.Text);
                // The || short-circuits. If companyInfoResult is false, the command under 244434
                // is never run and the method returns false. If companyInfoResult is true, 244434
                // runs, and a false from it also returns false.
                if (companyInfoResult == false || RunCommand(ResourceStrings.StringTable.GetParameterName(244434), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the third call, reached only when both 244256 and 244434 returned true.
                bool settingResult = RunCommand(ResourceStrings.StringTable.GetParameterName(244618), CommandType.Text);
                // A false stored in settingResult ends the method before key 244802 is tried.
                if (settingResult == false)
                {
                    return false;
                }

                // Every result is checked, and the first false result ends
                // the method with the later scripts not run.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(244802), CommandType.Text) == false)
                {
                    // Returning here leaves the twenty-nine commands from 244954 onward unrun.
                    return false;
                }

                // This is the first of twenty-nine calls that each follow the same
                // check-and-return pattern.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(244954), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(245114), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(245270), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(245430), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(245580), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(245738), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(245896), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(246064), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(246230), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(246416), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(246582), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(246768), CommandType.Text) == false)
                {
                    return false;
                }

                // The twelfth of those twenty-nine. It runs only if every earlier call in the
                // method returned true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(246934), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(247120), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(247286), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(247472), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(247638), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(247804), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(247970), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(248138), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(248296), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(248458), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(248618), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(248782), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(248952), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(249124), CommandType.Text) == false)
                {
                    return false;
                }

                if (RunCommand(ResourceStrings.StringTable.GetParameterName(249284), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the second-to-last call, using key 249756.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(249756), CommandType.Text) == false)
                {
                    return false;
                }

                // This is the final call. A true here, with all before it true, is the only way
                // the method returns true.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(250260), CommandType.Text) == false)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // ErrorID 4294 is also used by version 66.
                new DataExchangeWriteLog { ErrorID = 4294, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Runs the single command under key 250774. An exception is logged with ErrorID 4294.
        /// </summary>
        private bool MigrateFromVersion_66()
        {
            try
            {

                // The method returns false without logging when this call returns false.
                if (RunCommand(ResourceStrings.StringTable.GetParameterName(250774), CommandType.Text) == false)
                {
                    return false;
                }

                // Reached only when the one command returned true.
                return true;
            }
            catch (Exception ex)
            {
                // This is the same ErrorID as version 65, so the message text is what shows which
                // of the two threw.
                new DataExchangeWriteLog { ErrorID = 4294, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        #endregion
    }
}
