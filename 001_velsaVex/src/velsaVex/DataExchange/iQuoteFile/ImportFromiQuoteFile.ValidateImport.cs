/*
 * Checks that an imported DataSet holds every expected sheet with its required columns, and builds
 * localized description values for the import. ValidateImport walks a fixed map from sheet names
 * to column names, asks GetMissingColumns for the gaps in each table, and sends each problem to
 * LogResult. CreateLocalizedValue skips blank text, logs text longer than 60 characters, truncates
 * it, and registers the new value in CurrentExchange.ValoreLocalizzato.Lista.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using velsaVex.Models;
using ArticleImport;

namespace velsaVex.DataExchange.iQuoteFile
{
    #region Qui descrivo le colonne che devono essere presenti nel file di importazione per la Lista Articoli
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        /// <summary>
        /// Returns null for null, empty or whitespace input. Otherwise it returns a new
        /// ValoreLocalizzato with a fresh Guid, and the same instance is added to the current
        /// exchange's list. codice and target only feed the log text.
        /// </summary>
        internal ValoreLocalizzato CreateLocalizedValue(string value, string codice, string target, Guid? idDataExchangeProcess)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // Overlong text is logged but still imported in truncated form. A 75-character value
            // gives one log entry and keeps its first 60 characters. A value of exactly 60
            // characters is not logged and is kept whole.
            if (value.Length > 60)
            {
                DataExchangeWriteLog data_exchange_write_log = new(idDataExchangeProcess, null);
                // The process name joins three looked-up table strings with codice, target and the
                // full value before truncation.
                data_exchange_write_log.ProcessName = StringTable.GetParameterName(1035877) + codice + StringTable.GetParameterName(1035756) + target + StringTable.GetParameterName(1035781) + value;
                data_exchange_write_log.ErrorMessage = StringTable.GetParameterName(1035928);
                data_exchange_write_log.WriteLogEntry();
            }

            // The 60-character cut here must match the check above, so change both limits
            // together.
            ValoreLocalizzato descrizione = new ValoreLocalizzato
            {
                DescrizioneBase = value.Length > 60 ? value.Substring(0, 60) : value,
                Id = Guid.NewGuid()
            };
            // Each non-blank call adds a new entry even when the text repeats an earlier one,
            // because entries are never merged.
            CurrentExchange.ValoreLocalizzato.Lista.Add(descrizione);
            return descrizione;
        }

        /// <summary>
        /// Returns true only if every sheet in the map exists and contains all of its listed
        /// columns. It does not stop at the first failure, so every missing sheet and column is
        /// logged in one pass.
        /// </summary>
        internal bool ValidateImport(DataSet data, Guid? idDataExchangeProcess)
        {
            // Starts true and is only ever set to false.
            bool result = true;

            // Keys are sheet names and values are required column names, all resolved through
            // StringTable. The same column name can appear under several sheets, and each sheet is
            // checked on its own. The dictionary initializer throws if two keys resolve to the
            // same string.
            Dictionary<string, string[]> requiredColumns = new()
            {
                {
                    StringTable.GetParameterName(985928), [
                        StringTable.GetParameterName(1027000),
                        StringTable.GetParameterName(15319),
                        StringTable.GetParameterName(970279),
                        StringTable.GetParameterName(970292),
                        StringTable.GetParameterName(1027420),
                        StringTable.GetParameterName(970244),
                        StringTable.GetParameterName(970266),
                        StringTable.GetParameterName(970255),
                        StringTable.GetParameterName(1027202),
                        StringTable.GetParameterName(1027221),
                        StringTable.GetParameterName(1027250),
                        StringTable.GetParameterName(1027273),
                        StringTable.GetParameterName(1027391),
                        StringTable.GetParameterName(1027308),
                        StringTable.GetParameterName(1027362),
                        StringTable.GetParameterName(1027335),
                        StringTable.GetParameterName(22077),
                        StringTable.GetParameterName(17626),
                        StringTable.GetParameterName(929386),
                        StringTable.GetParameterName(1027466),
                        StringTable.GetParameterName(1027496)
                    ]
                },
                {
                    StringTable.GetParameterName(985939), [
                        StringTable.GetParameterName(1027984),
                        StringTable.GetParameterName(1028314),
                        StringTable.GetParameterName(1028273),
                        StringTable.GetParameterName(12940),
                        StringTable.GetParameterName(1028349)
                    ]
                },
                {
                    StringTable.GetParameterName(997014), [
                        StringTable.GetParameterName(1027984),
                        StringTable.GetParameterName(1029603),
                        StringTable.GetParameterName(1029642),
                        StringTable.GetParameterName(1036021),
                        StringTable.GetParameterName(1036036),
                        StringTable.GetParameterName(1036051),
                        StringTable.GetParameterName(1036066),
                        StringTable.GetParameterName(1029675),
                        StringTable.GetParameterName(24402)
                    ]
                },
                {
                    StringTable.GetParameterName(997049), [
                        StringTable.GetParameterName(1027984),
                        StringTable.GetParameterName(1030173),
                        StringTable.GetParameterName(1036083),
                        StringTable.GetParameterName(1036106),
                        StringTable.GetParameterName(1036129),
                        StringTable.GetParameterName(1036146),
                        StringTable.GetParameterName(1036183),
                        StringTable.GetParameterName(1036196),
                        StringTable.GetParameterName(1036205),
                        StringTable.GetParameterName(1036224),
                        StringTable.GetParameterName(970266),
                        StringTable.GetParameterName(1036235),
                        StringTable.GetParameterName(1036260),
                        StringTable.GetParameterName(1036293),
                        StringTable.GetParameterName(1036326),
                        StringTable.GetParameterName(1036337),
                        StringTable.GetParameterName(1036348),
                        StringTable.GetParameterName(1036375),
                        StringTable.GetParameterName(1036404),
                        StringTable.GetParameterName(24402),
                        StringTable.GetParameterName(1036427)
                    ]
                },
                {
                    StringTable.GetParameterName(997084), [
                        StringTable.GetParameterName(1027000),
                        StringTable.GetParameterName(1032370),
                        StringTable.GetParameterName(1032036),
                        StringTable.GetParameterName(1027984)
                    ]
                },
                {
                    StringTable.GetParameterName(997107), [
                        StringTable.GetParameterName(1032890),
                        StringTable.GetParameterName(8879),
                        StringTable.GetParameterName(12940)
                    ]
                },
                {
                    StringTable.GetParameterName(997156), [
                        StringTable.GetParameterName(8879),
                        StringTable.GetParameterName(24402),
                        StringTable.GetParameterName(1034932),
                        StringTable.GetParameterName(7952),
                        StringTable.GetParameterName(6217)
                    ]
                },
                {
                    StringTable.GetParameterName(997179), [
                        StringTable.GetParameterName(1035021),
                        StringTable.GetParameterName(1027984),
                        StringTable.GetParameterName(975768)
                    ]
                },
            };

            // Opening marker for the check; the matching summary is logged after the loop.
            LogResult(idDataExchangeProcess, "SheetSheckColumns", "Check all sheet and columns");
            foreach (KeyValuePair<string, string[]> column_set in requiredColumns)
            {
                string sheet_name = column_set.Key;

                // If data is null, the null-conditional access yields null for every sheet, so
                // each sheet is logged as missing and the result is false.
                DataTable? current_table = data?.Tables[sheet_name];
                if (current_table == null)
                {
                    LogResult(idDataExchangeProcess, "SheetSheckColumns", "Sheet='" + sheet_name + "'");
                    result = false;
                    // Without a table there are no columns to check, so the rest of the loop body
                    // is skipped for this sheet.
                    continue;
                }

                // Each missing column gets its own log entry, so a sheet lacking three columns
                // produces three entries.
                foreach (string column in GetMissingColumns(current_table, column_set.Value))
                {
                    LogResult(idDataExchangeProcess, "SheetSheckColumns", "Sheet:'" + sheet_name + "' Column:'" + column + "'");
                    result = false;
                }
            }

            // The summary reflects every check above, not just the last one.
            LogResult(idDataExchangeProcess, "SheetSheckColumns", result ? "Check all sheet and columns succeeded" : "Check all sheet and columns failed");

            return result;
        }



        /// <summary>
        /// Writes the same process name and message through DataExchangeWriteLog up to three times.
        /// The first write uses the process id, the second adds the extra true argument, and the
        /// third uses the parameterless constructor.
        /// </summary>
        void LogResult(Guid? idDataExchangeProcess, string processName, string message)
        {
            new DataExchangeWriteLog(idDataExchangeProcess, null)
            {
                ProcessName = processName,
                ErrorMessage = message
            }.WriteLogEntry();
            // The second write happens only when a process id is supplied, so a null id gives two
            // entries instead of three.
            if (idDataExchangeProcess != null)
            {
                new DataExchangeWriteLog(idDataExchangeProcess, null,
                        true)
                {
                    ProcessName = processName,
                    ErrorMessage = message
                }.WriteLogEntry();
            }

            new DataExchangeWriteLog()
            {
                ProcessName = processName,
                ErrorMessage = message
            }.WriteLogEntry();
        }

        /// <summary>
        /// Returns the requested names that the table's column collection does not contain, in the
        /// order given. The list is empty when all are present, and a name repeated in tokens is
        /// reported once per repeat.
        /// </summary>
        List<string> GetMissingColumns(DataTable table, IEnumerable<string> tokens)
        {
            List<string> requiredColumnsUnset = [];

            foreach (string column_name in tokens)
            {
                if (!table.Columns.Contains(column_name))
                {
                    requiredColumnsUnset.Add(column_name);
                }
            }

            return requiredColumnsUnset;
        }
    }
    #endregion
}
