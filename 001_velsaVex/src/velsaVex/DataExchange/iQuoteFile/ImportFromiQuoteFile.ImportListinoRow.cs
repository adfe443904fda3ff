/*
 * Imports one price list header row from an exchange table. It resolves the brand's navigation
 * header, its active articles and the currency, then creates or refreshes the matching Listino and
 * hands the table rows that belong to it to ImportPriceRows. When the list or its prices changed,
 * the list is queued on CurrentExchange, written to an XML file under the brand library folder,
 * and that file path is appended to the caller's list. Failures inside the main block are logged
 * under error 5494 instead of propagating, and failures while filtering single rows are logged
 * under 5493.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.Linq;


namespace velsaVex.DataExchange.iQuoteFile
{

    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        /// <summary>
        /// pdt holds every exchange row and pdr is the header row of one list; doneJob is written
        /// only on the early-return path, and IDListinoTMP collects the written file paths.
        /// </summary>
        internal void ImportListinoRow(DataTable pdt, DataRow pdr, ref List<string> IDListinoTMP, Guid? newjoblog, ref int doneJob, IQuoteContext context,
            bool newListinoSourceType)
        {
            try
            {
                new DataExchangeWriteLog(newjoblog, null, false) { ProcessName = DxReaderGlobal.asynctp_DoingListino, parameters = pdr.Field<string>("ListinoClass") }.Create();
                NavigazioneTestata item = null;
                Dictionary<string, Articolo> activeArticoli = null;

                ThreadManagerController.LogThreadError(newjoblog, $"Processing listino {pdr.Field<string>("ListinoClass").TrimEnd(' ')}");

                bool resetCacheLastUpdate = ThreadManagerController.resetCacheAtListinoFirst(newjoblog, 0d);

                bool created = false;
                bool updated = false;

                // The brand must have a navigation header, which becomes the list's tree; a
                // missing one throws a bare exception that ends in the outer catch.
                item = context.NavigazioniTestate.AsNoTracking().FirstOrDefault(p => p.Brand_Id == CurrentExchange.Brand.Id);

                if (item == null)
                {
                    throw new Exception();
                }
                // Articles are keyed by Codice, skipping cancelled ones and those without a code;
                // ToDictionary throws on two active articles sharing a code, which aborts the
                // whole list.
                activeArticoli = context.Articoli.AsNoTracking().Where(p => p.RifBrand_Id == CurrentExchange.Brand.Id && p.Codice != null && p.Status != (Stato?)Stato.Cancellato).ToDictionary(p => p.Codice, p => p);

                string codlistino = pdr.Field<string>("ListinoClass").TrimEnd(' ');
                DateTime? dataValidita = null;
                if (!string.IsNullOrWhiteSpace(pdr.Field<string>("DataValidita")))
                {
                    // The value must be exactly eight digits in year, month, day order; any other
                    // shape throws FormatException and the list is skipped.
                    dataValidita = DateTime.ParseExact(pdr.Field<string>("DataValidita"), "yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
                }

                TipoListino tipoListino = TipoListino.Prezzo;
                // A missing price type aborts the list through the outer catch.
                if (string.IsNullOrEmpty(pdr.Field<string>("TipoPrezzo")))
                {
                    throw new Exception();
                }
                // Only COST, in any letter case, selects Costo; every other non-empty value keeps
                // Prezzo.
                if (pdr.Field<string>("TipoPrezzo").ToUpper() == "COST")
                {
                    tipoListino = TipoListino.Costo;
                }

                var valutas = pdr.Field<string>("ValutaLib");

                // An unknown currency code is inserted and saved at once, then read back so its Id
                // can be assigned to the list.
                Valuta valutax = context.Valute.FirstOrDefault(p => p.Sigla.Equals(valutas, StringComparison.OrdinalIgnoreCase));
                if (valutax == null)
                {
                    context.Valute.Add(new Valuta() { Sigla = valutas });
                    context.SaveChanges();
                    valutax = context.Valute.FirstOrDefault(p => p.Sigla.Equals(valutas, StringComparison.OrdinalIgnoreCase));
                }
                if (valutax == null)
                {
                    throw new Exception();
                }

                // The currency is recorded on the exchange whether it was found or newly created.
                CurrentExchange.Valuta.Lista.Add(valutax);

                // The lookup matches the trimmed code stored as Descrizione, while Class keeps the
                // untrimmed value.
                Listino listino = context.Listini.AsNoTracking().FirstOrDefault(p => p.RifIdBrand_Id == CurrentExchange.Brand.Id && p.Descrizione == codlistino);
                string classListino = pdr.Field<string>("ListinoClass");

                if (listino == null)
                {
                    listino = new Listino() { Id = Guid.NewGuid() };
                    listino.Albero_Id = item.Id;
                    listino.Descrizione = codlistino;
                    listino.RifIdBrand_Id = CurrentExchange.Brand.Id;
                    listino.TipoListino = tipoListino;
                    listino.DataValidita = dataValidita;
                    listino.Valuta_Id = valutax.Id;
                    listino.Dataupdate = DateTime.UtcNow;
                    listino.Status = Stato.Attivo;
                    listino.Class = classListino;
                    listino.SourceType = newListinoSourceType ? ListinoSourceType.Custom : ListinoSourceType.System;

                    created = true;
                }
                else
                {
                    // Each field is compared before it is overwritten, so updated records any real
                    // change; Dataupdate and SourceType are refreshed without counting as a
                    // change.
                    updated |= listino.Albero?.Id != item?.Id;
                    listino.Albero_Id = item.Id;
                    updated |= listino.TipoListino != tipoListino;
                    listino.TipoListino = tipoListino;
                    updated |= listino.DataValidita != dataValidita;
                    listino.DataValidita = dataValidita;
                    updated |= listino.Valuta?.Id != valutax?.Id;
                    listino.Valuta_Id = valutax.Id;
                    updated |= listino.Class != classListino;
                    listino.Class = classListino;
                    listino.Dataupdate = DateTime.UtcNow;
                    updated |= listino.Status != Stato.Attivo;
                    listino.Status = Stato.Attivo;
                    listino.SourceType = newListinoSourceType ? ListinoSourceType.Custom : ListinoSourceType.System;
                }
                // Single quotes are doubled so the code can sit inside the DataTable filter's
                // quoted literal.
                var listinoprodotti = pdt.Select(string.Format("ListinoClass = '{0}'", pdr.Field<string>("ListinoClass")?.Replace("'", "''")));
                if (listinoprodotti == null)
                {
                    doneJob = 2;
                    return;
                }

                List<DataRow> listinoprodottiToKeep = new List<DataRow>();

                foreach (DataRow r in listinoprodotti)
                {
                    try
                    {
                        // Among rows with this ListinoClass, only those whose ProductClass matches
                        // the trimmed code, ignoring case and trailing spaces, are priced.
                        if (r.Field<string>("ProductClass").TrimEnd(' ').Equals(codlistino, StringComparison.OrdinalIgnoreCase))
                        {
                            listinoprodottiToKeep.Add(r);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged with its Codice_it6r id and skipped, and the
                        // loop continues with the next row.
                        string id = r["Codice_it6r"]?.ToString();

                        new DataExchangeWriteLog(newjoblog, null, false) { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorMessage = "ExportListinoRow failed: " + pdr.Field<string>("ListinoClass") + " ID=" + id + ": " + ex.Message }.Create();

                        if (newjoblog.HasValue)
                        {
                            new DataExchangeWriteLog(newjoblog, null, true) { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorID = 5493, ErrorMessage = ex.Message }.Create();
                        }

                        new DataExchangeWriteLog() { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorID = 5493, ErrorMessage = ex.Message }.Create();
                    }
                }

                bool noprice = true;

                // noprice starts true and can be cleared by ImportPriceRows through ref; the
                // returned flag tells whether any price changed.
                bool pricesUpdated = ImportPriceRows(listinoprodottiToKeep.ToArray(), listino, ref CurrentExchange, activeArticoli, ref noprice, newjoblog, context);

                // Precedence makes this (updated | pricesUpdated) || (created & pricesUpdated), so
                // a new list with no price changes is neither queued nor written; for example,
                // created=true and pricesUpdated=false gives false.
                if (updated | pricesUpdated || created & pricesUpdated)
                {
                    if (!newListinoSourceType)
                    {
                        listino.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                    }
                    else
                    {
                        // Custom lists carry -1 instead of the brand's version.
                        listino.LastUpdateVersion = -1;
                    }
                    // A list left without any price is marked Cancellato, but it is still queued
                    // and written.
                    if (noprice)
                        listino.Status = Stato.Cancellato;

                    CurrentExchange.Listino.Lista.Add(listino);

                    // With brand version 7 the name is "{Id}-6-7.xml"; for custom lists the next
                    // line uses -1, giving "{Id}--2--1.xml".
                    string file = string.Format(@"{0}\{1}\Listino\{2}-{3}-{4}.xml", DAL.IQuoteContext.LibPath, CurrentExchange.Brand.LibraryFolder, listino.Id, CurrentExchange.Brand.LastUpdateVersion - 1, CurrentExchange.Brand.LastUpdateVersion);
                    if (newListinoSourceType)
                    {
                        file = string.Format(@"{0}\{1}\Listino\{2}-{3}-{4}.xml", DAL.IQuoteContext.LibPath, CurrentExchange.Brand.LibraryFolder, listino.Id, listino.LastUpdateVersion - 1, listino.LastUpdateVersion);
                    }

                    CurrentExchange.WriteXml(file, false, "", "", codlistino, null, null, false, null);
                    // The caller receives the written path through the shared list.
                    IDListinoTMP.Add((file));
                }
            }
            catch (Exception ex)
            {
                // Three entries are written: a job-scoped message, a flagged error entry only when
                // a job id exists, and an unscoped error entry.
                new DataExchangeWriteLog(newjoblog, null, false) { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorMessage = "ExportListinoRow failed for " + pdr.Field<string>("ListinoClass") + ": " + ex.Message }.Create();

                if (newjoblog.HasValue)
                {
                    new DataExchangeWriteLog(newjoblog, null, true) { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorID = 5494, ErrorMessage = ex.Message }.Create();
                }

                new DataExchangeWriteLog() { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorID = 5494, ErrorMessage = ex.Message }.Create();
            }

            // The done message is logged after success or after a caught failure, but not after
            // the early return.
            new DataExchangeWriteLog(newjoblog, null, false) { ProcessName = DxReaderGlobal.asynctp_DoingListino, ErrorMessage = DxReaderGlobal.asynctp_DoingListino_DoneMsg, parameters = pdr.Field<string>("ListinoClass") }.Create();
        }
    }

}
