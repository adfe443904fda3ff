/*
 * Loads one offer header with its related data, picks and loads its rows, and returns the
 * assembled graph, or null when anything fails. The first query eager-loads most navigation
 * properties. A second query loads the four personalization pairs, which are then copied onto the
 * first result. Rows come either from a direct query or from LoadOfferRows/LoadOfferRows2, chosen
 * by IQuoteContext.UseNewGetRowsFast. Descriptions are then attached and rows sorted. When a
 * target offer id is given, row prices and descriptions are also adapted to that offer.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;


namespace velsaVex.Controllers
{
    public  partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Builds the offer with the given id and returns it, or null when it is not found, the
        /// project file is rejected or any exception occurs. The valute list is used only when
        /// targetOffertaId is given, to recalculate row prices for that offer.
        /// </summary>
        private OffertaTestata LoadOffertaTestata(Guid offertaId, Guid userId, bool getList, Guid? cotoGuid, string fileDwgProgetto, bool inEditMode, bool refreshRowsFiles, List<TenantValuta> valute, Guid? targetOffertaId = null)
        {
            try
            {
                // The CAD type defaults to AutoCAD, and only a name ending in ".rvt" (any case)
                // switches it to Revit. For example, "plan.RVT" gives Revit, while "plan.dwg",
                // null or "" give AutoCAD. The type decides which row column the file name is
                // matched against and is passed on to the row loaders.
                var currType = TipoCad.AutoCAD;

                if (!String.IsNullOrEmpty(fileDwgProgetto) && fileDwgProgetto.EndsWith(".rvt", StringComparison.OrdinalIgnoreCase))
                    currType = TipoCad.Revit;
                

                // Every Include path is eager-loaded with the header, so callers can read clients,
                // price lists, brands, checkouts, attachments, information fields, permissions and
                // properties without further round trips. Adding a navigation that callers read
                // means adding an Include here or in the personalization query below.
                IQueryable<OffertaTestata> offertaQuery = db.OfferteTestata
                    //PREPARO I DATI LEGATI AI CLIENTI
                    .Include(offertaCliente => offertaCliente.AnaCliente.Indirizzi.Select(o => o.RifCountry))
                    .Include(offertaCliente => offertaCliente.AnaClienteIndirizzo.RifCountry)
                    //PREPARO I DATI LEGATI AI LISTINI
                    .Include(offertaListino => offertaListino.Listini.Select(o => o.Listino.Valuta))
                    .Include(offertaListino => offertaListino.Listini.Select(o => o.Listino.Albero))
                    //PREPARO I DATI LEGATI AI LISTINI (PREZZI DI COSTO)
                    .Include(offertaListinoCost => offertaListinoCost.Listini.Select(o => o.ListinoCosto.Valuta))
                    .Include(offertaListinoCost => offertaListinoCost.Listini.Select(o => o.ListinoCosto.Albero))
                    //PREPARO I DATI LEGATI AI BRAND E AI BRAND DEI PREZZI DI COSTO
                    .Include(offertaListinoBrand0 => offertaListinoBrand0.Listini.Select(o => o.Listino.RifIdBrand.Parent))
                    .Include(offertaListinoBrand1 => offertaListinoBrand1.Listini.Select(o => o.ListinoCosto.RifIdBrand.Parent))
                    //PREPARO I DATI LEGATI AL MODIFICATO DA (LOGIN USER)
                    .Include(offertaUtenteEdit0 => offertaUtenteEdit0.CurrentCheckout.CheckoutId.Utente)
                    .Include(offertaUtenteEdit1 => offertaUtenteEdit1.ArchivedCheckout.CheckoutId.Utente)
                    //PREPARO I DATI LEGATI ALLA VALUTA
                    .Include(offertaValuta => offertaValuta.Valuta)
                    // PREPARO I COSTI AGGIUNTIVI
                    .Include(offertaCostoAgg => offertaCostoAgg.CostiAggiuntivi.Select(o => o.Descrizione_Informazione.Descrizione.Descrizioni))
                    //PREPARO I DATI LEGATI AGLI ALLEGATI
                    .Include(offertaAllegatiCreate => offertaAllegatiCreate.Allegati.Select(o => o.UtenteCreazione))
                    .Include(offertaAllegatiEdit => offertaAllegatiEdit.Allegati.Select(o => o.UtenteModifica))
                    .Include(offertaAllegatiParent => offertaAllegatiParent.Allegati.Select(o => o.Parent))
                    //PREPARO I DATI LEGATI ALLE INFORMAZIONI
                    .Include(offertaInfoDescri0 => offertaInfoDescri0.DefAlimentazione_Informazione)
                    .Include(offertaInfoDescri1 => offertaInfoDescri1.DefCommerciale_Informazione.Descrizione)
                    .Include(offertaInfoDescri2 => offertaInfoDescri2.DefConsegna_Informazione)
                    .Include(offertaInfoDescri3 => offertaInfoDescri3.DefConsulente_Informazione.Descrizione)
                    .Include(offertaInfoDescri4 => offertaInfoDescri4.DefGaranzia_Informazione)
                    .Include(offertaInfoDescri5 => offertaInfoDescri5.DefImballo_Informazione)
                    .Include(offertaInfoDescri6 => offertaInfoDescri6.DefInstallazione_Informazione)
                    .Include(offertaInfoDescri7 => offertaInfoDescri7.DefLavoroRichiesto_Informazione.Descrizione)
                    .Include(offertaInfoDescri8 => offertaInfoDescri8.DefOneriBancari_Informazione)
                    .Include(offertaInfoDescri9 => offertaInfoDescri9.DefOperatore_Informazione.Descrizione)
                    .Include(offertaInfoDescri10 => offertaInfoDescri10.DefPagamento_Informazione)
                    .Include(offertaInfoDescri11 => offertaInfoDescri11.DefPorto_Informazione)
                    .Include(offertaInfoDescri12 => offertaInfoDescri12.DefResa_Informazione)
                    .Include(offertaInfoDescri13 => offertaInfoDescri13.DefRicambistica_Informazione)
                    .Include(offertaInfoDescri14 => offertaInfoDescri14.DefSupervisione_Informazione)
                    .Include(offertaInfoDescri15 => offertaInfoDescri15.DefTipoCliente1_Informazione.Descrizione)
                    .Include(offertaInfoDescri16 => offertaInfoDescri16.DefTipoCliente2_Informazione.Descrizione)
                    .Include(offertaInfoDescri17 => offertaInfoDescri17.DefTipoPrezzo_Informazione)
                    .Include(offertaInfoDescri18 => offertaInfoDescri18.DefTrasporto_Informazione)
                    .Include(offertaInfoDescri19 => offertaInfoDescri19.Defvalidita_Informazione)
                    .Include(offertaInfoDescri20 => offertaInfoDescri20.StatoOffertaDescr_Informazione)
                    .Include(offertaInfoDescri21 => offertaInfoDescri21.RifLanguage)
                    .Include(offertaConfigUnitaMisura => offertaConfigUnitaMisura.RifConfigurazioneUnitaMisura)
                    //PREPARO I DATI LEGATI AI PERMESSI
                    .Include(offertaPermessiUtenti0 => offertaPermessiUtenti0.PermessiUtente.Select(o => o.Permesso))
                    .Include(offertaPermessiUtenti1 => offertaPermessiUtenti1.PermessiUtente.Select(o => o.Utente))
                    //PREPARO I DATI LEGATI ALLE PROPRIETÀ
                    .Include(offertaProp0 => offertaProp0.Proprieta.Select(o => o.Proprieta.ValoriAmmissibiliProprieta))
                    .Include(offertaProp1 => offertaProp1.Proprieta.Select(o => o.Proprieta))
                    .Include(offertaProp2 => offertaProp2.Proprieta.Select(o => o.Proprieta.StrValue))
                    .Include(offertaProp3 => offertaProp3.Proprieta.Select(o => o.StrValue.Descrizioni))
                    .Include(offertaProp4 => offertaProp4.Proprieta.Select(o => o.Proprieta.Um))
                    //PREPARO LA LIST DEI PAESI
                    .Include(offertaListCountry => offertaListCountry.RifCountry);

                // In read mode the entities are not tracked by the context, so changes to them are
                // not saved by it. In edit mode they stay tracked, so later saves through the same
                // context can persist them.
                if (!inEditMode)
                    offertaQuery = offertaQuery.AsNoTracking();

                // FirstOrDefault yields null when no offer has this id.
                var offerta = offertaQuery
                    .Where(r => r.Id == offertaId)
                    .FirstOrDefault();

                // The eight personalization navigations are fetched by a second query on the same
                // id, under the same tracking rule, instead of being added to the first query.
                IQueryable<OffertaTestata> personalizzQuery = db.OfferteTestata
                    .Include(offertaPersonalizz1 => offertaPersonalizz1.DefPersonalizz1_InfoEtichetta)
                    .Include(offertaPersonalizz1 => offertaPersonalizz1.DefPersonalizz1_Informazione)
                    .Include(offertaPersonalizz2 => offertaPersonalizz2.DefPersonalizz2_InfoEtichetta)
                    .Include(offertaPersonalizz2 => offertaPersonalizz2.DefPersonalizz2_Informazione)
                    .Include(offertaPersonalizz3 => offertaPersonalizz3.DefPersonalizz3_InfoEtichetta)
                    .Include(offertaPersonalizz3 => offertaPersonalizz3.DefPersonalizz3_Informazione)
                    .Include(offertaPersonalizz4 => offertaPersonalizz4.DefPersonalizz4_InfoEtichetta)
                    .Include(offertaPersonalizz4 => offertaPersonalizz4.DefPersonalizz4_Informazione);

                if (!inEditMode)
                    personalizzQuery = personalizzQuery.AsNoTracking();

                var offertaAddPersonalizz = personalizzQuery
                    .Where(r => r.Id == offertaId)
                    .FirstOrDefault();

                // The personalization references are copied one by one from the second result onto
                // the main offer object, which is the one returned.
                offerta.DefPersonalizz1_Informazione = offertaAddPersonalizz.DefPersonalizz1_Informazione;
                offerta.DefPersonalizz2_Informazione = offertaAddPersonalizz.DefPersonalizz2_Informazione;
                offerta.DefPersonalizz3_Informazione = offertaAddPersonalizz.DefPersonalizz3_Informazione;
                offerta.DefPersonalizz4_Informazione = offertaAddPersonalizz.DefPersonalizz4_Informazione;
                offerta.DefPersonalizz1_InfoEtichetta = offertaAddPersonalizz.DefPersonalizz1_InfoEtichetta;
                offerta.DefPersonalizz2_InfoEtichetta = offertaAddPersonalizz.DefPersonalizz2_InfoEtichetta;
                offerta.DefPersonalizz3_InfoEtichetta = offertaAddPersonalizz.DefPersonalizz3_InfoEtichetta;
                offerta.DefPersonalizz4_InfoEtichetta = offertaAddPersonalizz.DefPersonalizz4_InfoEtichetta;

                // When a project file is named, it must match an attachment of the offer by full
                // name (case-insensitive) whose kind is a main or zone project, for AutoCAD or
                // Revit. Otherwise the whole load returns null. A name matching no attachment
                // yields the enum default, which passes only if that default is one of these four
                // kinds.
                if (!String.IsNullOrEmpty(fileDwgProgetto))
                {
                    var tipoAllegato = offerta.Allegati.FirstOrDefault(a => a.FullName.Equals(fileDwgProgetto, StringComparison.OrdinalIgnoreCase))?.TipoAllegato;
                    if (tipoAllegato.GetValueOrDefault() != TipoAllegato.ProgettoPrincipale && tipoAllegato.GetValueOrDefault() != TipoAllegato.ProgettoRevitPrincipale && tipoAllegato.GetValueOrDefault() != TipoAllegato.ProgettoZone && tipoAllegato.GetValueOrDefault() != TipoAllegato.ProgettoRevitZone)
                    {
                        return null;
                    }
                }

                if (offerta == null)
                    return null;

                // The list is passed by ref to the row loaders, so they can fill it or replace it.
                var rows = new List<OffertaRiga>();

                // Row source selection: getList loads Area rows directly. Otherwise a COTO guid,
                // or a file value other than "", goes through the row loaders. Because null
                // differs from "", a null file name also takes a loader branch. Only an exact ""
                // with no guid and no getList reaches the final else.
                if (getList || (cotoGuid.HasValue || fileDwgProgetto != ""))
                {
                    if (getList)
                    {
                        // Direct loading keeps only non-cancelled Area rows of this offer, with
                        // short descriptions and their languages. A non-empty file name narrows
                        // them further.
                        if (!String.IsNullOrEmpty(fileDwgProgetto))
                        {
                            // AutoCAD files are matched on FileDwgProgetto and Revit files on
                            // FileRvtProgetto, so a ".rvt" name is never compared with DWG row
                            // paths.
                            if (currType == TipoCad.AutoCAD)
                            {
                                rows = db.OfferteRighe
                                .Include(row => row.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(o => o.Lingua))
                                .Where(row => row.Status != Stato.Cancellato && row.RifIdOfferta.Id == offertaId && row.Tipo == RowType.Area && row.FileDwgProgetto.Equals(fileDwgProgetto, StringComparison.OrdinalIgnoreCase))
                                .ToList();
                            }
                            else
                            {
                                rows = db.OfferteRighe
                                .Include(row => row.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(o => o.Lingua))
                                .Where(row => row.Status != Stato.Cancellato && row.RifIdOfferta.Id == offertaId && row.Tipo == RowType.Area && row.FileRvtProgetto.Equals(fileDwgProgetto, StringComparison.OrdinalIgnoreCase))
                                .ToList();
                            }
                        }
                        else
                        {
                            rows = db.OfferteRighe
                                .Include(row => row.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(o => o.Lingua))
                                .Where(row => row.Status != Stato.Cancellato && row.RifIdOfferta.Id == offertaId && row.Tipo == RowType.Area)
                                .ToList();
                        }
                    }
                    else if (cotoGuid.HasValue)
                    {
                        // The flag picks the loader. Both loaders get the same arguments, with the
                        // guid, the CAD type and whether a file name was given.
                        if (IQuoteContext.UseNewGetRowsFast)
                            LoadOfferRows2(cotoGuid, fileDwgProgetto, currType, offerta.Id, true, refreshRowsFiles, !String.IsNullOrEmpty(fileDwgProgetto), true, ref rows, false, false);
                        else
                            LoadOfferRows(cotoGuid, fileDwgProgetto, currType, offerta.Id, true, refreshRowsFiles, !String.IsNullOrEmpty(fileDwgProgetto), true, ref rows, false, false);
                    }
                    else if (fileDwgProgetto != "")
                    {
                        // Reached with no COTO guid and a file value that is not "" (which
                        // includes null), so the loader is told a file is present.
                        if (IQuoteContext.UseNewGetRowsFast)
                            LoadOfferRows2(null, fileDwgProgetto, currType, offerta.Id, true, refreshRowsFiles, true, true, ref rows, false, false);
                        else
                            LoadOfferRows(null, fileDwgProgetto, currType, offerta.Id, true, refreshRowsFiles, true, true, ref rows, false, false);
                    }
                }
                else
                {
                    // Reached only when getList is false, there is no guid and the file name is
                    // exactly "". The same loader call as the previous branch is used.
                    if (IQuoteContext.UseNewGetRowsFast)
                        LoadOfferRows2(null, fileDwgProgetto, currType, offerta.Id, true, refreshRowsFiles, true, true, ref rows, false, false);
                    else
                        LoadOfferRows(null, fileDwgProgetto, currType, offerta.Id, true, refreshRowsFiles, true, true, ref rows, false, false);
                }

                offerta.Righe = rows;

                // Description attachment is skipped if a loader left the list null.
                if (offerta.Righe != null)
                {
                    // A null language id is passed on when the offer has no language, and the
                    // description lookups receive it as is.
                    Guid? languageId = null;

                    if (offerta.RifLanguage != null)
                        languageId = offerta.RifLanguage.Id;

                    // The same flag that chose the row loader also chooses how connection
                    // descriptions are attached. In new mode AttachRowDescriptions handles the
                    // whole list in one call. In old mode every connection gets its own lookup
                    // below.
                    bool useNew = IQuoteContext.UseNewGetRowsFast;

                    if (useNew)
                    {
                        AttachRowDescriptions(offerta.Righe, languageId, inEditMode);
                    }

                    // The connection description controller shares this context and is created
                    // only for the old per-row path.
                    var controllerAllacciamentoDescrizione = useNew ? null : new AllacciamentoDescrizioneController(db);

                    foreach (var row in offerta.Righe)
                    {
                        // In old mode each connection's Descriptions is replaced by a one-element
                        // list holding the lookup result for the offer language.
                        if (!useNew)
                        {
                            if (row.Allacciamenti != null && row.Allacciamenti.Count > 0)
                            {
                                foreach (var rowAllacciamento in row.Allacciamenti)
                                {
                                    if (rowAllacciamento.Allacciamento != null)
                                    {

                                        //Cerco subito la descrione per lingua predefinita dell'offerta
                                        rowAllacciamento.Allacciamento.Descrizioni = new List<AllacciamentoDescrizione> { controllerAllacciamentoDescrizione.FindDescriptionInDefaultContext(rowAllacciamento.Allacciamento.Id, languageId, inEditMode) };
                                    }
                                }
                            }
                        }

                        // Accessory descriptions are looked up per accessory in both modes, and
                        // each list is replaced with the results for the offer language.
                        if (row.RifArticolo != null)
                        {
                            if (row.RifArticolo.Accessori != null && row.RifArticolo.Accessori.Count > 0)
                            {
                                foreach (var rowScelta in row.RifArticolo.Accessori)
                                {
                                    if (rowScelta.RifAccessorio != null)
                                    {
                                        
                                        //Cerco subito la descrione per lingua predefinita dell'offerta
                                        rowScelta.RifAccessorio.Descrizioni = new List<ArticoloDescrizione> (ArticoloDescrizioneController.GetByArticoloAndLanguage(rowScelta.RifAccessorio.Id, languageId, inEditMode, db, true));
                                    }
                                }
                            }

                            // A revised article keeps no Replacement reference in the returned
                            // graph, and every article's Reps is cleared whatever its status.
                            if (row.RifArticolo.Status == Stato.Revisionato)
                                row.RifArticolo.Replacement = null;

                            row.RifArticolo.Reps = null;
                        }
                    }

                    // Rows are sorted in place by NumOrdine, ascending. List.Sort is not stable,
                    // so rows with equal NumOrdine may come back in any order.
                    offerta.Righe.Sort((a, b) => a.NumOrdine.CompareTo(b.NumOrdine));
                }

                if (offerta != null)
                {
                    // Permissions are processed after rows are attached and sorted, just before
                    // any retargeting.
                    ProcessPermissions(offerta, true);
                }

                // With a target offer, prices are recalculated for that offer using the given
                // currencies. Descriptions are then updated to the target's language.
                if (targetOffertaId.HasValue)
                {
                    RecalculateRowPrices(offerta.Righe, targetOffertaId ?? Guid.Empty, valute);

                    Guid idDefLanguage = Guid.Empty;

                    if (targetOffertaId.HasValue)
                    {
                        // The target header is read only for its language. If it is missing or has
                        // no language, Guid.Empty is passed to UpdateRowDescriptions.
                        OffertaTestata offertaTestata = db.OfferteTestata
                            .Include(test => test.RifLanguage)
                            .Where(off => off.Id == targetOffertaId)
                            .FirstOrDefault();

                        if (offertaTestata != null && offertaTestata.RifLanguage != null)
                        {
                            idDefLanguage = offertaTestata.RifLanguage.Id;
                        }
                    }

                    UpdateRowDescriptions(offerta.Righe, idDefLanguage);
                }
                return offerta;
            }
            catch (Exception err)
            {
                // Any exception in the load is written to the data exchange log with a fixed error
                // id and the exception message, and callers get null, the same value as for a
                // missing offer.
                var dataExLog = new DataExchangeWriteLog();
                dataExLog.ErrorID = 4245;
                dataExLog.ErrorMessage = err.Message;
                dataExLog.WriteToLogFile();

                return null;
            }
        }


    }
}
