/*
 * Loads one offer header by id through Entity Framework, then attaches its rows and fills in data
 * derived from them. The header query chains If calls, each pairing an Offer_Includes flag with an
 * Include of related entities; tracking is turned off unless row tracking is requested. Rows come
 * either from a direct query for area rows, optionally limited to one CAD file, or from
 * LoadOfferRows. Each row's connection descriptions are then set in the offer's language and the
 * rows are sorted, localized descriptions are loaded on request, and a reference offer id triggers
 * repricing and description rewriting. A missing offer, a CAD file without a matching project
 * attachment, or any exception yields null.
 */
using DocumentFormat.OpenXml.Office2010.Excel;
using DocumentFormat.OpenXml.Spreadsheet;
using velsaVex.DataExchange;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlTypes;
using System.Linq;
using System.Web.UI.WebControls;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Returns the loaded header with its Righe set, or null in three cases: no offer with
        /// options.OfferId, a CadFile with no matching project attachment, or an exception, which
        /// is also logged. The currencyList is used only when a reference offer id is given, and it
        /// is passed to RecalculateRowPrices.
        /// </summary>
        private OffertaTestata LoadOfferHeader(Guid tenantId, List<TenantValuta> currencyList, GetOfferOptions options)
        {
            // Declared outside the try so the catch block can reset it and the single return at
            // the end can hand it back.
            OffertaTestata origin = null;

            try
            {
                // Each If call receives an Offer_Includes flag together with an Include lambda, so
                // each flag governs its own group of related entities; deeper paths such as
                // Listini.Listino.Albero are listed next to their parent levels.
                var itemListQuery = db.OfferteTestata.If(options.Offer_Includes.Countries, q => q.Include(o => o.CountryFrom))
                                                      .If(options.Offer_Includes.Countries, q => q.Include(o => o.RifCountry))
                                                      .If(options.Offer_Includes.Listini, q => q.Include(o => o.Listini))
                                                      .If(options.Offer_Includes.Listini, q => q.Include(o => o.Listini.Select(l => l.Listino)))
                                                      .If(options.Offer_Includes.Listini, q => q.Include(o => o.Listini.Select(l => l.Listino.Albero)))
                                                      .If(options.Offer_Includes.Listini, q => q.Include(o => o.Listini.Select(l => l.Listino.RifIdBrand)))
                                                      .If(options.Offer_Includes.Listini, q => q.Include(o => o.Listini.Select(l => l.ListinoCosto.RifIdBrand)))
                                                      .If(options.Offer_Includes.CheckoutProps, q => q.Include(o => o.CurrentCheckout.CheckoutId.Utente))
                                                      .If(options.Offer_Includes.CheckoutProps, q => q.Include(o => o.ArchivedCheckout.CheckoutId.Utente))
                                                      .If(options.Offer_Includes.Valuta, q => q.Include(o => o.Valuta))
                                                      .If(options.Offer_Includes.CostiAggiuntivi, q => q.Include(o => o.CostiAggiuntivi.Select(c => c.Descrizione_Informazione.Descrizione)))
                                                      .If(options.Offer_Includes.Allegati, q => q.Include(o => o.Allegati.Select(a => a.UtenteCreazione)))
                                                      .If(options.Offer_Includes.Allegati, q => q.Include(o => o.Allegati.Select(a => a.UtenteModifica)))
                                                      .If(options.Offer_Includes.Allegati, q => q.Include(o => o.Allegati.Select(a => a.Parent)))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefAlimentazione_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefCommerciale_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefConsegna_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefConsulente_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefGaranzia_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefImballo_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefInstallazione_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefLavoroRichiesto_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefOneriBancari_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefOperatore_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPagamento_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz1_InfoEtichetta))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz1_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz2_InfoEtichetta))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz2_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz3_InfoEtichetta))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz3_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz4_InfoEtichetta))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPersonalizz4_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefPorto_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefResa_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefRicambistica_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefSupervisione_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefTipoCliente1_Informazione.Descrizione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefTipoCliente2_Informazione.Descrizione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefTipoPrezzo_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.DefTrasporto_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.Defvalidita_Informazione))
                                                      .If(options.Offer_Includes.Informazioni, q => q.Include(o => o.StatoOffertaDescr_Informazione.Descrizione))
                                                      .If(options.Offer_Includes.Lingua, q => q.Include(o => o.RifLanguage))
                                                      .If(options.Offer_Includes.ConfigurazioneUnitaMisura, q => q.Include(o => o.RifConfigurazioneUnitaMisura))
                                                      .If(options.Offer_Includes.Permessi, q => q.Include(o => o.PermessiUtente))
                                                      .If(options.Offer_Includes.Permessi, q => q.Include(o => o.PermessiUtente.Select(a => a.Utente)))
                                                      .If(options.Offer_Includes.Proprieta, q => q.Include(o => o.Proprieta.Select(p => p.Proprieta.ValoriAmmissibiliProprieta)))
                                                      .If(options.Offer_Includes.Proprieta, q => q.Include(o => o.Proprieta.Select(p => p.Proprieta)))
                                                      .If(options.Offer_Includes.Proprieta, q => q.Include(o => o.Proprieta.Select(p => p.Proprieta.StrValue)))
                                                      .If(options.Offer_Includes.Proprieta, q => q.Include(o => o.Proprieta.Select(p => p.Proprieta.Descrizioni)))
                                                      .If(options.Offer_Includes.Proprieta, q => q.Include(o => o.Proprieta.Select(p => p.Proprieta.Um)));


                // With AsNoTracking the context does not track the returned entities, so changes
                // made to them later are not picked up by SaveChanges on this context.
                if (!options.WithRowTracking)
                    itemListQuery = itemListQuery.AsNoTracking();


                // The filter is applied after all includes and the tracking choice, so they shape
                // this single-offer query.
                var itemList = itemListQuery.Where(o => o.Id == options.OfferId);

                // FirstOrDefault yields null when no offer has this id; that null is handled by
                // the CAD check or the null check below.
                origin = itemList.FirstOrDefault();


                // This check runs before the null test on origin. If origin or its Allegati is
                // null, allegato is null, none of the type tests match, and the method returns
                // null.
                if (!String.IsNullOrEmpty(options.CadFile))
                {
                    // File names are compared after ToLower on both sides, so "Plan.DWG" matches
                    // an attachment named "plan.dwg"; the first attachment with that name is used.
                    var allegato = origin?.Allegati?.FirstOrDefault(a => a.CadFileName != null && a.CadFileName.ToLower() == options.CadFile.ToLower());
                    // Only the four project attachment types are accepted: main and zone, each in
                    // plain and Revit form. Any other type, or no matching attachment, rejects the
                    // request.
                    if (!(allegato?.TipoAllegato == TipoAllegato.ProgettoPrincipale ||
                          allegato?.TipoAllegato == TipoAllegato.ProgettoRevitPrincipale ||
                          allegato?.TipoAllegato == TipoAllegato.ProgettoZone ||
                          allegato?.TipoAllegato == TipoAllegato.ProgettoRevitZone))
                    {
                        return null;
                    }
                }

                // Reached when no CadFile was given, or when the CAD check passed; this guards the
                // row loading below against a missing offer.
                if (origin == null)
                    return null;

                // Starts as an empty list, so Righe is empty rather than null when no row matches.
                var righe = new List<OffertaRiga>();


                // Area mode queries the database directly. It keeps only rows of type Area that
                // belong to this offer and whose Status is not Cancellato.
                if (options.OnlyAreas)
                {

                    if (!String.IsNullOrEmpty(options.CadFile))
                    {
                        // The CAD type decides which column is matched. For example, CadFile
                        // "Plan.dwg" with TipoCad.Dwg keeps only area rows whose FileDwgProgetto
                        // equals it ignoring case; any other TipoCad matches FileRvtProgetto
                        // instead.
                        if (options.TipoCad == TipoCad.Dwg)
                        {
                            // The include loads the short description with every localized text
                            // and its language, so the area names can be shown in any language.
                            righe = db.OfferteRighe.Include(o => o.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(d => d.Lingua))
                                                   .Where(oo => oo.Status != Stato.Cancellato &&
                                                                oo.RifIdOfferta.Id == options.OfferId &&
                                                                oo.Tipo == RowType.Area &&
                                                                oo.FileDwgProgetto.Equals(options.CadFile, StringComparison.OrdinalIgnoreCase))
                                                   .ToList();
                        }
                        else
                        {
                            righe = db.OfferteRighe.Include(o => o.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(d => d.Lingua))
                                                   .Where(oo => oo.Status != Stato.Cancellato &&
                                                                oo.RifIdOfferta.Id == options.OfferId &&
                                                                oo.Tipo == RowType.Area &&
                                                                oo.FileRvtProgetto.Equals(options.CadFile, StringComparison.OrdinalIgnoreCase))
                                                   .ToList();

                        }
                    }
                    else
                    {
                        // With no CAD file, every area row of the offer that is not cancelled is
                        // returned, whatever project file it belongs to.
                        righe = db.OfferteRighe.Include(o => o.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(d => d.Lingua))
                                               .Where(oo => oo.Status != Stato.Cancellato &&
                                                            oo.RifIdOfferta.Id == options.OfferId &&
                                                            oo.Tipo == RowType.Area)
                                               .ToList();
                    }

                }
                else
                {
                    // Full row loading is delegated: LoadOfferRows receives the row options and
                    // fills righe through the ref parameter.
                    LoadOfferRows(options.RowOptions, ref righe, false);
                }

                // Rows are attached here so the description and pricing steps below work on
                // origin.Righe.
                origin.Righe = righe;


                // One helper controller, built on the same db context, serves every connection
                // lookup in the loop below.
                var allacciamentoDescrizioneController = new AllacciamentoDescrizioneController(db);

                if (origin.Righe != null)
                {
                    // Stays null when the offer has no language, and is passed as null to the
                    // description lookup.
                    Guid? langId = null;

                    if (origin.RifLanguage != null)
                    {
                        langId = origin.RifLanguage.Id;
                    }

                    foreach (var rg in origin.Righe)
                    {

                        // Rows without connections, whether the collection is null or empty, are
                        // skipped.
                        if (rg.Allacciamenti != null)
                        {
                            if (rg.Allacciamenti.Count > 0)
                            {
                                foreach (var all in rg.Allacciamenti)
                                {
                                    if (all.Allacciamento != null)
                                    {
                                        // The Descrizioni collection is replaced with a
                                        // one-element list holding the description found for this
                                        // connection id and the offer language; the tracking flag
                                        // is passed through to the lookup.
                                        all.Allacciamento.Descrizioni = new List<AllacciamentoDescrizione>() { allacciamentoDescrizioneController.FindDescriptionInDefaultContext(all.Allacciamento.Id, langId, options.WithRowTracking) };
                                    }
                                }
                            }
                        }

                    }

                    // Rows are ordered chronologically by DataOraInserimento.
                    origin.Righe.Sort((valore1, valore2) => valore1.DataOraInserimento.CompareTo(valore2.DataOraInserimento));
                }

                // The helper is only used by the loop above.
                allacciamentoDescrizioneController = null;


                if (origin != null)
                {
                    // Localized descriptions are loaded only when the Informazioni navigations
                    // were requested in the header query.
                    if (options.Offer_Includes.Informazioni)
                    {
                        LoadDescrizioniLocalizzate(origin, true);
                    }
                }

                // A reference offer id switches on two extra steps, run in this order: prices are
                // recalculated for that offer, then row descriptions are rewritten in its
                // language.
                if (options.OfferRefIdForFavorite != null)
                {
                    // OfferRefIdForFavorite is already known to be non-null here, so the id passed
                    // is its value and the Guid.Empty fallback is not reached.
                    RecalculateRowPrices(origin.Righe, options.OfferRefIdForFavorite ?? Guid.Empty, currencyList);

                    // Stays Guid.Empty when the reference offer is not found or has no language,
                    // and that empty id is what UpdateRowDescriptions receives.
                    var currentOfferLangId = Guid.Empty;
                    if (options.OfferRefIdForFavorite != null)
                    {
                        // The reference offer is read in a separate query that loads only its
                        // language.
                        var currentOffer = db.OfferteTestata.Include(o => o.RifLanguage).Where(o => o.Id == options.OfferRefIdForFavorite).FirstOrDefault();
                        if (currentOffer != null)
                        {
                            if (currentOffer.RifLanguage != null)
                            {
                                currentOfferLangId = currentOffer.RifLanguage.Id;
                            }
                        }
                    }

                    UpdateRowDescriptions(origin.Righe, currentOfferLangId);
                }
            }
            catch (Exception errore)
            {
                // Only error code 4245 and the exception message are written to the log.
                new DataExchangeWriteLog()
                {
                    ErrorID = 4245,
                    ErrorMessage = errore.Message

                }.WriteData();

                // After any failure, even one that happens after the header was loaded, the caller
                // receives null, the same result as a missing offer.
                origin = null;
            }



            return origin;
        }
    }
}
