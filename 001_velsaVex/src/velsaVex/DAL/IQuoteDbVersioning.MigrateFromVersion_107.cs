/*
 * Runs one database migration step for the partial IQuoteDbVersioning class by executing a fixed
 * series of text commands, each fetched from ResourceStrings.StringTable by numeric key and passed
 * to RunCommand. The commands run strictly in order and stop at the first one that reports
 * failure. Success or failure comes back as a bool, not as a thrown exception.
 */
using System;
using System.Data;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Returns true only once the first twenty-one commands have all succeeded. Commands that
        /// already ran are not undone here when a later one fails.
        /// </summary>
        private bool MigrateFromVersion_107()
        {
            try
            {
                // A false result returns at once, so each later command runs only after every
                // earlier one has succeeded; reordering the keys changes what each command can
                // rely on.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(425277), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(425543), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(425807), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(426075), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(426469), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(426863), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(427257), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(427633), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(428009), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(428385), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(428553), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(428953), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(429169), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(429309), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(429430), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(429620), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(430110), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(430386), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(430544), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(430708), CommandType.Text))
                    return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(430846), CommandType.Text))
                    return false;
                // The last command runs after all others, but its result is discarded. A false
                // result from it still lets the method return true; only an exception changes the
                // outcome.
                var ignoredUpdate = RunCommand(ResourceStrings.StringTable.GetParameterName(430992), CommandType.Text);
                return true;
            }
            catch (Exception ex)
            {
                // An exception from any lookup or command becomes a false result and is not passed
                // on to the caller.
                return false;
            }
        }
    }
}
