/*
 * Brings one offer row back in line with its catalogue article and its price lists, and reports
 * whether anything changed. ResolveOfferRow loads the row, with the offer header either loaded
 * from the database or supplied by the caller, and prepares the header's currency through
 * ValutaController. It then copies article data, supplier, descriptions and the technical file
 * onto the row. Finally it recomputes the sales amount (ImportoListino) and the purchase amount
 * (ImportoAcquisto) from PrezziListini. A local flag is cleared whenever a synced value is
 * changed, and the row is returned only in that case; no save call is made here.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace velsaVex.Controllers;

public partial class OffertaTestataController : ControllerBase<OffertaTestata>
{

    /// <summary>
    /// Returns the row with this id after syncing it, or null when it needs no change, when its
    /// article is missing or deleted, or when an exception occurs. A non-null Testata replaces the
    /// header loaded from the database. oValute is handed to ApplyTenantValues. CambioValuta is the
    /// rate used to rescale amounts that no price list can refresh.
    /// </summary>
    private OffertaRiga ResolveOfferRow(Guid id, OffertaTestata Testata, List<TenantValuta> oValute, double? CambioValuta = null)
    {
        // Every failure inside ends in the catch below and yields the same null as an unchanged
        // row. This includes a null dereference from an unknown id or from a header without
        // RifLanguage.
        try
        {
            OffertaRiga exist;

            // Without a caller-supplied header, the header and everything read from it later are
            // eager-loaded with the row: Valuta, RifLanguage, and the offer's Listini with their
            // list currencies.
            if (Testata == null)
            {
                exist = db.OfferteRighe
                    .Include(p => p.RifFornitore)
                    .Include(p => p.RifArticolo.RifBrand)
                    .Include(p => p.RifIdListino)
                    .Include(p => p.RifIdListinoCosto)
                    .Include(p => p.Parent)
                    .Include(p => p.RifIdOfferta.Valuta)
                    .Include(p => p.RifIdOfferta.RifLanguage)
                    .Include(p => p.RifIdOfferta.Listini.Select(c => c.Listino.Valuta))
                    .Include(p => p.RifIdOfferta.Listini.Select(c => c.ListinoCosto.Valuta))
                    .Where(x => x.Id == id)
                    .FirstOrDefault();
            }
            else
            {
                // With a header supplied, only the row's own references are loaded; the header's
                // Valuta, RifLanguage and Listini are read from the passed object below.
                exist = db.OfferteRighe
                    .Include(p => p.RifFornitore)
                    .Include(p => p.RifArticolo.RifBrand)
                    .Include(p => p.RifIdListino)
                    .Include(p => p.RifIdListinoCosto)
                    .Include(p => p.Parent)
                    .Where(x => x.Id == id)
                    .FirstOrDefault();

                // Attaching the caller's header and its key makes all later header reads use that
                // object. If no row matches id, exist is null here and the catch returns null.
                exist.RifIdOfferta = Testata;
                exist.RifIdOfferta_Id = exist.RifIdOfferta?.Id;
            }

            // This runs before RapportoUnita is read, so whatever ApplyTenantValues sets on the
            // header's Valuta is already in place for the default rate and for every rescaling
            // division below.
            using (ValutaController currValute = new ValutaController(db.CurrentTenant?.Descrizione))
            {
                currValute.ApplyTenantValues(new List<Valuta>() { exist.RifIdOfferta.Valuta }, oValute);
            }

            // Defaulting to the currency's own RapportoUnita makes each rescale factor
            // CambioValuta / RapportoUnita equal 1 (1.25 / 1.25), so amounts stay unchanged. A
            // caller passing 1.5 against 1.25 turns 100 into 120.
            if (CambioValuta == null)
                CambioValuta = exist.RifIdOfferta.Valuta?.RapportoUnita ?? 1.0;


            // Zone and configuration rows skip all syncing and come back non-null even though
            // nothing was compared.
            if (exist.IsZonaOrConfigurazione)
                return exist;

            if (exist.RifArticolo == null)
                return null;

            // The article is queried again, apart from the row's navigation, so that a Cancellato
            // article counts as absent. The query also brings the article's supplier for the
            // comparison further down.
            var articolo = db.Articoli
                .Include(p => p.RifFornitore)
                .Where(x => x.Status != Stato.Cancellato && x.Id == exist.RifArticolo.Id)
                .FirstOrDefault(); // Way 2


            // A deleted or vanished article ends the sync with null, before any field of the row
            // is overwritten.
            if (articolo == null)
                return null;

            // The flag stays true only while every compared value already matches. Each sync step
            // that changes a value sets it false, and a final value of true turns into a null
            // return.
            var isUpdated = true;

            // The article is the source for dimensions, packing sizes, codes, file names, power,
            // volume and heat values. Any difference is overwritten on the row, never the other
            // way round.
            if (exist.Altezza != articolo.Altezza)
            {
                exist.Altezza = articolo.Altezza;
                isUpdated = false;
            }
            if (exist.AltezzaImballo != articolo.AltezzaImballo)
            {
                exist.AltezzaImballo = articolo.AltezzaImballo;
                isUpdated = false;
            }
            if (exist.Codice != articolo.Codice)
            {
                exist.Codice = articolo.Codice;
                isUpdated = false;
            }
            if (exist.CodPnc != articolo.CodPnc)
            {
                exist.CodPnc = articolo.CodPnc;
                isUpdated = false;
            }
            if (exist.Filedwg != articolo.Filedwg)
            {
                exist.Filedwg = articolo.Filedwg;
                isUpdated = false;
            }
            if (exist.FileRfa != articolo.FileRfa)
            {
                exist.FileRfa = articolo.FileRfa;
                isUpdated = false;
            }
            if (exist.FileRfaConfiguration != articolo.FileRfaConfiguration)
            {
                exist.FileRfaConfiguration = articolo.FileRfaConfiguration;
                isUpdated = false;
            }
            if (exist.Filephoto != articolo.Filephoto)
            {
                exist.Filephoto = articolo.Filephoto;
                isUpdated = false;
            }
            if (exist.KwElettrico != articolo.KwElettrico)
            {
                exist.KwElettrico = articolo.KwElettrico;
                isUpdated = false;
            }
            if (exist.KwGas != articolo.KwGas)
            {
                exist.KwGas = articolo.KwGas;
                isUpdated = false;
            }
            if (exist.KwRefrigerante != articolo.KwRefrigerante)
            {
                exist.KwRefrigerante = articolo.KwRefrigerante;
                isUpdated = false;
            }
            if (exist.KwVapore != articolo.KwVapore)
            {
                exist.KwVapore = articolo.KwVapore;
                isUpdated = false;
            }
            if (exist.Larghezza != articolo.Larghezza)
            {
                exist.Larghezza = articolo.Larghezza;
                isUpdated = false;
            }
            if (exist.LarghezzaImballo != articolo.LarghezzaImballo)
            {
                exist.LarghezzaImballo = articolo.LarghezzaImballo;
                isUpdated = false;
            }
            if (exist.Modello != articolo.Modello)
            {
                exist.Modello = articolo.Modello;
                isUpdated = false;
            }
            if (exist.Peso != articolo.Peso)
            {
                exist.Peso = articolo.Peso;
                isUpdated = false;
            }
            if (exist.PesoImballo != articolo.PesoImballo)
            {
                exist.PesoImballo = articolo.PesoImballo;
                isUpdated = false;
            }
            if (exist.Profondita != articolo.Profondita)
            {
                exist.Profondita = articolo.Profondita;
                isUpdated = false;
            }
            if (exist.ProfonditaImballo != articolo.ProfonditaImballo)
            {
                exist.ProfonditaImballo = articolo.ProfonditaImballo;
                isUpdated = false;
            }
            if (exist.Volume != articolo.Volume)
            {
                exist.Volume = articolo.Volume;
                isUpdated = false;
            }
            if (exist.VolumeImballo != articolo.VolumeImballo)
            {
                exist.VolumeImballo = articolo.VolumeImballo;
                isUpdated = false;
            }
            if (exist.CaloreLatente != articolo.CaloreLatente)
            {
                exist.CaloreLatente = articolo.CaloreLatente;
                isUpdated = false;
            }
            if (exist.CaloreSensibile != articolo.CaloreSensibile)
            {
                exist.CaloreSensibile = articolo.CaloreSensibile;
                isUpdated = false;
            }
            // Suppliers are compared by Id with both null cases handled, so two instances with the
            // same Id count as equal. The foreign key is kept in step with the reference.
            if ((exist.RifFornitore == null && articolo.RifFornitore != null) ||
                (exist.RifFornitore != null && articolo.RifFornitore == null) ||
                (exist.RifFornitore != null && articolo.RifFornitore != null && exist.RifFornitore.Id != articolo.RifFornitore.Id))
            {
                exist.RifFornitore = articolo.RifFornitore;
                exist.RifFornitore_Id = exist.RifFornitore?.Id;
                isUpdated = false;
            }

            // A null result skips all description and technical file syncing; otherwise the
            // returned entries are searched below by language.
            var descrizioni = ArticoloDescrizioneController.GetByArticoloAndLanguage(articolo.Id, exist.RifIdOfferta.RifLanguage.Id, true, db, true);

            if (descrizioni != null)
            {
                // The short description falls back in three steps: the offer's language, then
                // RifLanguageEN, then the first entry with non-blank text. The final value is
                // therefore non-blank text or null, and linguaDescC records which entry it came
                // from.
                var descC = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == exist.RifIdOfferta.RifLanguage.Id)?.DescrizBreve;
                var linguaDescC = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == exist.RifIdOfferta.RifLanguage.Id)?.RifLanguage;
                // The technical file is taken only from the offer-language entry, with no
                // fallback, so it becomes null on the row when that entry is missing.
                var fileTecnics = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == exist.RifIdOfferta.RifLanguage.Id)?.Filetechnics;

                if (string.IsNullOrWhiteSpace(descC))
                {
                    descC = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == RifLanguageEN)?.DescrizBreve;
                    linguaDescC = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == RifLanguageEN)?.RifLanguage;
                }

                if (string.IsNullOrWhiteSpace(descC))
                {
                    // Both searches use the same predicate, so the text and its language come from
                    // the same description entry.
                    descC = descrizioni.FirstOrDefault(c => c.DescrizBreve != null && c.DescrizBreve.Trim().Length > 0)?.DescrizBreve;
                    linguaDescC = descrizioni.FirstOrDefault(c => c.DescrizBreve != null && c.DescrizBreve.Trim().Length > 0)?.RifLanguage;
                }

                // The row's language reference changes only together with the text. Identical text
                // found under another language leaves the old reference in place.
                if (exist.DescrizBreve != descC)
                {
                    exist.DescrizBreve = descC;
                    isUpdated = false;
                    exist.RifLinguaDescrizioneBreve = linguaDescC;
                    exist.RifLinguaDescrizioneBreve_Id = exist.RifLinguaDescrizioneBreve?.Id;
                }


                // The full description repeats the same three-step fallback and reuses linguaDescC
                // for its own language.
                var descL = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == exist.RifIdOfferta.RifLanguage.Id)?.DescrizCompleta;
                linguaDescC = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == exist.RifIdOfferta.RifLanguage.Id)?.RifLanguage;

                if (string.IsNullOrWhiteSpace(descL))
                {
                    descL = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == RifLanguageEN)?.DescrizCompleta;
                    linguaDescC = descrizioni.FirstOrDefault(c => c.RifLanguage?.Id == RifLanguageEN)?.RifLanguage;
                }

                if (string.IsNullOrWhiteSpace(descL))
                {
                    descL = descrizioni.FirstOrDefault(c => c.DescrizCompleta != null && c.DescrizCompleta.Trim().Length > 0)?.DescrizCompleta;
                    linguaDescC = descrizioni.FirstOrDefault(c => c.DescrizCompleta != null && c.DescrizCompleta.Trim().Length > 0)?.RifLanguage;
                }

                if (exist.DescrizCompleta != descL)
                {
                    exist.DescrizCompleta = descL;
                    isUpdated = false;
                    exist.RifLinguaDescrizioneCompleta = linguaDescC;
                    exist.RifLinguaDescrizioneCompleta_Id = exist.RifLinguaDescrizioneCompleta?.Id;
                }


                if (exist.Filetechnics != fileTecnics)
                {
                    exist.Filetechnics = fileTecnics;
                    isUpdated = false;
                }
            }





            // Rows of type Accessory_Existing or Item_Existing keep their sales and purchase
            // amounts as they are.
            if (exist.Tipo != RowType.Accessory_Existing && exist.Tipo != RowType.Item_Existing)
            {
                if (exist.RifArticolo != null)
                {
                    // For the sales amount, a row already bound to a list takes its price from
                    // that list. Otherwise a list is chosen by the article's brand among the
                    // offer's lists.
                    if (exist.RifIdListino != null)
                    {
                        // Way 3.1
                        var prezzoListino = db.PrezziListini.AsNoTracking().Where(x => x.Status != Stato.Cancellato && x.Listino != null && x.Listino.Id == exist.RifIdListino.Id && x.Articolo != null && x.Articolo.Id == exist.RifArticolo.Id).FirstOrDefault();
                        // A found price is converted only when the offer's entry for this list has
                        // a currency different from the offer's SiglaValuta. For example, 200 with
                        // CambioValutaListino 0.9 gives 180. Without such an entry the raw list
                        // price is used.
                        if (prezzoListino != null)
                        {
                            double? prezzo = prezzoListino.Prezzo;
                            var oListino = exist.RifIdOfferta.Listini?.FirstOrDefault(x => x.Listino?.Id == exist.RifIdListino.Id);
                            if (oListino != null)
                            {
                                if (oListino.ValutaListino != exist.RifIdOfferta.SiglaValuta)
                                    prezzo *= oListino.CambioValutaListino;
                            }

                            if (exist.ImportoListino != prezzo)
                            {
                                exist.ImportoListino = prezzo;
                                isUpdated = false;
                            }

                        }
                        else
                        {
                            // When the bound list no longer prices the article, the row is
                            // unbound, which clears the key through the null reference. The old
                            // amount is rescaled by CambioValuta / RapportoUnita. The row counts
                            // as changed even with a null amount, because the binding was dropped.
                            exist.RifIdListino = null;
                            exist.RifIdListino_Id = exist.RifIdListino?.Id;
                            if (exist.ImportoListino != null)
                            {
                                exist.ImportoListino = exist.ImportoListino * (CambioValuta ?? 1.0) / exist.RifIdOfferta.Valuta.RapportoUnita;
                            }
                            isUpdated = false;
                        }
                    }
                    else
                    {
                        // Way 3.2
                        var oListinoId = exist.RifIdOfferta.Listini.Select(p => p.Id).ToList();
                        // Only the lists attached to this offer are searched, and the first whose
                        // Listino has the article's brand wins. No ordering is applied, so with
                        // several matches the choice rests on the database.
                        var oListino = db.ListiniOfferte
                            .Include(p => p.Listino.Valuta)
                            .Include(p => p.Listino.RifIdBrand)
                            .Where(x => oListinoId.Contains(x.Id))
                            .FirstOrDefault(x => x.Listino != null && x.Listino.RifIdBrand.Id == exist.RifArticolo.RifBrand.Id);

                        // A matching list that is missing or Cancellato falls through to rescaling
                        // the existing amount.
                        if (oListino != null && oListino.Listino != null && oListino.Listino.Status != Stato.Cancellato)
                        {

                            // Way 3.1
                            var prezzoListino = db.PrezziListini.AsNoTracking().Where(x => x.Status != Stato.Cancellato && x.Listino != null && x.Listino.Id == oListino.Listino.Id && x.Articolo != null && x.Articolo.Id == exist.RifArticolo.Id).FirstOrDefault();
                            if (prezzoListino != null)
                            {
                                double? prezzo = prezzoListino.Prezzo;
                                if (oListino != null)
                                {
                                    if (oListino.ValutaListino != exist.RifIdOfferta.SiglaValuta)
                                        prezzo *= oListino.CambioValutaListino;
                                }

                                // The row is bound to the brand list found and flagged as changed
                                // even when the price is equal, because the binding itself is new.
                                exist.RifIdListino = oListino.Listino;
                                exist.RifIdListino_Id = exist.RifIdListino?.Id;

                                if (exist.ImportoListino != prezzo)
                                {
                                    exist.ImportoListino = prezzo;
                                }
                                isUpdated = false;
                            }
                            else
                            {
                                // With no price in the brand list, the row stays unbound and is
                                // only rescaled, for example 100 × 1.2 / 1.0 = 120. It is flagged
                                // only if the value actually moved.
                                if (exist.ImportoListino != null)
                                {
                                    var newImpopOfferta = (exist.ImportoListino * (CambioValuta ?? 1.0)) / exist.RifIdOfferta.Valuta.RapportoUnita;

                                    if (exist.ImportoListino != newImpopOfferta)
                                    {
                                        exist.ImportoListino = newImpopOfferta;
                                        isUpdated = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no usable brand list, the same rescale is applied to the
                            // existing sales amount.
                            if (exist.ImportoListino != null)
                            {
                                var newImpopOfferta = (exist.ImportoListino * (CambioValuta ?? 1.0)) / exist.RifIdOfferta.Valuta.RapportoUnita;

                                if (exist.ImportoListino != newImpopOfferta)
                                {
                                    exist.ImportoListino = newImpopOfferta;
                                    isUpdated = false;
                                }
                            }
                        }
                    }

                    // ==================================
                    // prezzo acquisto articolo da listino
                    // ==================================
                    if (exist.RifIdListinoCosto != null)
                    {
                        // Way 3.1
                        var prezzoListino = db.PrezziListini.AsNoTracking().Where(x => x.Status != Stato.Cancellato && x.Listino != null && x.Listino.Id == exist.RifIdListinoCosto.Id && x.Articolo != null && x.Articolo.Id == exist.RifArticolo.Id).FirstOrDefault();
                        // The purchase amount mirrors the sales logic using ListinoCosto,
                        // ValutaListinoCosto and CambioValutaListinoCosto. Cost prices are read
                        // from the same PrezziListini table, matched on the cost list's Id.
                        if (prezzoListino != null)
                        {
                            double? prezzo = prezzoListino.Prezzo;
                            var oListino = exist.RifIdOfferta.Listini?.FirstOrDefault(x => x.ListinoCosto?.Id == exist.RifIdListinoCosto.Id);
                            if (oListino != null)
                            {
                                if (oListino.ValutaListinoCosto != exist.RifIdOfferta.SiglaValuta)
                                    prezzo *= oListino.CambioValutaListinoCosto;
                            }

                            if (exist.ImportoAcquisto != prezzo)
                            {
                                exist.ImportoAcquisto = prezzo;
                                isUpdated = false;
                            }

                        }
                        else
                        {
                            // The cost list is unbound and ImportoAcquisto is rescaled, for
                            // example 50 × 2.0 / 1.6 = 62.5. A change is flagged regardless of the
                            // amount.
                            exist.RifIdListinoCosto = null;
                            exist.RifIdListinoCosto_Id = exist.RifIdListinoCosto?.Id;
                            if (exist.ImportoAcquisto != null)
                            {
                                exist.ImportoAcquisto = exist.ImportoAcquisto * (CambioValuta ?? 1.0) / exist.RifIdOfferta.Valuta.RapportoUnita;
                            }
                            isUpdated = false;
                        }
                    }
                    else
                    {
                        // Way 3.2
                        var oListinoId = exist.RifIdOfferta.Listini.Select(p => p.Id).ToList();
                        // Brand matching for cost lists uses ListinoCosto's brand, independently
                        // of the sales list chosen above, so the two can come from different offer
                        // entries.
                        var oListino = db.ListiniOfferte
                            .Include(p => p.ListinoCosto.Valuta)
                            .Include(p => p.ListinoCosto.RifIdBrand)
                            .Where(x => oListinoId.Contains(x.Id))
                            .FirstOrDefault(x => x.ListinoCosto != null && x.ListinoCosto.RifIdBrand.Id == exist.RifArticolo.RifBrand.Id);

                        if (
                            oListino != null && oListino.ListinoCosto != null

                        && oListino.ListinoCosto.Status != Stato.Cancellato
                        )
                        {

                            // Way 3.1
                            var prezzoListino = db.PrezziListini.AsNoTracking().Where(x => x.Status != Stato.Cancellato && x.Listino != null && x.Listino.Id == oListino.ListinoCosto.Id && x.Articolo != null && x.Articolo.Id == exist.RifArticolo.Id).FirstOrDefault();
                            if (prezzoListino != null)
                            {
                                double? prezzo = prezzoListino.Prezzo;
                                if (oListino != null)
                                {
                                    if (oListino.ValutaListinoCosto != exist.RifIdOfferta.SiglaValuta)
                                        prezzo *= oListino.CambioValutaListinoCosto;
                                }

                                // Binding to the found cost list marks the row as changed
                                // unconditionally.
                                exist.RifIdListinoCosto = oListino.ListinoCosto;
                                exist.RifIdListinoCosto_Id = exist.RifIdListinoCosto?.Id;

                                if (exist.ImportoAcquisto != prezzo)
                                {
                                    exist.ImportoAcquisto = prezzo;
                                }
                                isUpdated = false;
                            }
                            else
                            {
                                if (exist.ImportoAcquisto != null)
                                {
                                    var newImpopOfferta = (exist.ImportoAcquisto * (CambioValuta ?? 1.0)) / exist.RifIdOfferta.Valuta.RapportoUnita;

                                    if (exist.ImportoAcquisto != newImpopOfferta)
                                    {
                                        exist.ImportoAcquisto = newImpopOfferta;
                                        isUpdated = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (exist.ImportoAcquisto != null)
                            {
                                var newImpopOfferta = (exist.ImportoAcquisto * (CambioValuta ?? 1.0)) / exist.RifIdOfferta.Valuta.RapportoUnita;

                                if (exist.ImportoAcquisto != newImpopOfferta)
                                {
                                    exist.ImportoAcquisto = newImpopOfferta;
                                    isUpdated = false;
                                }
                            }
                        }

                    }



                }
                else
                {
                    if (exist.ImportoListino != null)
                    {
                        var newImpopOfferta = (exist.ImportoListino * (CambioValuta ?? 1.0)) / exist.RifIdOfferta.Valuta.RapportoUnita;
                        if (exist.ImportoListino != newImpopOfferta)
                        {
                            exist.ImportoListino = newImpopOfferta;
                            isUpdated = false;
                        }
                    }

                    if (exist.ImportoAcquisto != null)
                    {
                        var newImpopOfferta = (exist.ImportoAcquisto * (CambioValuta ?? 1.0)) / exist.RifIdOfferta.Valuta.RapportoUnita;
                        if (exist.ImportoAcquisto != newImpopOfferta)
                        {
                            exist.ImportoAcquisto = newImpopOfferta;
                            isUpdated = false;
                        }
                    }
                }
            }
            // Null here means the row already matched the article and its lists; callers receive
            // the entity only when it holds changes.
            if (isUpdated)
                return null;

            return exist;
        }
        catch (System.Exception ex)
        {
            // Logs the exception message under ErrorID 3174 before returning null.
            new velsaVex.DataExchange.DataExchangeWriteLog
            {
                ErrorID = 3174,
                ErrorMessage = ex.Message,
            }.WriteLog();
            return null;
        }
    }

}
