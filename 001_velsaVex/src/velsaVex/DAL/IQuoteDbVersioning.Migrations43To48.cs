/*
 * Applies the database changes that step the schema from version 43 up through version 48, with
 * one private method for each starting version. Each method looks up a command string in
 * ResourceStrings.StringTable by numeric key and passes it, in a fixed order, to RunCommand, which
 * reports success as a bool. The first false result stops the method and returns false, so the
 * later commands in that method are skipped, and this code does not undo the earlier ones. Only
 * the version 48 step catches exceptions, logging them through DataExchangeWriteLog. In the other
 * steps, an exception from the lookup or from RunCommand passes up to the caller.
 */
using velsaVex.DataExchange;
using System;
using System.Data;



namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Runs 70 text commands one after another for the step out of version 43. The method
        /// returns true only when every one of them reports success, and it returns false at the
        /// first one that does not. Nothing here rolls back, so a failure at command n leaves
        /// commands 1 to n-1 of this step applied, and running the method again sends those
        /// commands again.
        /// </summary>
        private bool MigrateFromVersion_43()
        {
            // GetParameterName resolves each key to the text sent with CommandType.Text. Swapping
            // two of these calls changes the order in which the database receives the commands,
            // because each call runs only after the one above it returns true.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(100323), CommandType.Text))
                return false;

            // Follows the same pattern as the call above: if this returns false, none of the
            // remaining 68 commands in this method is looked up or run.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(100505), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(100687), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(100869), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(101051), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(101233), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(101415), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(101597), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(101779), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(101961), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(102143), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(102325), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(102507), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(102689), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(102871), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(103053), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(103235), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(103417), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(103599), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(103781), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(103963), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(104145), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(104327), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(104509), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(104691), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(104873), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(105055), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(105237), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(105419), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(105601), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(105783), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(105965), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(106147), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(106329), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(106511), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(106693), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(106875), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(107057), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(107239), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(107421), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(107603), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(107785), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(107967), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(108149), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(108331), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(108513), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(108695), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(108877), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(109059), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(109241), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(109423), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(109605), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(109787), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(109969), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(110151), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(110333), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(110515), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(110697), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(110879), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(111061), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(111243), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(111425), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(111607), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(111789), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(111971), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(112153), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(112335), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(112517), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(112699), CommandType.Text))
                return false;

            // This is the last of the 70 commands. A command added to this step needs its own key
            // and the same if-return wrapper, or its failure would not stop the step.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(112881), CommandType.Text))
                return false;

            // Reached only when all 70 calls returned true, which tells the caller the step out of
            // version 43 finished.
            return true;
        }


        /// <summary>
        /// Step out of version 44: three text commands followed by two stored procedure calls. Any
        /// false result stops the method before the rest of its commands run.
        /// </summary>
        private bool MigrateFromVersion_44()
        {
            // If this first text command fails, none of the later commands in this step runs,
            // including the two procedure calls below.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(113063), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(113387), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(113729), CommandType.Text))
                return false;

            // From here on, the looked-up string is passed with CommandType.StoredProcedure, so
            // RunCommand receives it as a procedure name and not as a SQL batch. These two calls
            // run only after all three text commands above have succeeded.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(119231), CommandType.StoredProcedure))
                return false;

            // This second procedure call is checked like the others. A false here still fails the
            // whole step, even though the three text commands and the first procedure have already
            // run.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(119284), CommandType.StoredProcedure))
                return false;
            

            // Reached only after all five commands returned true.
            return true;
        }

        /// <summary>
        /// Step out of version 45, made up of two text commands. The second runs only if the first
        /// returns true.
        /// </summary>
        private bool MigrateFromVersion_45()
        {
            // For example, if this call returns false, the method returns false without looking up
            // key 119428.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(119307), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(119428), CommandType.Text))
                return false;

            // True means both commands of this step reported success.
            return true;
        }


        /// <summary>
        /// Step out of version 46, made up of two text commands, with the same rule that the first
        /// false result ends the step.
        /// </summary>
        private bool MigrateFromVersion_46()
        {
            // A false here returns before key 120518 is resolved, so the second command never
            // reaches the database.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(119872), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(120518), CommandType.Text))
                return false;


            // Reached only when both commands succeeded.
            return true;
        }


        /// <summary>
        /// Step out of version 47: 40 text commands run in the order written, following the same
        /// stop-at-first-false rule as the steps above. As in version 43, a failure partway through
        /// leaves the earlier commands of this step in place, and a repeat run sends them again.
        /// </summary>
        private bool MigrateFromVersion_47()
        {
            // The first of the 40 commands. Every later call in this method depends on this one
            // returning true.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(120702), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(122154), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(122386), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(122588), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(125318), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(125928), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(126088), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(126272), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(126448), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(126648), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(126856), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(127416), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(127970), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(129044), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(129228), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(129444), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(130392), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(131312), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(131520), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(131742), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(131934), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(132162), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(132430), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(132708), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(133020), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(133278), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(133546), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(133874), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(134050), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(134244), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(134456), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(134702), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(134926), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(135132), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(135360), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(135570), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(135828), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(136082), CommandType.Text))
                return false;

            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(136280), CommandType.Text))
                return false;

            // The last of the 40 commands. The return below is reached only after all of them
            // returned true.
            if (!RunCommand(ResourceStrings.StringTable.GetParameterName(136496), CommandType.Text))
                return false;


            return true;
        }




        /// <summary>
        /// Step out of version 48: three text commands run inside a try block. Unlike the earlier
        /// steps, an exception here is logged and turned into a false result, so the caller sees
        /// the same false for a thrown error as for a command that reported failure.
        /// </summary>
        private bool MigrateFromVersion_48()
        {
            // The try covers the string lookups as well as the RunCommand calls, so an exception
            // from GetParameterName is caught along with one from RunCommand.
            try
            {

                // A false result here returns straight out of the try. The catch does not run, and
                // this method logs nothing for that case.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(136752), CommandType.Text))
                {
                    return false;
                }


                // Runs only after the first command succeeded. A false here skips the third
                // command.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(136890), CommandType.Text))
                {
                    return false;
                }


                // The third and last command. Together with the two above, it makes up the whole
                // step out of version 48.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(137204), CommandType.Text))
                {
                    return false;
                }


                // Reached only when all three commands returned true and nothing threw.
                return true;
            }
            catch (Exception ex)
            {
                // Builds a log entry from the fixed error ID 3732 and ex.Message. Only the message
                // is recorded, so the exception type and stack trace are not kept in this entry.
                var dataExchangeWriteLog = new DataExchangeWriteLog() { ErrorID = 3732, ErrorMessage = ex.Message };
                // This call sits inside the catch block, so if WriteLogEntry throws, that
                // exception leaves this method without being caught.
                dataExchangeWriteLog.WriteLogEntry();

                // Returns false after logging, so the caller handles the exception the same way as
                // a command that failed.
                return false;
            }
        }


    }
}
