/*
 * Builds a lookup from numeric language id to GUID in the shared exchange state, reading it from a
 * table file under the library path. ImportLanguages clears the language list and the lookup, runs
 * TryImportLanguages, then parses each table row into the lookup. It writes start and end messages
 * to the exchange log.
 */
using DocumentFormat.OpenXml.Drawing;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

namespace ArticleImport
{
    partial class ArticleAccessoryImporter : velsaVex.DataExchange.DataExchangeBaseController
    {
        internal ArticleAccessoryImporter()
        {
        }

        /// <summary>
        /// Returns true only when the languages and the file load and every row yields a new id and GUID pair. Bad
        /// rows are logged and skipped, so the lookup can still be partly filled when this returns
        /// false.
        /// </summary>
        internal bool ImportLanguages(string fileName, velsaVex.DAL.IQuoteContext context)
        {
            fileName = string.Format(StringTable.GetParameterName(969733), IQuoteContext.LibPath, fileName);
            new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(969762), DateTime.UtcNow, fileName));
            // Both collections are replaced rather than appended to, so a repeat call drops every
            // entry from any earlier run.
            CurrentExchange.Lingua.Lista = new List<Lingua>();
            CurrentExchange.tmpPqLingue = new Dictionary<long, Guid>();
            // Runs before the file is read. Its result counts only when the file loads, because
            // the outer catch returns false whatever it yielded.
            bool languagesImported = TryImportLanguages(context);
            bool result = true;
            try
            {
                DataTable table = LoadDataTable(fileName);
                int rowNumber = 1;
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        long languageId = Convert.ToInt64(row.Field<string>(StringTable.GetParameterName(969873)));
                        Guid languageGuid = Guid.Parse(row.Field<string>(StringTable.GetParameterName(917953)));
                        // Dictionary.Add throws on a repeated id, so a duplicate row lands in the
                        // row catch: the first GUID stays and the overall result turns false.
                        CurrentExchange.tmpPqLingue.Add(languageId, languageGuid);
                    }
                    catch (Exception rowException)
                    {
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(969884),
                            RowNumber = new int?(-1),
                            ErrorMessage = rowException.Message
                        }.WriteLogEntry();
                        result = false;
                    }
                    ++rowNumber;
                }
            }
            catch (Exception ex)
            {
                // Reached when the table cannot be loaded. The end message is still written before
                // returning, matching the success path.
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(969884),
                    RowNumber = new int?(-1),
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(969923), DateTime.UtcNow));
                return false;
            }
            new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(969923), DateTime.UtcNow));
            return languagesImported && result;
        }
    }
}
