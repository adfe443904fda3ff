using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Members of the base class that the brand pipelines (the per-brand data-exchange
    /// controllers) call.
    /// STAND-IN: the CadBlocks conversions (CadBlocksConversion, SoldalinCadBlocksConversion,
    /// TorbelorPoCadBlocksConversion) hand the drawing originals to a CAD system, which is not
    /// here; they only log the files they were given.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// The brand's folders under CustomerData, each with the library folder its files go to:
        /// the four folders CheckFile walks, each under the same name in the library.
        /// </summary>
        internal Dictionary<string, string> GetCartelleBrand(Brand brand)
        {
            var cartelle = new Dictionary<string, string>();
            foreach (string cartella in new[] { "CadBlocks", "Pictures", "Technics", "RevitFamilies" })
                cartelle.Add(cartella, cartella);
            return cartelle;
        }

        /// <summary>
        /// After an exchange file is loaded, the pipelines record it before moving it to the
        /// library: its hash, as DataExchangeBaseController.ExportBrandData2 does at the same point.
        /// </summary>
        internal void RegisterExchangeFile(string path, IQuoteContext context) => RecordFileHash(path, context);
        internal void SaveBlobFile(string path, IQuoteContext context) => RecordFileHash(path, context);
        internal void MoveAndAddXmlFile(string path, IQuoteContext context) => RecordFileHash(path, context);

        /// <summary>The start of one sheet's import (PrepareImport), as the Ixmelix and Sytavio pipelines name it.</summary>
        internal bool GenerateMetaFileXml(string sheetName, IQuoteContext context, Guid? processId) => PrepareImport(sheetName, context, processId);
        internal bool ImportVendors(string sheetName, IQuoteContext context, Guid? processId) => PrepareImport(sheetName, context, processId);

        /// <summary>The schemas RunBrandExchange loads before it reads the brand's XML tables.</summary>
        private readonly DataSet schemiExchange = new DataSet();

        /// <summary>Adds an XML schema (.xsd) to those the exchange tables are read with; a missing file is logged.</summary>
        internal void LoadSchema(string path)
        {
            try
            {
                schemiExchange.ReadXmlSchema(path);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = "LoadSchema " + path, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// The table of an exchange file, named after the file (without extension): the first
        /// table of a schema (.xsd), or the first table with rows of an XML file read with the
        /// loaded schemas.
        /// </summary>
        internal DataTable GetDataTableFromPath(string path)
        {
            var ds = schemiExchange.Clone();
            if (Path.GetExtension(path).Equals(".xsd", StringComparison.OrdinalIgnoreCase))
            {
                ds = new DataSet();
                ds.ReadXmlSchema(path);
            }
            else
                ds.ReadXml(path);
            DataTable table = ds.Tables.Cast<DataTable>().FirstOrDefault(t => t.Rows.Count > 0) ?? ds.Tables[0];
            ds.Tables.Remove(table);
            table.TableName = Path.GetFileNameWithoutExtension(path);
            return table;
        }

        protected internal sealed partial class DelegateCache
        {
            /// <summary>The keys the levels of the Sytavio tree are ordered by: group (Gruppo1), name (Gruppo2), line (Linea).</summary>
            internal string GetCodeValue(DataRow row) => row.Field<string>("Gruppo1");
            internal string GetNameValue(DataRow row) => row.Field<string>("Gruppo2");
            internal string GetDescriptionValue(DataRow row) => row.Field<string>("Linea");
        }

        /// <summary>Lanlalia reads its catalogue prices as decimals.</summary>
        internal double StringToDouble(decimal value) => (double)value;

        internal void CadBlocksConversion(List<string> files, int mode) => LogCadConversion(files);
        internal void SoldalinCadBlocksConversion(List<string> files) => LogCadConversion(files);
        internal void TorbelorPoCadBlocksConversion(List<string> files) => LogCadConversion(files);

        private void LogCadConversion(List<string> files)
        {
            foreach (string file in files)
                new DataExchangeWriteLog { ProcessName = "CadBlocksConversion", ErrorMessage = file }.WriteLogEntry();
        }
    }

    internal static class PipelineRowExtensions
    {
        /// <summary>The text of a column of the row; null for an empty cell.</summary>
        internal static string GetString(this DataRow row, string column) =>
            row.IsNull(column) ? null : Convert.ToString(row[column]);
    }
}
