using Azure.Storage.Blobs;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeOffertaController : DataExchangeBaseController
    {
        internal IHttpActionResult ExportOffer(bool deleteAfterSend, bool Download, bool WriteComponenti, string ExportType, ObservableCollection<Guid> Offerte, Guid UserId, string Tenant, bool WriteAttacchments, bool Compress = false)
        {
            IQuoteContext iQuoteCtx = new IQuoteContext(false, 300, Tenant);
            string Filename = "";
            string FullArchivePath;
            // A hash of a fresh Guid plus a resource suffix, so each call gets its own archive
            // name; this is the value normally returned.
            string fn = $"{CalcolaHash(Guid.NewGuid().ToString(), true)}{ResourceStrings.StringTable.GetParameterName(926566)}";
            CurrentExchange = new DataExchange(DataExchangeType.Offer); //serve sempre per scriverci l'archivio, anche se analisi rapida

            try
            {
                List<Guid> OffertaIds = new List<Guid>();
                List<string> ImageFiles = new List<string>();
                OffertaIds = Offerte.ToList();



                // Fills ImageFiles as a side effect; the returned name is used for the archive
                // only when a single offer is exported.
                Filename = ExportOffertaFiles(OffertaIds, Download, iQuoteCtx, ImageFiles);

                string LibDirPath = IQuoteContext.LibPath + ResourceStrings.StringTable.GetParameterName(949056);
                if (!Directory.Exists(LibDirPath))
                {
                    Directory.CreateDirectory(LibDirPath);
                }

                

                // With several offers, the archive name comes from the current time, because no
                // single offer name fits.
                if (OffertaIds.Count > 1)
                {
                    DateTime now = DateTime.Now;
                    Filename = now.ToString(ResourceStrings.StringTable.GetParameterName(949073));
                    FullArchivePath = string.Format(ResourceStrings.StringTable.GetParameterName(949112), LibDirPath, Filename);
                }
                else
                {
                    FullArchivePath = string.Format(ResourceStrings.StringTable.GetParameterName(949112), LibDirPath, Filename);
                }

            

                MemoryStream ms = CurrentExchange.WriteXml(FullArchivePath, WriteComponenti, ExportType, fn, "", null, null, false, null);

                // Rebuilds the path from the directory of the previous path and fn, so the zip
                // calls below target the fn-based archive rather than the offer-named one.
                FullArchivePath = string.Format(ResourceStrings.StringTable.GetParameterName(926043), Path.GetDirectoryName(FullArchivePath), fn);
                // Images are zipped only when attachments were requested and ExportOffertaFiles
                // collected at least one.
                if (WriteAttacchments && ImageFiles.Count>0)
                    ZipUtils.zipping(FullArchivePath, ExportType, ImageFiles, fn);



                if (deleteAfterSend)
                {
                    string pathTemp = Path.GetTempFileName();
                    // A checkout is detected only when Compress is set and the first offer header
                    // carries a current checkout; in that case no attachments are downloaded.
                    bool isCheckout = Compress && CurrentExchange.OffertaTestata.Lista.FirstOrDefault().CurrentCheckout != null;

                    // Only the first offer's id is used, so attachments of further offers are not
                    // included.
                    string AllegatiPath = Path.Combine(IQuoteContext.LibPath, ResourceStrings.StringTable.GetParameterName(926991), UserId.ToString(), OffertaIds.ElementAt(0).ToString());

                    if (!Directory.Exists(AllegatiPath))
                        Directory.CreateDirectory(AllegatiPath);

                    if (!isCheckout)
                    {
                        Guid OffertaId = Offerte.ElementAt(0);
                        var qry = iQuoteCtx.OfferteTestata
                        .Include(i => i.Allegati.Select(a => a.Offerta))
                        .Include(i => i.Allegati.Select(a => a.OffertaAllegatoFolder))
                        .FirstOrDefault(i => i.Id == OffertaId);

                        List<string> fileMissing = new List<string>();
                        // Each attachment is downloaded under its Filename; a failure is recorded
                        // by RelativeFileName, else Filename, else Id.
                        foreach (Allegato a in qry.Allegati)
                        {
                            FileInformations fi = new FileInformations();
                            fi.FileName = a.RelativeFileName;
                            fi.FileCategory = Enums.FileCategory.Attachments;

                            using (MediaController mm = new MediaController())
                            {
                                if (!mm.DownloadFile(fi, Path.Combine(AllegatiPath, a.Filename), iQuoteCtx?.CurrentTenant?.Descrizione))
                                    fileMissing.Add(a.RelativeFileName ?? a.Filename ?? a.Id.ToString());
                            }
                        }
                        // Any single failed download aborts the export; the catch below logs it
                        // and returns false.
                        if (fileMissing.Count > 0)
                            throw new Exception($"Download attachments {fileMissing.Count} items failed on offerta {qry.Codice}: {string.Join(", ", fileMissing)}");
                    }

                    // Zips the whole attachments folder, including files left there by earlier
                    // exports for the same user and offer.
                    bool success = ZipUtils.zipping(FullArchivePath, ExportType, AllegatiPath, fn);
                    File.Delete(pathTemp);
                }

                CurrentExchange = null;

            }
            catch (Exception ex)
            {
                // Stores the full exception text under error id 4419.
                DataExchangeWriteLog wl = new DataExchangeWriteLog();
                wl.ErrorID = 4419;
                wl.ProcessName = ResourceStrings.StringTable.GetParameterName(949347);
                wl.ErrorMessage = ex.ToString();
                wl.DataExchangeWriteLogInserisci();

                return Ok(false);
            }

            iQuoteCtx.Dispose();

            // Falls back to Filename only if fn is empty.
            if (!fn.Equals(""))
                return Ok(fn);
            else
                return Ok(Filename);
        }
    }
}
