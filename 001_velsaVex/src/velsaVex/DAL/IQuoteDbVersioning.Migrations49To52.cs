/*
 * Runs the upgrade steps that take a database from version 49 through 52, with one private method
 * per starting version, each returning true only when every one of its commands succeeded. Every
 * method looks up its command texts in ResourceStrings.StringTable by numeric key and passes them
 * to RunCommand as CommandType.Text, in the fixed order written. The first command that reports
 * false ends the method at once with false, so the commands after it are not run in that call. Any
 * exception is caught, written to the log through DataExchangeWriteLog with an error ID and the
 * exception message, and turned into false, so the caller sees one boolean result per version
 * step.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Web;
using Newtonsoft.Json;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Upgrade step from version 49, the longest here with twenty-one commands. Each command
        /// must succeed before the next is attempted, so a false from the third command means only
        /// the first two ran.
        /// </summary>
        private bool MigrateFromVersion_49()
        {
            try
            {

                // The keys passed to GetParameterName rise through this method, and the commands
                // run in that written order. A new step belongs at the point where its command has
                // to run in the sequence, not wherever its key would sort.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(137378), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(137497), CommandType.Text))
                {
                    return false;
                }
 
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(137659), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(137817), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(137934), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(138041), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(138160), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(138290), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(138444), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(138590), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(139144), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(139267), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(139388), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(139614), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(139750), CommandType.Text))
                {
                    return false;
                }
                            
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(139877), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140007), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140143), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140270), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140404), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140525), CommandType.Text))
                {
                    return false;
                }

                // Reached only when all twenty-one RunCommand calls returned true.
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions thrown by RunCommand or by the string lookup land here. The log gets
                // ErrorID 3732 and the exception message, and the step reports false just as it
                // does when a command returns false.
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 3732,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Upgrade step from version 50, made of a single command. Its result is that command's
        /// result unless an exception is thrown.
        /// </summary>
        private bool MigrateFromVersion_50()
        {
            try
            {

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140650), CommandType.Text))
                {
                    return false;
                }
               

                return true;
            }
            catch (Exception ex)
            {
                // Logged with ErrorID 4058, the same ID used by the version 51 and 52 steps, so
                // only the message text tells a failure in one of these three steps from the
                // others.
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 4058,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Upgrade step from version 51, also a single command, with the same stop-and-log handling
        /// as the step before it.
        /// </summary>
        private bool MigrateFromVersion_51()
        {
            try
            {

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140828), CommandType.Text))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 4058,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Upgrade step from version 52, with three commands run in order. A false from the first
        /// or second command leaves the later ones unrun in this call.
        /// </summary>
        private bool MigrateFromVersion_52()
        {
            try
            {

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(140994), CommandType.Text))
                {
                    return false;
                }
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(141142), CommandType.Text))
                {
                    return false;
                }

                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(141249), CommandType.Text))
                {
                    return false;
                }

                // True only after all three commands succeeded.
                return true;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 4058,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }
    }
}
