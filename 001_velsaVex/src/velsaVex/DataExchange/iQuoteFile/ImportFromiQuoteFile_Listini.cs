/*
 * Brings the stored prices of one price list in line with the rows of an imported table by marking
 * each price that must change and queuing it in the shared dataExchange.PrezzoListino.Lista
 * instead of saving it. CancelPricesForList queues every price of a list as cancelled.
 * ImportPriceRows matches rows to articles by normalised code, updates or creates prices, and
 * cancels the ones the table no longer lists. Both methods append to the same list, so what they
 * queue accumulates across calls. Errors inside ImportPriceRows are logged and reported as a false
 * result instead of being thrown.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;

using System.Data.Entity;
using DocumentFormat.OpenXml.Drawing;
using System.Security.Principal;
using System.Linq.Expressions;
using System.Data.Entity.Migrations;

namespace velsaVex.DataExchange.iQuoteFile
{
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {



        /// <summary>
        /// Loads every price of the list, including ones already cancelled, through a tracked query
        /// on contextPrezziLinee. Each price is stamped with the list's own LastUpdateVersion, not
        /// the brand's version that ImportPriceRows uses.
        /// </summary>
        private void CancelPricesForList(velsaVex.Models.Listino listino, ref velsaVex.DataExchange.DataExchange dataExchange, velsaVex.DAL.IQuoteContext contextPrezziLinee)
        {
            // Setta a Cancellato tutti i prezzi del listino
            foreach (velsaVex.Models.PrezzoListino prezzoListino in contextPrezziLinee.PrezziListini.Where(pl => pl.Listino_Id == listino.Id).ToList())
            {
                prezzoListino.Status = velsaVex.Models.Stato.Cancellato;
                prezzoListino.LastUpdateVersion = listino.LastUpdateVersion;

                dataExchange.PrezzoListino.Lista.Add(prezzoListino);
            }
        }

        private bool ImportPriceRows(DataRow[] rows, velsaVex.Models.Listino listino, ref velsaVex.DataExchange.DataExchange dataExchange, Dictionary<String, velsaVex.Models.Articolo> articoli, ref bool adIdCounterInTransaction, Guid? threadId, velsaVex.DAL.IQuoteContext contextPrezziLinee)
        {
           
            try
            {

                  
                  {
                    // Existing active prices are keyed by article code and read without tracking,
                    // so edits made to them below are not seen by the context's change tracking
                    // and are carried by the queued list. Two active prices for the same code make
                    // ToDictionary throw, which lands in the catch block and returns false.
                    Dictionary<string, velsaVex.Models.PrezzoListino> prezziEsistenti = contextPrezziLinee.PrezziListini.Include(a => a.Articolo).AsNoTracking().Where(pl => pl.Listino_Id == listino.Id && pl.Status != velsaVex.Models.Stato.Cancellato)
                    .ToDictionary(a => a.Articolo.Codice, a => a);

                    // Articoli dell'import con il prezzo desiderato
                    List<velsaVex.Models.PrezzoListino> prezziImportati = new List<velsaVex.Models.PrezzoListino>();

                List<string> codici = new List<string>();
                List<string> codiciDuplicati = new List<string>();

                // Verifica righe Excel con articoli duplicati
                foreach (DataRow row in rows)
                {
                    // A null Codice cell throws here and ends the whole import through the catch
                    // block. Normalisation trims only trailing spaces and upper-cases, so " a1"
                    // and "A1" stay different codes.
                    string codice = row.Field<string>("Codice").TrimEnd(' ').ToUpper();

                    if (!codici.Contains(codice))
                    {
                        codici.Add(codice);
                    }
                    else
                    {
                        // Each repeat occurrence is recorded, so a code appearing three times ends
                        // up twice in codiciDuplicati.
                        codiciDuplicati.Add(codice);
                    }
                }

                // Grouping uses the normalised code, so only the first row per code is imported
                // and later rows with the same code are dropped.
                var righePerCodice = rows.GroupBy(r => r.Field<string>("Codice").TrimEnd(' ').ToUpper()).ToDictionary(g => g.Key, g => g.First());

                // Only codes that match an articoli key exactly survive.
                var righeDaImportare = righePerCodice.Keys.Intersect(articoli.Keys).ToDictionary(a => a.TrimEnd(' '), a => righePerCodice[a]);

                velsaVex.Models.Articolo articoloCorrente = null;
                velsaVex.Models.Articolo articoloPrecedente = null;

                int nuovi = 0;
                int aggiornati = 0;

                // The integer division happens before conversion to double: 3 rows give 33 per
                // row, 7 rows give 14, and more than 100 rows give 0. An empty set uses 1 as the
                // divisor, giving 100.
                double progressStep = 100 / (righeDaImportare.Count > 0 ? righeDaImportare.Count : 1);

                foreach (var riga in righeDaImportare.Values)
                {
                    if (threadId.HasValue)
                    {
                        // Called once per row before any work on it, passing the per-row progress
                        // step computed above.
                        ThreadManagerController.CheckThreadCancelled(threadId, progressStep);;
                    }

                    bool changed = false;
                    // Lookup key is trimmed and upper-cased, like the key used to select the row.
                    string codice = riga.Field<string>("Codice").TrimEnd(' ').ToUpper();

                    velsaVex.Models.Articolo articolo = null;
                    articoli.TryGetValue(codice, out articolo);

                    // When no article matches, the row is skipped after logging. The message goes
                    // once to the regular log and, when running in a thread, again as a job
                    // message.
                    if (articolo == null)
                    {
                        new DataExchangeWriteLog(threadId, isJob: false)
                        {
                            ProcessName = "Importazione Listino " + listino.Descrizione,
                            ErrorMessage = "Importazione Listino - Non è stata trovato l'articolo con codice " + codice + " tra gli articoli già importati."
                        }.Write();

                        //Send Signalr Message when thread exists
                        if (threadId.HasValue)
                        {
                            new DataExchangeWriteLog(threadId, isJob: true)
                            {
                                ProcessName = "Importazione Listino " + listino.Descrizione,
                                ErrorMessage = "Importazione Listino - Non è stata trovato l'articolo con codice " + codice + " tra gli articoli già importati."
                            }.Write();
                        }
                    }
                    else
                    {
                        articoloCorrente = articolo;

                        // When the article changes, the previous article's existing price is
                        // queued as cancelled unless a price for that article has already been
                        // imported in this run.
                        if (articoloPrecedente != null && articoloPrecedente != articoloCorrente)
                        {
                            velsaVex.Models.PrezzoListino prezzoPrecedente = null;
                            bool trovatoPrecedente = prezziEsistenti.TryGetValue(articoloPrecedente.Codice, out prezzoPrecedente);

                            if (prezzoPrecedente != null)
                            {
                                if (!prezziImportati.Any(a => a.Articolo_Id == prezzoPrecedente.Articolo_Id))
                                {
                                    // Setta a Cancellato il prezzo dell'articolo precedente
                                    prezzoPrecedente.Status = velsaVex.Models.Stato.Cancellato;

                                    dataExchange.PrezzoListino.Lista.Add(prezzoPrecedente);
                                }
                            }

                            articoloPrecedente = articoloCorrente;
                        }

                        // The first matched row seeds articoloPrecedente, so the comparison above
                        // only has effect from the second row on.
                        if (articoloPrecedente == null)
                        {
                            articoloPrecedente = articoloCorrente;
                        }

                        velsaVex.Models.PrezzoListino prezzo = null;
                        bool trovato = prezziEsistenti.TryGetValue(codice, out prezzo);

                        if (prezzo != null)
                        {
                            // Each field test is chained with the previous result, so one
                            // difference is enough to mark the price as changed. The new value is
                            // assigned either way.
                            changed = changed || prezzo.Prezzo != ParseDouble(riga.Field<string>("Prezzo"));
                            prezzo.Prezzo = ParseDouble(riga.Field<string>("Prezzo"));

                            // A null status counts as Attivo, so a price stored with no status is
                            // set to Attivo without that alone counting as a change.
                            changed = changed || (prezzo.Status ?? velsaVex.Models.Stato.Attivo) != velsaVex.Models.Stato.Attivo;
                            prezzo.Status = velsaVex.Models.Stato.Attivo;

                            changed = changed || prezzo.Listino_Id != listino.Id;
                            prezzo.Listino_Id = listino.Id;

                            changed = changed || prezzo.Articolo_Id != articolo?.Id;
                            prezzo.Articolo_Id = articolo == null ? null : articolo.Id;

                            // Unchanged prices are still recorded as imported so the sweep at the
                            // end does not cancel them. Only changed ones are queued, stamped with
                            // the brand's LastUpdateVersion and counted in aggiornati.
                            prezziImportati.Add(prezzo);
                            // Any row that yields a price clears the caller's flag; if no row
                            // does, the flag keeps its incoming value.
                            adIdCounterInTransaction = false;

                            if (changed)
                            {
                                prezzo.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;
                                aggiornati++;

                                dataExchange.PrezzoListino.Lista.Add(prezzo);
                            }
                        }
                        else
                        {


                            // New prices get a fresh Guid and are parsed with ParsePrice, which
                            // also receives the code, column name and thread id, unlike the
                            // ParseDouble used for existing prices.
                            velsaVex.Models.PrezzoListino nuovoPrezzo = new velsaVex.Models.PrezzoListino()
                        {
                            Articolo_Id = articolo.Id,
                            Listino_Id = listino.Id,
                            Prezzo = ParsePrice(riga.Field<string>("Prezzo"), codice, "Prezzo", threadId),
                            Id = Guid.NewGuid(),
                            Status = velsaVex.Models.Stato.Attivo,

                        };

                            prezziImportati.Add(nuovoPrezzo);
                            nuovoPrezzo.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;
                            nuovi++;
                            adIdCounterInTransaction = false;

                            dataExchange.PrezzoListino.Lista.Add(nuovoPrezzo);
                        }
                    }
                };

                // Set to "Canceled" all prezzi listini non presi in input
                foreach (velsaVex.Models.PrezzoListino prezzoEsistente in prezziEsistenti.Values.Where(a=>a.Articolo != null))
                {
                    // Any existing active price whose article did not appear among the imported
                    // rows is cancelled. For example, with existing prices for A, B and C and a
                    // file listing A and C, only B is queued as cancelled.
                    if (!prezziImportati.Any(a => a.Articolo_Id == prezzoEsistente.Articolo_Id))
                    {
                        prezzoEsistente.Status = velsaVex.Models.Stato.Cancellato;
                        prezzoEsistente.LastUpdateVersion = dataExchange.Brand.LastUpdateVersion;

                        dataExchange.PrezzoListino.Lista.Add(prezzoEsistente);
                    }
                }
                // The count covers the whole shared list, so entries queued before this call, for
                // example by CancelPricesForList, also make the result true.
                return dataExchange.PrezzoListino.Lista.Count > 0;
                }
            }
            catch (Exception ex)
            {
                // The error is logged up to three times: to the regular log with the list
                // description, as a job message when a thread id exists, and through a
                // default-constructed log. The last two carry ErrorID 5495.
                new DataExchangeWriteLog(threadId, isJob: false)
                {
                    ProcessName = "Importazione Listino " + listino.Descrizione,
                    ErrorMessage = "Importazione Listino " + listino.Descrizione + " - Errore per generico errore: " + ex.Message
                }.Write();

                if (threadId.HasValue)
                {
                    new DataExchangeWriteLog(threadId, isJob: true)
                    {
                        ProcessName = "Importazione Listino " + listino.Descrizione,
                        ErrorID = 5495,
                        ErrorMessage = ex.Message
                    }.Write();
                }

                new DataExchangeWriteLog()
                {
                    ProcessName = "Importazione Listino " + listino.Descrizione,
                    ErrorID = 5495,
                    ErrorMessage = ex.Message
                }.Write();

                // Prices queued before the exception stay in the shared list even though false is
                // returned.
                return false;
            }
        }
    }
}
