/*
 * Copies a brand's library files from its folder under the context's private attachment path into
 * the shared library, one source subfolder per entry of the brand's column map.
 * ProcessBrandLibrary walks the map and resets progress for each entry. For each source folder
 * that exists, it lists the matching files and hands them to one of four copy routines, chosen by
 * the entry's key. Each routine splits progress into equal integer steps per file and builds a
 * target path. It decides from existence and a content comparison whether to copy, and records
 * target paths in the caller's ref lists. A failure on one file is logged and the loop moves on to
 * the next file.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter : DataExchangeBaseController
    {
        #region Library
        internal void ProcessBrandLibrary(Guid? dataExchangeLogID, Brand producer, IQuoteContext context)
        {
            // Each key is used below as the source subfolder name under the attachment path, and
            // each value as the library subfolder that receives the files.
            Dictionary<string, string> libraries = BuildColumnMap(producer);
            // Path of a per-brand tab-separated file inside the library, whose name is formatted
            // with the brand description.
            string SourceFilePath = Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(926575), producer.LibraryFolder, String.Format(StringTable.GetParameterName(993354), producer.Descrizione));
            Dictionary<string, string[]> clientFilesData = new Dictionary<string, string[]>();
            // When the file is missing, clientFilesData stays an empty dictionary.
            if (File.Exists(SourceFilePath))
            {
                // Each line is keyed on its first tab-separated field and keeps all fields as the
                // value. Of two lines with the same first field, including two empty lines, only
                // the first is kept.
                clientFilesData = File.ReadAllLines(SourceFilePath).GroupBy(x => x.Split('\t')[0]).ToDictionary(g => g.Key, g => g.First().Split('\t'));
            }

            foreach (KeyValuePair<string, string> location in libraries)
            {
                string sourcePath = String.Empty;
                // Progress is reset to zero for every location, so the increments of the chosen
                // copy routine start from an empty bar.
                ThreadManagerController.UpdateMainProgress(dataExchangeLogID, 0d);
                // Slashes in LibraryFolder are turned into backslashes so the combined path uses
                // one separator style throughout.
                sourcePath = Path.Combine(context.PrivateAttachmentPath, StringTable.GetParameterName(986181), producer.LibraryFolder.Replace('/', '\\'), location.Key);
                // Locations with no source folder are skipped without any log entry.
                if (Directory.Exists(sourcePath))
                {
                    string targetPath = Path.Combine(IQuoteContext.LibPath, location.Value, producer.LibraryFolder.Replace('/', '\\'));

                    // The search is recursive, but the copy routines build targets from the bare
                    // file name. Two files with the same name in different nested folders
                    // therefore map to the same target.
                    List<string> SourceFileFullNameList = Directory.GetFiles(sourcePath, StringTable.GetParameterName(948756), SearchOption.AllDirectories).ToList();

                    // The target folder is created even when the key matches none of the four
                    // routines below.
                    Directory.CreateDirectory(targetPath);

                    List<string> newFilesCopied = new List<string>();
                    List<string> varFilesUpdated = new List<string>();
                    List<string> libreriaClientUpdatedOrInserted = new List<string>();

                    // Keys are compared with ordinal, case-sensitive string equality. A key that
                    // matches none of the four names copies nothing.
                    if (location.Key.Equals(StringTable.GetParameterName(22466)))
                    {
                        CopyLibraryFiles2(SourceFileFullNameList, ref newFilesCopied, location.Value, producer, ref varFilesUpdated, dataExchangeLogID);

                    }
                    else if (location.Key.Equals(StringTable.GetParameterName(17748)))
                    {
                        CopyLibraryFiles(SourceFileFullNameList, ref newFilesCopied, location.Value, producer, ref varFilesUpdated, dataExchangeLogID);
                    }
                    else if (location.Key.Equals(StringTable.GetParameterName(5945)))
                    {
                        CopyLibraryDocuments(SourceFileFullNameList, ref newFilesCopied, location.Value, location.Key, producer, ref libreriaClientUpdatedOrInserted, dataExchangeLogID);
                    }
                    else if (location.Key.Equals(StringTable.GetParameterName(20237)))
                    {
                        CopyChangedFiles(SourceFileFullNameList, ref newFilesCopied, location.Value, producer, ref varFilesUpdated, dataExchangeLogID);
                    }

                    varFilesUpdated.Clear();
                }
            }
        }

        /// <summary>
        /// Copies files byte for byte into a fixed subfolder of the brand's library folder,
        /// flattening any nesting. New targets and changed targets are overwritten and added to
        /// filesUpdatedOrInserted. Every target reached is added to BOfilesFullNameList.
        /// </summary>
        internal void CopyLibraryFiles2(List<string> sourceFileFullNameList, ref List<string> BOfilesFullNameList, string libPath, Brand producer, ref List<string> filesUpdatedOrInserted, Guid? dataExchangeLogID)
        {
            // Integer division gives the progress step. With 3 files each step is 33, for a total
            // of 99. With more than 100 files the step is 0 and the bar does not move. An empty
            // list uses 1 as divisor to avoid dividing by zero.
            var percentage = 100 / (sourceFileFullNameList.Count == 0 ? 1 : sourceFileFullNameList.Count);

            ThreadManagerController.SetStatus(dataExchangeLogID, StringTable.GetParameterName(993779));
            foreach (string sourceFileFullName in sourceFileFullNameList)
            {
                string finalFileFullName = Path.Combine(IQuoteContext.LibPath, libPath, producer.LibraryFolder.Replace('/', '\\'), StringTable.GetParameterName(918209), Path.GetFileName(sourceFileFullName));
                // Created per file because the fixed subfolder is not among the folders the caller
                // creates.
                Directory.CreateDirectory(Path.GetDirectoryName(finalFileFullName));

                ThreadManagerController.IncrementMainProgress(dataExchangeLogID, percentage);

                if (File.Exists(finalFileFullName))
                {
                    var bofileInfo = new FileInfo(finalFileFullName);
                    // Listed before any comparison, so an existing target is recorded even when it
                    // is unchanged or when the comparison throws.
                    BOfilesFullNameList.Add(finalFileFullName);
                    try
                    {
                        var sourceFileInfo = new FileInfo(sourceFileFullName);
                        // A cheap check comes first: a different length or UTC write time copies
                        // at once, with no hashing.
                        if (bofileInfo.Length != sourceFileInfo.Length || bofileInfo.LastWriteTimeUtc != sourceFileInfo.LastWriteTimeUtc)
                        {
                            filesUpdatedOrInserted.Add(finalFileFullName);
                            File.Copy(sourceFileFullName, finalFileFullName, true);
                            continue;
                        }

                        // Same length and write time can still hide different content, so MD5
                        // digests of both files are compared.
                        string hashBOfile, hashSourceFile;
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(bofileInfo.FullName))
                            {
                                // Both digests are formatted the same way, hex with the same
                                // substring removed, so an equal string means equal content.
                                hashBOfile = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                            }
                        }
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(sourceFileInfo.FullName))
                            {
                                hashSourceFile = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                            }
                        }

                        // Only a real content difference rewrites the target; equal digests leave
                        // it untouched and out of filesUpdatedOrInserted.
                        if (!hashSourceFile.Equals(hashBOfile))
                        {
                            filesUpdatedOrInserted.Add(finalFileFullName);
                            File.Copy(sourceFileFullName, finalFileFullName, true);
                        }
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // Each error is written twice: to the exchange log entry when an ID is
                        // given, and always to the general log. ID 4314 marks failures on existing
                        // targets, and 4315 marks failures on new ones.
                        if (dataExchangeLogID != null) new DataExchangeWriteLog(dataExchangeLogID, null, true) { ProcessName = StringTable.GetParameterName(993832) + producer.Descrizione, ErrorID = 4314, ErrorMessage = ex.Message }.WriteLogEntry();
                        new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(993832) + producer.Descrizione, ErrorID = 4314, ErrorMessage = ex.Message }.WriteLogEntry();
                        continue;
                    }
                }

                try
                {
                    // Both lists are filled before the copy, so a failed copy still leaves the
                    // path recorded in them.
                    BOfilesFullNameList.Add(finalFileFullName);
                    filesUpdatedOrInserted.Add(finalFileFullName);
                    File.Copy(sourceFileFullName, finalFileFullName, true);
                }
                catch (Exception ex)
                {
                    if (dataExchangeLogID != null) new DataExchangeWriteLog(dataExchangeLogID, null, true) { ProcessName = StringTable.GetParameterName(993832) + producer.Descrizione, ErrorID = 4315, ErrorMessage = ex.Message }.WriteLogEntry();
                    new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(993832) + producer.Descrizione, ErrorID = 4315, ErrorMessage = ex.Message }.WriteLogEntry();
                }
            }
        }

        /// <summary>
        /// Handles images. The target name is the source name with one of two markers stripped.
        /// Existing targets are handed to ConvertImageIfChanged. New targets are written from
        /// MediaController.LoadThumbnail rather than copied byte for byte.
        /// </summary>
        internal override void CopyLibraryFiles(List<string> LibFileFullNameList, ref List<string> BOfilesFullNameList, string libPath, Brand producer, ref List<string> filesUpdatedOrInserted, Guid? dataExchangeLogID)
        {
            var percentage = 100 / (LibFileFullNameList.Count == 0 ? 1 : LibFileFullNameList.Count);

            // SE LibFileFullNameList.count == 0 perchè non ci sono files da aggiornare/inserire nella libreria (abbiene chiamato la macchina)
            ThreadManagerController.SetStatus(dataExchangeLogID, StringTable.GetParameterName(993917));

            //PER OGNI FILE PRESENTE NELLA LIBRERIA (che puo corrispondere a un file da aggiornare/inserire nella libreria locale del client)
            foreach (string libFileFulName in LibFileFullNameList)
            {
                string finalFileName;
                // The first marker takes precedence. A name containing both markers has only the
                // first removed, and Replace drops every occurrence of it.
                if (!Path.GetFileName(libFileFulName).Contains(StringTable.GetParameterName(1046518)))
                {
                    if (!Path.GetFileName(libFileFulName).Contains(StringTable.GetParameterName(1046525)))
                    {
                        finalFileName = Path.GetFileName(libFileFulName);
                    }
                    else
                    {
                        finalFileName = Path.GetFileName(libFileFulName).Replace(StringTable.GetParameterName(1046525), "");
                    }
                }
                else
                {
                    finalFileName = Path.GetFileName(libFileFulName).Replace(StringTable.GetParameterName(1046518), "");
                }

                // Unlike CopyLibraryFiles2, there is no extra fixed subfolder here; files land
                // directly in the brand's library folder.
                string finalFileFullName = Path.Combine(IQuoteContext.LibPath, libPath, producer.LibraryFolder.Replace('/', '\\'), finalFileName);
                Directory.CreateDirectory(Path.GetDirectoryName(finalFileFullName));

                ThreadManagerController.IncrementMainProgress(dataExchangeLogID, percentage);

                if (File.Exists(finalFileFullName))
                {
                    BOfilesFullNameList.Add(finalFileFullName);
                    // Comparing, rewriting and adding to filesUpdatedOrInserted for existing
                    // images are all left to ConvertImageIfChanged.
                    ConvertImageIfChanged(libFileFulName, finalFileFullName, ref filesUpdatedOrInserted, dataExchangeLogID, producer);
                }
                else
                {
                    try
                    {
                        BOfilesFullNameList.Add(finalFileFullName);
                        filesUpdatedOrInserted.Add(finalFileFullName);
                        // The saved file is the image returned by LoadThumbnail, so its bytes need
                        // not match the source file.
                        MediaController.LoadThumbnail(libFileFulName).Save(finalFileFullName);
                    }
                    catch (Exception ex)
                    {
                        // Failures while creating a new image are logged with ID 4317 under the
                        // same two-log pattern.
                        if (dataExchangeLogID != null) new DataExchangeWriteLog(dataExchangeLogID, null, true) { ProcessName = StringTable.GetParameterName(993964) + producer.Descrizione, ErrorID = 4317, ErrorMessage = ex.Message }.WriteLogEntry();
                        new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(993964) + producer.Descrizione, ErrorID = 4317, ErrorMessage = ex.Message }.WriteLogEntry();
                    }
                }
            }
        }

        /// <summary>
        /// Writes each document of one accepted extension to two places. The library copy keeps the
        /// original file name. The resource copy sits two folder levels above LibPath and uses the
        /// marker-stripped name. The method returns true when at least one document had both copies
        /// written.
        /// </summary>
        internal bool CopyLibraryDocuments(List<string> SourceFileFullNameList, ref List<string> BOfilesFullNameList, string libPath, string relativePathLib, Brand producer, ref List<string> LibFileFullNameList, Guid? dataExchangeLogID)
        {
            // Becomes true only after both File.Copy calls for some file succeed.
            bool callMachine = false;
            var percentage = 100 / (SourceFileFullNameList.Count == 0 ? 1 : SourceFileFullNameList.Count);

            // SE LibFileFullNameList.count == 0 perchè non ci sono files da aggiornare/inserire nella libreria (abbiene chiamato la macchina)
            ThreadManagerController.SetStatus(dataExchangeLogID, StringTable.GetParameterName(994045));
            foreach (string SourceFilesFulName in SourceFileFullNameList)
            {
                string libFileName;
                // Same marker-stripping rule as CopyLibraryFiles, applied only to the resource
                // copy's name.
                if (!Path.GetFileName(SourceFilesFulName).Contains(StringTable.GetParameterName(1046518)))
                {
                    if (!Path.GetFileName(SourceFilesFulName).Contains(StringTable.GetParameterName(1046525)))
                    {
                        libFileName = Path.GetFileName(SourceFilesFulName);
                    }
                    else
                    {
                        libFileName = Path.GetFileName(SourceFilesFulName).Replace(StringTable.GetParameterName(1046525), "");
                    }
                }
                else
                {
                    libFileName = Path.GetFileName(SourceFilesFulName).Replace(StringTable.GetParameterName(1046518), "");
                }
                string finalFileFullName = Path.Combine(IQuoteContext.LibPath, libPath, producer.LibraryFolder.Replace('/', '\\'), Path.GetFileName(SourceFilesFulName));
                string finalFlieResourceTargetPath = String.Empty;
                // A brand with no parent, or whose parent's upper-cased description differs from
                // the configured name, goes under its library folder. Otherwise the folder is
                // named after the brand's own description.
                if (producer.Parent == null || (producer.Parent != null && !producer.Parent.Descrizione.ToUpper().Equals(StringTable.GetParameterName(941433))))
                {
                    // Calling GetDirectoryName twice climbs two levels. For example, a LibPath of
                    // D:\root\app\lib gives D:\root, and the resource tree is built beneath that.
                    finalFlieResourceTargetPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), StringTable.GetParameterName(988614), relativePathLib, producer.LibraryFolder.Replace('/', '\\'), libFileName);
                }
                else
                {
                    finalFlieResourceTargetPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), StringTable.GetParameterName(988614), relativePathLib, producer.Descrizione, libFileName);
                }
                // The resource folder is created before the name and extension checks, so it
                // exists even for files that are then skipped.
                Directory.CreateDirectory(Path.GetDirectoryName(finalFlieResourceTargetPath));

                ThreadManagerController.IncrementMainProgress(dataExchangeLogID, percentage);

                // A name that is empty before its extension, such as one made only of markers plus
                // an extension, is skipped entirely.
                if (Path.GetFileNameWithoutExtension(finalFlieResourceTargetPath) != "")
                {
                    // The extension is compared ignoring case. Files of any other extension are
                    // neither copied nor listed.
                    if (Path.GetExtension(finalFlieResourceTargetPath).Equals(StringTable.GetParameterName(927023), StringComparison.OrdinalIgnoreCase))
                    {
                        // The update path is taken only when BothFilesExist reports true for the
                        // resource and library targets. Otherwise both copies are written fresh.
                        if (BothFilesExist(finalFlieResourceTargetPath, finalFileFullName))
                        {
                            // The source is compared against the resource copy, not the library
                            // copy.
                            var bofileInfo = new FileInfo(finalFlieResourceTargetPath);

                            // Both paths are recorded before hashing, whether or not the content
                            // turns out to differ.
                            BOfilesFullNameList.Add(finalFileFullName);
                            LibFileFullNameList.Add(finalFlieResourceTargetPath);
                            try
                            {
                                string hashBOfile, hashSourceFile;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(bofileInfo.FullName))
                                    {
                                        hashBOfile = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                    }
                                }
                                var sourceFileInfo = new FileInfo(SourceFilesFulName);
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(sourceFileInfo.FullName))
                                    {
                                        hashSourceFile = BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), "");
                                    }
                                }

                                // On a difference the library copy is overwritten first, then the
                                // resource copy. If the first copy throws, the second is not
                                // attempted and the result flag stays as it was.
                                if (!hashSourceFile.Equals(hashBOfile))
                                {
                                    File.Copy(SourceFilesFulName, finalFileFullName, true);
                                    File.Copy(SourceFilesFulName, finalFlieResourceTargetPath, true);
                                    callMachine = callMachine || true;
                                }
                                continue;
                            }

                            catch (Exception ex)
                            {
                                // ID 4318 marks failures while comparing or updating existing
                                // documents; it is logged to both logs like the other routines.
                                if (dataExchangeLogID != null) new DataExchangeWriteLog(dataExchangeLogID, null, true) { ProcessName = StringTable.GetParameterName(994094) + producer.Descrizione, ErrorID = 4318, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(994094) + producer.Descrizione, ErrorID = 4318, ErrorMessage = ex.Message }.WriteLogEntry();
                                continue;
                            }
                        }
                        else // non c'è il file
                        {
                            try
                            {
                                BOfilesFullNameList.Add(finalFileFullName);
                                LibFileFullNameList.Add(finalFlieResourceTargetPath);
                                // The resource copy is written before the library copy. When only
                                // one of the two existed, both are overwritten here.
                                File.Copy(SourceFilesFulName, finalFlieResourceTargetPath, true);
                                File.Copy(SourceFilesFulName, finalFileFullName, true);
                                callMachine = callMachine || true;
                            }

                            catch (Exception ex)
                            {
                                // ID 4319 marks failures while writing a document that was not
                                // already present in both places.
                                if (dataExchangeLogID != null) new DataExchangeWriteLog(dataExchangeLogID, null, true) { ProcessName = StringTable.GetParameterName(994094) + producer.Descrizione, ErrorID = 4319, ErrorMessage = ex.Message }.WriteLogEntry();
                                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(994094) + producer.Descrizione, ErrorID = 4319, ErrorMessage = ex.Message }.WriteLogEntry();
                            }
                        }
                    }
                }
            }
            return callMachine;
        }
        #endregion
    }
}
