/*
 * Copies a brand's customer-supplied files into the shared library and collects the lists that
 * later steps use. CheckFile lists every file below the brand's CustomerData folder, groups the
 * files by upper-cased extension and hands each group to one checker: CAD blocks, PDF data sheets,
 * pictures or Revit families. Each checker walks rows of a product or attachment DataTable, finds
 * the customer file that matches a row's file name, and copies it to LibPath/<category>/<brand
 * library folder> when no copy exists there or when its MD5 differs. The checkers fill ref lists
 * owned by CheckFile: library paths checked, files written, and original copies. After each group,
 * CheckFile passes those lists to CreaFileZipStorico, to CadBlocksConversion for DWG only, and to
 * CleanUpExchangeFiles.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;


namespace velsaVex.DataExchange.ImportSPecial
{
    internal partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// Maps a currency symbol or word to a three-letter code by exact, case-sensitive match:
        /// "€" and "EURO" give EUR, "$" gives USD, "£" gives GBP and "A$" gives AUD. Any other
        /// input falls through to the default, including null, because a null switch value matches
        /// no case; so "eur" or "US$" also return EUR.
        /// </summary>
        private string getCurrencySign(string symbol)
        {
            // Default returned for every symbol the switch does not list.
            string rst = "EUR";
            switch (symbol)
            {

                case "€":
                case "EURO":
                    rst = "EUR";
                    break;
                case "$":
                    rst = "USD";
                    break;
                case "£":
                    rst = "GBP";
                    break;
                case "A$":
                    rst = "AUD";
                    break;
            }
            return rst;
        }
        /// <summary>
        /// Drives all file checks for one brand. Directory.GetFiles is not guarded here, so a
        /// missing CustomerData folder for the brand throws out of this method. Each extension
        /// group is handled independently. .JPG and .PNG are separate keys, so with both present
        /// the pictures branch runs once per group; the same holds for .RFA and .TXT.
        /// </summary>
        internal void CheckFile(DataTable Products, DataTable ProductAttachments, Brand brand, Guid? ThreadID, IQuoteContext db)
        {
            string pathToZip = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder);
            List<string> filesCustomer = Directory.GetFiles(pathToZip, "*.*", SearchOption.AllDirectories).ToList();
            filesCustomer.RemoveAll(a => a.StartsWith("."));
            // Keys are upper-cased extensions. For example, "photo.Jpg" lands under ".JPG", so the
            // switch below matches whatever the file's casing, and files without an extension get
            // the key "" and fall to default.
            var filesCustomerforExtention = filesCustomer.GroupBy(a => Path.GetExtension(a).ToUpper()).ToList();

            string pathToCompare = "";
            List<string> filesInLibraryToDelete = new List<string>();
            // Lives for the whole call, so it accumulates every library path checked by any group
            // and reaches CleanUpExchangeFiles after each group with all paths gathered so far.
            List<string> listaFileControllati = new List<string>();
            // Reassigned for each group. The checkers append the library files they wrote to it,
            // and it then feeds CreaFileZipStorico and, for DWG only, CadBlocksConversion.
            List<string> listaFileOriginaliPerConversionecADBLOCKS = new List<string>();
            foreach (var item in filesCustomerforExtention)
            {
                // Only the CAD checker fills this list, with the Originali copy of each DWG it
                // checked; the other groups pass it to CleanUpExchangeFiles empty.
                List<string> listaFileOriginaliPerConversionecADBLOCKSTemp = new List<string>();
                listaFileOriginaliPerConversionecADBLOCKS = new List<string>();

                switch (item.Key.ToUpper())
                {
                    case ".DWG":
                        // Listing a library folder that does not exist yet throws; the empty catch
                        // lets the checker go on and create the folder.
                        try
                        {
                            pathToCompare = Path.Combine(LibPath, "CadBlocks", brand.LibraryFolder.Replace('/', '\\'));
                            filesInLibraryToDelete = Directory.GetFiles(pathToCompare, "*.*", SearchOption.AllDirectories).ToList();

                        }
                        catch (Exception)
                        { }
                        // Takes the relative path of the group's first file below pathToZip, minus
                        // the separator, and then its directory. For example, pathToZip C:\x\Brand
                        // and the file C:\x\Brand\DWG\a.dwg give "DWG\a.dwg" and then "DWG", which
                        // becomes the Originali subfolder for CAD copies.
                        string directory = item.First<string>().Substring(pathToZip.Length + 1);
                        directory = Path.GetDirectoryName(directory);
                        CheckCadBlockFiles(Products, item.ToList(), ref listaFileControllati, "CadBlocks", directory, brand, ref listaFileOriginaliPerConversionecADBLOCKS, ref listaFileOriginaliPerConversionecADBLOCKSTemp, ThreadID);
                        // Descriptions starting with CST skip both the timestamped archive and the
                        // conversion; the checker above has already copied the files either way.
                        if (!brand.Descrizione.StartsWith("CST"))
                        {
                            // The archive name is a yyyyMMdd_HHmm UTC stamp followed by
                            // _CadBlocks_ and the brand description, so two runs in the same
                            // minute produce the same name.
                            CreaFileZipStorico(listaFileOriginaliPerConversionecADBLOCKS, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_CadBlocks_" + brand.Descrizione);

                            // Only the DWG group is converted; the other categories stop at the
                            // archive call.
                            CadBlocksConversion(listaFileOriginaliPerConversionecADBLOCKS, 1);
                        }


                        break;
                    case ".PDF":
                        try
                        {
                            // The library folder is listed the same way as for CAD blocks, but
                            // under Technics.
                            pathToCompare = Path.Combine(LibPath, "Technics", brand.LibraryFolder.Replace('/', '\\'));
                            filesInLibraryToDelete = Directory.GetFiles(pathToCompare, "*.*", SearchOption.AllDirectories).ToList();

                        }
                        catch (Exception)
                        { }
                        string directory2 = item.First<string>().Substring(pathToZip.Length + 1);
                        directory2 = Path.GetDirectoryName(directory2);
                        var filesTemp = item.ToList();
                        // Drops files whose own name starts with "._". The test is on the file
                        // name, not on the full path.
                        filesTemp.RemoveAll(a => Path.GetFileName(a).StartsWith("._"));
                        // This checker is driven by the attachments table, not by Products, and
                        // receives the group list as its list of files to convert.
                        CheckTechnicsFile(ProductAttachments, filesTemp, ref listaFileControllati, "Technics", brand, ref listaFileOriginaliPerConversionecADBLOCKS, ThreadID);
                        if (!brand.Descrizione.StartsWith("CST"))
                            CreaFileZipStorico(listaFileOriginaliPerConversionecADBLOCKS, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Technics_" + brand.Descrizione);
                        break;
                    case ".JPG":
                    case ".PNG":
                        try
                        {
                            // The .JPG and .PNG groups both list the same Pictures folder.
                            pathToCompare = Path.Combine(LibPath, "Pictures", brand.LibraryFolder.Replace('/', '\\'));
                            filesInLibraryToDelete = Directory.GetFiles(pathToCompare, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception)
                        { }
                        string directory3 = item.First<string>().Substring(pathToZip.Length + 1);
                        directory3 = Path.GetDirectoryName(directory3);
                        directory3 = Path.GetDirectoryName(directory3);
                        // Adds a product row whose Image is Logo.jpg, so that CheckPicturesFile
                        // also picks up a customer file named Logo.jpg. The row goes into the
                        // caller's table and stays there after this call, once for each picture
                        // group that runs.
                        DataRow newLogo = Products.NewRow();
                        newLogo["Image"] = "Logo.jpg";
                        Products.Rows.Add(newLogo);
                        CheckPicturesFile(Products, item.ToList(), ref listaFileControllati, "Pictures", brand, ref listaFileOriginaliPerConversionecADBLOCKS, ThreadID);
                        if (!brand.Descrizione.StartsWith("CST"))
                            CreaFileZipStorico(listaFileOriginaliPerConversionecADBLOCKS, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures_" + brand.Descrizione);
                        break;
                    // Because .RFA and .TXT are separate groups, CheckRevitFamilyFiles sees only
                    // one extension per call. That extension decides whether it looks for .txt
                    // type catalogs or .rfa families.
                    case ".RFA":
                    case ".TXT":
                        try
                        {
                            // The .RFA and .TXT groups both list the RevitFamilies folder.
                            pathToCompare = Path.Combine(LibPath, "RevitFamilies", brand.LibraryFolder.Replace('/', '\\'));
                            filesInLibraryToDelete = Directory.GetFiles(pathToCompare, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception)
                        {
                        }
                        string directory4 = item.First<string>().Substring(pathToZip.Length + 1);
                        directory4 = Path.GetDirectoryName(directory4);
                        CheckRevitFamilyFiles(Products, item.ToList(), ref listaFileControllati, "RevitFamilies", brand, ref listaFileOriginaliPerConversionecADBLOCKS, ThreadID);
                        if (!brand.Descrizione.StartsWith("CST"))
                            CreaFileZipStorico(listaFileOriginaliPerConversionecADBLOCKS, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_RevitFamilies_" + brand.Descrizione);
                        break;
                    default:
                        break;

                }
                // Runs after every group, including extensions that no branch handles, with the
                // lists as they stand at that point.
                CleanUpExchangeFiles(filesInLibraryToDelete, listaFileControllati, listaFileOriginaliPerConversionecADBLOCKSTemp, ThreadID);

            }
        }


        /// <summary>
        /// Copies each product's DWG to two places: the library folder
        /// LibPath/&lt;CartellaDestinazione&gt;/&lt;brand folder&gt;, and an Originali copy below
        /// the directory two levels above LibPath. Returns true when at least one file was copied
        /// or queued. listaFiledaConvertire receives the library paths written, and
        /// listaFileOriginali receives the Originali paths.
        /// </summary>
        internal bool CheckCadBlockFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string CartellaDestinazione, string CartellaOrigine, Brand brand, ref List<string> listaFiledaConvertire, ref List<string> listaFileOriginali, Guid? ThreadID)
        {

            bool re = true;
            // Becomes true at the first copy and is the method's result.
            bool OneFileModify = false;
            // Progress step per customer file. The count is clamped to 1, so an empty list gives
            // 100 rather than Infinity. With 4 files each step is 25, but a step is added once per
            // matched product, not once per file.
            double SingleProgress = 100.0 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            ThreadManagerController.SetThreadStato(ThreadID, "Moving CadBlock Files...");
            foreach (DataRow product in products.Rows)
            {
                // A null or DBNull DWG cell reads as "", and the product is skipped.
                string filename = product.Field<string>("DWG") ?? "";
                if (string.IsNullOrEmpty(filename))
                    continue;

                // Takes the first customer file whose full path contains the DWG value, ignoring
                // case. For example, "A1.dwg" also matches "XA1.dwg" if that file is listed first.
                var fileCusomter = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(filename.ToUpper()));
                // filename is already non-empty at this point, so only a missing match skips the
                // row.
                if (string.IsNullOrEmpty(fileCusomter) || String.IsNullOrEmpty(filename))
                    continue;
                // This value is used only to create the library directory; fileToZip is reassigned
                // below to the Originali path.
                string fileToZip = Path.Combine(LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(fileToZip));

                // The library target keeps the customer file's own name, not the DWG cell value,
                // and with the containment match the two can differ.
                string fileToextract = Path.Combine(LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileCusomter));
                // The Originali root is two directory levels above LibPath. With no trailing
                // separator, LibPath C:\Lib\Data gives C:\Originali\<CartellaOrigine>\... Brands
                // whose parent has that one description use the brand description as the last
                // folder instead of the library folder.
                if (brand.Parent == null || (brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals("SYTAVIO SPA")))
                    fileToZip = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), "Originali", CartellaOrigine, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileCusomter));
                else
                    fileToZip = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), "Originali", CartellaOrigine, brand.Descrizione, Path.GetFileName(fileCusomter));

                Directory.CreateDirectory(Path.GetDirectoryName(fileToZip));
                // Progress advances for every matched product, even when nothing ends up copied.
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, SingleProgress);
                // Rejects a customer file named just ".dwg". The extension test matches .DWG in
                // any casing.
                if (Path.GetFileNameWithoutExtension(fileToZip) != "" && Path.GetExtension(fileToZip).Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                {
                    // When BothFilesExist returns true, the Originali copy is hashed against the
                    // customer file, and only a mismatch overwrites both copies.
                    if (BothFilesExist(fileToZip, fileToextract))
                    {
                        var file = new FileInfo(fileToZip);
                        // Recorded before hashing, so an unchanged file is still listed as checked
                        // and as an original.
                        listaFileControllati.Add(fileToextract);
                        listaFileOriginali.Add(fileToZip);
                        try
                        {
                            string originalFile, extractedFile;
                            // MD5 is used only to compare contents. BitConverter gives upper-case
                            // hex pairs, and removing the dashes leaves a 32-character string.
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = System.IO.File.OpenRead(file.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    extractedFile = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }


                            file = new FileInfo(fileCusomter);
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = System.IO.File.OpenRead(file.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    originalFile = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            // An ordinal comparison of the two digests; equal files cause no copy
                            // and no queueing.
                            if (!originalFile.Equals(extractedFile))
                            {
                                listaFiledaConvertire.Add(fileToextract);
                                System.IO.File.Copy(fileCusomter, fileToextract, true); //Estrazione Cad File 
                                System.IO.File.Copy(fileCusomter, fileToZip, true); //Salvo un copia per aggiornamento library per gestire eventuali cambi di simboli
                                // re is always true in this method, so this line simply sets the
                                // flag.
                                OneFileModify |= re;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logged once against the thread when there is one, and once more
                            // through the parameterless logger in every case.
                            if (ThreadID.HasValue)
                                new DataExchangeWriteLog(ThreadID)
                                {
                                    ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}",
                                    ErrorID = 5169,
                                    ErrorMessage = ex.Message,
                                }.WriteToLog();
                            new DataExchangeWriteLog()
                            {
                                ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}",
                                ErrorID = 5169,
                                ErrorMessage = ex.Message,
                            }.WriteToLog();
                        }

                    }
                    else
                    {
                        // With no existing pair, both copies are written without comparing and the
                        // file is queued as changed.
                        try
                        {
                            // Added before copying, so a failed copy still leaves the paths in all
                            // three lists.
                            listaFileControllati.Add(fileToextract);
                            listaFiledaConvertire.Add(fileToextract);
                            listaFileOriginali.Add(fileToZip);
                            System.IO.File.Copy(fileCusomter, fileToZip, true);
                            System.IO.File.Copy(fileCusomter, fileToextract, true);
                            OneFileModify |= re;
                        }
                        catch (Exception ex)
                        {
                            // 5170 marks a failure while writing a new pair, and 5169 one during
                            // compare-and-replace.
                            if (ThreadID.HasValue)
                                new DataExchangeWriteLog(ThreadID)
                                {
                                    ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}",
                                    ErrorID = 5170,
                                    ErrorMessage = ex.Message,
                                }.WriteToLog();
                            new DataExchangeWriteLog()
                            {
                                ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}",
                                ErrorID = 5170,
                                ErrorMessage = ex.Message,
                            }.WriteToLog();
                        }
                    }
                }

            }


            return OneFileModify;
        }




        /// <summary>
        /// Matches each product's Image value against the customer files by exact file name,
        /// ignoring case and folder, unlike the containment match used for DWG and Revit files. A
        /// new picture is resized by MediaController.ResizeImage and saved to
        /// LibPath/&lt;Cartella&gt;/&lt;brand folder&gt;. An existing one goes to
        /// ConvertImageIfChanged, which also gets listaFileDaConvertire by ref.
        /// </summary>
        private void CheckPicturesFile(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool re = true;
            foreach (DataRow product in products.Rows)
            {
                // A null Image cell reads as "", which matches no real file name, so the row is
                // skipped below.
                string filename = product.Field<string>("Image") ?? "";

                var fileCusomter = listaFileCustomer.FirstOrDefault(a => Path.GetFileName(a).Equals(filename, StringComparison.OrdinalIgnoreCase));
                bool OneFileModify = false;

                if (string.IsNullOrEmpty(fileCusomter) || String.IsNullOrEmpty(filename))
                    continue;
                // The target name comes from the Image cell, so after the case-insensitive match
                // the library file keeps the product table's casing.
                string fileToextract = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(fileToextract));

                // For a picture already in the library, the row is recorded as checked and
                // ConvertImageIfChanged decides whether to replace it.
                if (File.Exists(fileToextract))
                {
                    listaFileControllati.Add(fileToextract);
                    OneFileModify |= ConvertImageIfChanged(fileCusomter, fileToextract, ref listaFileDaConvertire, ThreadID, brand);
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(fileToextract);
                        listaFileDaConvertire.Add(fileToextract);
                        // Writes the resized image rather than a byte copy of the customer file.
                        var img = MediaController.ResizeImage(fileCusomter);
                        img.Save(fileToextract);
                        OneFileModify |= re;
                    }
                    catch (Exception ex)
                    {
                        // Logged twice, as in the CAD check, under the single ID 5172.
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = $"Error on check pictures file for brand: {brand.Descrizione}",
                                ErrorID = 5172,
                                ErrorMessage = ex.Message,
                            }.WriteToLog();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = $"Error on check pictures file for brand: {brand.Descrizione}",
                            ErrorID = 5172,
                            ErrorMessage = ex.Message,
                        }.WriteToLog();
                    }
                }

            }

        }
        /// <summary>
        /// Copies data-sheet PDFs into per-language folders under
        /// LibPath/&lt;Cartella&gt;/&lt;brand folder&gt;. For each distinct Code among rows whose
        /// AttachmentCode is "2", and for each language flag column present, it takes the first row
        /// of the whole table with that Code and flag value 1. It uses that row's URL as the file
        /// name and copies the matching customer file to every culture folder mapped to the flag. A
        /// copy happens when the library file is missing or its MD5 differs.
        /// </summary>
        private void CheckTechnicsFile(DataTable productAttachments, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool re = true;
            // Maps the suffix of each Language column to the culture folders that receive the
            // file. _ENG fans out to three folders, so one English sheet is written as EN, en-US
            // and en-GB.
            Dictionary<string, List<string>> pairs = new Dictionary<string, List<string>>()
            {
                {"_ENG", new List<string>(){"EN","en-US", "en-GB"}},
                {"_ITA", new List<string>(){"it-IT"}},
                {"_DEU", new List<string>(){"de-DE"}},
                {"_FRA", new List<string>(){"fr-FR"}},
                {"_ESP", new List<string>(){"es-ES"}},
                {"_RUS_", new List<string>(){"ru-RU"}},
                {"_GR__", new List<string>(){"el-GR"}},
                {"_CZ__", new List<string>(){"cs-CZ"}},
                {"_TR__", new List<string>(){"tr-TR"}},
            };
            // Codes of the data-sheet rows. Distinct means a code listed on several rows is
            // processed once.
            var codes = productAttachments.AsEnumerable().Where(f => f.Field<string>("AttachmentCode") == "2").Select(f => f.Field<string>("Code")).Distinct();
            foreach (var key in codes)
            {
                // An exception not caught further in abandons the remaining languages of this code
                // without logging, and the loop goes on with the next code.
                try
                {
                    foreach (var list in pairs)
                    {


                        // A table without a given language column skips that language instead of
                        // letting Select fail on an unknown column.
                        if (!productAttachments.Columns.Contains("Language" + list.Key))
                            continue;


                        // Single quotes in the code are doubled for DataTable filter syntax, so
                        // AB'1 becomes 'AB''1'; a null code becomes ''.
                        var rows = productAttachments.Select(string.Format("Code = '{0}' AND Language{1} = 1", (key ?? "").Replace("'", "''"), list.Key));
                        // Select returns an empty array, not null, when nothing matches, so the
                        // count test is the one that skips.
                        if (rows == null || (rows != null && rows.Count() == 0))
                            continue;
                        foreach (var lingua in list.Value)
                        {
                            // Every culture of this flag uses the same row and file name; only the
                            // target folder changes.
                            string filename = rows[0].Field<string>("URL");
                            // The default match is the first customer file whose full path
                            // contains the URL's base name, ignoring case.
                            var fileCusomter = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()));
                            // For six flags, ENG, ITA, DEU, FRA, ESP and RUS, a path that also
                            // contains the language's English name, such as a folder ENGLISH or a
                            // file sheet_Italian.pdf, is preferred. When no path has it, the
                            // default match stands; Greek, Czech and Turkish always keep the
                            // default.
                            switch (list.Key)
                            {
                                case "_ENG":
                                    var fileCustomerEng = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()) && a.ToUpper().Contains("ENGLISH"));
                                    if (!string.IsNullOrEmpty(fileCustomerEng))
                                        fileCusomter = fileCustomerEng;
                                    break;
                                case "_ITA":
                                    var fileCustomerITA = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()) && a.ToUpper().Contains("ITALIAN"));
                                    if (!string.IsNullOrEmpty(fileCustomerITA))
                                        fileCusomter = fileCustomerITA;
                                    break;
                                case "_DEU":
                                    var fileCustomerDEU = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()) && a.ToUpper().Contains("GERMAN"));
                                    if (!string.IsNullOrEmpty(fileCustomerDEU))
                                        fileCusomter = fileCustomerDEU;
                                    break;
                                case "_FRA":
                                    var fileCustomerFRA = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()) && a.ToUpper().Contains("FRENCH"));
                                    if (!string.IsNullOrEmpty(fileCustomerFRA))
                                        fileCusomter = fileCustomerFRA;
                                    break;
                                case "_ESP":
                                    var fileCustomerESP = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()) && a.ToUpper().Contains("SPANISH"));
                                    if (!string.IsNullOrEmpty(fileCustomerESP))
                                        fileCusomter = fileCustomerESP;
                                    break;
                                case "_RUS_":
                                    var fileCustomerRUS = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()) && a.ToUpper().Contains("RUSSIAN"));
                                    if (!string.IsNullOrEmpty(fileCustomerRUS))
                                        fileCusomter = fileCustomerRUS;
                                    break;
                                default:
                                    break;

                            }


                            bool OneFileModify = false;

                            // An empty URL or no matching customer file skips this culture.
                            if (string.IsNullOrEmpty(fileCusomter) || String.IsNullOrEmpty(filename))
                                continue;
                            // The target is LibPath/<Cartella>/<brand folder>/<culture>/<URL file
                            // name>. For example, an _ITA row with URL docs/sheet.pdf gives
                            // Technics\<brand folder>\it-IT\sheet.pdf.
                            string fileToextract = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), lingua, Path.GetFileName(filename));
                            Directory.CreateDirectory(Path.GetDirectoryName(fileToextract));

                            // For an existing file, the library copy and the customer file are
                            // hashed, and the library copy is overwritten only on a mismatch;
                            // unlike the CAD check there is a single destination.
                            if (File.Exists(fileToextract))
                            {
                                var file = new FileInfo(fileToextract);
                                listaFileControllati.Add(fileToextract);
                                try
                                {
                                    string originalFile, extractedFile;
                                    using (var md5 = System.Security.Cryptography.MD5.Create())
                                    {
                                        using (var stream = System.IO.File.OpenRead(file.FullName))
                                        {
                                            var hash = md5.ComputeHash(stream);
                                            extractedFile = BitConverter.ToString(hash).Replace("-", "");
                                        }
                                    }
                                    file = new FileInfo(fileCusomter);
                                    using (var md5 = System.Security.Cryptography.MD5.Create())
                                    {
                                        using (var stream = System.IO.File.OpenRead(file.FullName))
                                        {
                                            var hash = md5.ComputeHash(stream);
                                            originalFile = BitConverter.ToString(hash).Replace("-", "");
                                        }
                                    }
                                    if (!originalFile.Equals(extractedFile))
                                    {
                                        // Only changed files are queued; an identical sheet is
                                        // listed as checked but not queued.
                                        listaFileDaConvertire.Add(fileToextract);
                                        System.IO.File.Copy(fileCusomter, fileToextract, true); //Estrazione PDF File 
                                        OneFileModify |= re;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (ThreadID.HasValue)
                                        new DataExchangeWriteLog(ThreadID)
                                        {
                                            ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}",
                                            ErrorID = 5173,
                                            ErrorMessage = ex.Message,
                                        }.WriteToLog();
                                    new DataExchangeWriteLog()
                                    {
                                        ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}",
                                        ErrorID = 5173,
                                        ErrorMessage = ex.Message,
                                    }.WriteToLog();
                                }
                            }
                            else
                            {
                                // A missing culture file is copied without comparing and queued.
                                try
                                {
                                    listaFileControllati.Add(fileToextract);
                                    listaFileDaConvertire.Add(fileToextract);
                                    System.IO.File.Copy(fileCusomter, fileToextract, true); //Estrazione PDF File 
                                    OneFileModify |= re;
                                }
                                catch (Exception ex)
                                {
                                    // 5174 marks a failure copying a new sheet, and 5173 one
                                    // during compare-and-replace.
                                    if (ThreadID.HasValue)
                                        new DataExchangeWriteLog(ThreadID)
                                        {
                                            ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}",
                                            ErrorID = 5174,
                                            ErrorMessage = ex.Message,
                                        }.WriteToLog();
                                    new DataExchangeWriteLog()
                                    {
                                        ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}",
                                        ErrorID = 5174,
                                        ErrorMessage = ex.Message,
                                    }.WriteToLog();
                                }
                            }
                        }
                    }

                }
                catch (Exception)
                {

                }
            }

        }
        /// <summary>
        /// Copies each product's Revit family, or its type catalog, into
        /// LibPath/&lt;Cartella&gt;/&lt;brand folder&gt;, and returns at once when the table has no
        /// RevitItem column. Only the first comma-separated entry of RevitItem is used, trimmed of
        /// spaces. Missing files are copied and queued; existing ones are replaced and queued only
        /// when their MD5 differs.
        /// </summary>
        private void CheckRevitFamilyFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool re = true;
            if (!products.Columns.Contains("RevitItem"))
                return;
            foreach (DataRow product in products.Rows)
            {
                string filename = product.Field<string>("RevitItem") ?? "";

                // For example, "Chair.rfa, Chair2.rfa" gives "Chair.rfa".
                if (!string.IsNullOrEmpty(filename) && filename.Contains(","))
                    filename = filename.Split(',')[0];
                else if (string.IsNullOrEmpty(filename))
                    continue;
                // Trims spaces only; tabs and other whitespace stay.
                filename = filename.Trim(' ');
                // A type catalog is named after its family, with .txt in place of .rfa.
                if (listaFileCustomer.Any(a => Path.GetExtension(a).ToUpper() == ".TXT"))
                    filename = (Path.GetExtension(filename).ToUpper() == ".RFA" ? Path.ChangeExtension(filename, null) : filename) + ".txt";

                // A containment match on the full path, ignoring case. For example, "Chair.txt"
                // also matches "ArmChair.txt" if that file is listed first.
                var fileCusomter = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(filename.ToUpper()));
                bool OneFileModify = false;

                if (string.IsNullOrEmpty(fileCusomter) || String.IsNullOrEmpty(filename))
                    continue;
                // The library name comes from the product value after any .txt swap, not from the
                // matched customer file.
                string fileToextract = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(fileToextract));

                // For an existing target, both files are hashed and the target is overwritten only
                // on a mismatch.
                if (File.Exists(fileToextract))
                {
                    var file = new FileInfo(fileToextract);
                    listaFileControllati.Add(fileToextract);
                    try
                    {
                        string originalFile, extractedFile;
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {
                            using (var stream = System.IO.File.OpenRead(file.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                extractedFile = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        file = new FileInfo(fileCusomter);
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {
                            using (var stream = System.IO.File.OpenRead(file.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                originalFile = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!originalFile.Equals(extractedFile))
                        {
                            // Only a changed family or catalog is queued; an identical one is
                            // listed as checked only.
                            listaFileDaConvertire.Add(fileToextract);
                            System.IO.File.Copy(fileCusomter, fileToextract, true);
                            OneFileModify |= re;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = $"Error on check revit file for brand: {brand.Descrizione}",
                                ErrorID = 5175,
                                ErrorMessage = ex.Message,
                            }.WriteToLog();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = $"Error on check revit file for brand: {brand.Descrizione}",
                            ErrorID = 5175,
                            ErrorMessage = ex.Message,
                        }.WriteToLog();
                    }
                }
                else
                {
                    // A missing target is copied and queued without comparing.
                    try
                    {
                        listaFileControllati.Add(fileToextract);
                        listaFileDaConvertire.Add(fileToextract);
                        System.IO.File.Copy(fileCusomter, fileToextract, true);
                        OneFileModify |= re;
                    }
                    catch (Exception ex)
                    {
                        // 5176 marks a failure copying a new file, and 5175 one during
                        // compare-and-replace.
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = $"Error on check revit file for brand: {brand.Descrizione}",
                                ErrorID = 5176,
                                ErrorMessage = ex.Message,
                            }.WriteToLog();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = $"Error on check revit file for brand: {brand.Descrizione}",
                            ErrorID = 5176,
                            ErrorMessage = ex.Message,
                        }.WriteToLog();
                    }
                }

            }

        }


    }
}
