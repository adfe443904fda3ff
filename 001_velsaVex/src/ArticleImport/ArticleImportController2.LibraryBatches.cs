/*
 * Moves the library files of one brand into a folder tree under LibPath, driven by the rows of an
 * exchange DataTable, and adds helpers that turn spreadsheet text into locale codes, image usage
 * values and the parts of an image cell. ProcessLibraryBatches walks three sheet names in a fixed
 * order. For each sheet it picks rows by their ComboBoxValue1 value, hands them to a copy routine,
 * then archives the returned list of copied paths under a UTC-timestamped name. The copy routines
 * download each row's file into LibPath\sheet\LibraryFolder, then delete every file in that folder
 * tree that is not in the download list, logging failed deletions instead of stopping. LibPath is
 * shared state: ProcessLibraryBatches sets it first and every copy path is built from it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.SqlClient;
using velsaVex.Models;
using System.Net.Http;
using Newtonsoft.Json;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using iQuoteSQLiteManager;
using System.Web.Hosting;
using velsaVex.DAL;
using velsaVex.DataExchange;
using General = velsaVex.General;

namespace ArticleImport
{
    internal partial class ArticleImportController2 : DataExchangeBaseController
    {
        /// <summary>
        /// Calcola la sigla relativa al nome della lingua.
        /// </summary>
        /// <param name="language">Nome della lingua.</param>
        /// <returns>Sigla della lingua.</returns>
        private string ResolveLocaleCode(string language)
        {
            string result = "";

            // The name is matched exactly, with letter case, against Italian language names.
            // Anything else, including null or an unlisted name such as "Tedesco", falls to the
            // default and yields "it", so the result is never empty.
            switch (language)
            {
                case "Italiano":
                    result = "it";
                    break;
                case "Inglese":
                    result = "en";
                    break;
                case "Spagnolo":
                    result = "es";
                    break;
                case "Francese":
                    result = "fr";
                    break;
                default:
                    result = "it";
                    break;


            }

            return result;
        }

        /// <summary>
        /// Restituisce il valore relativo all'uso da attribuire all'immagine.
        /// </summary>
        /// <param name="usageImage">Uso dell'immagine letto dalla colonna specifica del foglio Excel recuperato.</param>
        /// <returns>Valore dell'uso da attribuire all'immagine.</returns>
        private string NormalizeCountryCode(string usageImage)
        {
            string result = "";
            // The input is upper-cased before matching, so "n" and "N" both give the Cover usage.
            // A null input throws here from ToUpper before any case is tried. A value that matches
            // no case yields an empty string.
            switch (usageImage.ToUpper())
            {
                // Only the cover case tests a literal letter; the other three cases map a format
                // constant to the usage constant of the same name.
                case "N":
                    result = General.Constants.DefaultConstants.StyleEditorImageUsage.Cover;
                    break;
                case General.Constants.DefaultConstants.StyleEditorImageFormat.Digital:
                    result = General.Constants.DefaultConstants.StyleEditorImageUsage.Digital;
                    break;
                case General.Constants.DefaultConstants.StyleEditorImageFormat.Lot:
                    result = General.Constants.DefaultConstants.StyleEditorImageUsage.Lot;
                    break;
                case General.Constants.DefaultConstants.StyleEditorImageFormat.Detail:
                    result = General.Constants.DefaultConstants.StyleEditorImageUsage.Detail;
                    break;
                default:
                    result = "";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Carica le informazioni della lingua, del variante, dell'imagine o del filtro.
        /// </summary>
        /// <param name="row">Singola riga del Datatable con i dati di cui fare il parsing.</param>
        /// <param name="column">Colonna dalla quale prelevare la serie di lingue/variante/immagini/filtri.</param>
        /// <param name="isHtml">Flag di controllo che noifica se c'è quache errore nella stringa passata.</param>
        /// <param name="parseResult">Dictionary con i risultati del parsing.</param>
        private void ParseFieldValue(DataRow row, string column, ref bool isHtml, Dictionary<string, string> parseResult)
        {
            // Only the image column is split into parts, and its name is compared ignoring case,
            // so "Immagine" matches too.
            if (column.Equals("immagine", StringComparison.OrdinalIgnoreCase))
            {
                // isHtml is computed from the raw cell, before the symbol removal below, and is
                // true if the cell holds any of '/', '~' or '-'. A null cell throws here.
                isHtml = (row.Field<string>(column).Contains("/") || row.Field<string>(column).Contains("~") || row.Field<string>(column).Contains("-"));
                var columnValue = row.Field<string>(column)
                    .Replace(General.Constants.Common.SharpSymbol, string.Empty)
                    .Replace(General.Constants.Common.RowHyphen, General.Constants.Common.EmptyString);
                string languageSigle = string.Empty;
                string languageCode = string.Empty;
                string usageImage = string.Empty;

                // '/' takes priority, so a value holding both separators is split on '/' only.
                // Traced, with no removed symbol in the cell: "IT 01/EN 02/D" splits into "IT 01",
                // "EN 02" and "D". Usage is "D", sigle becomes "IT/EN" and code becomes "01/02".
                if (columnValue.Contains("/"))
                {
                    var splitColumnValue = columnValue.Split('/');
                    usageImage = splitColumnValue.Last().Trim();

                    for (int i = 0; i < splitColumnValue.Length - 1; i++)
                    {
                        var partialSplit = splitColumnValue[i].Trim().Split(' ');

                        // A part with a single word adds only a sigle, so code can hold fewer
                        // entries than sigle: "IT/EN 02/D" gives sigle "IT/EN" and code "02".
                        if (partialSplit.Length > 1)
                        {
                            languageCode += partialSplit.Last() + "/";
                        }

                        languageSigle += partialSplit[0] + "/";
                    }

                    // Removes the trailing '/' left by the loop; TrimEnd strips every trailing
                    // slash, not just one.
                    languageSigle = languageSigle.TrimEnd(new char[] { '/' });
                    languageCode = languageCode.TrimEnd(new char[] { '/' });
                }
                else if (columnValue.Contains("~"))
                {
                    // With '~' only the first part is read for languages, middle parts are ignored
                    // and usage is the last part. "IT 01~D" gives sigle "IT", code "01~" (the '~'
                    // is kept) and usage "D". A single word such as "IT~D" gives "IT" as sigle and
                    // "IT~" as code.
                    var splitColumnValue = columnValue.Split('~');

                    usageImage = splitColumnValue.Last().Trim();
                    var partialSplit = splitColumnValue[0].Trim().Split(' ');

                    languageSigle = partialSplit[0].Trim();
                    languageCode = partialSplit.Last().Trim() + "~";
                }

                // With neither separator all three values stay empty strings but are still added.
                // Dictionary.Add throws if a key already exists, so each call needs a dictionary
                // that holds none of these four keys.
                parseResult.Add(General.Constants.DataExchange.ParseResultLanguageSigle, languageSigle);
                parseResult.Add(General.Constants.DataExchange.ParseResultLanguageCode, languageCode);
                parseResult.Add(General.Constants.DataExchange.ParseResultUsageImage, usageImage);
                // The image name is read from its own column of the same row, not from the parsed
                // cell.
                parseResult.Add(General.Constants.DataExchange.ParseResultNameImageColumn, row.Field<string>(General.Constants.DataExchange.ExchangeNameImageColumn));
            }
            else
            {
                // For any other column only the image name is recorded, and only when the column
                // is the image-name column. Every other column leaves parseResult and isHtml
                // unchanged.
                if (column.Equals(General.Constants.DataExchange.ExchangeNameImageColumn, StringComparison.OrdinalIgnoreCase))
                    parseResult.Add(General.Constants.DataExchange.ParseResultNameImageColumn, row.Field<string>(General.Constants.DataExchange.ExchangeNameImageColumn));
            }

        }

        internal void ProcessLibraryBatches(DataTable dtExchange, Brand record, Guid? idLog, IQuoteContext _db)
        {
            // Sheets are processed one after another in this order. Each has its own row filter
            // and copy routine in the switch below, so a name with no case there is skipped.
            string[] foglioDati = new string[]
            {
                "Categorie",
                "MomentiAcquisto",
                "Articoli"
            }; // riepilogo nomi fogli Excel (area di integrazione dati)
            // LibPath must be set before any copy routine runs, because every destination and
            // sweep path is built from it.
            LibPath = IQuoteContext.LibPath;

            foreach (string foglio in foglioDati)
            {
                // Fresh lists for each sheet, so each archive receives only that sheet's copied
                // paths.
                var files = new List<string>();
                var copiedFiles = new List<string>();

                switch (foglio)
                {
                    case "Articoli": // Articoli

                        // Select filters on the string value of the ComboBoxValue1 column.
                        // Distinct compares DataRow objects by reference.
                        var itemRows = dtExchange.Select($"{General.Constants.DataExchange.ComboBoxValue1} = '10'").Distinct().ToList();

                        CopyDocumentsToLibrary(itemRows, ref files, foglio, record, ref copiedFiles, idLog, _db);

                        // The archive name joins a UTC timestamp in
                        // day-month-year_hour-minute-second form, the sheet name, a fixed "th9"
                        // part and the brand description. Only this sheet also writes detailed
                        // batch logs afterwards.
                        ArchiveFiles(copiedFiles, $"{DateTime.UtcNow.ToString("ddMMyyyy_HHmmss")}-{foglio}-th9-{record.Descrizione}");
                        WriteBatchLogsDetailed(copiedFiles);

                        break;

                    case "Categorie": // Categorie
                        var categoryRows = dtExchange.Select($"{General.Constants.DataExchange.ComboBoxValue1} = '2'").ToList();
                        CopyDocumentsToLibrary(categoryRows, ref files, foglio, record, ref copiedFiles, idLog, _db);

                        ArchiveFiles(copiedFiles, $"{DateTime.UtcNow.ToString("ddMMyyyy_HHmmss")}-{foglio}-th9-{record.Descrizione}");
                        break;

                    case "MomentiAcquisto": // Momenti d'acquisto
                        var eventRows = dtExchange.Select($"{General.Constants.DataExchange.ComboBoxValue1} = '4'").ToList();
                        // This sheet goes through CopyLibraryFiles rather than
                        // CopyDocumentsToLibrary.
                        CopyLibraryFiles(eventRows, ref files, foglio, record, ref copiedFiles, idLog, _db);
                        ArchiveFiles(copiedFiles, $"{DateTime.UtcNow.ToString("ddMMyyyy_HHmmss")}-{foglio}-th9-{record.Descrizione}");
                        break;
                }
            }
        }


        /// <summary>
        /// Copia sul server i file associati agli articoli e ai testi multilingua.
        /// </summary>
        /// <param name="rows">In questo parametro vengono passate le righe da sfogliare per eseguire la copia in base al tipo di dato.</param>
        /// <param name="foglio">Nome del foglio Excel in cui ci sono i dati da importare.</param>
        /// <param name="record">Rappresenta il Brand da cui vengono i file da copiare.</param>
        /// <param name="idLog">Identificativo dell'operazione di importazione in esame. Viene utilizzato per scrivere nella tabella di log.</param>
        /// <param name="_db">Connessione al DB corrente.</param>
        private void CopyDocumentsToLibrary(List<DataRow> rows, ref List<string> files, string foglio, Brand record, ref List<string> copiedFilesResult, Guid? idLog, IQuoteContext _db)
        {
            // Collects this call's downloads. It replaces the caller's list only at the end, so
            // anything the caller held before is dropped, not merged.
            var copiedFiles = new List<string>();


            foreach (DataRow row in rows)
            {
                var file = row.Field<string>(General.Constants.DataExchange.ComboBoxValue3);

                var pathInDB = row.Field<string>(General.Constants.DataExchange.ParseResultNameImageColumn);


                // The destination keeps only the file name from ComboBoxValue3, while the download
                // source is the ParseResultNameImageColumn value. With LibPath "D:\Lib", sheet
                // "Articoli", LibraryFolder "brand/a" and file "x/foto.jpg", the path is
                // "D:\Lib\Articoli\brand\a\foto.jpg". Rows with the same file name share one
                // destination.
                String destFilePath = System.IO.Path.Combine(LibPath, foglio, record.LibraryFolder.Replace('/', '\\'), System.IO.Path.GetFileName(file));
                // CreateDirectory also builds any missing parent folders and returns without error
                // when the folder already exists.
                DirectoryInfo directory = Directory.CreateDirectory(Path.GetDirectoryName(destFilePath));
                // The download list is passed in here, and the sweep below keeps only files that
                // match it.
                CustomerLogger.DownloadFileWithRetry(pathInDB, destFilePath, copiedFiles, idLog);

            }

            var libraryContentDir = System.IO.Path.Combine(LibPath, foglio, record.LibraryFolder.Replace('/', '\\'));
            // This must run after every download, or fresh files would be swept. The search is
            // recursive, and files are kept only on a match with the download list, ignoring
            // letter case, so those entries must use the same path form that GetFiles returns.
            // With no rows the list is empty and every existing file in the folder is deleted.
            var oldFiles = Directory.Exists(libraryContentDir)
                ? Directory.GetFiles(libraryContentDir, General.Constants.Common.AllFilesWildcard, SearchOption.AllDirectories).Where(a => !copiedFiles.Contains(a, StringComparer.OrdinalIgnoreCase)).ToList()
                : new List<string>();

            // A failed delete is logged and the loop moves on to the next file. The error is
            // written to the import's own log when idLog is set, and once more through the
            // parameterless writer in every case.
            foreach (var file in oldFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    if (idLog != null)
                    {
                        new DataExchangeWriteLog(idLog, null, true)
                        {
                            ProcessName = General.Constants.DataExchange.MultilanguageTextsImportErrorLibFileDelete + record.Descrizione,
                            ErrorID = 5983,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = General.Constants.DataExchange.MultilanguageTextsImportErrorLibFileDelete + record.Descrizione,
                        ErrorID = 5983,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
            }
            copiedFilesResult = copiedFiles;
        }

        /// <summary>
        /// Copia sul server i file associati a Eventi d'acquisto.
        /// </summary>
        private void CopyAttachmentsToLibrary(List<DataRow> rows, ref List<string> files, string foglio, Brand record, ref List<string> copiedFilesResult, Guid? idLog, IQuoteContext _db)
        {
            // Runs the same download and sweep steps as CopyDocumentsToLibrary, then adds the
            // events file.
            var copiedFiles = new List<string>();


            foreach (DataRow row in rows)
            {
                var file = row.Field<string>(General.Constants.DataExchange.ComboBoxValue3);

                var pathInDB = row.Field<string>(General.Constants.DataExchange.ParseResultNameImageColumn);


                String destFilePath = System.IO.Path.Combine(LibPath, foglio, record.LibraryFolder.Replace('/', '\\'), System.IO.Path.GetFileName(file));
                DirectoryInfo directory = Directory.CreateDirectory(Path.GetDirectoryName(destFilePath));
                CustomerLogger.DownloadFileWithRetry(pathInDB, destFilePath, copiedFiles, idLog);

            }

            var libraryContentDir = System.IO.Path.Combine(LibPath, foglio, record.LibraryFolder.Replace('/', '\\'));

            // Unlike CopyDocumentsToLibrary, this match uses default string equality. A downloaded
            // path that differs only in letter case from the one GetFiles returns counts as
            // missing, and that file is deleted. This sweep must also run after every download.
            var oldFiles = Directory.Exists(libraryContentDir)
                ? Directory.GetFiles(libraryContentDir, General.Constants.Common.AllFilesWildcard, SearchOption.AllDirectories).Where(a => !copiedFiles.Contains(a)).ToList()
                : new List<string>();

            // Failed deletes are logged the same two ways as above and do not stop the loop.
            foreach (var file in oldFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    if (idLog != null)
                    {
                        new DataExchangeWriteLog(idLog, null, true)
                        {
                            ProcessName = General.Constants.DataExchange.MultilanguageTextsImportErrorLibFileDelete + record.Descrizione,
                            ErrorID = 5983,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = General.Constants.DataExchange.MultilanguageTextsImportErrorLibFileDelete + record.Descrizione,
                        ErrorID = 5983,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
            }

            // The events file is copied after the sweep; copied any earlier, the sweep would
            // delete it unless it was in the download list. The source path puts the brand folder
            // before the sheet name, while the destination puts the sheet first. Overwrite is on,
            // so an existing events file is replaced, and a missing source is logged instead of
            // thrown.
            try
            {
                File.Copy(Path.Combine(_db.PrivateAttachmentPath, DataExchangeBaseController.Temp, record.LibraryFolder.Replace('/', '\\'), foglio, General.Constants.DataExchange.EventsFile), Path.Combine(LibPath, foglio, record.LibraryFolder.Replace('/', '\\'), General.Constants.DataExchange.EventsFile), true);
            }
            catch (Exception ex)
            {
                if (idLog != null)
                {
                    new DataExchangeWriteLog(idLog, null, true)
                    {
                        ProcessName = General.Constants.DataExchange.MultilanguageTextsImportErrorEvents + record.Descrizione,
                        ErrorID = 5983,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = General.Constants.DataExchange.MultilanguageTextsImportErrorEvents + record.Descrizione,
                    ErrorID = 5983,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

    }
}
