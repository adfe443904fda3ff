/*
 * For each quote id, loads the quote header from the context along with its lookup descriptions,
 * customer, extra costs, attachments, price lists, user permissions, properties and rows. It also
 * loads the rows' connections and CAD handles, and attaches all of these children to the header
 * and rows in memory. Lookup descriptions, and the short descriptions of area rows, then get a
 * localized value in the quote's language. Everything is appended to the shared CurrentExchange
 * collections, so successive ids and calls accumulate there. For rows with no article or with a
 * custom-brand article, file paths are added to the caller's listaBlob.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.IO;
using velsaVex.Controllers;
using System.Data.Entity.Infrastructure;
using Newtonsoft.Json;
using DevExpress.Web;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeOffertaController : DataExchangeBaseController
    {

        /// <summary>
        /// Returns the Codice of the last quote processed, or an empty string when ids is empty. It
        /// fills CurrentExchange and listaBlob as side effects, and listaBlob must be non-null.
        /// When importCosts is false, the purchase amount of every exported row is set to 0.
        /// </summary>
        internal string ExportOffertaFiles(List<Guid> ids, Boolean importCosts, IQuoteContext context, List<string> listaBlob)
        {

            // Overwritten on every iteration, so only the last id's code survives to the return.
            string offerCode = "";


            
            // Each id is handled on its own with fresh queries. An id that appears twice in ids is
            // loaded and added to the exchange twice.
            foreach (var item in ids)
            {

                // A single query loads the header with its customer and address, each
                // Def..._Informazione lookup with its Descrizione, language, currency, users,
                // country, unit configuration and checkout user. The Descrizione objects loaded
                // here are what the localization blocks below extend. Collections are filled by
                // the separate queries that follow.
                var O_ = context.OfferteTestata.Include(x => x.AnaCliente).Include(x => x.AnaClienteIndirizzo).Include(x => x.DefTipoCliente1_Informazione.Descrizione).Include(x => x.DefTipoCliente2_Informazione.Descrizione).Include(x => x.DefAlimentazione_Informazione.Descrizione).Include(x => x.DefCommerciale_Informazione.Descrizione).Include(x => x.DefConsulente_Informazione.Descrizione).Include(x => x.DefConsegna_Informazione.Descrizione).Include(x => x.DefGaranzia_Informazione.Descrizione).Include(x => x.DefImballo_Informazione.Descrizione).Include(x => x.DefInstallazione_Informazione.Descrizione).Include(x => x.DefOperatore_Informazione.Descrizione).Include(x => x.DefPagamento_Informazione.Descrizione).Include(x => x.DefPorto_Informazione.Descrizione).Include(x => x.DefResa_Informazione.Descrizione).Include(x => x.DefRicambistica_Informazione.Descrizione).Include(x => x.DefSupervisione_Informazione.Descrizione).Include(x => x.DefTipoPrezzo_Informazione.Descrizione).Include(x => x.DefTrasporto_Informazione.Descrizione).Include(x => x.Defvalidita_Informazione.Descrizione).Include(x => x.DefPersonalizz1_InfoEtichetta.Descrizione).Include(x => x.DefPersonalizz1_Informazione.Descrizione).Include(x => x.DefPersonalizz2_InfoEtichetta.Descrizione).Include(x => x.DefPersonalizz2_Informazione.Descrizione).Include(x => x.DefPersonalizz3_InfoEtichetta.Descrizione).Include(x => x.DefPersonalizz3_Informazione.Descrizione).Include(x => x.DefPersonalizz4_InfoEtichetta.Descrizione).Include(x => x.DefPersonalizz4_Informazione.Descrizione).Include(x => x.RifLanguage).Include(x => x.Valuta).Include(x => x.RifUtenteCreazione).Include(x => x.RifUtenteModifica).Include(x => x.StatoOffertaDescr_Informazione.Descrizione).Include(x => x.DefLavoroRichiesto_Informazione.Descrizione).Include(x => x.DefOneriBancari_Informazione.Descrizione).Include(x => x.RifCountry).Include(x => x.RifConfigurazioneUnitaMisura).Include(x => x.CurrentCheckout.CheckoutId.Utente)
                   .FirstOrDefault(x => x.Id == item);
                OffertaTestata header = O_;
                // Extra costs of this quote only, filtered by the header id, with their
                // description lookup loaded.
                header.CostiAggiuntivi = context.CostiAggiuntivi.Include(x => x.Descrizione_Informazione.Descrizione).Where(x => x.Offerta.Id == header.Id).ToList();
                header.Allegati = context.Allegati.Where(x => x.Offerta.Id == header.Id).ToList();
                // Price-list links carry both Listino and ListinoCosto, so the exported link keeps
                // both references.
                header.Listini = context.ListiniOfferte.Include(x => x.Listino).Include(x => x.ListinoCosto).Where(x => x.Offerta.Id == header.Id).ToList();
                header.PermessiUtente = context.PermessiUtentiOfferte.Include(x => x.Utente).Include(x => x.Permesso).Where(x => x.Offerta.Id == header.Id).ToList();
                // Copies each permission user's login name into UtenteCodice. This depends on
                // Utente being included in the query just above.
                header.PermessiUtente.ForEach(x => x.UtenteCodice = x.Utente.LogName);
                // Header property instances come with their string values and with descriptions
                // for both the property and its string value, each including the language.
                header.Proprieta = context.ProprietaIstanzeTestateOfferte.Include(x => x.StrValue).Include(x => x.Proprieta.StrValue.Descrizioni.Select(y => y.Lingua)).Include(x => x.Proprieta.Descrizioni.Select(y => y.Lingua)).Where(x => x.TestataOfferta.Id == header.Id).ToList();
                // Only the row ids are fetched here, untracked. This list drives the Contains
                // filters of the row, connection and CAD handle queries below, which become IN
                // lists in SQL.
                var righeoff = context.OfferteRighe
                   .Where(x => x.RifIdOfferta.Id == header.Id).AsNoTracking().Select(x => x.Id).ToList();
                // The full rows are loaded with parent, next, properties, supplier, article with
                // brand and brand parent, both price lists and short description. The article
                // brand is needed later for the Custom check and its LibraryFolder.
                header.Righe = context.OfferteRighe.Include(x => x.Parent).Include(x => x.Next)
                    .Include(x => x.Proprieta)
                    .Include(x => x.RifFornitore)
                    .Include(x => x.RifArticolo.RifBrand.Parent)
                    .Include(x => x.RifIdListino)
                    .Include(x => x.RifIdListinoCosto)
                    .Include(x => x.DescrizBreve_Informazione.Descrizione)
                    .Where(x => righeoff.Contains(x.Id)).ToList();
                // The connections of all rows of the quote are loaded in one query, with type and
                // with the descriptions of their properties and property values in every language.
                var righeallaccoff = context.AllacciamentiRigheOfferte.Include(x => x.Allacciamento.Type)
                    .Include(x => x.Proprieta.Select(y => y.Proprieta.StrValue.Descrizioni.Select(k => k.Lingua)))
                    .Include(x => x.Proprieta.Select(y => y.Proprieta.Descrizioni.Select(k => k.Lingua)))
                    .Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni.Select(k => k.Lingua)))
                    .Where(x => righeoff.Contains(x.RigaOfferta.Id)).ToList();


                // Collects the connection ids, used to fetch the connections' CAD handles in one
                // query.
                List<Guid> idallacc = righeallaccoff.Select(x => x.Id).ToList();
                // CAD handles are grouped by connection id and materialized. A connection with no
                // handles has no group.
                var countCAD = context.CadHandlesAllacciamento.Where(x => idallacc.Contains(x.AllacciamentoRigaOfferta.Id)).GroupBy(x => x.AllacciamentoRigaOfferta.Id).ToList();

                righeallaccoff.ForEach(x =>
                {
                    // Each connection gets the handles of its own group, or an empty list when it
                    // has none. For example, connection A with 3 handles gets 3, and connection B
                    // with none gets an empty list, not null.
                    x.CadHandles = countCAD.Where(g => g.Key == x.Id).SelectMany(g => g).ToList();
                });

                // Groups the connections in memory by row id. The grouping is not materialized, so
                // it is evaluated again for each row at the assignment below.
                var allacciamenti = righeallaccoff.GroupBy(x => x.RigaOfferta.Id);

                // The rows' own CAD handles, grouped by row id in the same way as for connections.
                var cadhandleoffrighe = context.CadHandlesRigaOfferta.Where(x => righeoff.Contains(x.RigaOfferta.Id)).GroupBy(x => x.RigaOfferta.Id).ToList();

                // Attaches handles and connections to every row. Rows without them get empty
                // lists, which the second loop over the rows then enumerates and merges.
                header.Righe.ForEach(x =>
                {
                    x.CadHandles = cadhandleoffrighe.Where(g => g.Key == x.Id).SelectMany(g => g).ToList();
                    x.Allacciamenti = allacciamenti.Where(g => g.Key == x.Id).SelectMany(g => g).ToList();
                });






                // Recorded before localization; the header's Codice is not changed afterwards.
                offerCode = header.Codice;
                
                // One localization helper serves the whole quote, built from the tenant's
                // Descrizione. It receives null when the context has no current tenant.
                var multilinguismo = new ValoreLocalizzatoDescrizioneController(context?.CurrentTenant?.Descrizione);
                // Each lookup block follows the same pattern. When both the lookup and its
                // Descrizione exist, the localized value for the quote language (RifLanguage.Id)
                // is fetched and appended to Descrizione.Descrizioni. A missing lookup or
                // Descrizione is skipped silently.
                if (header.DefTipoCliente1_Informazione is not null)
                {
                    if (header.DefTipoCliente1_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefTipoCliente1_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        // Descrizioni is not part of the Include paths, so the list may be null
                        // here and is created before the append.
                        if (header.DefTipoCliente1_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefTipoCliente1_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        // Appends rather than replaces, so any entries already in the list stay
                        // alongside the fetched one.
                        header.DefTipoCliente1_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                // Same pattern as the block above, for the second customer-type lookup.
                if (header.DefTipoCliente2_Informazione is not null)
                {
                    if (header.DefTipoCliente2_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefTipoCliente2_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefTipoCliente2_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefTipoCliente2_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefTipoCliente2_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                // Same localization pattern for the Alimentazione lookup.
                if (header.DefAlimentazione_Informazione is not null)
                {
                    if (header.DefAlimentazione_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefAlimentazione_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefAlimentazione_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefAlimentazione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefAlimentazione_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                // Same behaviour as the nested blocks. The combined condition short-circuits, so
                // Descrizione is read only when the lookup exists.
                if (header.DefCommerciale_Informazione is not null && header.DefCommerciale_Informazione.Descrizione is not null)
                {
                    var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefCommerciale_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                    if (header.DefCommerciale_Informazione.Descrizione.Descrizioni == null)
                    {
                        header.DefCommerciale_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                    }
                    header.DefCommerciale_Informazione.Descrizione.Descrizioni.Add(vloc);
                }
                // The remaining header lookups repeat the pattern unchanged, each with the same
                // language id and the same false argument.
                if (header.DefConsulente_Informazione is not null)
                {
                    if (header.DefConsulente_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefConsulente_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefConsulente_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefConsulente_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefConsulente_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefConsegna_Informazione is not null)
                {
                    if (header.DefConsegna_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefConsegna_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefConsegna_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefConsegna_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefConsegna_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefGaranzia_Informazione is not null)
                {
                    if (header.DefGaranzia_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefGaranzia_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefGaranzia_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefGaranzia_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefGaranzia_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefImballo_Informazione is not null)
                {
                    if (header.DefImballo_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefImballo_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefImballo_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefImballo_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefImballo_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefInstallazione_Informazione is not null)
                {
                    if (header.DefInstallazione_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefInstallazione_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefInstallazione_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefInstallazione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefInstallazione_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefOperatore_Informazione is not null)
                {
                    if (header.DefOperatore_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefOperatore_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefOperatore_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefOperatore_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefOperatore_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                // Same pattern for the payment lookup.
                if (header.DefPagamento_Informazione is not null)
                {
                    if (header.DefPagamento_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPagamento_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPagamento_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefPagamento_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPagamento_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPorto_Informazione is not null)
                {
                    if (header.DefPorto_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPorto_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPorto_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefPorto_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPorto_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefResa_Informazione is not null)
                {
                    if (header.DefResa_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefResa_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefResa_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefResa_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefResa_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefRicambistica_Informazione is not null)
                {
                    if (header.DefRicambistica_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefRicambistica_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefRicambistica_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefRicambistica_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefRicambistica_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefSupervisione_Informazione is not null)
                {
                    if (header.DefSupervisione_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefSupervisione_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefSupervisione_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefSupervisione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefSupervisione_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefTipoPrezzo_Informazione is not null)
                {
                    if (header.DefTipoPrezzo_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefTipoPrezzo_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefTipoPrezzo_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefTipoPrezzo_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefTipoPrezzo_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefTrasporto_Informazione is not null)
                {
                    if (header.DefTrasporto_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefTrasporto_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefTrasporto_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefTrasporto_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefTrasporto_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.Defvalidita_Informazione is not null)
                {
                    if (header.Defvalidita_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.Defvalidita_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.Defvalidita_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.Defvalidita_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.Defvalidita_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                // The quote status lookup is localized the same way as the Def lookups.
                if (header.StatoOffertaDescr_Informazione is not null)
                {
                    if (header.StatoOffertaDescr_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.StatoOffertaDescr_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.StatoOffertaDescr_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.StatoOffertaDescr_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.StatoOffertaDescr_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefLavoroRichiesto_Informazione is not null)
                {
                    if (header.DefLavoroRichiesto_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefLavoroRichiesto_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefLavoroRichiesto_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefLavoroRichiesto_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefLavoroRichiesto_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefOneriBancari_Informazione is not null)
                {
                    if (header.DefOneriBancari_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefOneriBancari_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefOneriBancari_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefOneriBancari_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefOneriBancari_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                // Each of the four Personalizz slots has an InfoEtichetta lookup and an
                // Informazione lookup, and both are localized, InfoEtichetta first.
                if (header.DefPersonalizz1_InfoEtichetta is not null)
                {
                    if (header.DefPersonalizz1_InfoEtichetta.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz1_InfoEtichetta.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz1_InfoEtichetta.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz1_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz1_InfoEtichetta.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz1_Informazione is not null)
                {
                    if (header.DefPersonalizz1_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz1_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz1_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz1_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz1_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz2_InfoEtichetta is not null)
                {
                    if (header.DefPersonalizz2_InfoEtichetta.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz2_InfoEtichetta.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz2_InfoEtichetta.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz2_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz2_InfoEtichetta.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz2_Informazione is not null)
                {
                    if (header.DefPersonalizz2_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz2_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz2_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz2_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz2_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz3_InfoEtichetta is not null)
                {
                    if (header.DefPersonalizz3_InfoEtichetta.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz3_InfoEtichetta.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz3_InfoEtichetta.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz3_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz3_InfoEtichetta.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz3_Informazione is not null)
                {
                    if (header.DefPersonalizz3_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz3_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz3_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz3_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz3_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz4_InfoEtichetta is not null)
                {
                    if (header.DefPersonalizz4_InfoEtichetta.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz4_InfoEtichetta.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz4_InfoEtichetta.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz4_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz4_InfoEtichetta.Descrizione.Descrizioni.Add(vloc);
                    }
                }
                if (header.DefPersonalizz4_Informazione is not null)
                {
                    if (header.DefPersonalizz4_Informazione.Descrizione is not null)
                    {
                        var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(header.DefPersonalizz4_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                        if (header.DefPersonalizz4_Informazione.Descrizione.Descrizioni == null)
                        {
                            header.DefPersonalizz4_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                        }
                        header.DefPersonalizz4_Informazione.Descrizione.Descrizioni.Add(vloc);
                    }
                }

                // The header goes in after its lookups have been localized, so the exchange holds
                // the updated object graph.
                CurrentExchange.OffertaTestata.Lista.Add(header);
                // Customer and address are added only when present. Nothing here checks whether
                // the same customer is already in the list from an earlier quote.
                if (header.AnaCliente is not null)
                {
                    CurrentExchange.Anagrafica.Lista.Add(header.AnaCliente);
                }
                if (header.AnaClienteIndirizzo is not null)
                {
                    CurrentExchange.AnagraficaIndirizzo.Lista.Add(header.AnaClienteIndirizzo);
                }
                // These lists are appended to, so the exchange collects the children of every
                // quote in ids. The items are the header's own objects.
                CurrentExchange.CostoAggiuntivo.Lista.AddRange(header.CostiAggiuntivi);
                // Header property instances loaded above, with their descriptions.
                CurrentExchange.ProprietaIstanzaTestataOfferta.Lista.AddRange(header.Proprieta);
                CurrentExchange.Allegato.Lista.AddRange(header.Allegati);
                CurrentExchange.ListinoOfferta.Lista.AddRange(header.Listini);
                CurrentExchange.PermessoUtenteOfferta.Lista.AddRange(header.PermessiUtente);
                // First pass over the rows: only rows whose Tipo is Area get a localized short
                // description. Other row types keep what was loaded.
                foreach (var item1 in header.Righe)
                {
                    // This test uses Tipo, while the shelf test in the second loop uses
                    // TipoRigaGenerico.
                    if (item1.Tipo == RowType.Area)
                    {
                        if (item1.DescrizBreve_Informazione is not null)
                        {
                            if (item1.DescrizBreve_Informazione.Descrizione is not null)
                            {
                                // Uses the header's language, the same one used for the header
                                // lookups, so the quote and its area rows are localized alike.
                                var vloc = multilinguismo.GetValoreLocalizzatoDescrizioneFromTenant(item1.DescrizBreve_Informazione.Descrizione.Id, header.RifLanguage.Id, false);
                                if (item1.DescrizBreve_Informazione.Descrizione.Descrizioni == null)
                                {
                                    item1.DescrizBreve_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                                }
                                item1.DescrizBreve_Informazione.Descrizione.Descrizioni.Add(vloc);
                            }
                        }
                    }
                }
                // The rows are appended after the area rows have been localized, so the exchange
                // holds the updated objects.
                CurrentExchange.OffertaRiga.Lista.AddRange(header.Righe);
                // Country and unit configuration are added once per quote when set, with no check
                // for duplicates.
                if (header.RifCountry is not null)
                {
                    CurrentExchange.Country.Lista.Add(header.RifCountry);
                }
                if (header.RifConfigurazioneUnitaMisura is not null)
                {
                    CurrentExchange.ConfigurazioneUnitaMisura.Lista.Add(header.RifConfigurazioneUnitaMisura);
                }
                // Second pass over the rows. It merges row children into the exchange, adds
                // suppliers, loads shelf details, clears purchase amounts when asked, and collects
                // blob paths.
                foreach (var item1 in header.Righe)
                {

                    // These collections are merged with UnionWith rather than appended to a Lista,
                    // as are the CAD handles and connections below.
                    CurrentExchange.ProprietaIstanzaRigaOfferta.UnionWith(item1.Proprieta);

                    CurrentExchange.CadHandleRigaOfferta.UnionWith(item1.CadHandles);
                    if (item1.RifFornitore is not null)
                    {
                        // Suppliers go into the same Anagrafica list as the quote customers.
                        CurrentExchange.Anagrafica.Lista.Add(item1.RifFornitore);
                    }
                    CurrentExchange.AllacciamentoRigaOfferta.UnionWith(item1.Allacciamenti);
                    // The handles and properties of each connection of the row are merged into
                    // their own exchange collections.
                    foreach (AllacciamentoRigaOfferta allacci in item1.Allacciamenti)
                    {
                        CurrentExchange.CadHandleAllacciamento.UnionWith(allacci.CadHandles);

                        CurrentExchange.ProprietaIstanzaAllacciamentoRigaOfferta.UnionWith(allacci.Proprieta);


                    }
                    // Shelf rows need their shelf instance with every element, its next element
                    // and its four linked articles. These come from an extra query per shelf row.
                    if (item1.TipoRigaGenerico == RowType.Shelf)
                    {


                        var rigaW = context.OfferteRighe
                            .Include(x => x.RifScaffaleIstanza.Elementi.Select(y => y.Next))
                            .Include(x => x.RifScaffaleIstanza.Elementi.Select(y => y.RifArticoloCrociera))
                            .Include(x => x.RifScaffaleIstanza.Elementi.Select(y => y.RifArticoloFianco))
                            .Include(x => x.RifScaffaleIstanza.Elementi.Select(y => y.RifArticoloGiunzione))
                            .Include(x => x.RifScaffaleIstanza.Elementi.Select(y => y.RifArticoloMensola))
                          .FirstOrDefault(x => x.Id == item1.Id);
                        // Sets both the navigation and its id, so they agree. Both become null
                        // when the row is not found again or has no shelf instance.
                        item1.RifScaffaleIstanza = rigaW?.RifScaffaleIstanza;
                        item1.RifScaffaleIstanza_Id = item1.RifScaffaleIstanza?.Id;
                    }

                    // The row objects are the same ones already added to OffertaRiga.Lista, so the
                    // exported rows carry the 0. For example, a row with ImportoAcquisto 120 is
                    // exported as 0 when importCosts is false.
                    if (!importCosts)
                        item1.ImportoAcquisto = 0;

                    // File paths are collected only for rows without an article or whose article
                    // brand is Custom. Rows of other brands add nothing to listaBlob.
                    if (item1.RifArticolo == null || item1.RifArticolo.RifBrand.Tipo == TipoBrand.Custom)
                    {
                        // The folder is the brand's LibraryFolder. For rows without an article it
                        // is replaced just below by Resource.ACTIVEBROCHURE.
                        var foldername = item1.RifArticolo?.RifBrand.LibraryFolder;

                        if (item1.RifArticolo == null)
                        {
                            foldername = Resource.ACTIVEBROCHURE;
                        }

                        // Each non-blank file name becomes a path by formatting the matching
                        // Resource pattern with the folder and the name. Null, empty or whitespace
                        // names are skipped, and nothing removes duplicates when rows share a
                        // file.
                        if (!String.IsNullOrWhiteSpace(item1.Filedwg))
                        {
                            listaBlob.Add(String.Format(Resource.ARTICOLODWGFILENAMEPATH, foldername, item1.Filedwg));
                        }

                        // Photo file, formatted with the same folder as the drawing file.
                        if (!String.IsNullOrWhiteSpace(item1.Filephoto))
                        {
                            listaBlob.Add(String.Format(Resource.ARTICOLOPHOTOFILENAMEPATH, foldername, item1.Filephoto));
                        }
                        // Rfa file, formatted the same way.
                        if (!String.IsNullOrWhiteSpace(item1.FileRfa))
                        {
                            listaBlob.Add(String.Format(Resource.ARTICOLORFAFILENAMEPATH, foldername, item1.FileRfa));
                        }
                        // The technics file has two forms. Without an article it uses the folder
                        // pattern like the other files. With an article it uses the full pattern,
                        // with the article's own LibraryFolder instead of the brand's, plus a
                        // language.
                        if (!String.IsNullOrWhiteSpace(item1.Filetechnics))
                        {
                            if (item1.RifArticolo == null)
                            {
                                listaBlob.Add(String.Format(Resource.ARTICOLOTECHNICSFILENAMEPATH, foldername, item1.Filetechnics));
                            }
                            else
                            {
                                // Defaults to Resource.IT and is overridden by the quote
                                // language's DescrizioneBreve when the row's quote and its
                                // language are both set.
                                string lingua = Resource.IT;
                                if (item1.RifIdOfferta != null)
                                {
                                    if (item1.RifIdOfferta.RifLanguage != null)
                                    {
                                        lingua = item1.RifIdOfferta.RifLanguage.DescrizioneBreve;
                                    }
                                }
                                if (item1.RifArticolo != null)
                                {
                                    // Path.GetFileName keeps only the last segment of the stored
                                    // name. For example, "docs/a.pdf" becomes "a.pdf" before
                                    // formatting.
                                    listaBlob.Add(String.Format(Resource.ARTICOLOTECHNICSFILENAMEPATHFULL, item1.RifArticolo.LibraryFolder, lingua, Path.GetFileName(item1.Filetechnics)));

                                }
                            }
                        }
                    }
                }

            }
            

            // The code of the last id in ids, or an empty string when the list was empty.
            return offerCode;
        }

    }
}
