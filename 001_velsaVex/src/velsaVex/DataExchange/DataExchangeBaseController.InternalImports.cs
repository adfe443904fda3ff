/*
 * Imports a brand library from a zip already placed in the Temp folder under
 * IQuoteContext.LibPath. Each routine finds or creates the matching custom Brand row, extracts the
 * archive into that brand's folder under the private attachment path, and deletes the zip. It then
 * passes the brand and the same context to later processing. Failures are logged with ErrorID
 * 4300: to the thread log when ThreadID is set, and to the general log in every case. The KCAD
 * routine swallows errors, while the custom routine rethrows them.
 */
using ArticleImport;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.Helper;
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Builds the brand key from BrandName, so "ACME" becomes "ACME KCAD LIBRARY" and the zip
        /// is read from LibPath\Temp\ACME.zip. The lookup ignores case.
        /// </summary>
        internal void InternalImportDataFromKCAD(Guid? ThreadID, string BrandName)
        {
            // Declared outside the try so the catch blocks can put the description in the log. It
            // may still be null there, which is why the messages use brand?.
            Brand brand = null;
            try
            {
                var kcadDescrizione = $"{BrandName} KCAD LIBRARY";
                IQuoteContext db = new IQuoteContext(ThreadID);
                var kcadDownloadPath = Path.Combine(IQuoteContext.LibPath, "Temp", $"{BrandName}.zip");
                brand = db.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals(kcadDescrizione, StringComparison.OrdinalIgnoreCase));
                // A missing brand is created as Custom under the "CUSTOM LIBRARY" row, with
                // version 0. Parent is null if no such row exists.
                if (brand == null)
                {
                    brand = new Brand();
                    brand.Descrizione = kcadDescrizione;
                    brand.Tipo = TipoBrand.Custom;
                    brand.Label = BrandName;
                    brand.Parent = db.Brands.FirstOrDefault(x => x.Descrizione.Equals("CUSTOM LIBRARY", StringComparison.OrdinalIgnoreCase));
                    brand.LastUpdateVersion = 0;
                    db.Brands.Add(brand);
                    var ret = db.SaveChanges();
                    // Reloads the saved row so Parent is loaded the same way as on the lookup
                    // path.
                    brand = db.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals(kcadDescrizione, StringComparison.OrdinalIgnoreCase));
                }
                // LibraryFolder uses forward slashes, which are turned into backslashes for the
                // Windows path. A null folder throws here and lands in the outer catch.
                var path = Path.Combine(db.PrivateAttachmentPath, "Libraries_Multibrand", brand.LibraryFolder.Replace('/', '\\'));
                // Extraction comes before the delete, so if unzipping throws, the zip is left in
                // Temp.
                ZipUtils.UnzipWithOverwrite(kcadDownloadPath, path);
                // A failed delete is only logged and does not stop the import.
                try
                {
                    File.Delete(kcadDownloadPath);
                }
                catch (Exception exFile)
                {
                    if (ThreadID != null)
                    {
                        new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = $"Import Data From Backoffice Brand {brand?.Descrizione}",
                            ErrorID = 4300,
                            ErrorMessage = exFile.Message
                        }.WriteMessage();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = $"Import Data From Backoffice Brand {brand?.Descrizione}",
                        ErrorID = 4300,
                        ErrorMessage = exFile.Message
                    }.WriteMessage();
                }

                // Runs after extraction so the library files are already in place. The brand
                // exchange follows on the same context.
                var controller = new AllacciamentoArticoloImporter();
                controller.ProcessBrandLibrary(ThreadID, brand, db);
                var ret1 = ProcessBrandExchange(brand, db, ThreadID);
            }
            catch (Exception ex)
            {
                if (ThreadID != null)
                {
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = $"Import Data From Backoffice Brand {brand?.Descrizione}",
                        ErrorID = 4300,
                        ErrorMessage = ex.Message
                    }.WriteMessage();
                }
                // The outer catch logs the error and does not rethrow, so a caller of the KCAD
                // import gets no error.
                new DataExchangeWriteLog()
                {
                    ProcessName = $"Import Data From Backoffice Brand {brand?.Descrizione}",
                    ErrorID = 4300,
                    ErrorMessage = ex.Message
                }.WriteMessage();
            }
        }

        /// <summary>
        /// A null tenantName becomes "UNKNOWN", so tenant "rossi" with label "Doors" gives "ROSSI
        /// DOORS LIBRARY". A null libraryLabel throws inside the try and is logged, then rethrown.
        /// </summary>
        internal void InternalImportCustomBrand(Guid? ThreadID, string tenantName, string libraryLabel, string zipFileName)
        {
            Brand brand = null;
            try
            {
                var customDescrizione = $"{tenantName?.ToUpper() ?? "UNKNOWN"} {libraryLabel.ToUpper()} LIBRARY";
                IQuoteContext db = new IQuoteContext(ThreadID);
                var downloadPath = Path.Combine(IQuoteContext.LibPath, "Temp", $"{zipFileName}.zip");
                brand = db.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals(customDescrizione, StringComparison.OrdinalIgnoreCase));
                
                // Same create-and-reload path as the KCAD import, keyed on the tenant-based
                // description.
                if (brand == null)
                {
                    // Brand non esiste, crealo
                    brand = new Brand();
                    brand.Descrizione = customDescrizione;
                    brand.Tipo = TipoBrand.Custom;
                    brand.Label = libraryLabel;
                    brand.Parent = db.Brands.FirstOrDefault(x => x.Descrizione.Equals("CUSTOM LIBRARY", StringComparison.OrdinalIgnoreCase));
                    brand.LastUpdateVersion = 0;
                    var add = db.Brands.Add(brand);
                    var ret = db.SaveChanges();
                    brand = db.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals(customDescrizione, StringComparison.OrdinalIgnoreCase));
                }
                else if (brand.Tipo != TipoBrand.Custom)
                {
                    // Brand esiste ma il tipo non corrisponde, correggilo
                    brand.Tipo = TipoBrand.Custom;
                    // Reparents only when the parent is missing or is not the "CUSTOM LIBRARY"
                    // row. A correct parent is kept.
                    if (brand.Parent == null || !brand.Parent.Descrizione.Equals("CUSTOM LIBRARY", StringComparison.OrdinalIgnoreCase))
                    {
                        brand.Parent = db.Brands.FirstOrDefault(x => x.Descrizione.Equals("CUSTOM LIBRARY", StringComparison.OrdinalIgnoreCase));
                    }
                    // Saves the corrected type and parent, then reloads with Parent included so
                    // later steps see the stored state.
                    db.SaveChanges();
                    brand = db.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Descrizione.Equals(customDescrizione, StringComparison.OrdinalIgnoreCase));
                }

                // Same slash conversion and target root as the KCAD import.
                var path = Path.Combine(db.PrivateAttachmentPath, "Libraries_Multibrand", brand.LibraryFolder.Replace('/', '\\'));
                ZipUtils.UnzipWithOverwrite(downloadPath, path);
                
                // Here too a failed delete of the zip is logged and the import goes on.
                try
                {
                    File.Delete(downloadPath);
                }
                catch (Exception exFile)
                {
                    if (ThreadID != null)
                    {
                        new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = $"Import Custom Brand {brand?.Descrizione}",
                            ErrorID = 4300,
                            ErrorMessage = exFile.Message
                        }.WriteMessage();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = $"Import Custom Brand {brand?.Descrizione}",
                        ErrorID = 4300,
                        ErrorMessage = exFile.Message
                    }.WriteMessage();
                }

                // Runs on the same context that created or corrected the brand, after the files
                // are extracted.
                var ret1 = ImportBrandExchange2(brand, db, ThreadID);
            }
            catch (Exception ex)
            {
                if (ThreadID != null)
                {
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = $"Import Custom Brand {brand?.Descrizione}",
                        ErrorID = 4300,
                        ErrorMessage = ex.Message
                    }.WriteMessage();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = $"Import Custom Brand {brand?.Descrizione}",
                    ErrorID = 4300,
                    ErrorMessage = ex.Message
                }.WriteMessage();
                // Unlike the KCAD import, the error reaches the caller after both logs are
                // written, with its original stack trace kept.
                throw;
            }
        }
    }
}
