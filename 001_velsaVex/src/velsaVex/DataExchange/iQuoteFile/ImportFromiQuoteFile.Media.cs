/*
 * Copies a brand's product images, documents and videos into a library folder tree, driven by the
 * rows of an import DataTable, and also holds number-parsing helpers that log bad values. Each of
 * the three import methods checks a row's path. Paths starting with \\media or //media are
 * downloaded. Any other path is matched against processedElements, a list of local file paths, and
 * copied, converted or hash-compared into the brand's folder. Destinations written or found
 * locally are added to tmpDeletedFiles, which DeleteUnlistedFiles treats as the files to keep, so
 * it must run after the imports using the same list. Exceptions caught in the import methods go to
 * the exchange log when an ID is given and to the general log in every case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using velsaVex.Controllers;
using velsaVex.DAL;

namespace velsaVex.DataExchange.iQuoteFile
{
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        #region Importazione Immagini
        /// <summary>
        /// Importazione delle Immagini dei prodotti su dorbeRaFile.db
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="processedElements"></param>
        /// <param name="tmpDeletedFiles"></param>
        /// <param name="storageFolder"></param>
        /// <param name="brand"></param>
        /// <param name="copiedFiles"></param>
        /// <param name="dataExchangeLogID"></param>
        private void ImportBrandMedia(DataTable ds, List<string> processedElements, ref List<string> tmpDeletedFiles, string storageFolder, velsaVex.Models.Brand brand, ref List<string> copiedFiles, Guid? dataExchangeLogID)
        {
            // Each row is handled on its own and only the PathComune column is read. Rows with a
            // null or empty value are skipped.
            foreach (DataRow dr in ds.Rows)
            {
                var immagine = new { PathComune = dr.Field<string>("PathComune") };
                if (string.IsNullOrEmpty(immagine.PathComune)) { continue; }
                // Either slash style marks a remote path, which is downloaded. Every other path
                // must match an entry of processedElements or the row does nothing.
                if (immagine.PathComune.StartsWith(@"\\media") || immagine.PathComune.StartsWith("//media"))
                {
                    // Remote images go under brand.Descrizione while local ones go under
                    // brand.LibraryFolder, so one brand can fill two different subfolders of
                    // storageFolder. The file name comes from GetSafeFileName applied to the whole
                    // remote path.
                    var fileSave = Path.Combine(DAL.IQuoteContext.LibPath, storageFolder, brand.Descrizione, ArticleImport.CustomerLogger.GetSafeFileName(immagine.PathComune));
                    // CreateDirectory has no effect when the folder already exists, so it runs on
                    // every row without a prior check.
                    var info = Directory.CreateDirectory(Path.GetDirectoryName(fileSave));
                    ArticleImport.CustomerLogger.DownloadFileWithRetry(immagine.PathComune, fileSave, tmpDeletedFiles, dataExchangeLogID);
                    try
                    {
                        // The LoadThumbnail result overwrites the downloaded file at the same
                        // path, so the stored image is the thumbnail output and not the raw
                        // download. If loading or saving throws, the raw download stays on disk
                        // and the loop goes on.
                        MediaController.LoadThumbnail(fileSave).Save(fileSave);
                    }
                    catch (Exception ex)
                    {
                        // Error 5509 is written twice: to the exchange log only when an ID was
                        // passed, and to the general log in every case.
                        if (dataExchangeLogID.HasValue)
                            new DataExchangeWriteLog(dataExchangeLogID, null, true)
                            {
                                ProcessName = "Import Immagine Dettaglio Prodotto della Marca " + brand.Descrizione,
                                ErrorID = 5509,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        new DataExchangeWriteLog
                        {
                            ProcessName = "Import Immagine Dettaglio Prodotto della Marca " + brand.Descrizione,
                            ErrorID = 5509,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
                else
                {
                    // The match is by suffix. "img/a.jpg" becomes "img\a.jpg" and picks the first
                    // processed path ending with it, such as "C:\in\img\a.jpg". EndsWith here is
                    // case-sensitive, and when several entries share the suffix only the first in
                    // list order is used. Rows without a match are skipped with no log entry.
                    string file = processedElements.FirstOrDefault(e => e.EndsWith(immagine.PathComune.Replace('/', '\\')));
                    bool changed = false;
                    if (!string.IsNullOrEmpty(file))
                    {
                        #region memorizzazione delle immagini del catalogo versione normale
                        if (immagine.PathComune != "")
                        {
                            // Only the file name of PathComune is kept, so "img/sub/a.jpg" lands
                            // as LibraryFolder\a.jpg. Two rows with the same name in different
                            // source folders therefore write the same destination.
                            var fileSave = Path.Combine(LibPath, storageFolder, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(immagine.PathComune));
                            var info = Directory.CreateDirectory(Path.GetDirectoryName(fileSave));
                            // An existing destination is put in tmpDeletedFiles before the
                            // comparison, so DeleteUnlistedFiles spares it whatever
                            // ConvertImageIfChanged returns. That method also receives copiedFiles
                            // to record any rewrite.
                            if (File.Exists(fileSave))
                            {
                                tmpDeletedFiles.Add(fileSave);
                                changed |= ConvertImageIfChanged(file, fileSave, ref copiedFiles, dataExchangeLogID, brand);
                            }
                            else
                            {
                                try
                                {
                                    // Both lists get the destination before the save is tried, so
                                    // a failed save still leaves it listed in copiedFiles.
                                    tmpDeletedFiles.Add(fileSave);
                                    copiedFiles.Add(fileSave);
                                    // New local images also pass through LoadThumbnail instead of
                                    // being copied byte for byte.
                                    MediaController.LoadThumbnail(file).Save(fileSave);
                                    changed |= true;
                                }
                                catch (Exception ex)
                                {
                                    if (dataExchangeLogID.HasValue)
                                        new DataExchangeWriteLog(dataExchangeLogID, null, true)
                                        {
                                            ProcessName = "Import Immagine Dettaglio Prodotto della Marca " + brand.Descrizione,
                                            ErrorID = 5509,
                                            ErrorMessage = ex.Message
                                        }.WriteLogEntry();
                                    new DataExchangeWriteLog
                                    {
                                        ProcessName = "Import Immagine Dettaglio Prodotto della Marca " + brand.Descrizione,
                                        ErrorID = 5509,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
        }
        /// <summary>
        /// Importazione dei Documenti dei prodotti su dorbeRaFile.db
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="processedElements"></param>
        /// <param name="tmpDeletedFiles"></param>
        /// <param name="storageFolder"></param>
        /// <param name="brand"></param>
        /// <param name="copiedFiles"></param>
        /// <param name="dataExchangeLogID"></param>
        private void ImportFilesByChecksum(DataTable ds, List<string> processedElements, ref List<string> tmpDeletedFiles, string storageFolder, velsaVex.Models.Brand brand, ref List<string> copiedFiles, Guid? dataExchangeLogID)
        {
            var parsedFilenames = ds.AsEnumerable().Select(r => System.IO.Path.GetFileName(r.Field<string>("PathEstensione1"))).Distinct();

            foreach (DataRow dr in ds.Rows)
            {
                // The try covers the whole row. Anything not caught by the inner blocks, including
                // the destination checks below, is logged as error 5512 and the loop moves to the
                // next row.
                try
                {
                    // PathEstensione1 holds the source path, and the VM column names the subfolder
                    // below the brand folder. A null VM makes Path.Combine throw, which lands in
                    // the 5512 handler.
                    var row = new { PathEstensione1 = dr.Field<string>("PathEstensione1"), PathEstensione1cond = dr.Field<string>("VM") };
                    if (string.IsNullOrEmpty(row.PathEstensione1)) { continue; }
                    
                    var safeDocName = string.Empty;

                    var tmpFile = row.PathEstensione1;
                    // filename, the last segment of the source path, is the key used to find the
                    // local source file.
                    var filename = System.IO.Path.GetFileName(tmpFile);

                    if (tmpFile.StartsWith(@"\\media") || tmpFile.StartsWith("//media"))
                    {
                        var safeName = ArticleImport.CustomerLogger.GetSafeFileName(tmpFile);
                        // When the safe name's extension differs, ignoring case, from string-table
                        // entry 927050, the name is rebuilt by formatting entry 1028376 with the
                        // row's Documento column.
                        if (!Path.GetExtension(safeName).Equals(ArticleImport.StringTable.GetParameterName(927050), StringComparison.OrdinalIgnoreCase))
                        {
                            safeName = string.Format(ArticleImport.StringTable.GetParameterName(1028376), dr.Field<string>("Documento"));
                        }
                        var docFolder = Path.Combine(DAL.IQuoteContext.LibPath, storageFolder, brand.Descrizione);
                        safeDocName = Path.Combine(docFolder, row.PathEstensione1cond, safeName);
                        // The check runs before any folder is created. A VM such as "..\..\x" that
                        // resolves outside docFolder throws, and nothing is written for that row.
                        if (!IsInsideFolder(docFolder, safeDocName))
                        {
                            throw new InvalidOperationException("Percorso di destinazione non valido: " + row.PathEstensione1cond);
                        }
                        var info = Directory.CreateDirectory(Path.GetDirectoryName(safeDocName));
                        ArticleImport.CustomerLogger.DownloadFileWithRetry(tmpFile, safeDocName, tmpDeletedFiles, dataExchangeLogID);
                    }
                    else
                    {
                        // Candidates are processed paths whose last segment equals filename,
                        // ignoring case. The first one is the fallback source.
                        List<string> matchingElements = processedElements
                        .Where(e => System.IO.Path.GetFileName(e).Equals(filename, StringComparison.OrdinalIgnoreCase))
                        .ToList();                                        
                        // With filename "a.pdf" and VM "IT", a candidate ending in DOC\IT\a.pdf
                        // wins over the first match. That suffix test is case-sensitive, unlike
                        // the name match above.
                        var destFile = matchingElements.FirstOrDefault(); // Prendi il primo elemento corrispondente (o default se non presente)

                        // Cerca qualsiasi elemento che termina con la stringa formattata per il VM corrente
                        if (matchingElements.Any(e => e.EndsWith(string.Format(@"DOC\{0}\{1}", row.PathEstensione1cond, filename))))
                        {
                            // Trova l'elemento specifico
                            destFile = matchingElements.FirstOrDefault(e => e.EndsWith(string.Format(@"DOC\{0}\{1}", row.PathEstensione1cond, filename)));
                        }

                        bool changed = false;
                        // destFile is the source to copy from. Rows with no candidate end here
                        // without a log entry.
                        if (!string.IsNullOrEmpty(destFile))
                        {
                            if (!string.IsNullOrEmpty(row.PathEstensione1) && !string.IsNullOrEmpty(destFile))
                            {
                                // Local documents go under brand.LibraryFolder with forward
                                // slashes turned into backslashes, then the VM subfolder, then the
                                // bare file name.
                                var brandFolder = Path.Combine(LibPath, storageFolder, brand.LibraryFolder.Replace('/', '\\'));
                                var fileSave = Path.Combine(brandFolder, row.PathEstensione1cond, Path.GetFileName(row.PathEstensione1));
                                // This is the same containment check as the remote branch, and a
                                // rejection is handled by the 5512 catch.
                                if (!IsInsideFolder(brandFolder, fileSave))
                                {
                                    throw new InvalidOperationException("Percorso di destinazione non valido: " + row.PathEstensione1cond);
                                }
                                var info = Directory.CreateDirectory(Path.GetDirectoryName(fileSave));
                                if (File.Exists(fileSave))
                                {
                                    System.IO.FileInfo f = new System.IO.FileInfo(fileSave);
                                    tmpDeletedFiles.Add(fileSave);
                                    try
                                    {
                                        // hash2 is the MD5 of the file already in the library and
                                        // hash is that of the source. Both are uppercase hex
                                        // strings with the dashes removed, so a plain Equals
                                        // compares them.
                                        string hash2;
                                        using (var md5 = MD5.Create())
                                        {
                                            using (var stream = File.OpenRead(f.FullName))
                                            {
                                                hash2 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                            }
                                        }
                                        f = new System.IO.FileInfo(destFile);
                                        string hash;
                                        using (var md5 = MD5.Create())
                                        {
                                            using (var stream = File.OpenRead(f.FullName))
                                            {
                                                hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                            }
                                        }
                                        // Only changed content is overwritten and added to
                                        // copiedFiles. Identical content leaves the destination
                                        // file untouched.
                                        if (!hash.Equals(hash2))
                                        {
                                            copiedFiles.Add(fileSave);
                                            System.IO.File.Copy(destFile, fileSave, true);
                                            changed |= true;
                                        }
                                        // The continue skips the unconditional copy below, which
                                        // is meant only for destinations that did not exist yet.
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        // A read or copy failure on an existing destination is
                                        // logged as 5510 and ends the row. The old file stays and
                                        // remains listed in tmpDeletedFiles.
                                        if (dataExchangeLogID.HasValue)
                                            new DataExchangeWriteLog(dataExchangeLogID, null, true)
                                            {
                                                ProcessName = "Import Documenti di Marca " + brand.Descrizione,
                                                ErrorID = 5510,
                                                ErrorMessage = ex.Message
                                            }.WriteLogEntry();
                                        new DataExchangeWriteLog
                                        {
                                            ProcessName = "Import Documenti di Marca " + brand.Descrizione,
                                            ErrorID = 5510,
                                            ErrorMessage = ex.Message
                                        }.WriteLogEntry();
                                        continue;
                                    }
                                }
                                
                                try
                                {
                                    // For a new destination, both lists are filled before the
                                    // copy. A failed copy is logged as 5511.
                                    tmpDeletedFiles.Add(fileSave);
                                    copiedFiles.Add(fileSave);
                                    System.IO.File.Copy(destFile, fileSave, true);                                        
                                    changed |= true;
                                }
                                catch (Exception ex)
                                {
                                    if (dataExchangeLogID.HasValue)
                                        new DataExchangeWriteLog(dataExchangeLogID, null, true)
                                        {
                                            ProcessName = "Import Documenti di Marca " + brand.Descrizione,
                                            ErrorID = 5511,
                                            ErrorMessage = ex.Message
                                        }.WriteLogEntry();
                                    new DataExchangeWriteLog
                                    {
                                        ProcessName = "Import Documenti di Marca " + brand.Descrizione,
                                        ErrorID = 5511,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();
                                }                                    
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (dataExchangeLogID.HasValue)
                        new DataExchangeWriteLog(dataExchangeLogID, null, true)
                        {
                            ProcessName = "Import Documenti di Marca " + brand.Descrizione,
                            ErrorID = 5512,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    new DataExchangeWriteLog
                    {
                        ProcessName = "Import Documenti di Marca " + brand.Descrizione,
                        ErrorID = 5512,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
            }
        }

        /// <summary>
        /// Importazione dei Video dei prodotti su dorbeRaFile.db
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="processedElements"></param>
        /// <param name="tmpDeletedFiles"></param>
        /// <param name="storageFolder"></param>
        /// <param name="brand"></param>
        /// <param name="copiedFiles"></param>
        /// <param name="dataExchangeLogID"></param>
        private void ImportMediaRows(DataTable ds, List<string> processedElements, ref List<string> tmpDeletedFiles, string storageFolder, velsaVex.Models.Brand brand, ref List<string> copiedFiles, Guid? dataExchangeLogID)
        {
            // Only the Path column is read, and null or empty rows are skipped. There is no outer
            // try here, so exceptions from path building, folder creation or the download reach
            // the caller and stop the remaining rows.
            foreach (DataRow dr in ds.Rows)
            {
                string path = dr.Field<string>("Path");
                if (string.IsNullOrEmpty(path)) { continue; }
                if (path != "")
                {
                    // When Path contains string-table entry 963278, only the text before the first
                    // comma is used, so "a,b" becomes "a".
                    if (path.Contains(ArticleImport.StringTable.GetParameterName(963278)))
                    {
                        path = path.Split(',')[0];
                    }
                }
                if (path.StartsWith(@"\\media") || path.StartsWith("//media"))
                {
                    var safeFileName = Path.Combine(DAL.IQuoteContext.LibPath, storageFolder, brand.Descrizione, ArticleImport.CustomerLogger.GetSafeFileName(path));
                    var info = Directory.CreateDirectory(Path.GetDirectoryName(safeFileName));
                    // Remote videos use the same layout as remote images but skip the thumbnail
                    // step, so the download is stored as received.
                    ArticleImport.CustomerLogger.DownloadFileWithRetry(path, safeFileName, tmpDeletedFiles, dataExchangeLogID);
                }
                else
                {
                    // This is the same case-sensitive suffix match as for images, so the first
                    // processed path ending with the row's path wins.
                    string file = processedElements.FirstOrDefault(e => e.EndsWith(path.Replace('/', '\\')));
                    bool changed = false;
                    if (!string.IsNullOrEmpty(file))
                    {
                        // Videos are stored as LibraryFolder\filename, with no VM subfolder and no
                        // IsInsideFolder check.
                        var fileSave = Path.Combine(LibPath, storageFolder, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(path));
                        var info = Directory.CreateDirectory(Path.GetDirectoryName(fileSave));
                        // An existing destination is kept and overwritten only when the MD5 of the
                        // source differs from the stored file. Read or copy errors are logged as
                        // 5513.
                        if (File.Exists(fileSave))
                        {
                            FileInfo f = new FileInfo(fileSave);
                            tmpDeletedFiles.Add(fileSave);
                            try
                            {
                                string hash2;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(f.FullName))
                                    {
                                        hash2 = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                f = new FileInfo(file);
                                string hash;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(f.FullName))
                                    {
                                        hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                    }
                                }
                                if (!hash.Equals(hash2))
                                {
                                    copiedFiles.Add(fileSave);
                                    System.IO.File.Copy(file, fileSave, true);
                                    changed |= true;
                                }
                                // Skips the plain copy below whether or not the content changed.
                                continue;
                            }
                            catch (Exception ex)
                            {
                                if (dataExchangeLogID.HasValue)
                                    new DataExchangeWriteLog(dataExchangeLogID, null, true)
                                    {
                                        ProcessName = "Import Video di Marca " + brand.Descrizione,
                                        ErrorID = 5513,
                                        ErrorMessage = ex.Message
                                    }.WriteLogEntry();
                                new DataExchangeWriteLog
                                {
                                    ProcessName = "Import Video di Marca " + brand.Descrizione,
                                    ErrorID = 5513,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                                continue;
                            }
                        }
                        try
                        {
                            // A new destination is listed before the copy, and a failed copy is
                            // logged as 5514.
                            tmpDeletedFiles.Add(fileSave);
                            copiedFiles.Add(fileSave);
                            System.IO.File.Copy(file, fileSave, true);
                            changed |= true;
                        }
                        catch (Exception ex)
                        {
                            if (dataExchangeLogID.HasValue)
                                new DataExchangeWriteLog(dataExchangeLogID, null, true)
                                {
                                    ProcessName = "Import Video di Marca " + brand.Descrizione,
                                    ErrorID = 5514,
                                    ErrorMessage = ex.Message
                                }.WriteLogEntry();
                            new DataExchangeWriteLog
                            {
                                ProcessName = "Import Video di Marca " + brand.Descrizione,
                                ErrorID = 5514,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the root from baseFolder's full path (or the current directory when empty),
        /// strips trailing separators and adds one. Base "C:\lib\A" gives "C:\lib\A\", so
        /// "C:\lib\A\IT\x.pdf" passes, while "C:\lib\AB\x.pdf" and "C:\lib\A" itself fail.
        /// GetFullPath resolves ".." segments before the case-insensitive prefix test.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Cancella tutti i files che non sono stati processati
        /// </summary>
        /// <param name="storageFolder"></param>
        /// <param name="item2"></param>
        /// <param name="tmpDeletedFiles"></param>
        private void DeleteUnlistedFiles(string storageFolder, string item2,List<string> tmpDeletedFiles)
        {
            // Deletes every file anywhere below LibPath\storageFolder\item2 that is not in
            // tmpDeletedFiles, so the import methods must fill that list first. Except compares
            // strings ordinally and case-sensitively, so a kept path spelled differently from what
            // the enumeration returns is deleted.
            try
            {
                // Except is lazy, so files are deleted while the folder tree is still being
                // enumerated.
                var files = System.IO.Directory.EnumerateFiles(Path.Combine(IQuoteContext.LibPath, storageFolder, item2), "*.*", SearchOption.AllDirectories).Except(tmpDeletedFiles);
                foreach (var f in files) { System.IO.File.Delete(f); }
            }
            catch (Exception ex)
            {
                // The first failure, such as a missing folder or a locked file, stops the
                // remaining deletions. It is logged once to the general log with no exchange log
                // ID and no ErrorID.
                new DataExchangeWriteLog
                {
                    ProcessName = "Pulizia delle Immagini",
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }
        #endregion

        /// <summary>
        /// Blank or whitespace text returns 0 with no log entry. Commas become dots and the text is
        /// parsed with the invariant culture, so "12,50" gives 12.5. "1.234,5" becomes "1.234.5",
        /// fails, is logged and returns 0, so a 0 result can mean blank or unparsable.
        /// </summary>
        internal double ParseDoubleOrLog(string txt, string table, string field, Guid? IDDataExchangeLog)
        {
            double res = 0;
            try
            {
                if (String.IsNullOrWhiteSpace(txt)) return 0;
                res = double.Parse(txt.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (Exception ex)
            {
                if (!String.IsNullOrEmpty(txt)) new DataExchangeWriteLog(IDDataExchangeLog, null, false)
                {
                    ProcessName = "Problema di conversione in double nella tabella " + table + " per: " + field + "=" + txt,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                res = 0;
            }
            return res;
        }

        /// <summary>
        /// Prices follow the same rules, so "9,99" yields 9.99 and a bad price is logged and yields
        /// 0.
        /// </summary>
        internal double ParsePrice(string txt, string table, string field, Guid? IDDataExchangeLog) => ParseDoubleOrLog(txt, table, field, IDDataExchangeLog);

        /// <summary>
        /// Unlike the double parser there is no comma replacement. "42" gives 42, while "256"
        /// overflows and "3.0" or "3,0" fail; each failure is logged and returns 0. Blank text
        /// returns 0 with no log entry.
        /// </summary>
        internal byte ParseByteOrLog(string txt, string table, string field, Guid? IDDataExchangeLog)
        {
            byte res = 0;
            try
            {
                if (String.IsNullOrWhiteSpace(txt)) return 0;
                res = byte.Parse(txt, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            catch (Exception ex)
            {
                if (!String.IsNullOrEmpty(txt)) new DataExchangeWriteLog(IDDataExchangeLog, null, false)
                {
                    ProcessName = "Problema di conversione in byte nella tabella " + table + " per: " + field + "=" + txt,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                res = 0;
            }
            return res;
        }
    }
}
