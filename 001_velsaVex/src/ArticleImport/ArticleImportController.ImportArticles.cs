/*
 * Imports a table of article rows for one brand, turning each row into a new or updated article
 * and queuing it in CurrentExchange.Articolo.Lista. It first resolves the fixed supplier record
 * from the in-memory exchange list, the context or a new instance. It loads the brand's existing
 * articles keyed by code and walks the rows once to create or update them. A second pass marks
 * existing articles whose code appears in no row as deleted. It returns 2 for a null brand or
 * context, 1 if any row failed and 0 otherwise, and logs start and end entries around the work.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Data;
using System.Web.Configuration;
using velsaVex.Controllers;

namespace ArticleImport
{
    internal partial class ArticleImportController : velsaVex.DataExchange.DataExchangeBaseController
    {
        internal int ImportArticles(System.Data.DataTable table, velsaVex.Models.Brand brand, velsaVex.DAL.IQuoteContext context, Guid? threadId)
        {
            // Constant true, read only in the deletion pass.
            bool wa = true;

            // On a null brand or context, writes the start, error and end entries twice (once
            // scoped to threadId, once unscoped), then returns 2 before any lookup or row is
            // touched; brand?.Descrizione is needed because brand may be null here.
            if (brand == null || context == null)
            {
                new DataExchangeWriteLog(threadId)
                {
                    ErrorID = 2000,
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorMessage = "Inizio funzione di import",
                    parameters = (brand?.Descrizione ?? "null") + " - "
                }.WriteLogEntry();
                new DataExchangeWriteLog(threadId)
                {
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorID = 6025,
                    ErrorMessage = "Parametri _df== Nulli o " + (brand == null).ToString() + " or " +
                        ((context == null).ToString())
                }.WriteLogEntry();
                new DataExchangeWriteLog(threadId)
                {
                    ErrorID = 20000,
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorMessage = "Fine funzione di import"
                }.WriteLogEntry();
                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorMessage = "Inizio funzione di import",
                    parameters = (brand?.Descrizione ?? "null") + " - "
                }.WriteLogEntry();
                new DataExchangeWriteLog()
                {
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorID = 6025,
                    ErrorMessage = "Parametri _df== Nulli o " + (brand == null).ToString() + " or " +
                        ((context == null).ToString())
                }.WriteLogEntry();
                new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorMessage = "Fine funzione di import"
                }.WriteLogEntry();
                return 2;
            }
            // These calls sit after the null check because brand.Descrizione would throw on a null
            // brand.
            ThreadManagerController.LogThreadError(threadId, "Avvio import per il brand: " + brand.Descrizione);
            ThreadManagerController.UpdateMainProgress(threadId, 0);

            // The thread-scoped start entry is written only when a thread id is given; the
            // unscoped entry below is always written.
            if (threadId != null)
            {
                new DataExchangeWriteLog(threadId)
                {
                    ErrorID = 2000,
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorMessage = "Inizio funzione di import",
                    parameters = brand.Descrizione
                }.WriteLogEntry();
            }

            new DataExchangeWriteLog()
            {
                ErrorID = 2000,
                ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                ErrorMessage = "Inizio funzione di import",
                parameters = brand.Descrizione
            }.WriteLogEntry();

            // The supplier is searched first in the exchange's in-memory list, then among the
            // context's supplier records with the same name, and only then created with a fresh
            // Id, so at most one instance is shared by every article in this import.
            var anagraficaBticino = CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Ragionesociale == "BTICINO SPA");

            if (anagraficaBticino == null)
            {
                anagraficaBticino = context.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "BTICINO SPA").FirstOrDefault();

                if (anagraficaBticino == null)
                {
                    anagraficaBticino = new Anagrafica
                    {
                        Ragionesociale = "BTICINO SPA",
                        Id = Guid.NewGuid(),
                        Type = TipoAnagrafica.Fornitore
                    };

                }


                // Adding it to the exchange list lets later imports in the same exchange find it
                // in the first lookup instead of querying or creating it again.
                if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Ragionesociale == "BTICINO SPA") == null)
                {
                    CurrentExchange.Anagrafica.Lista.Add(anagraficaBticino);
                }

            }


            // Counts rows whose processing threw; it decides the return code.
            int c = 0;

            // Loaded without tracking, so edits below do not register with the context; an article
            // reaches the exchange only by being added to CurrentExchange.Articolo.Lista.
            // ToDictionary throws on two articles with the same code, and this call is outside the
            // per-row try, so that exception leaves the method.
            var datiesistenti = context.Articoli.AsNoTracking().Where(a => a.RifBrand_Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);
            int m = 0;
            // Rows are processed in table order, and a failing row does not stop the loop.
            foreach (DataRow row in table.Rows)
            {
                try
                {
                    // Incremented before any work, so the logged row number is 1-based and also
                    // counts rows that fail.
                    m++;


                    // Starts false for every row and becomes true as soon as any compared field
                    // differs in the update branch; the new-article branch does not read it.
                    var unchanged = false;


                    {
                        Articolo articolo;

                        // A null codice_art makes TryGetValue throw, which the catch below counts
                        // as a failed row.
                        if (!datiesistenti.TryGetValue(row.Field<string>("codice_art"), out articolo))
                        {
                            //New
                            articolo = new Articolo
                            {
                                Id = Guid.NewGuid(),
                                RifBrand_Id = brand.Id,
                                RifFornitore_Id = null,
                                RefRevisione = null
                            };
                            articolo.Codice = row.Field<string>("codice_art");
                            articolo.Modello = row.Field<string>("modello");
                            // New articles are always active, stamped with the current UTC time
                            // and queued unconditionally.
                            articolo.Status = Stato.Attivo;
                            articolo.Dataupdate = DateTime.UtcNow;
                            articolo.Type = TipoArticolo.Articolo;


                            articolo.Larghezza = ParseDouble(row.Field<string>("larghezza"));
                            articolo.Profondita = ParseDouble(row.Field<string>("profondita"));
                            articolo.Altezza = ParseDouble(row.Field<string>("altezza"));
                            articolo.Peso = ParseDouble(row.Field<string>("peso"));
                            articolo.Volume = Convert.ToDouble(0);

                            articolo.KwGas = Convert.ToDouble(0);
                            // The row gives watts and the article stores kilowatts: if ParseDouble
                            // yields 2500, KwElettrico becomes 2.5.
                            articolo.KwElettrico = ParseDouble(row.Field<string>("potenzawatt")) / 1000;
                            articolo.KwVapore = Convert.ToDouble(0);

                            articolo.LarghezzaImballo = ParseDouble(row.Field<string>("larghezza_imballo"));
                            articolo.ProfonditaImballo = ParseDouble(row.Field<string>("profondita_imballo"));
                            articolo.AltezzaImballo = ParseDouble(row.Field<string>("altezza_imballo"));
                            articolo.PesoImballo = ParseDouble(row.Field<string>("peso_imballo"));
                            articolo.VolumeImballo = Convert.ToDouble(0);


                            articolo.CodPnc = "";

                            articolo.KwRefrigerante = Convert.ToDouble(0);

                            articolo.Filephoto = row.Field<string>("filephoto");
                            articolo.Filedwg = row.Field<string>("DWG");
                            articolo.FileRfa = row.Field<string>("FileRfa");

                            // Links the new article to the supplier resolved above.
                            articolo.RifFornitore_Id = anagraficaBticino.Id;


                            // New articles carry the brand's current version, as do updated and
                            // deleted ones.
                            articolo.LastUpdateVersion = brand.LastUpdateVersion;

                            CurrentExchange.Articolo.Lista.Add(articolo);

                        }
                        else
                        {
                            //Update


                            unchanged |= (articolo.Codice != row.Field<string>("codice_art"));
                            articolo.Codice = row.Field<string>("codice_art");
                            unchanged |= (articolo.Modello != row.Field<string>("modello"));
                            articolo.Modello = row.Field<string>("modello");
                            // GetValueOrDefault compares a null Status as the enum's default
                            // value.
                            unchanged |= (articolo.Status.GetValueOrDefault() != Stato.Attivo);
                            articolo.Status = Stato.Attivo;
                            // Dataupdate and Type are overwritten without a comparison, so they
                            // alone never set the flag.
                            articolo.Dataupdate = DateTime.UtcNow;
                            articolo.Type = TipoArticolo.Articolo;

                            unchanged |= (articolo.Larghezza != ParseDouble(row.Field<string>("larghezza")));
                            articolo.Larghezza = ParseDouble(row.Field<string>("larghezza"));
                            unchanged |= (articolo.Profondita != ParseDouble(row.Field<string>("profondita")));
                            articolo.Profondita = ParseDouble(row.Field<string>("profondita"));
                            unchanged |= (articolo.Altezza != ParseDouble(row.Field<string>("altezza")));
                            articolo.Altezza = ParseDouble(row.Field<string>("altezza"));
                            unchanged |= (articolo.Peso != ParseDouble(row.Field<string>("peso")));
                            articolo.Peso = ParseDouble(row.Field<string>("peso"));


                            // The comparison divides by 1000 the same way as the stored value, so
                            // a matching watt figure does not set the flag.
                            unchanged |= (articolo.KwElettrico != (ParseDouble(row.Field<string>("potenzawatt")) / 1000));
                            articolo.KwElettrico = ParseDouble(row.Field<string>("potenzawatt")) / 1000;


                            unchanged |= (articolo.LarghezzaImballo != ParseDouble(row.Field<string>("larghezza_imballo")));
                            articolo.LarghezzaImballo = ParseDouble(row.Field<string>("larghezza_imballo"));
                            unchanged |= (articolo.ProfonditaImballo != ParseDouble(row.Field<string>("profondita_imballo")));
                            articolo.ProfonditaImballo = ParseDouble(row.Field<string>("profondita_imballo"));
                            unchanged |= (articolo.AltezzaImballo != ParseDouble(row.Field<string>("altezza_imballo")));
                            articolo.AltezzaImballo = ParseDouble(row.Field<string>("altezza_imballo"));
                            unchanged |= (articolo.PesoImballo != ParseDouble(row.Field<string>("peso_imballo")));
                            articolo.PesoImballo = ParseDouble(row.Field<string>("peso_imballo"));
                            // CodPnc and KwRefrigerante are reset on every update without being
                            // compared.
                            articolo.CodPnc = "";
                            articolo.KwRefrigerante = Convert.ToDouble(0);

                            // A file field is compared only when the stored value is non-null: a
                            // null stored name replaced by a row value does not set the flag,
                            // while a stored name against a null row value does, since
                            // Equals(null) is false.
                            unchanged |= ((articolo.Filephoto != null) ? !articolo.Filephoto.Equals(row.Field<string>("filephoto")) : false);
                            articolo.Filephoto = row.Field<string>("filephoto");
                            unchanged |= ((articolo.Filedwg != null) ? !articolo.Filedwg.Equals(row.Field<string>("DWG")) : false);
                            articolo.Filedwg = row.Field<string>("DWG");
                            unchanged |= ((articolo.FileRfa != null) ? !articolo.FileRfa.Equals(row.Field<string>("FileRfa")) : false);
                            articolo.FileRfa = row.Field<string>("FileRfa");
                            // The flag is set only when both ids exist and differ; an article with
                            // no supplier gets one assigned without being flagged.
                            unchanged |= (articolo.RifFornitore_Id != null && anagraficaBticino != null && ((articolo.RifFornitore_Id != anagraficaBticino.Id)));
                            articolo.RifFornitore_Id = anagraficaBticino.Id;



                            // Only flagged articles receive the brand version and are queued;
                            // changes to an unflagged article stay on an untracked object that is
                            // not added anywhere.
                            if (unchanged)
                            {

                                articolo.LastUpdateVersion = brand.LastUpdateVersion;

                                CurrentExchange.Articolo.Lista.Add(articolo);
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // A row that throws is logged with its row number and the exception message,
                    // once thread-scoped when a thread id exists and once unscoped, then counted
                    // in c before the loop moves on.
                    if (threadId != null)
                    {
                        new DataExchangeWriteLog(threadId)
                        {
                            ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                            ErrorID = 6026,
                            RowNumber = m,
                            ErrorMessage = e.Message,
                        }.WriteLogEntry();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                        ErrorID = 6026,
                        RowNumber = m,
                        ErrorMessage = e.Message,
                    }.WriteLogEntry();
                    c++;
                }
            }

            bool foundInRows = false;


            {
                // Checks every article loaded above against the codes in the table, including rows
                // that failed, so a failed row with a matching code still keeps its article. With
                // an empty table every existing article of the brand is marked deleted.
                foreach (var existing in datiesistenti)
                {
                    foundInRows = false;
                    // The continue only moves to the next row, so every row is still scanned. The
                    // work is therefore existing articles times rows. foundInRows ends up true if any
                    // row carries this code.
                    foreach (DataRow row in table.Rows)
                    {
                        // string.Equals is an ordinal, case-sensitive match, and a null row code
                        // never matches.
                        if (existing.Key.Equals(row.Field<string>("codice_art")))
                        {
                            // Since wa is always true, this sets foundInRows once any row matches.
                            foundInRows |= wa;
                            continue;
                        }
                    }
                    if (!foundInRows)
                    {
                        // Deleted articles are queued with status Cancellato.
                        existing.Value.Status = Stato.Cancellato;
                        // Deleted articles get the brand's version that created and updated
                        // articles receive.
                        existing.Value.LastUpdateVersion = brand.LastUpdateVersion;
                        CurrentExchange.Articolo.Lista.Add(existing.Value);
                    }
                }
            }
            // The thread-scoped end entry is written only when a thread id is given; the unscoped
            // entry follows regardless.
            if (threadId != null)
            {
                new DataExchangeWriteLog(threadId)
                {
                    ErrorID = 2000,
                    ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                    ErrorMessage = "Fine funzione di import"
                }.WriteLogEntry();
            }



            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "cb75c865b77e8ffd2ce3803acf6f1311d",
                ErrorMessage = "Fine funzione di import",
            }.WriteLogEntry();



            // Any failed row turns the result into 1; otherwise c is 0 and is returned as-is.
            if (c != 0)
            {
                return 1;
            }


            return c;
        }
    }
}
