/*
 * Checks an article-import DataSet before import and returns a severity code: 2 when the main
 * table is missing or empty, when required base columns are missing, or when an unexpected
 * exception occurs; 1 when only softer problems are found; 0 otherwise. Fatal checks run first and
 * return at once. Later checks collect problems without stopping. Each finding is written as a log
 * entry, and also as a second entry tied to processID when one is given. A run that gets past the
 * fatal checks ends with a summary entry carrying the final code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using velsaVex.DataExchange;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0, 1 or 2, never any other value. A null processID only skips the process-bound
        /// log copies, and validation runs the same way.
        /// </summary>
        internal int ValidateImportData(DataSet dataset, Guid? processID)
        {
            int numberOfErrors = 0;
            // Every name here must exist as a column of the main table, or validation stops with
            // 2. The first two names are also read per row further down, and the five names at
            // positions five to nine are repeated in intColumns.
            string[] requiredColumns = { StringTable.GetParameterName(6454), StringTable.GetParameterName(22077), StringTable.GetParameterName(15319), StringTable.GetParameterName(1036760), StringTable.GetParameterName(970244), StringTable.GetParameterName(970255), StringTable.GetParameterName(970266), StringTable.GetParameterName(970279), StringTable.GetParameterName(970292), StringTable.GetParameterName(970357), StringTable.GetParameterName(970382), StringTable.GetParameterName(970407), StringTable.GetParameterName(970434), StringTable.GetParameterName(1036787), StringTable.GetParameterName(1036810), StringTable.GetParameterName(929386) };
            string[] intColumns = { StringTable.GetParameterName(970244), StringTable.GetParameterName(970255), StringTable.GetParameterName(970266), StringTable.GetParameterName(970279), StringTable.GetParameterName(970292) };
            // The leading empty entry is filtered out by the language loop, so only the four
            // non-empty suffixes are checked. The unsuffixed id and parent columns are checked
            // separately, and a missing one there is fatal.
            string[] languageSuffixes = { "", StringTable.GetParameterName(1038665), StringTable.GetParameterName(1038674), StringTable.GetParameterName(1038683), StringTable.GetParameterName(1038692) };
            string processName = StringTable.GetParameterName(1038803);
            string mainTableName = StringTable.GetParameterName(985874);
            string idColumn = StringTable.GetParameterName(21226);
            string parentColumn = StringTable.GetParameterName(970782);

            DataTable table;
            int rowNum, emptyReqCols, contractNo, NCol;
            string message;

            try
            {
                // The start entry is written before any input check, so a null dataset still
                // leaves a start record. The process-bound copy under ErrorID 2000 is written only
                // when processID has a value.
                new DataExchangeWriteLog(processID, null, false) { ProcessName = processName, ErrorMessage = StringTable.GetParameterName(968555) }.Write();
                if (processID.HasValue == true)
                {
                    new DataExchangeWriteLog(processID, null, true) { ErrorID = 2000, ProcessName = processName, ErrorMessage = StringTable.GetParameterName(968555) }.Write();
                }
                // The checks that follow return 2 straight away. In those cases the summary entry
                // near the end of the method is never written.
                if (dataset == null || !dataset.Tables.Contains(mainTableName) || dataset.Tables[mainTableName] == null)
                {
                    message = StringTable.GetParameterName(1038826);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5183, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5183, ErrorMessage = message }.Write();
                    return 2;
                }
                table = dataset.Tables[mainTableName];
                if (table.Rows.Count == 0)
                {
                    message = StringTable.GetParameterName(1038958);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5183, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5183, ErrorMessage = message }.Write();
                    return 2;
                }

                // Keeps the order of requiredColumns, so a message listing several missing columns
                // names them in that order, joined by the separator from the string table.
                List<string> missingCols = requiredColumns.Where(col => !table.Columns.Contains(col)).ToList();
                if (missingCols.Any())
                {
                    message = StringTable.GetParameterName(1039059) + string.Join(StringTable.GetParameterName(929425), missingCols);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5184, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5184, ErrorMessage = message }.Write();
                    return 2;
                }
                bool hasINTERNAL_ID = table.Columns.Contains(idColumn);
                bool hasPARENT_ID = table.Columns.Contains(parentColumn);
                // The reported list holds only the missing id and/or parent column, so the message
                // names exactly what is absent.
                if (!hasINTERNAL_ID || !hasPARENT_ID)
                {
                    List<string> requiredCols = new List<string>();
                    if (!hasINTERNAL_ID) { requiredCols.Add(idColumn); }
                    if (!hasPARENT_ID) { requiredCols.Add(parentColumn); }
                    message = StringTable.GetParameterName(1039166) + string.Join(StringTable.GetParameterName(929425), requiredCols);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5184, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5184, ErrorMessage = message }.Write();
                    return 2;
                }

                // For each suffix, both idColumn+suffix and parentColumn+suffix must exist.
                // Missing language columns only raise the result to 1, and every suffix is still
                // checked, so several messages can be logged.
                foreach (string suffix in languageSuffixes.Where(s => !string.IsNullOrEmpty(s)))
                {
                    bool hasLanguageId = table.Columns.Contains(idColumn + suffix);
                    bool hasLanguageParent = table.Columns.Contains(parentColumn + suffix);
                    if (!hasLanguageId || !hasLanguageParent)
                    {
                        List<string> languageCols = new List<string>();
                        if (!hasLanguageId) { languageCols.Add(idColumn + suffix); }
                        if (!hasLanguageParent) { languageCols.Add(parentColumn + suffix); }
                        message = StringTable.GetParameterName(1039269) + suffix + StringTable.GetParameterName(976768) + string.Join(StringTable.GetParameterName(929425), languageCols);
                        if (processID.HasValue == true)
                        {
                            new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                        }
                        new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                        // Math.Max caps the soft result at 1. Ten soft problems still give 1, and
                        // nothing after the fatal checks can lead to a return of 2.
                        numberOfErrors = Math.Max(numberOfErrors, 1);
                    }
                }

                // A missing column here is a soft error, unlike the required columns checked
                // above, which are fatal.
                if (!table.Columns.Contains(StringTable.GetParameterName(974161)))
                {
                    message = StringTable.GetParameterName(1039374);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }

                string firstTableName = StringTable.GetParameterName(4379);
                // Each of these four tables counts as missing if it is absent, null or has no
                // rows. Each failure logs its own message and sets the result to 1 without
                // stopping the remaining checks.
                if (!dataset.Tables.Contains(firstTableName) || dataset.Tables[firstTableName] == null || dataset.Tables[firstTableName].Rows.Count == 0)
                {
                    message = StringTable.GetParameterName(1039570);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }
                string secondTableName = StringTable.GetParameterName(7469);
                if (!dataset.Tables.Contains(secondTableName) || dataset.Tables[secondTableName] == null || dataset.Tables[secondTableName].Rows.Count == 0)
                {
                    message = StringTable.GetParameterName(1039738);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }
                string thirdTableName = StringTable.GetParameterName(996725);
                if (!dataset.Tables.Contains(thirdTableName) || dataset.Tables[thirdTableName] == null || dataset.Tables[thirdTableName].Rows.Count == 0)
                {
                    message = StringTable.GetParameterName(1039914);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }
                string fourthTableName = StringTable.GetParameterName(985891);
                if (!dataset.Tables.Contains(fourthTableName) || dataset.Tables[fourthTableName] == null || dataset.Tables[fourthTableName].Rows.Count == 0)
                {
                    message = StringTable.GetParameterName(1040072);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }

                // These counters tally problems across all rows, so each kind gets one summary
                // message instead of one message per row.
                rowNum = 0;
                emptyReqCols = 0;
                contractNo = 0;
                NCol = 0;
                foreach (DataRow row in table.Rows)
                {
                    // rowNum is incremented before the try, so it is 1-based and already correct
                    // when the catch logs the failing row.
                    rowNum++;
                    try
                    {
                        // A row whose first required column is blank is counted once and skipped.
                        // Its other fields are not checked, so it adds nothing to contractNo or
                        // NCol.
                        if (string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(6454))))
                        {
                            emptyReqCols++;
                            continue;
                        }
                        // Blank values here are only counted, and the remaining checks for the row
                        // still run.
                        if (string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(22077))))
                        {
                            contractNo++;
                        }
                        foreach (string colName in intColumns)
                        {
                            string field = row.Field<string>(colName);
                            // Commas become dots before parsing with InvariantCulture. For
                            // example, "12,5" becomes "12.5" and passes, "abc" fails, and
                            // "1.234,5" becomes "1.234.5" and fails. The count is per cell, not
                            // per row, so a row with two bad cells adds 2.
                            if (!string.IsNullOrWhiteSpace(field) && !double.TryParse(field.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out _))
                            {
                                NCol++;
                            }
                        }
                    }
                    catch (Exception rowException)
                    {
                        // An exception in one row, for example from Field<string> on a column it
                        // cannot read as a string, is logged with that row's number. The loop then
                        // moves on to the next row, so one bad row does not stop validation.
                        if (processID.HasValue == true)
                        {
                            new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5186, RowNumber = rowNum, ErrorMessage = rowException.Message }.Write();
                        }
                        new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5186, RowNumber = rowNum, ErrorMessage = rowException.Message }.Write();
                        numberOfErrors = Math.Max(numberOfErrors, 1);
                    }
                }

                // Each counter that is above zero produces one summary message with the count
                // formatted in, and raises the result to 1.
                if (emptyReqCols > 0)
                {
                    message = string.Format(StringTable.GetParameterName(1040264), emptyReqCols);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }
                if (contractNo > 0)
                {
                    message = string.Format(StringTable.GetParameterName(1040448), contractNo);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }
                if (NCol > 0)
                {
                    message = string.Format(StringTable.GetParameterName(1040567), NCol);
                    if (processID.HasValue == true)
                    {
                        new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    }
                    new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5185, ErrorMessage = message }.Write();
                    numberOfErrors = Math.Max(numberOfErrors, 1);
                }
                // This summary with the final result is reached only when no fatal check returned
                // early. Its process-bound copy uses ErrorID 20000.
                new DataExchangeWriteLog(processID, null, false) { ProcessName = processName, ErrorMessage = string.Format(StringTable.GetParameterName(1040759), numberOfErrors) }.Write();
                if (processID.HasValue == true)
                {
                    new DataExchangeWriteLog(processID, null, true) { ErrorID = 20000, ProcessName = processName, ErrorMessage = string.Format(StringTable.GetParameterName(1040759), numberOfErrors) }.Write();
                }
                return numberOfErrors;
            }
            catch (Exception ex)
            {
                // Any exception not caught per row, including one raised by a log write inside the
                // checks, ends validation with 2 and is logged under ErrorID 5187.
                if (processID.HasValue == true)
                {
                    new DataExchangeWriteLog(processID, null, true) { ProcessName = processName, ErrorID = 5187, ErrorMessage = ex.Message }.Write();
                }
                new DataExchangeWriteLog() { ProcessName = processName, ErrorID = 5187, ErrorMessage = ex.Message }.Write();
                return 2;
            }
        }
    }
}
