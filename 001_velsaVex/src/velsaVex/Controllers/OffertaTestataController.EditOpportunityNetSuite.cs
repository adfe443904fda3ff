/*
 * Refreshes an existing offer from CRM data found by a search key and saves it. The key picks an
 * opportunity or quote lookup. The result stamps a header onto the offer's notes and updates or
 * replaces the customer and main address. It also sets the sales manager, deadline, description,
 * country, CRM id and currency. When the CRM currency differs from the offer's stored one, each
 * price list gets new exchange rates, the changes are saved, and row prices are converted and the
 * offer resynced. Any exception ends in a false return, never a thrown error.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DataExchange;
using iQuoteResources;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Returns true only after SaveChanges succeeds and, on a currency change, after row
        /// conversion and sync also finish without throwing; every failure path returns false.
        /// </summary>
        [HttpPost]
        public async Task<bool> EditOpportunityNetSuite(Guid offerId, string searchKey)
        {
            try
            {
                List<TenantValuta> defaultValute;
                double currencyCL;
                SalesForceData offerTest;

                // Without a current tenant an empty list is passed to ApplyTenantValues, so no
                // tenant-specific currency rows are supplied.
                if (db.CurrentTenant == null)
                    defaultValute = new List<TenantValuta>();
                else
                    defaultValute = db.TenantsValute.Include(tv => tv.Valuta).Where(tv => tv.Tenant.Id == db.CurrentTenant.Id).ToList();
                // Placeholder only: the value is replaced at the ratio read further down before
                // any use.
                currencyCL = 1;

                // A blank resolved key ends the call with the deal-not-present message, which the
                // outer catch turns into false.
                string key = GetKey(searchKey, true);
                if (String.IsNullOrWhiteSpace(key))
                    throw new Exception(Labels.G_DEALNOTPRESENT);

                SalesForceDataExchangeController sf = new SalesForceDataExchangeController();
                // Keys starting with "006" are fetched as opportunities; every other key is
                // fetched as a quote.
                if (key.StartsWith("006"))
                    offerTest = await sf.GetOppoprtunityInformation(key, db);
                else
                    offerTest = await sf.GetQuoteInformation(key, db);

                if (offerTest == null)
                    throw new Exception(Labels.G_ERRORINFORETREIVE);

                // Header block prepended to the notes, stamped with server local time; a missing
                // destination leaves the country value empty rather than failing.
                string layout = "------------------------" +
                             Environment.NewLine +
                             String.Format("{0}:{1}", Labels.G_UPD, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")) +
                             Environment.NewLine +
                             String.Format("SF_SOLDENIX_Brand__c:{0}", offerTest.opportunity.SOLDENIX_Brand__c) +
                             Environment.NewLine +
                             String.Format("QuoteOfTitle__c:{0}", offerTest.opportunity.Description) +
                             Environment.NewLine +
                             String.Format("QuoteOfCountry__c:{0}", offerTest.opportunity.DestinationObj?.ISO3166) +
                             Environment.NewLine +
                             String.Format("QuoteOfLanguage__c:{0}", offerTest.opportunity.SOLDENIX_Language__c) +
                             Environment.NewLine +
                             String.Format("CurrencyCode:{0}", offerTest.opportunity.CurrencyIsoCode) +
                             Environment.NewLine +
                             "------------------------" +
                             Environment.NewLine;

                // Price lists are loaded with the currency and brand of both sale and cost lists,
                // so later steps can read their currencies.
                var offerta = db.OfferteTestata.Include(ot => ot.DefCommerciale_Informazione)
                                                .Include(ot => ot.AnaCliente.Indirizzi)
                                                .Include(ot => ot.AnaClienteIndirizzo)
                                                .Include(ot => ot.Listini.Select(l => l.Listino.Valuta))
                                                .Include(ot => ot.Listini.Select(l => l.Listino.RifIdBrand))
                                                .Include(ot => ot.Listini.Select(l => l.ListinoCosto.Valuta))
                                                .Include(ot => ot.Listini.Select(l => l.ListinoCosto.RifIdBrand))
                                                .Include(ot => ot.Valuta)
                                                .Include(ot => ot.Workgroup)
                                                .Where(ot => ot.Id == offerId);

                // Count runs its own query and FirstOrDefault below runs another; an unknown offer
                // id ends in false.
                if (offerta.Count() == 0)
                {
                    throw new Exception(Labels.G_DEALNOTPRESENT);
                }

                var offertaCorrente = offerta.FirstOrDefault();

                // Despite its name, this is the offer's currency before the update; it is the
                // reference for converting row prices later.
                Valuta crmValuta = offertaCorrente.Valuta;
                using (ValutaController valutaController = new ValutaController(db.CurrentTenant?.Descrizione))
                {
                    valutaController.ApplyTenantValues(new List<Valuta>() { crmValuta }, defaultValute);
                }
                // The unit ratio is read after ApplyTenantValues has processed this currency with
                // the tenant's rows, and is kept for ConvertOfferRowPrices.
                currencyCL = crmValuta.RapportoUnita;

                // Cleared on every price list, whether or not the currency later changes.
                offertaCorrente.Listini.ForEach(l => l.CambioValutaDefault = null);
                // Newest header goes first, so two refreshes leave two blocks with the latest on
                // top.
                offertaCorrente.Annotazioni = layout + offertaCorrente.Annotazioni;

                // Only records of type Account with the same KeyAccountCode are matched.
                Anagrafica anag = db.Anagrafiche.Include(a => a.Indirizzi)
                                                .FirstOrDefault(a => a.KeyAccountCode.Equals(offerTest.anagrafica.KeyAccountCode) && a.Type == TipoAnagrafica.Account);

                // No matching account: a non-temporary customer is swapped for a new temporary one
                // with a principal address, leaving the old record untouched. An existing
                // temporary customer is reused and overwritten.
                if (anag == null)
                {
                    //Creo una Anagrafica Temporanea
                    if (offertaCorrente.AnaCliente.Type != TipoAnagrafica.Temporaneo)
                    {
                        offertaCorrente.AnaCliente = new velsaVex.Models.Anagrafica { Type = TipoAnagrafica.Temporaneo };
                        offertaCorrente.AnaClienteIndirizzo = new AnagraficaIndirizzo { Type = TipoIndirizzo.Principale, Anagrafica = offertaCorrente.AnaCliente };
                    }
                    offertaCorrente.AnaCliente.Ragionesociale = offerTest.anagrafica.Ragionesociale;
                    offertaCorrente.AnaCliente.KeyAccountCode = offerTest.anagrafica.KeyAccountCode;
                    offertaCorrente.AnaCliente.Telefono = offerTest.anagrafica.Telefono;
                    offertaCorrente.AnaCliente.Website = offerTest.anagrafica.Website;
                    // The workgroup is fetched again from the context by id, rather than reusing
                    // the offer's loaded instance.
                    if (offertaCorrente.Workgroup != null)
                        offertaCorrente.AnaCliente.Workgroup = db.Workgroups.FirstOrDefault(w => w.Id == offertaCorrente.Workgroup.Id);
                    offertaCorrente.AnaClienteIndirizzo.Indirizzo = offerTest.anagraficaIndirizzo.Indirizzo;
                    offertaCorrente.AnaClienteIndirizzo.Localita = offerTest.anagraficaIndirizzo.Localita;
                    offertaCorrente.AnaClienteIndirizzo.Cap = offerTest.anagraficaIndirizzo.Cap;
                    offertaCorrente.AnaClienteIndirizzo.Provincia = offerTest.anagraficaIndirizzo.Provincia;
                    // Country codes are matched case-insensitively; an unknown code sets both the
                    // navigation property and its id to null.
                    if (offerTest.anagraficaIndirizzo.RifCountry != null)
                    {
                        offertaCorrente.AnaClienteIndirizzo.RifCountry = db.Countries.FirstOrDefault(c => c.ISO3166.Equals(offerTest.anagraficaIndirizzo.RifCountry.ISO3166, StringComparison.OrdinalIgnoreCase));
                        offertaCorrente.AnaClienteIndirizzo.RifCountry_Id = offertaCorrente.AnaClienteIndirizzo.RifCountry?.Id;
                    }
                }
                else
                {
                    //Aggiorno i dati dell'Anagrafica
                    anag.Ragionesociale = offerTest.anagrafica.Ragionesociale;
                    // This edits the shared account record, so every offer pointing at it sees the
                    // new name, phone and website.
                    anag.Telefono = offerTest.anagrafica.Telefono;
                    anag.Website = offerTest.anagrafica.Website;

                    // The account needs a principal address; without one the next assignment
                    // throws and the method returns false.
                    AnagraficaIndirizzo anagIndir = anag.Indirizzi.FirstOrDefault(i => i.Type == TipoIndirizzo.Principale);
                    anagIndir.Indirizzo = offerTest.anagraficaIndirizzo.Indirizzo;
                    // Sigla is copied only in this branch, not for temporary customers.
                    anagIndir.Sigla = offerTest.anagraficaIndirizzo.Sigla;
                    anagIndir.Localita = offerTest.anagraficaIndirizzo.Localita;
                    anagIndir.Cap = offerTest.anagraficaIndirizzo.Cap;
                    anagIndir.Provincia = offerTest.anagraficaIndirizzo.Provincia;
                    if (offerTest.anagraficaIndirizzo.RifCountry != null)
                    {
                        anagIndir.RifCountry = db.Countries.FirstOrDefault(c => c.ISO3166.Equals(offerTest.anagraficaIndirizzo.RifCountry.ISO3166, StringComparison.OrdinalIgnoreCase));
                        anagIndir.RifCountry_Id = anagIndir.RifCountry?.Id;
                    }

                    // Both navigation properties and their foreign key ids are set so the offer
                    // points at the matched account and address.
                    offertaCorrente.AnaCliente = anag;
                    offertaCorrente.AnaCliente_Id = anag.Id;
                    offertaCorrente.AnaClienteIndirizzo = anagIndir;
                    offertaCorrente.AnaClienteIndirizzo_Id = anagIndir.Id;
                }

                //Verifica se c'è la visibilità delle informazioni
                Informazione qInformazioneCommerciale = null;
                // The sales-manager lookup needs exact equality between the CRM text and an
                // information record of type RespCommerciale.
                if (!string.IsNullOrWhiteSpace(offerTest.opportunity.SOLDENIX_Sales_Manager__c))
                {
                    var qInformazioni = db.Informazioni.Include(i => i.Descrizione)
                                                    .Include(i => i.InformazioniVisibility.Select(iv => iv.Workgroup))
                                                    .Include(i => i.InformazioniVisibility.Select(iv => iv.Tenant));

                    qInformazioneCommerciale = qInformazioni.FirstOrDefault(i => i.Type == TipoInformazione.RespCommerciale &&
                                                                i.Descrizione.DescrizioneBase == offerTest.opportunity.SOLDENIX_Sales_Manager__c);
                }
                // Visibility is checked only when there is a tenant; otherwise Visible keeps
                // whatever value it already had.
                if (db.CurrentTenant != null)
                    qInformazioneCommerciale?.CheckVisibility(db.CurrentTenant.Id, offertaCorrente.Workgroup?.Id);

                // Only Visible == true links the information record; otherwise the CRM text is
                // stored as plain text and the link cleared. A blank manager name always takes
                // this branch.
                if (qInformazioneCommerciale == null || qInformazioneCommerciale.Visible != true)
                {
                    offertaCorrente.DefCommerciale = offerTest.opportunity.SOLDENIX_Sales_Manager__c;
                    offertaCorrente.DefCommerciale_Informazione = null;
                }
                else
                {
                    offertaCorrente.DefCommerciale = null;
                    offertaCorrente.DefCommerciale_Informazione = qInformazioneCommerciale;
                    offertaCorrente.DefCommerciale_Informazione_Id = qInformazioneCommerciale.Id;
                }

                offertaCorrente.DataLimite = offerTest.opportunity.CloseDate;
                // The quote name is preferred; a blank one falls back to the opportunity name.
                offertaCorrente.Descrizione = String.IsNullOrWhiteSpace(offerTest.opportunity.QuoteName) ? offerTest.opportunity.Name : offerTest.opportunity.QuoteName;
                if (offerTest.opportunity.DestinationObj != null)
                {
                    offertaCorrente.RifCountry = db.Countries.FirstOrDefault(c => c.ISO3166.Equals(offerTest.opportunity.DestinationObj.ISO3166, StringComparison.OrdinalIgnoreCase));
                    offertaCorrente.RifCountry_Id = offertaCorrente.RifCountry?.Id;
                }

                // The resolved key is stored, not the raw searchKey.
                offertaCorrente.CrmId = key;
                bool changeValutaListini = false;

                // A null currency code leaves the offer's currency and all price lists unchanged.
                if (offerTest.opportunity.CurrencyIsoCode != null)
                {
                    // Currencies are matched by Sigla ignoring case.
                    offertaCorrente.Valuta = db.Valute.FirstOrDefault(v => v.Sigla.Equals(offerTest.opportunity.CurrencyIsoCode, StringComparison.OrdinalIgnoreCase));
                    using (ValutaController valutaController = new ValutaController(db.CurrentTenant?.Descrizione))
                    {
                        valutaController.ApplyTenantValues(new List<Valuta>() { offertaCorrente.Valuta }, defaultValute);
                    }

                    // Ids are compared, so the same currency reloaded as another instance does not
                    // count as a change.
                    if (crmValuta.Id != offertaCorrente.Valuta.Id)
                    {
                        changeValutaListini = true;

                        if (offertaCorrente.Listini != null)
                        {
                            foreach (var listino in offertaCorrente.Listini)
                            {
                                if (listino.Listino != null)
                                {
                                    // The list and its currency are reloaded from the context
                                    // before their ratios are read.
                                    listino.Listino = db.Listini.FirstOrDefault(l => l.Id == listino.Listino.Id);
                                    listino.Listino.Valuta = db.Valute.FirstOrDefault(v => v.Id == listino.Listino.Valuta.Id);
                                    // The rate comes from CurrencyConvert on the absolute unit
                                    // ratios of the list currency and the new offer currency. A
                                    // negative stored ratio is treated like its positive value.
                                    listino.CambioValutaListino = CurrencyConvert(Math.Abs(listino.Listino.Valuta.RapportoUnita), Math.Abs(offertaCorrente.Valuta.RapportoUnita));
                                }
                                if (listino.ListinoCosto != null)
                                {
                                    listino.ListinoCosto = db.Listini.FirstOrDefault(l => l.Id == listino.ListinoCosto.Id);
                                    listino.ListinoCosto.Valuta = db.Valute.FirstOrDefault(v => v.Id == listino.ListinoCosto.Valuta.Id);
                                    // The same conversion is applied to the cost list, giving a
                                    // separate cost exchange rate.
                                    listino.CambioValutaListinoCosto = CurrencyConvert(Math.Abs(listino.ListinoCosto.Valuta.RapportoUnita), Math.Abs(offertaCorrente.Valuta.RapportoUnita));
                                }
                            }
                        }
                    }
                }

                // Changes are saved before row prices are converted, so a save failure skips
                // conversion and sync.
                try
                {
                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    // Error id 5192 marks a save failure; the exception is rethrown and the outer
                    // catch turns it into false.
                    new DataExchangeWriteLog
                    {
                        ProcessName = velsaVex.Resources.Labels.OFFERTA_AGGIORNACL,
                        ErrorID = 5192,
                        ErrorMessage = ex.Message
                    };
                    throw ex;
                }

                if (changeValutaListini)
                {
                    // Rows are converted with the ratio of the offer's previous currency captured
                    // earlier, then the offer is resynced by id.
                    this.ConvertOfferRowPrices(offertaCorrente, currencyCL);
                    this.SyncOfferte(new Guid?(offertaCorrente.Id), false, true);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Error id 5191 covers every other failure; callers see only the false result.
                new DataExchangeWriteLog
                {
                    ProcessName = Resources.Labels.OFFERTA_AGGIORNACL,
                    ErrorID = 5191,
                    ErrorMessage = ex.Message
                };
                return false;
            }
        }
    }
}
