/*
 * Builds the in-memory DataSet tables used for the data exchange, and loads the language-code map
 * into the shared cache. BuildExchangeTables and BuildStagingTable only add schema, with every
 * column created by name and so typed as string. The one exception is data: a single fixed info
 * row, and one status row per row of a source table that must already be in the DataSet.
 * LoadLanguageMap resets the cached language list and the code-to-Guid dictionary, then reads the
 * mapping file. It fills the dictionary row by row and returns false if the file or any row
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;
using Strings = ArticleImport.StringTable;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Controller per lo scambio dei dati con Sytavio
    /// </summary>
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Crea le strutture dati per lo scambio dei dati con Sytavio
        /// </summary>
        internal void BuildExchangeTables(DataSet ds, bool withFooter = false)
        {
            // With a footer, the existing footer table is dropped and rebuilt with four columns;
            // DataTableCollection.Remove(string) throws if no table of that name is present, so
            // the caller must have added one before calling with true.
            if (withFooter)
            {
                ds.Tables.Remove(Strings.GetParameterName(1007416));
                var footer = new DataTable(Strings.GetParameterName(1007416));
                footer.Columns.Add(Strings.GetParameterName(1015232));
                footer.Columns.Add(Strings.GetParameterName(1015255));
                footer.Columns.Add(Strings.GetParameterName(1015274));
                footer.Columns.Add(Strings.GetParameterName(1015305));
                ds.Tables.Add(footer);
            }

            // Each Tables.Add in this method throws DuplicateNameException if the DataSet already
            // holds a table with the same name, so the method can run only once per DataSet.
            var header = new DataTable(Strings.GetParameterName(986024));
            header.Columns.Add(Strings.GetParameterName(1015332));
            header.Columns.Add(Strings.GetParameterName(1015355));
            header.Columns.Add(Strings.GetParameterName(1015374));
            ds.Tables.Add(header);

            var summary = new DataTable(Strings.GetParameterName(1007603));
            summary.Columns.Add(Strings.GetParameterName(1015389));
            summary.Columns.Add(Strings.GetParameterName(1015406));
            summary.Columns.Add(Strings.GetParameterName(1015427));
            summary.Columns.Add(Strings.GetParameterName(1015458));
            summary.Columns.Add(Strings.GetParameterName(1015467));
            ds.Tables.Add(summary);

            // The data table's first column has the same name as the summary table's first column,
            // and its second column the same name as the files table's third column.
            var data = new DataTable(Strings.GetParameterName(1007652));
            data.Columns.Add(Strings.GetParameterName(1015389));
            data.Columns.Add(Strings.GetParameterName(921861));
            data.Columns.Add(Strings.GetParameterName(1015494));
            data.Columns.Add(Strings.GetParameterName(1015521));
            data.Columns.Add(Strings.GetParameterName(1015536));
            data.Columns.Add(Strings.GetParameterName(1015565));
            data.Columns.Add(Strings.GetParameterName(1015582));
            data.Columns.Add(Strings.GetParameterName(1015599));
            data.Columns.Add(Strings.GetParameterName(1015620));
            data.Columns.Add(Strings.GetParameterName(1015645));
            data.Columns.Add(Strings.GetParameterName(1015668));
            data.Columns.Add(Strings.GetParameterName(1015687));
            data.Columns.Add(Strings.GetParameterName(1015704));
            data.Columns.Add(Strings.GetParameterName(1015727));
            data.Columns.Add(Strings.GetParameterName(1015754));
            data.Columns.Add(Strings.GetParameterName(1015769));
            data.Columns.Add(Strings.GetParameterName(1015790));
            data.Columns.Add(Strings.GetParameterName(1015817));
            data.Columns.Add(Strings.GetParameterName(1015842));
            data.Columns.Add(Strings.GetParameterName(1015865));
            data.Columns.Add(Strings.GetParameterName(1015904));
            data.Columns.Add(Strings.GetParameterName(1015923));
            data.Columns.Add(Strings.GetParameterName(1015950));
            data.Columns.Add(Strings.GetParameterName(1015975));
            data.Columns.Add(Strings.GetParameterName(1015998));
            data.Columns.Add(Strings.GetParameterName(1016023));
            data.Columns.Add(Strings.GetParameterName(1016062));
            data.Columns.Add(Strings.GetParameterName(1016101));
            data.Columns.Add(Strings.GetParameterName(1016134));
            data.Columns.Add(Strings.GetParameterName(1016157));
            data.Columns.Add(Strings.GetParameterName(1016184));
            data.Columns.Add(Strings.GetParameterName(1016211));
            data.Columns.Add(Strings.GetParameterName(1016234));
            data.Columns.Add(Strings.GetParameterName(1016273));
            data.Columns.Add(Strings.GetParameterName(1016306));
            data.Columns.Add(Strings.GetParameterName(1016341));
            data.Columns.Add(Strings.GetParameterName(1016376));
            data.Columns.Add(Strings.GetParameterName(1016413));
            data.Columns.Add(Strings.GetParameterName(1016442));
            data.Columns.Add(Strings.GetParameterName(1016471));
            data.Columns.Add(Strings.GetParameterName(1016492));
            data.Columns.Add(Strings.GetParameterName(1016513));
            data.Columns.Add(Strings.GetParameterName(1016538));
            data.Columns.Add(Strings.GetParameterName(1016563));
            data.Columns.Add(Strings.GetParameterName(1016594));
            data.Columns.Add(Strings.GetParameterName(1016609));
            data.Columns.Add(Strings.GetParameterName(1016638));
            data.Columns.Add(Strings.GetParameterName(1016651));
            data.Columns.Add(Strings.GetParameterName(1016678));
            ds.Tables.Add(data);

            var info = new DataTable(Strings.GetParameterName(1007695));
            info.Columns.Add(Strings.GetParameterName(1016711));
            info.Columns.Add(Strings.GetParameterName(975087));
            info.Columns.Add(Strings.GetParameterName(975098));
            info.Columns.Add(Strings.GetParameterName(975109));
            info.Columns.Add(Strings.GetParameterName(975120));
            info.Columns.Add(Strings.GetParameterName(1006140));
            info.Columns.Add(Strings.GetParameterName(1003229));
            // Only four of the seven info columns are filled; the other three stay DBNull in the
            // single row this table receives here.
            DataRow infoRow = info.NewRow();
            infoRow[Strings.GetParameterName(1016711)] = Strings.GetParameterName(27727);
            infoRow[Strings.GetParameterName(975087)] = Strings.GetParameterName(1016718);
            infoRow[Strings.GetParameterName(1006140)] = Strings.GetParameterName(926393);
            infoRow[Strings.GetParameterName(1003229)] = Strings.GetParameterName(1016721);
            info.Rows.Add(infoRow);
            ds.Tables.Add(info);

            var status = new DataTable(Strings.GetParameterName(1007708));
            status.Columns.Add(Strings.GetParameterName(6454));
            status.Columns.Add(Strings.GetParameterName(975461));
            status.Columns.Add(Strings.GetParameterName(975470));
            status.Columns.Add(Strings.GetParameterName(975479));
            status.Columns.Add(Strings.GetParameterName(975488));
            // ds.Tables[name] returns null for a missing table, so the source table must already
            // exist or the Rows access throws. Example: a source with 3 rows yields 3 status rows,
            // each copying that row's first-footer-named column and the same fixed value that is
            // also written into the info row.
            foreach (DataRow sourceRow in ds.Tables[Strings.GetParameterName(985976)].Rows)
            {
                DataRow statusRow = status.NewRow();
                statusRow[Strings.GetParameterName(6454)] = sourceRow.Field<string>(Strings.GetParameterName(1015232));
                statusRow[Strings.GetParameterName(975461)] = Strings.GetParameterName(1016718);
                status.Rows.Add(statusRow);
            }
            ds.Tables.Add(status);

            // The files table starts empty; its first column has the same name as the footer's
            // first column and the source column read above.
            var files = new DataTable(Strings.GetParameterName(986039));
            files.Columns.Add(Strings.GetParameterName(1015232));
            files.Columns.Add(Strings.GetParameterName(10052));
            files.Columns.Add(Strings.GetParameterName(921861));
            ds.Tables.Add(files);
        }

        /// <summary>
        /// Crea la tabella di appoggio all'interno del Dataset
        /// </summary>
        internal void BuildStagingTable(DataSet ds)
        {
            // The staging table is added empty with three columns; calling this twice on one
            // DataSet throws because the name is already taken.
            var E = new DataTable(Strings.GetParameterName(998378));
            E.Columns.Add(Strings.GetParameterName(1016744));
            E.Columns.Add(Strings.GetParameterName(969111));
            E.Columns.Add(Strings.GetParameterName(969136));
            ds.Tables.Add(E);
        }

        /// <summary>
        /// Carica la corrispondenza dei codici lingua dal file indicato
        /// </summary>
        internal bool LoadLanguageMap(string fileName)
        {
            // The context is disposed on both return paths at the end of the method.
            var context = new IQuoteContext(false, 300, null, null);
            // The full path is produced by placing LibPath and the given file name into a format
            // string taken from the string table.
            fileName = string.Format(Strings.GetParameterName(969733), IQuoteContext.LibPath, fileName);
            new DataExchangeWriteLog
            {
                // Logs the start of the load together with the resolved path under id 2000.
                ErrorID = 2000,
                ProcessName = Strings.GetParameterName(1006031),
                ErrorMessage = Strings.GetParameterName(1006074),
                parameters = fileName
            }.WriteLogEntry();

            // Both caches are replaced with new empty collections before anything is read, so a
            // failed load leaves them empty or partly filled rather than holding the previous map;
            // TryImportLanguages then runs against the fresh list with the new context.
            CachedData.Lingua.Lista = new List<Lingua>();
            CachedData.tmpPqLingue = new Dictionary<long, Guid>();
            TryImportLanguages(context);

            bool result = true;
            try
            {
                // A failure while loading the file goes to the outer catch, which returns false
                // without touching any row.
                DataTable table = LoadDataTable(fileName);
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        // Convert.ToInt64 returns 0 for a null string and throws FormatException
                        // for non-numeric text; Guid.Parse throws on null or badly formed text.
                        long code = Convert.ToInt64(row.Field<string>(Strings.GetParameterName(969873)));
                        Guid id = Guid.Parse(row.Field<string>(Strings.GetParameterName(917953)));
                        // Dictionary.Add throws on a repeated code: with two rows coded 12, the
                        // first mapping is kept, the second is logged and the result turns false.
                        CachedData.tmpPqLingue.Add(code, id);
                    }
                    catch (Exception ex)
                    {
                        new DataExchangeWriteLog
                        {
                            ProcessName = Strings.GetParameterName(969884),
                            RowNumber = -1,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        // A bad row does not stop the loop; it only marks the whole load as
                        // failed. An empty file leaves the dictionary empty and the result true.
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // RowNumber is -1 here and in the per-row catch, so these log entries do not
                // identify which row failed.
                new DataExchangeWriteLog
                {
                    ProcessName = Strings.GetParameterName(969884),
                    RowNumber = -1,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                // The closing message with the current UTC time is written on this failure path
                // and again on the normal path below.
                new DataExchangeWriteLog().WriteMessage(string.Format(Strings.GetParameterName(969923), DateTime.UtcNow));
                context.Dispose();
                return false;
            }

            new DataExchangeWriteLog().WriteMessage(string.Format(Strings.GetParameterName(969923), DateTime.UtcNow));
            context.Dispose();
            // True only when the file loaded and every row was parsed and added without error.
            return result;
        }
    }
}
