/*
 * Copies a list of source files into a brand's library folder and overwrites an existing
 * destination only when its MD5 digest differs from the source. For each file it builds the
 * destination path, makes sure the folder exists and advances the row's progress. It then either
 * compares and copies, or copies outright when no destination exists. Destination paths are
 * appended to the caller's lists, and a failure is logged for that file while the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;


namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Both ref lists are appended to rather than replaced, so results build up across calls.
        /// pRigaId may be null, and then only the generic log entry is written.
        /// </summary>
        private void CopyChangedFiles(List<string> partenzaFilesNames, ref List<string> arrivoFilesName, string tipoAnagrafica, Brand b, ref List<string> copiedFiles, Guid? pRigaId)
        {
            int copyPercent = 100;

            // Spreads 100 percent evenly over the files, so 4 files give 25 each. An empty list
            // divides by 1, and the loop then does nothing.
            double stepPercent = (double)copyPercent / (partenzaFilesNames.Count == 0 ? 1 : partenzaFilesNames.Count);
            ThreadManagerController.SetStatus(pRigaId, StringTable.GetParameterName(993917));

            foreach (var file in partenzaFilesNames)
            {
                // Only the source file name is kept, so sources with the same name in different
                // folders map to the same destination. Slashes in the brand folder become
                // backslashes.
                string nomefiledestinazione = Path.Combine(IQuoteContext.LibPath, tipoAnagrafica, b.LibraryFolder.Replace('/', '\\'), Path.GetFileName(file));

                var folderDesiationpath = Path.GetDirectoryName(nomefiledestinazione);

                // Creates the whole folder chain and leaves an existing folder as it is.
                Directory.CreateDirectory(folderDesiationpath);

                // Progress advances before any copy, so a file that fails still counts toward the
                // total.
                bool updateResult = ThreadManagerController.IncrementMainProgress(pRigaId, stepPercent);

                if (File.Exists(nomefiledestinazione))
                {
                    FileInfo myFile = new FileInfo(nomefiledestinazione);

                    // An existing destination goes into the arrivo list whether or not it ends up
                    // overwritten.
                    arrivoFilesName.Add(nomefiledestinazione);
                    try
                    {
                        String destinationHash;
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {
                            using (var stream = File.OpenRead(myFile.FullName))
                            {
                                // The hex digest gets the same separator removal as the source
                                // digest below, so the two strings compare directly.
                                destinationHash = (BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), ""));
                            }
                        }

                        myFile = new FileInfo(file);

                        String sourceHash;
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {

                            using (var stream = File.OpenRead(myFile.FullName))
                            {
                                sourceHash = (BitConverter.ToString(md5.ComputeHash(stream)).Replace(StringTable.GetParameterName(927094), ""));
                            }
                        }
                        // Equal digests mean the content matches, and the file is skipped. Only
                        // files whose digests differ are listed as copied and then overwritten.
                        if (!sourceHash.Equals(destinationHash))
                        {

                            copiedFiles.Add(nomefiledestinazione);
                            File.Copy(file, nomefiledestinazione, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row-linked entry is written only when a row id exists. The generic
                        // entry below is written in every case.
                        if (pRigaId != null)
                        {
                            new DataExchangeWriteLog(pRigaId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(993964) + b.Descrizione,
                                ErrorID = 4316,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(993964) + b.Descrizione,
                            ErrorID = 4316,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
                else
                {
                    try
                    {
                        // Both lists receive the path before File.Copy runs, so they hold it even
                        // when the copy throws.
                        copiedFiles.Add(nomefiledestinazione);
                        arrivoFilesName.Add(nomefiledestinazione);
                        File.Copy(file, nomefiledestinazione, true);
                    }
                    catch (Exception ex)
                    {
                        if (pRigaId != null)
                        {
                            // Error 4317 marks a failed copy to a new destination, while 4316
                            // above covers a failed comparison or overwrite.
                            new DataExchangeWriteLog(pRigaId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(993964) + b.Descrizione,
                                ErrorID = 4317,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(993964) + b.Descrizione,
                            ErrorID = 4317,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                }
            }
        }

    }
}
