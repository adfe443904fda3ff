/*
 * Loads one Articolo by id with its related graph for an HTTP GET, building the result in one of
 * two ways depending on IdLingua. When IdLingua is Guid.Empty, every related description is
 * eager-loaded in all languages and the entity is returned as loaded. Otherwise descriptions are
 * left out of the query and then added one language at a time through helper controllers, for the
 * article itself, its connections, their properties and dictionary values, and its accessories. In
 * this second branch, connections are also filtered by visibility and accessories by enablement.
 * Unless FromLibreriaRW is set, each accessory then gets its cost and sale price from the latest
 * price list entries.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// All five route segments are required, so a caller that wants the all-languages form must
        /// pass the empty Guid as IdLingua. That choice decides which of the two include sets below
        /// runs.
        /// </summary>
        [HttpGet]
        [Route("api/Articolo/GetArticoloConDettagli/{ArticoloId}/{IdLingua}/{ListinoCostoId}/{ListinoVenditaId}/{FromLibreriaRW}")]
        public Articolo GetArticoloConDettagli(Guid ArticoloId, Guid? IdLingua, Guid? ListinoCostoId, Guid? ListinoVenditaId, bool FromLibreriaRW)
        {
            try
            {
                // Stays null when the first branch finds no matching id, and that null is returned
                // to the caller as is.
                Articolo rArticolo = null;
                // A null IdLingua is not equal to Guid.Empty, so a null language takes the
                // per-language branch, the same as any real language id.
                if (IdLingua == Guid.Empty)
                {
                    // Each Include that walks into a collection through Select loads every row of
                    // that path, so Descrizioni come back in all languages together with their
                    // RifLanguage. The two Proprieta paths (article level and connection level)
                    // each load both the property's own StrValue and the row's StrValue, because
                    // the two can point to different dictionary entries.
                    IQueryable<Articolo> rrArticolo = db.Articoli.Include(p => p.Accessori.Select(ppp => ppp.RifAccessorio.Descrizioni.Select(la => la.RifLanguage)))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Allacciamento.Type))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Allacciamento.Simboli))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Allacciamento.Descrizioni.Select(la => la.RifLanguage)))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(dizStrValue => dizStrValue.Proprieta.Descrizioni.Select(currentLingua => currentLingua.Lingua))))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(valoreLocalizzato => valoreLocalizzato.StrValue.Descrizioni)))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(um => um.Proprieta.Um.Grandezza))) //Grandezza
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(prop => prop.Proprieta.StrValue)))
                                                               .Include(p => p.RifBrand.Parent)
                                                               .Include(p => p.Descrizioni.Select(la1 => la1.RifLanguage))
                                                               .Include(p => p.Proprieta.Select(vl => vl.Proprieta.StrValue))
                                                               .Include(p => p.Proprieta.Select(pp => pp.Proprieta.Um)) //Umisura
                                                               .Include(p => p.Proprieta.Select(vl => vl.StrValue)) //Valore dizionario
                                                               .Include(p => p.RifFornitore)
                                                               .Include(p => p.Tags.Select(tag => tag.InformazioneTag));

                    // Blocchi is joined only when the caller asks for the RW library form, which
                    // keeps the query smaller for ordinary reads.
                    if (FromLibreriaRW)
                        rrArticolo = rrArticolo.Include(p => p.Blocchi);

                    // AsNoTracking means db does not track the returned graph, so no change made
                    // to it in this method is recorded by the context.
                    rArticolo = rrArticolo.AsNoTracking().FirstOrDefault(p => p.Id == ArticoloId);
                }
                else
                {
                    // Same graph as the first branch but with no Descrizioni paths. The
                    // single-language descriptions are attached by hand further down, so loading
                    // every language here would only be thrown away.
                    IQueryable<Articolo> rrArticolo = db.Articoli.Include(p => p.Accessori.Select(ppp => ppp.RifAccessorio))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Allacciamento.Type))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Allacciamento.Simboli))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Allacciamento))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(prop => prop.Proprieta.StrValue)))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(valoreLocalizzato => valoreLocalizzato.StrValue)))
                                                               .Include(p => p.Allacciamenti.Select(pp => pp.Proprieta.Select(um => um.Proprieta.Um.Grandezza))) //Grandezza
                                                               .Include(p => p.Proprieta.Select(vl => vl.Proprieta.StrValue))
                                                               .Include(p => p.Proprieta.Select(pp => pp.Proprieta.Um)) //Umisura
                                                               .Include(p => p.Proprieta.Select(vl => vl.StrValue)) //Valore dizionario
                                                               .Include(p => p.RifFornitore)
                                                               .Include(p => p.RifBrand.Parent)
                                                               .Include(p => p.Tags.Select(tag => tag.InformazioneTag));

                    if (FromLibreriaRW)
                        rrArticolo = rrArticolo.Include(p => p.Blocchi);

                    // The helper calls below need the loaded entity, so the article has to be read
                    // here before any description is attached.
                    var rArticoloFromDb = rrArticolo.AsNoTracking().FirstOrDefault(p => p.Id == ArticoloId);

                    // Replaces whatever Descrizioni holds with an empty list, so the article
                    // carries only the rows the language lookup returns.
                    rArticoloFromDb.Descrizioni = new List<ArticoloDescrizione>();

                    // The same helper is used again for each accessory below, with the same flag
                    // values, so the article and its accessories are filtered by language in the
                    // same way.
                    var listAD = ArticoloDescrizioneController.GetByArticoloAndLanguage(ArticoloId, IdLingua, false, db, true);
                    if (listAD != null)
                        rArticoloFromDb.Descrizioni.AddRange(listAD);

                    rArticolo = rArticoloFromDb;

                    #region "ALLACCIAMENTI DEL PRODOTTO"

                    //Filtri allacciamenti visibili
                    rArticolo.Allacciamenti.RemoveAll(xx => !(xx.visibile == "1" || xx.visibile == "2"));

                    if (rArticolo.Allacciamenti != null)
                    {
                        // Both using blocks share db with this controller and are disposed once
                        // the loop ends.
                        if (rArticolo.Allacciamenti.Count > 0)
                        {
                            //Allacciamenti
                            using (var ADC = new AllacciamentoDescrizioneController(db))
                            {
                                using (var PDC = new ProprietaDescrizioneController(db))
                                {
                                    foreach (AllacciamentoArticolo rel in rArticolo.Allacciamenti)
                                    {
                                        // This is an alias to the loaded Allacciamento, so setting
                                        // its Descrizioni changes the connection inside rArticolo.
                                        var ToNewSimbolo = rel.Allacciamento;
                                        //Descrizione dell'allacciamento
                                        var currDesc = ADC.GetAllacciamentoDescrizioneFromAllacciamentoId(rel.Allacciamento.Id, IdLingua, false, db);
                                        // When no description exists for the language, the
                                        // Descrizioni already on the entity are kept, which are
                                        // empty because the include set above does not load them.
                                        if (currDesc != null)
                                            ToNewSimbolo.Descrizioni = new List<AllacciamentoDescrizione> { currDesc };

                                        if (rel.Proprieta != null && rel.Proprieta.Count > 0)
                                        {
                                            //Proprieta
                                            foreach (var currPropDef in rel.Proprieta)
                                            {
                                                // A property definition row can lack its Proprieta.
                                                // In that case only its own StrValue, handled
                                                // further down, gets a localized description.
                                                if (currPropDef.Proprieta != null)
                                                {
                                                    //Descrizione della proprieta
                                                    var currPropDes = PDC.GetProprietaDescrizioneFromProprietaId(currPropDef.Proprieta.Id, IdLingua, false);
                                                    if (currPropDes != null)
                                                        currPropDef.Proprieta.Descrizioni = new List<ProprietaDescrizione> { currPropDes };

                                                    //Descrizione del Dizionario del suo valore dizionario
                                                    if (currPropDef.Proprieta.StrValue != null)
                                                    {

                                                        // This dictionary entry is the default value
                                                        // attached to the property definition. The block
                                                        // after it handles the value chosen on this
                                                        // connection row, and each gets its own lookup.
                                                        var currDizDesc = ValoreLocalizzatoDescrizioneController.FindDescrizione(currPropDef.Proprieta.StrValue.Id, IdLingua, false, false, db);
                                                        if (currDizDesc != null)
                                                            currPropDef.Proprieta.StrValue.Descrizioni = new List<ValoreLocalizzatoDescrizione> { currDizDesc };

                                                    }
                                                }

                                                //Descrizione del Dizionario del suo valore dizionario
                                                if (currPropDef.StrValue != null)
                                                {
                                                    // Localizes the dictionary value picked for this
                                                    // connection, separate from the property's default
                                                    // above.
                                                    var currDizDesc = ValoreLocalizzatoDescrizioneController.FindDescrizione(currPropDef.StrValue.Id, IdLingua, false, false, db);
                                                    if (currDizDesc != null)
                                                        currPropDef.StrValue.Descrizioni = new List<ValoreLocalizzatoDescrizione> { currDizDesc };
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    #region "ACCESSORI DEL PRODOTTO"

                    // Accessories are handled only when at least one was loaded, so an empty list
                    // is returned as loaded.
                    if (rArticolo.Accessori != null && rArticolo.Accessori.Count > 0)
                    {
                        //Filtri accessori abilitati
                        rArticolo.Accessori.RemoveAll(xx => !(xx.abilitato == "1"));

                        // In RW library mode, accessories are only filtered by abilitato. No
                        // prices are looked up and the list is not rebuilt.
                        if (!FromLibreriaRW)
                        {
                            // Collects the accessories that pass the status and price checks, and
                            // replaces rArticolo.Accessori at the end. Anything not added here
                            // drops out of the response.
                            List<ArticoloLegameAccessorio> ToNewAccessori = new List<ArticoloLegameAccessorio>();

                            //Ricavo i prezzi da aggiornare sotto l'articolo
                            using (PrezzoListinoController PLC = new PrezzoListinoController(db?.CurrentTenant?.Descrizione))
                            {
                                foreach (ArticoloLegameAccessorio rel in rArticolo.Accessori)
                                {
                                    if (rel.RifAccessorio != null)
                                    {
                                        // The accessory's descriptions are replaced only when the
                                        // helper returns a list. Otherwise the accessory keeps
                                        // what the include left, which is no loaded Descrizioni.
                                        var currDesc = ArticoloDescrizioneController.GetByArticoloAndLanguage(rel.RifAccessorio.Id, IdLingua, false, db, true);
                                        if (currDesc != null)
                                            rel.RifAccessorio.Descrizioni = new List<ArticoloDescrizione>(currDesc);

                                        //Prendo l'ultimo prezzo di costo e di vendita
                                        PrezzoListino lastCosto = PLC.GetLastPrezzoListinoByArticoloIdAndListinoId(rel.RifAccessorio.Id, ListinoCostoId);
                                        // Each list id is looked up separately, so an accessory
                                        // can have a cost without a sale price or the other way
                                        // round.
                                        PrezzoListino lastPrezzo = PLC.GetLastPrezzoListinoByArticoloIdAndListinoId(rel.RifAccessorio.Id, ListinoVenditaId);

                                        //Se nessuno dei due è configurato allora non aggiungo l'accessorio
                                        if (lastCosto != null || lastPrezzo != null)
                                        {
                                            // A relation marked Cancellato is skipped whatever its
                                            // prices are, so it never reaches ToNewAccessori.
                                            if (rel.Status != Stato.Cancellato)
                                            {
                                                // A missing or cancelled cost entry gives
                                                // CostoCorrente 0 and is not an error. The sale
                                                // price below follows the same rule.
                                                if (lastCosto != null)
                                                {
                                                    if (lastCosto.Status != Stato.Cancellato)
                                                    {
                                                        rel.CostoCorrente = lastCosto.Prezzo;
                                                    }
                                                    else rel.CostoCorrente = 0;
                                                }
                                                else rel.CostoCorrente = 0;

                                                if (lastPrezzo != null)
                                                {
                                                    if (lastPrezzo.Status != Stato.Cancellato)
                                                    {
                                                        rel.PrezzoCorrente = lastPrezzo.Prezzo;
                                                    }
                                                    else rel.PrezzoCorrente = 0;
                                                }
                                                else rel.PrezzoCorrente = 0;

                                                // Inside the enclosing check, at least one price
                                                // entry exists, so this condition means that some
                                                // existing entry is not Cancellato. Example: cost
                                                // Cancellato and sale price active gives
                                                // CostoCorrente 0, the sale price is kept, and the
                                                // accessory is added. Cost Cancellato and no sale
                                                // entry drops the accessory.
                                                if ((lastCosto == null && lastPrezzo != null && lastPrezzo.Status != Stato.Cancellato) ||
                                                   (lastPrezzo == null && lastCosto != null && lastCosto.Status != Stato.Cancellato) ||
                                                   (lastCosto != null && lastPrezzo != null && (lastCosto.Status != Stato.Cancellato || lastPrezzo.Status != Stato.Cancellato)))
                                                {
                                                    ToNewAccessori.Add(rel);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The rebuilt list takes the place of the loaded collection, so
                            // accessories that are disabled, cancelled or have no prices are gone
                            // from the result.
                            rArticolo.Accessori = ToNewAccessori;
                        }
                    }
                    #endregion
                }

                return rArticolo;
            }
            catch (Exception ex)
            {
                // Any exception in either branch is logged with the fixed ErrorID 2968 and only
                // its message, so the stack trace is not recorded.
                new DataExchangeWriteLog { ErrorID = 2968, ErrorMessage = ex.Message }.WriteLogOnDb();
                // Callers get null both when the article is not found and when loading fails, so
                // the two cases look the same to them.
                return null;
            }
        }
    }
}
