/*
 * Copies product asset files from a list of source paths into a library tree under LibPath,
 * publicKey and the brand's library folder, writing only targets that are new or differ from their
 * source. Each method walks the product rows and matches each row's CatalogPath file name to a
 * source asset. CopyBrandFilesFromRows compares existing targets by MD5 alone.
 * SyncBrandFilesFromManifest adds a language subfolder and first compares size and last write
 * time, hashing only when both match. Both append to the caller's directoryPaths and
 * updatedFilePaths lists, and log per-file failures under distinct error IDs instead of stopping
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        #region Jobs

        /// <summary>
        /// For each row, takes the first asset whose file name equals the file name of CatalogPath
        /// (a case-sensitive comparison) and writes it to LibPath\publicKey\LibraryFolder\name; for
        /// example CatalogPath "x/y/chair.png", asset "C:\tmp\chair.png" and LibraryFolder
        /// "Brand/Sub" give LibPath\key\Brand\Sub\chair.png.
        /// </summary>
        private void CopyBrandFilesFromRows(DataTable products, List<String> assets, ref List<String> directoryPaths, string publicKey, Brand brand, ref List<String> updatedFilePaths, Guid? processLogID)
        {
            bool IsDirty = false;
            foreach (DataRow product in products.Rows)
            {
                var assetPath = product.Field<String>("CatalogPath");
                var tempPath = assets.FirstOrDefault(p => System.IO.Path.GetFileName(p).Equals(System.IO.Path.GetFileName(assetPath)));

                // Rows with an empty CatalogPath or with no matching asset are skipped without
                // logging.
                if (!String.IsNullOrEmpty(tempPath) && !String.IsNullOrEmpty(assetPath))
                {
                    // Only the file name of CatalogPath is kept, so rows naming the same file in
                    // different folders share one target; forward slashes in LibraryFolder become
                    // backslashes so the folder nests as a Windows path.
                    var itemPath = Path.Combine(LibPath, publicKey, brand.LibraryFolder.Replace('/', '\\'), System.IO.Path.GetFileName(assetPath));
                    // CreateDirectory does nothing when the folder already exists, so the copy
                    // below does not fail on a missing folder.
                    var itemDirectory = System.IO.Directory.CreateDirectory(Path.GetDirectoryName(itemPath));
                    if (File.Exists(itemPath))
                    {
                        //Controllo checksum dei file esistenti e copia nel caso sia diverso
                        var fileB = new System.IO.FileInfo(itemPath);
                        // Every existing target is recorded in directoryPaths whether or not it is
                        // overwritten; updatedFilePaths only receives targets that are actually
                        // written.
                        directoryPaths.Add(itemPath);
                        try
                        {
                            string hashA;
                            string hashB;
                            // Both files are hashed with MD5 and formatted as uppercase hex
                            // without dashes, so identical content yields identical strings.
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = System.IO.File.OpenRead(fileB.FullName))
                                {
                                    hashB = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                }
                            }
                            var fileA = new System.IO.FileInfo(tempPath);
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = System.IO.File.OpenRead(fileA.FullName))
                                {
                                    hashA = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                }
                            }

                            // The target is overwritten only when the content differs.
                            if (!hashA.Equals(hashB))
                            {
                                updatedFilePaths.Add(itemPath);
                                System.IO.File.Copy(tempPath, itemPath, true);
                                IsDirty |= true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged once against the process log when an ID is
                            // given, and once more without it; the loop then moves on to the next
                            // row.
                            if (processLogID.HasValue)
                                new DataExchangeWriteLog(processLogID, null, true) { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5704, ErrorMessage = ex.Message }.WriteLogEntry();
                            new DataExchangeWriteLog() { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5704, ErrorMessage = ex.Message }.WriteLogEntry();
                        }
                    }
                    else
                    {
                        try
                        {
                            // A new target is added to both lists before the copy, so it stays
                            // listed even if the copy then fails.
                            directoryPaths.Add(itemPath);
                            updatedFilePaths.Add(itemPath);
                            System.IO.File.Copy(tempPath, itemPath, true);
                            IsDirty |= true;
                        }
                        catch (Exception ex)
                        {
                            // Copy failures for new targets use error 5705 and, like the other
                            // handlers, let the loop continue.
                            if (processLogID.HasValue)
                                new DataExchangeWriteLog(processLogID, null, true) { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5705, ErrorMessage = ex.Message }.WriteLogEntry();
                            new DataExchangeWriteLog() { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5705, ErrorMessage = ex.Message }.WriteLogEntry();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like CopyBrandFilesFromRows, but the target path gains a folder named by
        /// GetLanguageDescription from the asset's parent folder name; for example asset
        /// "C:\in\EN\chair.png" gives "EN" and the target LibPath\key\Brand\&lt;description of
        /// EN&gt;\chair.png.
        /// </summary>
        private void SyncBrandFilesFromManifest(DataTable products, List<String> assets, ref List<String> directoryPaths, string publicKey, Brand brand, ref List<String> updatedFilePaths, Guid? processLogID, IQuoteContext dbContext)
        {
            bool IsDirty = false;

            // Reads DynamicMapping.map from LibPath, skipping its first line; this runs before the
            // loop and outside any try, so a missing file stops the method, and duplicate lines
            // make ToDictionary throw.
            string jolly = string.Format("{0}\\{1}", this.LibPath, "DynamicMapping.map");
            var dynamicMap = File.ReadAllLines(jolly).Skip(1).ToDictionary(e => e, e => e);

            foreach (DataRow product in products.Rows)
            {
                // Each row is wrapped in its own try so that any failure, including in
                // GetLanguageDescription, is logged as 5708 and the next row is still processed.
                try
                {
                    var assetPath = product.Field<String>("CatalogPath");
                    if (String.IsNullOrEmpty(assetPath))
                        continue;
                    // Matching uses only the file name, as in CopyBrandFilesFromRows.
                    assetPath = System.IO.Path.GetFileName(assetPath);

                    var tempPath = assets.FirstOrDefault(p => System.IO.Path.GetFileName(p).Equals(assetPath));

                    if (!String.IsNullOrEmpty(tempPath) && !String.IsNullOrEmpty(assetPath))
                    {

                        var FolderFileName = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(tempPath));
                        var itemPath = Path.Combine(new string[] { LibPath, publicKey, brand.LibraryFolder.Replace('/', '\\'), GetLanguageDescription(FolderFileName, dbContext), System.IO.Path.GetFileName(tempPath) });
                        var itemDirectory = System.IO.Directory.CreateDirectory(Path.GetDirectoryName(itemPath));
                        if (File.Exists(itemPath))
                        {
                            //Controllo filesystem dei file esistenti e copia nel caso sia diverso
                            var fileB = new System.IO.FileInfo(itemPath);
                            directoryPaths.Add(itemPath);
                            try
                            {
                                string hashA, hashB;
                                var fileA = new System.IO.FileInfo(tempPath);
                                // Cheap check first: a different length or UTC last write time is
                                // treated as a change and copied without hashing.
                                if (!fileB.Length.Equals(fileA.Length) || !fileB.LastWriteTimeUtc.Equals(fileA.LastWriteTimeUtc))
                                {
                                    updatedFilePaths.Add(itemPath);
                                    System.IO.File.Copy(tempPath, itemPath, true);
                                    IsDirty |= true;
                                }
                                else
                                {

                                    // Only when size and time both match are the files hashed, to
                                    // catch changes that keep both the same.
                                    using (var md5 = MD5.Create())
                                    {
                                        using (var stream = System.IO.File.OpenRead(fileB.FullName))
                                        {
                                            hashB = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                        }
                                    }
                                    using (var md5 = MD5.Create())
                                    {
                                        using (var stream = System.IO.File.OpenRead(fileA.FullName))
                                        {
                                            hashA = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                                        }
                                    }
                                    if (!hashA.Equals(hashB))
                                    {
                                        updatedFilePaths.Add(itemPath);
                                        System.IO.File.Copy(tempPath, itemPath, true);
                                        IsDirty |= true;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures while comparing or overwriting an existing target are
                                // logged as 5706.
                                if (processLogID.HasValue)
                                    new DataExchangeWriteLog(processLogID, null, true) { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5706, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5706, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                        else
                        {
                            try
                            {
                                directoryPaths.Add(itemPath);
                                updatedFilePaths.Add(itemPath);
                                System.IO.File.Copy(tempPath, itemPath, true);
                                IsDirty |= true;
                            }
                            catch (Exception ex)
                            {
                                // Failures copying a new target are logged as 5707; the target is
                                // already in both lists.
                                if (processLogID.HasValue)
                                    new DataExchangeWriteLog(processLogID, null, true) { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5707, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5707, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (processLogID.HasValue)
                        new DataExchangeWriteLog(processLogID, null, true) { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5708, ErrorMessage = ex.Message }.WriteLogEntry();
                    new DataExchangeWriteLog() { ProcessName = "CalcExchange " + brand.Descrizione, ErrorID = 5708, ErrorMessage = ex.Message }.WriteLogEntry();
                }
            }
        }

        #endregion
    }
}
