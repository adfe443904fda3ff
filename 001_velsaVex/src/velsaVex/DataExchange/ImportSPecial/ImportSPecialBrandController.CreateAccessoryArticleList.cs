/*
 * Imports product-to-accessory links for one brand from a DataTable that pairs ProductCode with
 * AccessoryCode, plus optional quantity, offset, angle, base and order columns. Rows are walked in
 * ProductCode order. Both articles are looked up in de.Articolo.Lista first and then in the
 * brand's stored catalogue, and the stored link for the pair is either created or compared field
 * by field. db is only read, with AsNoTracking; new, changed and cancelled links are added to
 * de.ArticoloLegameAccessorio.Lista. Stored links of a product that no row of this run confirmed
 * are set to Cancellato.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Net.Http;
using System.Web.Http;
using System.Data.Entity;
using System.Collections.Generic;
using velsaVex.Models;
using System.Linq;
using System.Data.SqlClient;

using velsaVex.DAL;
using velsaVex.Controllers;
using System.Web.Http.Results;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting.Contexts;

namespace velsaVex.DataExchange.ImportSPecial
{
    internal partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when nothing failed, or 2 when an argument is missing or any row, or the run
        /// as a whole, threw. In the main path, log entries tagged with ThreadID are written only
        /// when it is given, and untagged entries are always written.
        /// </summary>
        internal int CreateAccessoryArticleList(DataTable Accessories, IQuoteContext db, Brand brand, Guid? ThreadID = null)
        {
            // Without a brand or a context nothing can be looked up. A START, error and END entry
            // are logged twice, once built with ThreadID and once without, and 2 is returned
            // before thread status is touched.
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateAccessoryTable", ErrorID = 5161, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateAccessoryTable", ErrorID = 5161, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }

            // Main progress is set to 0 here and is not advanced anywhere later in this method.
            ThreadManagerController.SetThreadStato(ThreadID, "Importing accessories data");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            // Counts rows that threw, plus one for a failure of the run as a whole; only whether
            // it is above zero shapes the result.
            int Errors = 0;
            try
            {
                if(ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();


                // Rows with an empty ProductCode are dropped and the rest are sorted by
                // ProductCode, which the per-product close-out below depends on.
                DataRow[] Rows = Accessories.Select("ProductCode <> ''", "ProductCode");
                int rowCount = 0;
                // Ids of the links confirmed or created for the product held in pArtCorr; the list
                // is cleared whenever the product changes.
                List<Guid> ValidAccessori = new List<Guid>();
                // pArtCorr is the product whose links are being collected, and pArt is the product
                // of the current row.
                Articolo pArtCorr=null, pArt=null;

                // The brand's plain articles, keyed by Codice and loaded once rather than per row.
                // ToDictionary throws on a duplicate Codice, which lands in the outer catch and
                // ends the whole import with 2.
                var tempCatalogue = db.Articoli.AsNoTracking().Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);

                foreach (DataRow row in Rows)
                {
                    try
                    {
                        rowCount++;
                        string Code = row.Field<string>("ProductCode");
                        string Acc = row.Field<string>("AccessoryCode");

                        // An entry already in de.Articolo.Lista wins over the stored article with
                        // the same code; the catalogue is consulted only when no such entry
                        // exists.
                        Articolo pArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(Code)).FirstOrDefault();
                        if (pArtPadre == null)
                        {
                            tempCatalogue.TryGetValue(Code, out pArtPadre);
                            if (pArtPadre == null)
                            {
                                // A row whose product cannot be resolved is logged and skipped
                                // without counting as an error, and it leaves pArtCorr unchanged.
                                new DataExchangeWriteLog { ProcessName = "Cannot find Product with code " + Code, RowNumber = rowCount, ErrorMessage = "" }.WriteToLog();
                                continue;
                            }
                        }

                        // A missing accessory also only logs and skips the row, before the
                        // product-change check, so the row neither creates a link nor adds
                        // anything to ValidAccessori.
                        Articolo pArtAccessorio = de.Articolo.Lista.Where(a => a.Codice.Equals(Acc)).FirstOrDefault();
                        if (pArtAccessorio == null)
                        {
                            tempCatalogue.TryGetValue(Acc, out pArtAccessorio);
                            if (pArtAccessorio == null)
                            {
                                new DataExchangeWriteLog { ProcessName = "Cannot find Accessori with code " + Acc, RowNumber = rowCount, ErrorMessage = "" }.WriteToLog();
                                continue;
                            }
                        }

                        pArt = pArtPadre;
                        // Rows are sorted by ProductCode, so all links of one product arrive
                        // together. When the product changes, the previous product's stored links
                        // that were not seen in this run are marked deleted. The last product in
                        // the table is closed the same way after the loop.
                        if (pArtCorr != null && pArtCorr!=pArt)
                        {
                            // Every stored link of the product being closed whose Id was not
                            // collected in ValidAccessori is set to Cancellato and added to the
                            // list.
                            var ArtAccDel = db.ArticoliLegamiAccessori.Include(b => b.RifAccessorio).Include(b=> b.RifArticolo).AsNoTracking().Where(a => a.RifArticolo.Id == pArtCorr.Id).ToList();
                            foreach(ArticoloLegameAccessorio pAccDel in ArtAccDel)
                            {
                                if (!ValidAccessori.Contains(pAccDel.Id))
                                {
                                    pAccDel.Status = Stato.Cancellato;
                                    de.ArticoloLegameAccessorio.Lista.Add(pAccDel);
                                }
                            }
                            // The new product becomes current and collection restarts empty; the
                            // very first resolved row sets pArtCorr in the branch below instead.
                            pArtCorr = pArt;
                            ValidAccessori.Clear();
                        }
                        if (pArtCorr == null)
                        {
                            pArtCorr = pArt;
                        }
                        // AsNoTracking returns a detached entity, so the edits made below are not
                        // tracked by db.
                        ArticoloLegameAccessorio Aa = db.ArticoliLegamiAccessori.Include(a => a.RifAccessorio).Include(a => a.RifArticolo).AsNoTracking().Where(p => p.RifArticolo.Id == pArtPadre.Id && p.RifAccessorio.Id == pArtAccessorio.Id).FirstOrDefault();
                        bool chg = false;
                        if (Aa == null)
                        {
                            // Quantity falls back to "0" when the DefaultQty column is missing or
                            // its cell is null or empty; the update branch repeats the same rule.
                            string _Quantita = ((Accessories.Columns.Contains("DefaultQty")) && (!string.IsNullOrEmpty(row.Field<string>("DefaultQty")))) ? row.Field<string>("DefaultQty") : "0";
                            // Missing offset, angle and order columns give 0. Base is true unless
                            // a Basement column exists and its cell is exactly "0", so "1", "" and
                            // null all give true. A non-numeric AccessoryOrder makes int.Parse
                            // throw, and the row is counted as an error.
                            Aa = new ArticoloLegameAccessorio
                            {
                                Quantita = StringToByte(_Quantita),
                                Status = Stato.Attivo,
                                Dataupdate = DateTime.UtcNow,
                                RifArticolo = pArtPadre,
                                RifAccessorio = pArtAccessorio,
                                DeltaX = (Accessories.Columns.Contains("X")) ? StringToDouble(row.Field<string>("X")) : 0,
                                DeltaY = (Accessories.Columns.Contains("Y")) ? StringToDouble(row.Field<string>("Y")) : 0,
                                DeltaZ = (Accessories.Columns.Contains("Z")) ? StringToDouble(row.Field<string>("Z")) : 0,
                                Rotazione = (Accessories.Columns.Contains("Angle")) ? StringToDouble(row.Field<string>("Angle")) : 0,
                                Base = ((Accessories.Columns.Contains("Basement")) && (row.Field<string>("Basement") == "0")) ? false : true,
                                Ordine = Accessories.Columns.Contains("AccessoryOrder") ? int.Parse(row.Field<string>("AccessoryOrder") ?? "0") : 0,
                                Id = Guid.NewGuid()
                            };
                            // Recording the new Id stops the close-out for this product from
                            // cancelling the link just created.
                            ValidAccessori.Add(Aa.Id);
                            // Every new or changed link is stamped one version past the brand's
                            // current LastUpdateVersion.
                            Aa.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ArticoloLegameAccessorio.Lista.Add(Aa);
                        }
                        else
                        {
                            string _Quantita = ((Accessories.Columns.Contains("DefaultQty")) && (!string.IsNullOrEmpty(row.Field<string>("DefaultQty")))) ? row.Field<string>("DefaultQty") : "0";

                            // Each field is compared with the row value before it is overwritten,
                            // and chg collects whether any of them differed.
                            chg |= Aa.Quantita != StringToByte(_Quantita);
                            Aa.Quantita = StringToByte(_Quantita);
                            // The check runs before the status is rewritten, so a link whose
                            // status differs from either article counts as changed. For example, a
                            // link that is Attivo, with the product Attivo and the accessory
                            // Cancellato, sets chg to true and then becomes Cancellato.
                            chg |= (Aa.Status != pArtPadre.Status || Aa.Status != pArtAccessorio.Status);
                            // A cancelled product makes the link Cancellato; otherwise a cancelled
                            // accessory does, and any other pair gives Attivo.
                            Aa.Status = (pArtPadre.Status != Stato.Cancellato) ? ((pArtAccessorio.Status == Stato.Cancellato) ? pArtAccessorio.Status : Stato.Attivo) : pArtPadre.Status;
                            chg |= Aa.DeltaX != ((Accessories.Columns.Contains("X")) ? StringToDouble(row.Field<string>("X")) : 0);
                            Aa.DeltaX = (Accessories.Columns.Contains("X")) ? StringToDouble(row.Field<string>("X")) : 0;
                            chg |= Aa.DeltaY != ((Accessories.Columns.Contains("Y")) ? StringToDouble(row.Field<string>("Y")) : 0);
                            Aa.DeltaY = (Accessories.Columns.Contains("Y")) ? StringToDouble(row.Field<string>("Y")) : 0;
                            chg |= Aa.DeltaZ != ((Accessories.Columns.Contains("Z")) ? StringToDouble(row.Field<string>("Z")) : 0);
                            Aa.DeltaZ = (Accessories.Columns.Contains("Z")) ? StringToDouble(row.Field<string>("Z")) : 0;
                            chg |= Aa.Rotazione != ((Accessories.Columns.Contains("Angle")) ? StringToDouble(row.Field<string>("Angle")) : 0);
                            Aa.Rotazione = (Accessories.Columns.Contains("Angle")) ? StringToDouble(row.Field<string>("Angle")) : 0;
                            chg |= Aa.Base != (!((Accessories.Columns.Contains("Basement")) && (row.Field<string>("Basement") == "0")));
                            Aa.Base = (!((Accessories.Columns.Contains("Basement")) && (row.Field<string>("Basement") == "0")));
                            chg |= Aa.Ordine != (Accessories.Columns.Contains("AccessoryOrder") ? int.Parse(row.Field<string>("AccessoryOrder") ?? "0") : 0);
                            Aa.Ordine = Accessories.Columns.Contains("AccessoryOrder") ? int.Parse(row.Field<string>("AccessoryOrder") ?? "0") : 0;
                            // Dataupdate is refreshed on every matched row, but the link is added
                            // to the list only when something differed, so an unchanged link keeps
                            // its version.
                            Aa.Dataupdate = DateTime.UtcNow;
                            // The link is marked as seen whether or not it changed, so the
                            // close-out keeps it.
                            ValidAccessori.Add(Aa.Id);

                            if (chg)
                            {
                                Aa.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                de.ArticoloLegameAccessorio.Lista.Add(Aa);
                            }
                        }
                    }
                    catch (Exception exx)
                    {
                        // A failure on one row is logged with its row number and counted, and the
                        // loop goes on with the next row.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Import accessory data", ErrorID = 5162, RowNumber = rowCount, ErrorMessage = exx.Message }.WriteToLog();
                        new DataExchangeWriteLog { ProcessName = "Import accessory data", ErrorID = 5162, RowNumber = rowCount, ErrorMessage = exx.Message }.WriteToLog();
                        Errors++;
                    }


                }
                // pArtCorr stays null when no row resolved both articles; in that case no stored
                // link is touched.
                if (pArtCorr != null)
                {
                    // The last product is never followed by a different product row, so its
                    // close-out happens here.
                    foreach (ArticoloLegameAccessorio pAccDel in db.ArticoliLegamiAccessori.Include(b => b.RifAccessorio).Include(b => b.RifArticolo).AsNoTracking().Where(a => a.RifArticolo.Id == pArtCorr.Id).ToList())
                    {
                        if (!ValidAccessori.Contains(pAccDel.Id))
                        {
                            pAccDel.Status = Stato.Cancellato;
                            de.ArticoloLegameAccessorio.Lista.Add(pAccDel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside a single row, such as a duplicate catalogue code or an error
                // while closing the last product, stops the remaining work and is counted once.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Import accessory data", ErrorID = 5179, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Import accessory data", ErrorID = 5179, ErrorMessage = ex.Message }.WriteToLog();
                Errors++;
            }
            // The end marker is written as a new session on every path past the guard, whether or
            // not anything failed.
            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateAccessoryTable", DateTime.UtcNow));
            // Errors is 0 in the false branch, so the result is only ever 0 or 2.
            return (Errors > 0 ? 2 : Errors);
        }
    }
}
