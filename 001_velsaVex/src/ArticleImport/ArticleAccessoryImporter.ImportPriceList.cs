/*
 * Imports one price list for a brand from a DataTable. It finds or creates the list record by
 * description and brand, then walks the rows, matches each row's code to the brand's articles, and
 * queues new or changed prices into the dataExchange lists. Records are read with AsNoTracking and
 * only queued; nothing here saves to the context. Rows are expected to be grouped by article. When
 * the article changes, the previous article's stored prices in this list that the file did not
 * contain are queued as cancelled. Both the early return and the normal end write a process-end
 * log entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Data;

namespace ArticleImport
{
    internal partial class ArticleAccessoryImporter : velsaVex.DataExchange.DataExchangeBaseController
    {
        internal void ImportPriceList(System.Data.DataTable dataTable, string listinoDescrizione, System.Guid alberoId, System.Nullable<System.DateTime> dataValidita, velsaVex.Models.TipoListino tipoListino, string valutaSigla, velsaVex.Models.Brand brand, velsaVex.DataExchange.DataExchange dataExchange, velsaVex.DAL.IQuoteContext context)
        {
            // A missing brand ends the import at once, because brand.Id is needed both for the
            // list lookup and for the article filter below.
            if (brand == null)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog
                {
                    ProcessName = StringTable.GetParameterName(20627),
                    RowNumber = new int?(-1),
                    ErrorMessage = string.Format(StringTable.GetParameterName(970006), string.Empty)
                }.Write();
                new velsaVex.DataExchange.DataExchangeWriteLog().WriteProcessEnd(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                return;
            }
            NavigazioneTestata albero = context.NavigazioniTestate.AsNoTracking().FirstOrDefault(a => a.Id == alberoId);
            if (albero == null)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog
                {
                    ProcessName = StringTable.GetParameterName(975582),
                    RowNumber = new int?(-1),
                    ErrorMessage = string.Format(StringTable.GetParameterName(975617), alberoId)
                }.Write();
                new velsaVex.DataExchange.DataExchangeWriteLog().WriteProcessEnd(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
            }
            Valuta valuta = context.Valute.AsNoTracking().FirstOrDefault(a => a.Sigla == valutaSigla);
            if (valuta == null)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog
                {
                    ProcessName = StringTable.GetParameterName(975682),
                    RowNumber = new int?(-1),
                    ErrorMessage = string.Format(StringTable.GetParameterName(975707), valutaSigla)
                }.Write();
                new velsaVex.DataExchange.DataExchangeWriteLog().WriteProcessEnd(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
            }
            // The list is identified by description plus brand id, so re-importing the same
            // description for the same brand updates that record instead of creating a second one.
            Listino listino = context.Listini.AsNoTracking().FirstOrDefault(a => a.Descrizione == listinoDescrizione && a.RifIdBrand_Id == brand.Id);
            // Change flag: it is set when any compared field differs from the stored list, and
            // only then is the version bumped and the list queued.
            bool l = false;
            if (listino == null)
            {
                // A newly created list is always queued, stamped with the brand's current version.
                listino = new Listino
                {
                    Id = Guid.NewGuid(),
                    Albero = albero,
                    Descrizione = listinoDescrizione,
                    RifIdBrand = brand,
                    TipoListino = tipoListino,
                    DataValidita = dataValidita,
                    Valuta = valuta,
                    Dataupdate = DateTime.UtcNow,
                    Status = Stato.Attivo,
                    LastUpdateVersion = brand.LastUpdateVersion
                };
                dataExchange.Listino.Lista.Add(listino);
            }
            else
            {
                // The null-conditional makes a null tree compare as a null id against the stored
                // Albero_Id.
                l |= (listino.Albero_Id != albero?.Id);
                listino.Albero = albero;
                l |= (listino.TipoListino != tipoListino);
                listino.TipoListino = tipoListino;
                listino.RifIdBrand = brand;
                bool lj = l;
                DateTime? x = listino.DataValidita;
                DateTime? y = dataValidita;
                // Dates count as changed when exactly one side has a value, or when both have
                // values that differ; two nulls count as equal. For example, a stored null against
                // an incoming date gives HasValue false versus true, so l becomes true.
                l = (lj | (x.HasValue == y.HasValue ? x.HasValue ? (x.GetValueOrDefault() != y.GetValueOrDefault()) : false : true));
                listino.DataValidita = dataValidita;
                l |= (listino.Valuta_Id != valuta?.Id);
                listino.Valuta = valuta;
                // Dataupdate and Status are overwritten but never set the flag, so a list that
                // differs only in these fields is not queued.
                listino.Dataupdate = DateTime.UtcNow;
                listino.Status = Stato.Attivo;
                if (l)
                {
                    listino.LastUpdateVersion = brand.LastUpdateVersion;
                    dataExchange.Listino.Lista.Add(listino);
                }
            }
            // All of the brand's articles are loaded once, and each row's code is then looked up
            // in memory; if codes repeat, the first match wins.
            List<Articolo> m = context.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id).AsNoTracking().ToList<Articolo>();
            System.Data.DataTable o = dataTable;
            int rowNumber = 0;
            Articolo previousArticolo = null;
            Articolo lastArticolo = null;
            List<PrezzoListino> prezziImportati = new List<PrezzoListino>();
            // A table without columns skips the loop but is still disposed, and the end is still
            // logged.
            if (o.Columns.Count > 0)
            {
                foreach (DataRow item in o.Rows)
                {
                    try
                    {
                        // The counter advances before the lookup, so logged row numbers are
                        // 1-based table positions that include skipped rows.
                        rowNumber++;
                        string codice = item.Field<string>(StringTable.GetParameterName(6454));
                        Articolo articolo = m.FirstOrDefault((Articolo a) => a.Codice == codice);
                        // Rows with unknown codes are skipped and leave previousArticolo
                        // untouched.
                        if (articolo == null)
                        {
                            continue;
                        }
                        lastArticolo = articolo;
                        // Reference comparison works because every article comes from the list m.
                        // For rows A, A, B, the third row sees previous A and last B, so A's
                        // stored prices missing from prezziImportati are queued as Cancellato.
                        if (previousArticolo != null && previousArticolo != lastArticolo)
                        {
                            foreach (PrezzoListino prezzoListino in context.PrezziListini.Where((PrezzoListino a) => a.Articolo.Id == previousArticolo.Id && a.Listino.Id == listino.Id).AsNoTracking().ToList<PrezzoListino>())
                            {
                                if (!prezziImportati.Any(p => p.Id == prezzoListino.Id))
                                {
                                    prezzoListino.Status = Stato.Cancellato;
                                    dataExchange.PrezzoListino.Lista.Add(prezzoListino);
                                }
                            }
                            previousArticolo = lastArticolo;
                            // Clearing restarts the imported-price tracking for the new article.
                            prezziImportati.Clear();
                        }
                        // The first matched row only initialises the group; there is nothing to
                        // sweep yet.
                        if (previousArticolo == null)
                        {
                            previousArticolo = lastArticolo;
                        }
                        l = false;
                        // The existing price is found by article code and list id; if several
                        // match, FirstOrDefault takes one of them.
                        PrezzoListino prezzoListino2 = context.PrezziListini.Where((PrezzoListino a) => a.Articolo.Codice == codice && a.Listino.Id == listino.Id).AsNoTracking().FirstOrDefault();
                        string text = item.Field<string>(StringTable.GetParameterName(975768));
                        // If the text contains the marker, a fixed replacement string is used;
                        // otherwise commas become dots, so "12,50" becomes "12.50" before parsing.
                        // A null cell throws here, and that row is logged.
                        string str = text.Contains(StringTable.GetParameterName(975779)) ? StringTable.GetParameterName(27727) : text.Replace(',', '.');
                        if (prezzoListino2 == null)
                        {
                            prezzoListino2 = new PrezzoListino
                            {
                                Articolo = articolo,
                                Listino = listino,
                                Prezzo = new double?(ParsePrice(str)),
                                Id = Guid.NewGuid()
                            };
                            // New prices take the brand's LastUpdateVersion, the version the file
                            // is named with.
                            prezziImportati.Add(prezzoListino2);
                            prezzoListino2.LastUpdateVersion = brand.LastUpdateVersion;
                            dataExchange.PrezzoListino.Lista.Add(prezzoListino2);
                        }
                        else
                        {
                            bool po = l;
                            double? prezzo = prezzoListino2.Prezzo;
                            double num = ParsePrice(str);
                            // The price counts as changed when the stored value is null or differs
                            // from the parsed value under exact double equality. Stored 12.5
                            // against parsed 12.5 is unchanged; a stored null is changed.
                            l = (po | !(prezzo.GetValueOrDefault() == num & prezzo.HasValue));
                            prezzoListino2.Prezzo = new double?(ParsePrice(str));
                            // The price is recorded even when unchanged, so the sweep at the next
                            // article change will not cancel it.
                            prezziImportati.Add(prezzoListino2);
                            if (l)
                            {
                                prezzoListino2.LastUpdateVersion = brand.LastUpdateVersion;
                                dataExchange.PrezzoListino.Lista.Add(prezzoListino2);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Per-row catch: the exception message is logged with the row number, and
                        // the loop continues with the next row.
                        new DataExchangeWriteLog
                        {
                            ProcessName = StringTable.GetParameterName(975786),
                            RowNumber = new int?(rowNumber),
                            ErrorMessage = ex.Message
                        }.Write();
                    }
                }
            }
            // The caller's table is disposed here, so the caller must not use it after this method
            // returns.
            o.Dispose();
            o = null;
            new velsaVex.DataExchange.DataExchangeWriteLog().WriteProcessEnd(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
        }
    }
}
