/*
 * Imports data for one brand. It extracts the brand's inbox archives, copies two image folders
 * into the library, loads their tab files and an optional override table into a DataSet, imports
 * price lists from that set, and then updates the database once for each file the import returns.
 * Folder paths use the parent brand's name when the brand has a parent. A failed per-file update
 * is counted and logged, and the loop goes on. Any other failure is logged and rethrown, and the
 * job's ReturnCode is written in either case. The other two methods zip file lists into an archive
 * folder and store MD5 hashes of files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Http;
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteResources;
using Brand = velsaVex.Models.Brand;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {

		/// <summary>
		/// Funzione di importazione dati
		/// </summary>
        internal void RunDataExchange(Guid? jobId, string brandName, IQuoteContext context = null)
        {
			// Reopen is true only when this method creates the context itself, so the finally
			// block disposes it; a context passed in by the caller stays open.
			bool Reopen = context == null;
			if (context == null)
                context = new IQuoteContext();
            
            int errorCount = 0;
            bool isGlobalError = false;

            try
			{
                ThreadManagerController.SetIsJob(jobId, true);
                var dbHelper = new DataExchangeUpdateDb();
                // Matches the brand name ignoring case; if no brand matches, brand is null and the
                // next use of brand.Parent throws, which the outer catch logs with 4302 and
                // rethrows.
                var brand = context.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals(brandName, StringComparison.OrdinalIgnoreCase));
                LibPath = IQuoteContext.LibPath;

                // Estrazione archivi
                var filenames = ZipUtils.ExtractBrandEntries(Path.Combine(context.PrivateAttachmentPath, "ManagedData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, "inbox"), brand, LibPath);

                // Trasferimento dei file
                var privateAttachmentsFolder = Path.Combine(context.PrivateAttachmentPath, "ManagedData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, StringTable.GetParameterName(998313), Properties.Resources.Images);
                // The source and destination paths differ only in their root: the private
                // attachment path versus LibPath, and ManagedData versus LibraryData.
                var imageDestinationFolder = Path.Combine(IQuoteContext.LibPath, "LibraryData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, StringTable.GetParameterName(998313), Properties.Resources.Images);
                var copy1 = CopyFileIfChanged(privateAttachmentsFolder, imageDestinationFolder, jobId);
                var privateAttachmentsFolder1 = Path.Combine(context.PrivateAttachmentPath, "ManagedData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, StringTable.GetParameterName(998313), Properties.Resources.__Images);
                var imageDestinationFolder1 = Path.Combine(IQuoteContext.LibPath, "LibraryData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, StringTable.GetParameterName(998313), Properties.Resources.__Images);
                var copy2 = CopyFileIfChanged(privateAttachmentsFolder1, imageDestinationFolder1, jobId);
                // Both destination folders are normalized before LoadDataTable reads them.
                NormalizeTabFile(imageDestinationFolder);
                NormalizeTabFile(imageDestinationFolder1);

                // Caricamento delle tabelle dai file
                var ds = new DataSet();
				ds.Tables.Add(LoadDataTable(imageDestinationFolder));
				ds.Tables.Add(LoadDataTable(imageDestinationFolder1));
				DataTable ephemeralTable = null;
				try
				{
					// The override table is optional: any exception is swallowed, so a missing or
					// unreadable file leaves ephemeralTable null.
					ephemeralTable = LoadDataTable(BuildFilePath(Properties.Resources.IncomingTableImages, "BO_Override", brand.LibraryFolder));
					if (ephemeralTable != null)
						ds.Tables.Add(ephemeralTable);
				}
				catch (Exception)
				{
				}
                // With no override table, BuildStagingTable is run on the set instead.
                if (ephemeralTable == null)
                    new SytavioDataExchangeController().BuildStagingTable(ds);

                ExchangeFileWriter sqlHelper = new ExchangeFileWriter();

                int numDeleted = 0;

                // The three tables are looked up in ds by resource name. numDeleted is passed by
                // ref and filled by the import. The returned list holds the file names that drive
                // the update loop below.
                var filenames_prod = sqlHelper.ImportBrandPriceLists(ds.Tables[Properties.Resources.IncomingTableProduct], ds.Tables[Properties.Resources.IncomingTableCategory], ds.Tables[Properties.Resources.IncomingTableImages], brand, jobId, ref numDeleted);
                var brand1 = context.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Id == brand.Id);
                // Logs how many files the import returned, with RowNumber -1.
                new DataExchangeWriteLog { ProcessName = StringTable.GetParameterName(998425), RowNumber = -1, ErrorMessage = filenames_prod.Count.ToString() }.WriteLogEntry();
                if (filenames_prod.Count > 0)
                {
                    foreach (var file in filenames_prod)
                    {
                        // Each file has its own try block, so one failed update does not stop the
                        // others. errorCount later decides the job's ReturnCode.
                        try
                        {
                            dbHelper.UpdateDbCore(null, Path.GetFileNameWithoutExtension(file), brand1.Descrizione, true, context);
                        }
                        catch (Exception x)
                        {

                            errorCount++;
                            // The job-scoped log entry is written only when a jobId exists; the
                            // general log entry is always written.
                            if (jobId != null)
                                new DataExchangeWriteLog(jobId, null, true) { ProcessName = Resources.AggiornamentoDatabase + file, ErrorID = 4301,
                                    ErrorMessage = x.Message }.WriteLogEntry();
                            new DataExchangeWriteLog { ProcessName = Resources.AggiornamentoDatabase + file, ErrorID = 4301,
                                ErrorMessage = x.Message }.WriteLogEntry();
                        }
                    }
                }

            }
			catch (Exception ex)
			{
				// Set before finally runs, so the job gets ReturnCode 2 even though the exception
				// is rethrown.
				isGlobalError = true;
                if (jobId != null) new DataExchangeWriteLog(jobId, null, true) { ProcessName = nameof(Resources.DataExchange) + brandName, ErrorID = 4302, ErrorMessage = ex.Message }.WriteLogEntry();
                new DataExchangeWriteLog { ProcessName = nameof(Resources.DataExchange) + brandName, ErrorID = 4302, ErrorMessage = ex.Message }.WriteLogEntry();
                throw new Exception();
			}
			finally
            {
                //Aggiornamento del campo ReturnCode del job
                var jobData = context.Jobs.FirstOrDefault(x => x.Id == jobId);
                if (jobData != null)
                {
                    // 2 means a global failure, 0 means no file errors, and 1 means some file
                    // errors; for example, errorCount 3 with no global error gives 1.
                    jobData.ReturnCode = isGlobalError ? 2 : errorCount == 0 ? errorCount : 1;
                    context.SaveChanges();
                }
                if (Reopen)
                    context.Dispose();
            }
        }
		
		/// <summary>
		/// Funzione di archiviazione dei file nella cartella dei vecchi zip
		/// </summary>
        internal void ArchiveFiles(List<string> zipnames, string OldFileZipFolder)
        {
            try
            {
                // Goes two directory levels above LibPath. For example, LibPath D:\a\b\c gives
                // D:\a\{OldZipFileName}\{OldFileZipFolder}.
                var destinationDir = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), Resources.OldZipFileName, OldFileZipFolder);
                // Only the parent of destinationDir is created; destinationDir itself is passed to
                // CreateZipFromPaths as the target.
                if (!Directory.Exists(Path.GetDirectoryName(destinationDir)))
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationDir));
                // With an empty list the folder is still created, but no zip is made.
                if (zipnames.Count == 0)
                    return;
                var file_delete = ZipUtils.CreateZipFromPaths(destinationDir, zipnames);

            }
            catch (Exception x)
            {
                // Errors are logged with 4303 and not rethrown, so callers go on after a failed
                // archive.
                new DataExchangeWriteLog { ProcessName = Resources.DataExchangeLog_DELETE_ZIP_FILE, ErrorID = 4303, ErrorMessage = x.Message }.WriteLogEntry();
            }

        }

		/// <summary>
		/// Funzione di aggiornamento del codice Hash per il file passato per parametro.
		/// </summary>
        internal void RecordFileHash(string cfgpath, IQuoteContext context = null)
        {
            new FileInfo(cfgpath);
            string hashString = null;
            try
            {
                var mhash = new FileHashTable();
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(cfgpath))
                    {
                        // BitConverter gives uppercase hex pairs joined by dashes; removing the
                        // dashes leaves the 32-character MD5 hex string.
                        hashString = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                    }
                }
                mhash.FileName = Path.GetFileName(cfgpath);
                // Rows are keyed only by file name, ignoring case and folder, so files with the
                // same name in different folders share one row.
                var row = context.FileHashTable.FirstOrDefault(x => x.FileName.Equals(mhash.FileName, StringComparison.OrdinalIgnoreCase));
                mhash.FileHash = hashString;
                // Updates the hash of an existing row, or else adds a new row.
                if (row != null)
                    row.FileHash = hashString;
                else
                    context.FileHashTable.Add(mhash);
                var res = context.SaveChanges();
            }
            catch (Exception x)
            {
                // Any failure, including one from opening the file or saving, is logged with 4304
                // and not rethrown.
                new DataExchangeWriteLog { ProcessName = Resources.FileHashTable, ErrorID = 4304, ErrorMessage = x.Message }.WriteLogEntry();
            }

        }

    }
}
