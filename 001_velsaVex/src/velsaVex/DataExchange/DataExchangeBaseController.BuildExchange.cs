/*
 * Builds the export snapshot of one brand, found by its description, by filling CurrentExchange
 * one table at a time from the context with untracked queries. Articles, descriptions, blocks,
 * accessory links, connection links with their instance properties, the navigation chain and the
 * price lists with their prices are each loaded with the related rows they need. The navigation
 * items are then sorted in place by a comparison that searches the whole list. The filled exchange
 * is returned, or null when the brand is missing or any step throws.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;
using velsaVex.DAL;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Restituisce la struttura di scambio
        /// </summary>
        /// <param name="brand">Nome del Brand oggetto della generazione delle struttura</param>
        /// <role name="import.struttura.dati.administrator;import.struttura.dati.demo;data.exchange.administrator;data.exchange.execute">Restituisce la struttura di scambio</role>
        internal DataExchange BuildExchange(string brand, IQuoteContext ctx)
        {
            // Ricerca l'id del Brand con il nome specifivato
            var rifBrand = ctx.Brands.Where(b => b.Descrizione == brand).FirstOrDefault();
            // Brands are matched by Descrizione, and with no ordering; if two share a description,
            // whichever row the query returns first is used.
            if (rifBrand == null)
            {
                return null;
            }
            // Every query below filters on this Id through each row's own brand reference.
            var id = rifBrand.Id;

            // Restituisce lo schema per lo scambio
            CurrentExchange = new DataExchange();
            // CurrentExchange is already replaced before this point, so after a failure it keeps
            // the partly filled exchange while the caller gets null.
            try
            {
                // Articoli
                CurrentExchange.Articolo = new DataExchangeElement<Articolo>();
                // Only rows of type Articolo that are not marked Cancellato are exported.
                CurrentExchange.Articolo.Lista = ctx.Articoli
                    .Include(a => a.RifBrand)
                    .Where(a => a.RifBrand.Id == id && a.Type == TipoArticolo.Articolo && a.Status != Stato.Cancellato)
                    .AsNoTracking().ToList();

                // Descrizioni
                CurrentExchange.ArticoloDescrizione = new DataExchangeElement<ArticoloDescrizione>();
                // Both the description and its article must be of type Articolo and not cancelled,
                // so descriptions of a cancelled article are left out.
                CurrentExchange.ArticoloDescrizione.Lista = ctx.ArticoliDescrizione
                    .Include(ad => ad.RifArticolo)
                    .Include(ad => ad.RifLanguage)
                    .Where(ad => ad.RifArticolo.RifBrand.Id == id && ad.RifArticolo.Type == TipoArticolo.Articolo && ad.RifArticolo.Status != Stato.Cancellato && ad.Status != Stato.Cancellato)
                    .AsNoTracking().ToList();
                // Empties the Descrizioni collection of each loaded language in memory; the rows
                // came from AsNoTracking and nothing in this method saves, so the database is not
                // changed.
                CurrentExchange.ArticoloDescrizione.Lista.ForEach(ad => ad.RifLanguage.Descrizioni.Clear());

                // Blocchi
                CurrentExchange.ArticoloBlocco = new DataExchangeElement<ArticoloBlocco>();
                // Blocks are filtered by brand only; no status is checked here.
                CurrentExchange.ArticoloBlocco.Lista = ctx.ArticoliBlocchi
                    .Include(ab => ab.Articolo)
                    .Where(ab => ab.Articolo.RifBrand.Id == id)
                    .AsNoTracking().ToList();

                // Legami Accessori
                CurrentExchange.ArticoloLegameAccessorio = new DataExchangeElement<ArticoloLegameAccessorio>();
                // A link is kept only when the link, its article and its accessory are all not
                // cancelled; the accessory's brand is not checked.
                CurrentExchange.ArticoloLegameAccessorio.Lista = ctx.ArticoliLegamiAccessori
                    .Include(a => a.RifAccessorio)
                    .Include(a => a.RifArticolo)
                    .Where(a => a.RifArticolo.RifBrand.Id == id
                                && a.Status != Stato.Cancellato
                                && a.RifArticolo.Status != Stato.Cancellato
                                && a.RifAccessorio.Status != Stato.Cancellato)
                    .AsNoTracking().ToList();

                // Allacciamenti Articoli
                CurrentExchange.AllacciamentoArticolo = new DataExchangeElement<AllacciamentoArticolo>();
                // The link's own status field is Stato, while the article's is Status.
                CurrentExchange.AllacciamentoArticolo.Lista = ctx.AllacciamentoArticolo
                    .Include(a => a.Allacciamento)
                    .Include(a => a.Articolo)
                    .Where(a => a.Articolo.RifBrand.Id == id && a.Stato != Stato.Cancellato && a.Articolo.Status != Stato.Cancellato)
                    .AsNoTracking().ToList();

                // Proprietà Istanza Allacciamenti Articolo
                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo = new DataExchangeElement<ProprietaIstanzaAllacciamentoArticolo>();
                // A property is exported only if it, its connection link and that link's article
                // are all not cancelled.
                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista = ctx.ProprietaIstanzeAllacciamentiArticoli
                    .Include(p => p.AllacciamentoArticolo.Articolo)
                    .Include(p => p.AllacciamentoArticolo.Allacciamento)
                    .Include(p => p.Proprieta)
                    .Include(p => p.StrValue.Descrizioni)
                    .Where(p => p.AllacciamentoArticolo.Articolo.RifBrand.Id == id 
                                && p.Status != Stato.Cancellato
                                && p.AllacciamentoArticolo.Stato != Stato.Cancellato
                                && p.AllacciamentoArticolo.Articolo.Status != Stato.Cancellato)
                    .AsNoTracking().ToList();
                
                // Configurazione Navigazione
                var navigazione = ctx.NavigazioniTestate.AsNoTracking()
                    .Include(n => n.Rami.Select(r => r.Articolo.Descrizioni.Select(ad => ad.RifLanguage)))
                    .Include(n => n.Rami.Select(r => r.Next))
                    .Include(n => n.Rami.Select(r => r.Parent))
                    .Where(n => n.Brand.Id == id)
                    .FirstOrDefault();
                // A brand with no navigation header, or a header with no Rami, gives an empty list
                // instead of null.
                var elements = navigazione?.Rami ?? new List<Navigazione>();

                CurrentExchange.Navigazione = new DataExchangeElement<Navigazione>();
                int idx = 0;
                // AddNavigationItems receives the branches, a null parent and idx by reference;
                // the sort below works on whatever Navigazione.Lista holds afterwards.
                AddNavigationItems(elements, null, ref idx);

                // obj is the item the two local searches read as a Navigazione; the comparison
                // assigns it before each search it runs.
                object obj = new NavigationComparer();
                bool find = false;
                // Sets find when any list item's Articolo.Id equals the Id of obj's Next.
                void ricerca(Navigazione current)
                {
                    if (current.Articolo.Id == ((Navigazione)obj).Next.Id)
                    {
                        find = true;
                    }
                }
                // Sets find when any list item's Articolo.Id equals the Id of obj's own Articolo.
                void primo(Navigazione current)
                {
                    if (current.Articolo.Id == ((Navigazione)obj).Articolo.Id)
                    {
                        find = true;
                    }
                }
                // Items with a Next sort before items without one, and two items without a Next
                // compare equal. Otherwise the result depends on whole-list searches, each call
                // scanning the list up to twice. Example: x.Next set and y.Next null returns -1,
                // so x comes first.
                CurrentExchange.Navigazione.Lista.Sort((x, y) =>
                {
                    obj = null;
                    // x without a Next goes after y when y has one.
                    if (x.Next == null)
                    {
                        if (y.Next == null)
                        {
                            return 0;
                        }
                        else
                        {
                            obj = y.Next;
                            return 1;
                        }
                    } else
                    {
                        if ( y.Next == null)
                        {
                            obj = x;
                            return -1;
                        }
                        else
                        {
                            // Both items have a Next from here on; the branch depends on which of
                            // them has a Parent.
                            if (x.Parent == null)
                            {
                                if (y.Parent == null)
                                {
                                    // Neither has a parent: x goes after y if some item's article
                                    // matches the article of x.Next; only if not is y.Next
                                    // checked, placing x first.
                                    obj = x.Next;
                                    find = false;
                                    CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { primo(current); });
                                    if (find)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        obj = y.Next;
                                        find = false;
                                        CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { primo(current); });
                                        if (find)
                                        {
                                            return -1;
                                        }
                                        else
                                        {
                                            return 0;
                                        }
                                    }
                                }
                                else
                                {
                                    // Only y has a parent: x goes after y when some item's article
                                    // Id equals x.Next's Id, else y is checked the same way.
                                    obj = x;
                                    find = false;
                                    CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { ricerca(current); });
                                    if (find)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        obj = y;
                                        find = false;
                                        CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { ricerca(current); });
                                        if (find)
                                        {
                                            return -1;
                                        }
                                        else
                                        {
                                            return 0;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (y.Parent == null)
                                {
                                    // Only x has a parent: y is checked first here, so a match for
                                    // y returns -1 before x is tried.
                                    obj = y;
                                    find = false;
                                    CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { ricerca(current); });
                                    if (find)
                                    {
                                        return -1;
                                    }
                                    else
                                    {
                                        obj = x;
                                        find = false;
                                        CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { ricerca(current); });
                                        if (find)
                                        {
                                            return 1;
                                        }
                                        else
                                        {
                                            return 0;
                                        }
                                    }
                                }
                                else
                                {
                                    // Both have parents: same order as the case where only y has
                                    // one, x searched before y.
                                    obj = x;
                                    find = false;
                                    CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { ricerca(current); });
                                    if (find)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        obj = y;
                                        find = false;
                                        CurrentExchange.Navigazione.Lista.ForEach(delegate (Navigazione current) { ricerca(current); });
                                        if (find)
                                        {
                                            return -1;
                                        }
                                        else
                                        {
                                            return 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    
                });
                // Listini
                CurrentExchange.Listino = new DataExchangeElement<Listino>();
                // Created before any list is read, so the prices are collected per list below.
                CurrentExchange.PrezzoListino = new DataExchangeElement<PrezzoListino>();

                // Only non-cancelled lists of this brand are loaded, with their currency.
                CurrentExchange.Listino.Lista = ctx.Listini
                    .Include(l => l.Valuta)
                    .Where(l => l.RifIdBrand.Id == id && l.Status != Stato.Cancellato)
                    .AsNoTracking().ToList();

                // One price query runs per list; a brand with no lists leaves PrezzoListino empty.
                foreach (var listino in CurrentExchange.Listino.Lista)
                {
                    // Prices are filtered by list and status only; the article's status is not
                    // checked.
                    CurrentExchange.PrezzoListino.Lista.AddRange(
                        ctx.PrezziListini
                        .Include(p => p.Listino)
                        .Include(p => p.Articolo)
                        .Where(p => p.Listino.Id == listino.Id
                                    && p.Status != Stato.Cancellato)
                        .AsNoTracking().ToList());
                }

                // Only this return gives a non-null result.
                return CurrentExchange;
            }
            catch (Exception e)
            {
                // Any exception from the queries or the sort ends the build here; the message is
                // logged with ErrorID 6051 and control falls through.
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = GlobalizationUtils.GetString("DataExchange_Generate_Name"), ErrorID = 6051, ErrorMessage = e.Message};
                log.Write();
            }

            // Reached only after a logged exception; the caller cannot tell it apart from a
            // missing brand.
            return null;
        }
    }
}
