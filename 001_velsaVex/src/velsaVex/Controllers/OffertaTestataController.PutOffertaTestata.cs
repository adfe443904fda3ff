/*
 * Updates one offer header from a client-sent object graph and saves it through Entity Framework.
 * PutOffertaTestata loads the tracked offer with its related data and maps each incoming reference
 * onto a tracked database instance: Informazione lookups, country, client, address, language, unit
 * configuration and currency. It may create a new client together with its addresses, contacts and
 * banks, then copies the scalar values. It then reconciles the child collections (properties,
 * additional costs, user permissions, attachments, price lists) by adding, updating and removing
 * items. Automatic change detection is off for the whole update and restored in a finally block,
 * so one explicit DetectChanges call before the last save picks up the edits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using DocumentFormat.OpenXml.Office2010.Excel;
using System.Runtime.InteropServices;
using System.Configuration;
using velsaVex.DataExchange;
using System.Data.Entity.Core;
using iQuoteResources;


namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// PUT handler for one offer. It returns 400 when the ids disagree or the model state is
        /// invalid. It returns 404 when no offer has that id, either before any change or when a
        /// concurrency failure finds the row gone. It returns 204 on success, and 500 with body
        /// 3197 for any other exception, including the rethrown concurrency error. A new client and
        /// its children are saved by their own SaveChanges calls before the final save, so those
        /// rows are already stored when a later step throws.
        /// </summary>
        public IHttpActionResult PutOffertaTestata(Guid id, OffertaTestata record)
        {
            // The outer try covers everything, so every exception ends in the logging catch at the
            // bottom, including one rethrown by the concurrency handler.
            try
            {
                // The route id and the body id must agree; a mismatch returns 400 before the
                // database is read.
                if (id != record.Id)
                {
                    return BadRequest();
                }
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                // db.Entry on an object the context does not track gives an entry in the Detached
                // state; in that case the stored offer is loaded below and edited instead of
                // attaching the incoming graph.
                var entity = db.Entry(record);
                // The current setting is kept so the finally block can restore it. With automatic
                // detection off, reference and collection edits below are only noticed at the
                // explicit DetectChanges call before the last save. Add still marks new entities
                // as Added directly, and the intermediate saves rely on that.
                bool autoDetect = db.Configuration.AutoDetectChangesEnabled;
                db.Configuration.AutoDetectChangesEnabled = false;

                try
                {
                    // When the record is already tracked, entity stays on it and the reload is
                    // skipped.
                    if (entity.State == EntityState.Detached)
                    {
                        // Eager-loads the offer with every reference and collection that the
                        // comparisons below read, so the old values are in memory when they are
                        // compared with the record and each collection can be reconciled item by
                        // item. Repeated Include calls for the same collection do no harm; each
                        // longer path adds one level, for example Proprieta and then
                        // Proprieta.Proprieta.Descrizioni.
                        var attachedEntities = db.OfferteTestata.Include(n => n.AnaCliente)
                            .Include(n => n.AnaClienteIndirizzo).Include(n => n.AnaClienteIndirizzo.RifCountry)
                            .Include(n => n.Listini).Include(n => n.Listini.Select(y => y.Listino))
                            .Include(n => n.Listini).Include(n => n.Listini.Select(y => y.ListinoCosto))
                            .Include(n => n.Proprieta).Include(n => n.Proprieta.Select(y => y.Proprieta))
                            .Include(n => n.Proprieta).Include(n => n.Proprieta.Select(y => y.Proprieta.ValoriAmmissibiliProprieta))
                            .Include(n => n.Proprieta).Include(n => n.Proprieta.Select(y => y.Proprieta.Descrizioni))
                            .Include(n => n.Proprieta).Include(n => n.Proprieta.Select(y => y.Proprieta.StrValue.Descrizioni))
                            .Include(n => n.Proprieta).Include(n => n.Proprieta.Select(y => y.StrValue))
                            .Include(n => n.Proprieta).Include(n => n.Proprieta.Select(y => y.StrValue.Descrizioni))
                            .Include(n => n.PermessiUtente).Include(n => n.PermessiUtente.Select(y => y.Permesso))
                            .Include(n => n.PermessiUtente).Include(n => n.PermessiUtente.Select(y => y.Utente))
                            .Include(n => n.CostiAggiuntivi).Include(n => n.CostiAggiuntivi.Select(y => y.Descrizione_Informazione))
                            .Include(n => n.Allegati)
                            .Include(n => n.Allegati.Select(y => y.UtenteCreazione))
                            .Include(n => n.Allegati.Select(y => y.UtenteModifica))
                            .Include(n => n.Allegati.Select(y => y.Parent))
                            .Include(n => n.Valuta).Include(n => n.RifLanguage).Include(n => n.RifConfigurazioneUnitaMisura)
                            .Include(n => n.DefAlimentazione_Informazione).Include(n => n.DefConsegna_Informazione).Include(n => n.DefGaranzia_Informazione)
                            .Include(n => n.DefImballo_Informazione).Include(n => n.DefInstallazione_Informazione).Include(n => n.DefLavoroRichiesto_Informazione)
                            .Include(n => n.DefOneriBancari_Informazione).Include(n => n.DefPagamento_Informazione).Include(n => n.DefPersonalizz1_InfoEtichetta)
                            .Include(n => n.DefPersonalizz1_Informazione).Include(n => n.DefPersonalizz2_InfoEtichetta).Include(n => n.DefPersonalizz2_Informazione)
                            .Include(n => n.DefPersonalizz3_InfoEtichetta).Include(n => n.DefPersonalizz3_Informazione).Include(n => n.DefPersonalizz4_InfoEtichetta)
                            .Include(n => n.DefPersonalizz4_Informazione).Include(n => n.DefPorto_Informazione).Include(n => n.DefResa_Informazione)
                            .Include(n => n.DefRicambistica_Informazione).Include(n => n.DefSupervisione_Informazione)
                            .Include(n => n.DefTipoCliente1_Informazione).Include(n => n.DefTipoCliente2_Informazione).Include(n => n.DefTipoPrezzo_Informazione)
                            .Include(n => n.DefTrasporto_Informazione).Include(n => n.Defvalidita_Informazione).Include(n => n.StatoOffertaDescr_Informazione)
                            .Include(n => n.DefCommerciale_Informazione)
                            .Include(n => n.DefOperatore_Informazione)
                            .Include(n => n.RifCountry)
                            .Where(n => n.Id == record.Id);

                        // Count and First each send the query to the database; a count of zero
                        // means no stored offer has this id, and the method returns 404 with
                        // nothing changed.
                        if (attachedEntities.Count() != 0)
                        {
                            entity = db.Entry(attachedEntities.First());
                        }
                        else
                        {
                            return NotFound();
                        }
                    }

                    // Holds the ids of every Informazione the record references, so that all of
                    // them can be fetched with a single query. The set drops repeats, so two
                    // fields that point to the same Informazione add one id.
                    HashSet<Guid> elencoInformazioni = new HashSet<Guid>();
                    // Null references are skipped, so a lookup field the client left empty adds
                    // nothing to the set.
                    var addInformazioni = new Action<Informazione>(o =>
                    {
                        if (o != null)
                        {
                            elencoInformazioni.Add(o.Id);
                        }
                    });

                    // Every lookup field of the offer is collected here; the same fields are
                    // compared one by one further down.
                    addInformazioni(record.DefAlimentazione_Informazione);
                    addInformazioni(record.DefConsegna_Informazione);
                    addInformazioni(record.DefGaranzia_Informazione);
                    addInformazioni(record.DefImballo_Informazione);
                    addInformazioni(record.DefInstallazione_Informazione);
                    addInformazioni(record.DefLavoroRichiesto_Informazione);
                    addInformazioni(record.DefOneriBancari_Informazione);
                    addInformazioni(record.DefPagamento_Informazione);
                    addInformazioni(record.DefPersonalizz1_InfoEtichetta);
                    addInformazioni(record.DefPersonalizz1_Informazione);
                    addInformazioni(record.DefPersonalizz2_InfoEtichetta);
                    addInformazioni(record.DefPersonalizz2_Informazione);
                    addInformazioni(record.DefPersonalizz3_InfoEtichetta);
                    addInformazioni(record.DefPersonalizz3_Informazione);
                    addInformazioni(record.DefPersonalizz4_InfoEtichetta);
                    addInformazioni(record.DefPersonalizz4_Informazione);
                    addInformazioni(record.DefPorto_Informazione);
                    addInformazioni(record.DefResa_Informazione);
                    addInformazioni(record.DefRicambistica_Informazione);
                    addInformazioni(record.DefSupervisione_Informazione);
                    addInformazioni(record.DefTipoCliente1_Informazione);
                    addInformazioni(record.DefTipoCliente2_Informazione);
                    addInformazioni(record.DefTipoPrezzo_Informazione);
                    addInformazioni(record.DefTrasporto_Informazione);
                    addInformazioni(record.Defvalidita_Informazione);
                    addInformazioni(record.StatoOffertaDescr_Informazione);
                    addInformazioni(record.DefCommerciale_Informazione);
                    addInformazioni(record.DefOperatore_Informazione);
                    addInformazioni(record.DefConsulente_Informazione);

                    // Cost descriptions are gathered too; a null cost entry passes null through
                    // the null-conditional access, and that null is then ignored.
                    if (record.CostiAggiuntivi != null)
                    {
                        foreach (var costo in record.CostiAggiuntivi)
                        {
                            addInformazioni(costo?.Descrizione_Informazione);
                        }
                    }

                    // One query loads every referenced Informazione and indexes it by Id; with an
                    // empty set the query is skipped and an empty dictionary is used. Ids that are
                    // not in the database are simply absent from the dictionary.
                    Dictionary<Guid, Informazione> attachedInformazioni = (elencoInformazioni.Count > 0) ? db.Informazioni.Where(n => elencoInformazioni.Contains(n.Id)).ToDictionary(n => n.Id) : new Dictionary<Guid, Informazione>();

                    // Maps an incoming Informazione to the tracked instance with the same Id. Null
                    // stays null, and an id missing from the dictionary returns the incoming
                    // object itself. Example: an incoming object with Id X that is found in the
                    // dictionary yields the tracked X, so the offer points to the existing row.
                    var aggiornaInformazioni = new Func<Informazione, Informazione>(o =>
                    {
                        if (o == null)
                        {
                            return null;
                        }

                        if (attachedInformazioni.TryGetValue(o.Id, out Informazione attachedVal))
                        {
                            return attachedVal;
                        }
                        else
                        {
                            return o;
                        }
                    });

                    // Compares the stored reference o with the incoming n by nullable Id and calls
                    // the setter a only when they differ. Examples: stored A and incoming A does
                    // nothing; stored A and incoming B passes tracked B; stored A and incoming
                    // null passes null and clears the link; both null does nothing.
                    var verificaInformazioni = new Action<Informazione, Informazione, Action<Informazione>>((o, n, a) =>
                    {
                        if (o?.Id != n?.Id)
                        {
                            a(aggiornaInformazioni(n));
                        }
                    });

                    // Each call handles one lookup field, and each setter lambda writes to the
                    // tracked offer, never to record.
                    verificaInformazioni(entity.Entity.DefAlimentazione_Informazione, record.DefAlimentazione_Informazione, n => entity.Entity.DefAlimentazione_Informazione = n);
                    verificaInformazioni(entity.Entity.DefConsegna_Informazione, record.DefConsegna_Informazione, n => entity.Entity.DefConsegna_Informazione = n);
                    verificaInformazioni(entity.Entity.DefGaranzia_Informazione, record.DefGaranzia_Informazione, n => entity.Entity.DefGaranzia_Informazione = n);
                    verificaInformazioni(entity.Entity.DefImballo_Informazione, record.DefImballo_Informazione, n => entity.Entity.DefImballo_Informazione = n);
                    verificaInformazioni(entity.Entity.DefInstallazione_Informazione, record.DefInstallazione_Informazione, n => entity.Entity.DefInstallazione_Informazione = n);
                    verificaInformazioni(entity.Entity.DefLavoroRichiesto_Informazione, record.DefLavoroRichiesto_Informazione, n => entity.Entity.DefLavoroRichiesto_Informazione = n);
                    verificaInformazioni(entity.Entity.DefOneriBancari_Informazione, record.DefOneriBancari_Informazione, n => entity.Entity.DefOneriBancari_Informazione = n);
                    verificaInformazioni(entity.Entity.DefPagamento_Informazione, record.DefPagamento_Informazione, n => entity.Entity.DefPagamento_Informazione = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz1_InfoEtichetta, record.DefPersonalizz1_InfoEtichetta, n => entity.Entity.DefPersonalizz1_InfoEtichetta = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz1_Informazione, record.DefPersonalizz1_Informazione, n => entity.Entity.DefPersonalizz1_Informazione = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz2_InfoEtichetta, record.DefPersonalizz2_InfoEtichetta, n => entity.Entity.DefPersonalizz2_InfoEtichetta = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz2_Informazione, record.DefPersonalizz2_Informazione, n => entity.Entity.DefPersonalizz2_Informazione = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz3_InfoEtichetta, record.DefPersonalizz3_InfoEtichetta, n => entity.Entity.DefPersonalizz3_InfoEtichetta = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz3_Informazione, record.DefPersonalizz3_Informazione, n => entity.Entity.DefPersonalizz3_Informazione = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz4_InfoEtichetta, record.DefPersonalizz4_InfoEtichetta, n => entity.Entity.DefPersonalizz4_InfoEtichetta = n);
                    verificaInformazioni(entity.Entity.DefPersonalizz4_Informazione, record.DefPersonalizz4_Informazione, n => entity.Entity.DefPersonalizz4_Informazione = n);
                    verificaInformazioni(entity.Entity.DefPorto_Informazione, record.DefPorto_Informazione, n => entity.Entity.DefPorto_Informazione = n);
                    verificaInformazioni(entity.Entity.DefResa_Informazione, record.DefResa_Informazione, n => entity.Entity.DefResa_Informazione = n);
                    verificaInformazioni(entity.Entity.DefRicambistica_Informazione, record.DefRicambistica_Informazione, n => entity.Entity.DefRicambistica_Informazione = n);
                    verificaInformazioni(entity.Entity.DefSupervisione_Informazione, record.DefSupervisione_Informazione, n => entity.Entity.DefSupervisione_Informazione = n);
                    verificaInformazioni(entity.Entity.DefTipoCliente1_Informazione, record.DefTipoCliente1_Informazione, n => entity.Entity.DefTipoCliente1_Informazione = n);
                    verificaInformazioni(entity.Entity.DefTipoCliente2_Informazione, record.DefTipoCliente2_Informazione, n => entity.Entity.DefTipoCliente2_Informazione = n);
                    verificaInformazioni(entity.Entity.DefTipoPrezzo_Informazione, record.DefTipoPrezzo_Informazione, n => entity.Entity.DefTipoPrezzo_Informazione = n);
                    verificaInformazioni(entity.Entity.DefTrasporto_Informazione, record.DefTrasporto_Informazione, n => entity.Entity.DefTrasporto_Informazione = n);
                    verificaInformazioni(entity.Entity.Defvalidita_Informazione, record.Defvalidita_Informazione, n => entity.Entity.Defvalidita_Informazione = n);
                    verificaInformazioni(entity.Entity.StatoOffertaDescr_Informazione, record.StatoOffertaDescr_Informazione, n => entity.Entity.StatoOffertaDescr_Informazione = n);
                    verificaInformazioni(entity.Entity.DefCommerciale_Informazione, record.DefCommerciale_Informazione, n => entity.Entity.DefCommerciale_Informazione = n);
                    verificaInformazioni(entity.Entity.DefOperatore_Informazione, record.DefOperatore_Informazione, n => entity.Entity.DefOperatore_Informazione = n);
                    verificaInformazioni(entity.Entity.DefConsulente_Informazione, record.DefConsulente_Informazione, n => entity.Entity.DefConsulente_Informazione = n);

                    // The three clauses cover a changed id, a country added and a country removed;
                    // when both are null or share an id, nothing happens.
                    if ((entity.Entity.RifCountry != null && record.RifCountry != null && entity.Entity.RifCountry.Id != record.RifCountry.Id) ||
                        (entity.Entity.RifCountry == null && record.RifCountry != null) ||
                        (entity.Entity.RifCountry != null && record.RifCountry == null))
                    {
                        // The lookup uses a nullable id. When the record has no country, the
                        // comparison with null matches no row and FirstOrDefault gives null, which
                        // clears the stored country. A non-null id missing from the table also
                        // ends as null.
                        var reCountry = record.RifCountry?.Id;
                        entity.Entity.RifCountry = db.Countries.Where(n => (Guid?)n.Id == reCountry).FirstOrDefault();
                    }
                    // Taken together, the two clauses hold exactly when record.AnaCliente is
                    // non-null, so the client is reloaded whenever one is sent, changed or not. If
                    // its id is not in the table the result is null, and that sends the code into
                    // the new-client branch below.
                    if ((entity.Entity.AnaCliente != null && record.AnaCliente != null) ||
                        (entity.Entity.AnaCliente == null && record.AnaCliente != null))
                    {
                        entity.Entity.AnaCliente = db.Anagrafiche.Where(n => n.Id == record.AnaCliente.Id).FirstOrDefault();
                    }

                    // Same rule as for the client: any address that is sent is reloaded by id, and
                    // an unknown id leaves the reference null.
                    if ((entity.Entity.AnaClienteIndirizzo != null && record.AnaClienteIndirizzo != null) ||
                        (entity.Entity.AnaClienteIndirizzo == null && record.AnaClienteIndirizzo != null))
                    {
                        entity.Entity.AnaClienteIndirizzo = db.AnagraficheIndirizzi.Where(n => n.Id == (record.AnaClienteIndirizzo.Id)).FirstOrDefault();
                    }


                    // The client counts as new when the record carries one but no stored client
                    // was found for it above, or the stored one has the empty Guid as id. Example:
                    // a client typed into the form with an id unknown to the database makes the
                    // lookup above return null, so this branch inserts it.
                    if (record.AnaCliente != null && (entity.Entity.AnaCliente == null || entity.Entity.AnaCliente.Id == Guid.Empty))
                    {
                        // The child collections are set aside and cleared on the client before
                        // Add, so adding the client does not add them as part of its graph. Each
                        // is added separately below, once the client exists and its id can be set
                        // on them. Null collections become empty lists, so the loops then do
                        // nothing.
                        var addIndirizziClienti = record.AnaCliente.Indirizzi ?? new List<AnagraficaIndirizzo>();
                        var addContattiClienti = record.AnaCliente.Contatti ?? new List<AnagraficaContatto>();
                        var addBancheClienti = record.AnaCliente.Banche ?? new List<AnagraficaBanca>();
                        record.AnaCliente.Indirizzi = null;
                        record.AnaCliente.Contatti = null;
                        record.AnaCliente.Banche = null;
                        // The client's own workgroup is used when it names one found in the
                        // database; otherwise the offer's workgroup is looked up and used.
                        var workgroup = record.AnaCliente.Workgroup == null ? null : db.Workgroups.Where(n => n.Id == record.AnaCliente.Workgroup.Id).FirstOrDefault();
                        if(workgroup == null)
                        {
                            workgroup = db.Workgroups.Where(n => n.Id == record.Workgroup.Id).FirstOrDefault();
                        }
                        record.AnaCliente.Workgroup = workgroup;
                        // The new client is stamped with the context's current tenant before it is
                        // inserted.
                        record.AnaCliente.Tenant = db.CurrentTenant;
                        db.Anagrafiche.Add(record.AnaCliente);
                        // The first save stores the client alone. It is then read back by id, and
                        // its id goes into AnaCliente_Id, a scalar that SetValues later copies
                        // onto the tracked offer.
                        db.SaveChanges();
                        record.AnaCliente = db.Anagrafiche.Where(n => n.Id == record.AnaCliente.Id).FirstOrDefault();
                        record.AnaCliente_Id = record.AnaCliente.Id;

                        // sposto indirizzi su testata
                        foreach (var el in addIndirizziClienti)
                        {
                            // Each address takes the country of the offer's chosen address, looked
                            // up by id, whatever country the address itself carried; a missing
                            // country id gives null.
                            el.Anagrafica = entity.Entity.AnaCliente;
                            el.Anagrafica_Id = record.AnaCliente.Id;
                            var reCountry1 = record.AnaClienteIndirizzo?.RifCountry?.Id;
                            el.RifCountry = db.Countries.Where(n => (Guid?)n.Id == reCountry1).FirstOrDefault();
                            el.RifCountry_Id = el.RifCountry?.Id;
                            db.AnagraficheIndirizzi.Add(el);
                        }
                        // The second save stores the addresses so that the query below can find
                        // the client's main address among them.
                        db.SaveChanges();
                        // With no chosen address, or one whose id is the empty Guid, the client's
                        // address of type Principale is taken, or null if there is none. Otherwise
                        // the chosen address is reloaded by id. In both cases
                        // AnaClienteIndirizzo_Id follows the loaded object and is null when
                        // nothing is found.
                        if (record.AnaClienteIndirizzo == null || record.AnaClienteIndirizzo.Id == Guid.Empty)
                        {
                            record.AnaClienteIndirizzo = db.AnagraficheIndirizzi.Where(n => n.Anagrafica.Id == record.AnaCliente.Id && n.Type == TipoIndirizzo.Principale).FirstOrDefault();
                            record.AnaClienteIndirizzo_Id = record.AnaClienteIndirizzo?.Id;
                        }
                        else
                        {
                            record.AnaClienteIndirizzo = db.AnagraficheIndirizzi.Where(n => n.Id == record.AnaClienteIndirizzo.Id).FirstOrDefault();
                            record.AnaClienteIndirizzo_Id = record.AnaClienteIndirizzo?.Id;
                        }

                        //sposto contatti su testata
                        foreach (var el in addContattiClienti)
                        {
                            // Contacts only receive the link to the new client; unlike addresses
                            // and banks, no country is set on them.
                            el.Anagrafica = record.AnaCliente;
                            el.Anagrafica_Id = record.AnaCliente.Id;
                            db.AnagraficheContatti.Add(el);
                        }

                        //sposto banche su testata
                        foreach (var el in addBancheClienti)
                        {
                            el.Anagrafica = record.AnaCliente;
                            el.Anagrafica_Id = record.AnaCliente.Id;
                            // Banks, like addresses, take the country of the offer's chosen
                            // address rather than any country of their own.
                            var reCountry1 = record.AnaClienteIndirizzo?.RifCountry?.Id;
                            el.RifCountry = db.Countries.Where(n => (Guid?)n.Id == reCountry1).FirstOrDefault();
                            el.RifCountry_Id = el.RifCountry?.Id;
                            db.AnagraficheBanche.Add(el);
                        }

                        // The third save stores the contacts and banks together.
                        db.SaveChanges();

                        // The lists set aside earlier are put back on the record's client, so the
                        // graph again holds what was sent, now linked to the client.
                        record.AnaCliente.Banche = addBancheClienti;
                        record.AnaCliente.Contatti = addContattiClienti;
                        record.AnaCliente.Indirizzi = addIndirizziClienti;
                    }
                    else
                    {
                        // For an existing client, the incoming scalar fields are written onto the
                        // tracked client instance, so the save updates the client row itself and
                        // not only the offer's link to it. The client's collections, workgroup and
                        // tenant are left as they are.
                        if (record.AnaCliente != null)
                        {
                            var cliente = record.AnaCliente;
                            if (entity.Entity.AnaCliente == null)
                            {
                                entity.Entity.AnaCliente = new Anagrafica();
                            }
                            var entityAnagrafica = entity.Entity.AnaCliente;
                            entityAnagrafica.Codice = cliente.Codice;
                            entityAnagrafica.Codicefiscale = cliente.Codicefiscale;
                            entityAnagrafica.Email = cliente.Email;
                            entityAnagrafica.Partitaiva = cliente.Partitaiva;
                            entityAnagrafica.Ragionesociale = cliente.Ragionesociale;
                            entityAnagrafica.Telefax = cliente.Telefax;
                            entityAnagrafica.Telefono = cliente.Telefono;
                            entityAnagrafica.Website = cliente.Website;
                            entityAnagrafica.Pec = cliente.Pec;
                            entityAnagrafica.Sdi = cliente.Sdi;
                            entityAnagrafica.Mobile = cliente.Mobile;
                            entityAnagrafica.KeyAccountCode = cliente.KeyAccountCode;
                        }
                        // The chosen address is handled the same way. Its fields are copied onto
                        // the tracked address, and the country is looked up by the address's own
                        // country id, so a missing or unknown id clears it.
                        if (record.AnaClienteIndirizzo != null)
                        {
                            var indirizzo = record.AnaClienteIndirizzo;
                            if (entity.Entity.AnaClienteIndirizzo == null)
                            {
                                entity.Entity.AnaClienteIndirizzo = new AnagraficaIndirizzo();
                            }
                            var entityIndirizzo = entity.Entity.AnaClienteIndirizzo;
                            entityIndirizzo.Annotazioni = indirizzo.Annotazioni;
                            entityIndirizzo.Cap = indirizzo.Cap;
                            entityIndirizzo.Indirizzo = indirizzo.Indirizzo;
                            entityIndirizzo.Intestazione = indirizzo.Intestazione;
                            entityIndirizzo.Localita = indirizzo.Localita;
                            var reCountry1 = indirizzo.RifCountry?.Id;
                            entityIndirizzo.RifCountry = db.Countries.Where(n => (Guid?)n.Id == reCountry1).FirstOrDefault();
                            entityIndirizzo.Nominativo = indirizzo.Nominativo;
                            entityIndirizzo.Provincia = indirizzo.Provincia;
                            entityIndirizzo.Sigla = indirizzo.Sigla;
                        }
                    }

                    // The language is switched only when its id differs or a language is added;
                    // this block leaves the stored language untouched when the record has none.
                    // RefreshOfferDescriptions runs with the new language id before the reference
                    // changes and before the final save.
                    if ((entity.Entity.RifLanguage != null && record.RifLanguage != null && entity.Entity.RifLanguage.Id != record.RifLanguage.Id) ||
                         (entity.Entity.RifLanguage == null && record.RifLanguage != null))
                    {
                        RefreshOfferDescriptions(record.Id, record.RifLanguage.Id);
                        entity.Entity.RifLanguage = db.Lingue.Where(n => n.Id == record.RifLanguage.Id).FirstOrDefault();
                    }

                    // Same change test for the unit-of-measure configuration; the nullable id is
                    // looked up, and an unknown id gives null.
                    if ((entity.Entity.RifConfigurazioneUnitaMisura != null && record.RifConfigurazioneUnitaMisura != null && entity.Entity.RifConfigurazioneUnitaMisura.Id != record.RifConfigurazioneUnitaMisura.Id) ||
                         (entity.Entity.RifConfigurazioneUnitaMisura == null && record.RifConfigurazioneUnitaMisura != null))
                    {
                        var configurazioneUnitaMisuraId = record.RifConfigurazioneUnitaMisura?.Id;
                        entity.Entity.RifConfigurazioneUnitaMisura = db.ConfigurazioniUnitaMisura.Where(n => n.Id == configurazioneUnitaMisuraId).FirstOrDefault();
                    }

                    // A change of the rounding setting makes every line of the offer recompute its
                    // amounts. The lines are loaded fresh from the database, leaving out those in
                    // status Cancellato. Because they are tracked by the context, their new
                    // amounts are written by the final save.
                    if (entity.Entity.ArrotondaDecimaliNormalized != record.ArrotondaDecimaliNormalized)
                    {
                        record.Righe = db.OfferteRighe.Where(y => 
                           y.Status != Stato.Cancellato && y.RifIdOfferta.Id == record.Id
                        ).ToList();

                        foreach(var el in record.Righe)
                        {
                            // NaN amounts are reset to 0.0 before the recomputation, while a null
                            // amount is tested as 0.0 and so stays null. Example: an
                            // ImportoListino of NaN becomes 0.0, and one of null is left as null.
                            if(double.IsNaN(el.ImportoListino ?? 0.0))
                            {
                                el.ImportoListino = 0.0;
                            }

                            if (double.IsNaN(el.ImportoAcquisto ?? 0.0))
                            {
                                el.ImportoAcquisto = 0.0;
                            }

                            // Recomputes the unit and total amounts with the rounding setting
                            // taken from the record, not the stored one.
                            el.CalcolaImportiUnitarioTotale(record.ArrotondaDecimaliNormalized);
                        }
                    }

                    // The currency follows the same change test; a record without a currency
                    // leaves this reference as it is.
                    if ((entity.Entity.Valuta != null && record.Valuta != null && entity.Entity.Valuta.Id != record.Valuta.Id) ||
                        (entity.Entity.Valuta == null && record.Valuta != null))
                    {
                        entity.Entity.Valuta = db.Valute.Where(n => n.Id == record.Valuta.Id).FirstOrDefault();
                    }

                    // The modification time is set on record before SetValues, so it is among the
                    // values copied onto the stored offer.
                    record.DataModifica = DateTime.Now;
                    // Copies the record's scalar property values onto the tracked offer.
                    // References and collections are not copied this way, which is why they are
                    // mapped one by one above and reconciled below.
                    entity.CurrentValues.SetValues(record);

                    //entity proprietà personalizzate
                    if (record.Proprieta != null)
                    {
                        // Properties are reconciled only when the record sends a collection: null
                        // leaves them as they are, while an empty list removes them all. Items are
                        // matched by the id of their Proprieta definition. Additions and removals
                        // are collected first and applied after the loops, because changing a
                        // collection while it is being enumerated throws.
                        var proprietaToAdd = new List<ProprietaIstanzaTestataOfferta>();
                        var proprietaToRemove = new List<ProprietaIstanzaTestataOfferta>();
                        foreach (var persProp in entity.Entity.Proprieta)
                        {
                            if (persProp != null)
                            {
                                // An item whose Proprieta is null matches any incoming item whose
                                // Proprieta is also null, because null equals null; when several
                                // items match, First is used.
                                var resultCheck = record.Proprieta.Where(n => n.Proprieta?.Id == persProp.Proprieta?.Id);
                                if (resultCheck.Count() > 0)
                                {
                                    var originalVal = resultCheck.First();
                                    persProp.DateValue = originalVal.DateValue;
                                    persProp.DblValue = originalVal.DblValue;
                                    persProp.IntValue = originalVal.IntValue;
                                    persProp.ValueType = originalVal.ValueType;
                                    persProp.StrValue = originalVal.StrValue;
                                    if(originalVal.Proprieta == null)
                                    {
                                        persProp.Proprieta = null;
                                    }
                                    else
                                    {
                                        // The definition is reloaded only when its id changed, so
                                        // an unchanged one keeps the tracked instance.
                                        if(persProp.Proprieta == null || !persProp.Proprieta.Id.Equals(originalVal.Proprieta.Id))
                                        {
                                            persProp.Proprieta = db.Proprieta.Where(n => n.Id == originalVal.Proprieta.Id).FirstOrDefault();
                                        }
                                    }
                                }
                                else
                                {
                                    proprietaToRemove.Add(persProp);
                                }
                            }
                        }

                        foreach (var tmpCont in record.Proprieta)
                        {
                            var contatto = tmpCont;
                            if (contatto != null)
                            {
                                // Incoming items with no stored match are new. Their link back to
                                // the offer is cleared and their definition is swapped for the
                                // tracked one; adding them to the collection then ties them to
                                // this offer.
                                if (entity.Entity.Proprieta.Where(n => n.Proprieta?.Id == contatto.Proprieta?.Id).Count() == 0)
                                {
                                    contatto.TestataOfferta = null;
                                    if (contatto.Proprieta != null)
                                    {
                                        contatto.Proprieta = db.Proprieta.Where(n => n.Id == contatto.Proprieta.Id).FirstOrDefault();
                                    }
                                    proprietaToAdd.Add(contatto);
                                }
                            }
                        }

                        foreach (var e in proprietaToAdd)
                        {
                            entity.Entity.Proprieta.Add(e);
                        }

                        foreach (var e in proprietaToRemove)
                        {
                            entity.Entity.Proprieta.Remove(e);
                        }
                    }

                    //entity Costi Aggiuntivi
                    if (record.CostiAggiuntivi != null)
                    {
                        // Additional costs follow the same add, update and remove pattern, matched
                        // by the id of their Descrizione_Informazione. Two costs with the same
                        // description, or two without one, count as one match, and First wins.
                        var ccAdd = new List<CostoAggiuntivo>();
                        var ccRem = new List<CostoAggiuntivo>();
                        foreach (var costiAggiuntivi in entity.Entity.CostiAggiuntivi)
                        {
                            if (costiAggiuntivi != null)
                            {
                                var resultCheck = record.CostiAggiuntivi.Where(n => n.Descrizione_Informazione?.Id == costiAggiuntivi.Descrizione_Informazione?.Id);
                                if (resultCheck.Count() > 0)
                                {
                                    var originalVal = resultCheck.First();
                                    // A matched cost takes the incoming text, amounts and
                                    // formulas; its description reference is reloaded only when
                                    // the id changed.
                                    costiAggiuntivi.Descrizione = originalVal.Descrizione;
                                    if(originalVal.Descrizione_Informazione == null)
                                    {
                                        costiAggiuntivi.Descrizione_Informazione = null;
                                    }
                                    else
                                    {
                                        if(costiAggiuntivi.Descrizione_Informazione == null || !costiAggiuntivi.Descrizione_Informazione.Id.Equals(originalVal.Descrizione_Informazione.Id))
                                        {
                                            costiAggiuntivi.Descrizione_Informazione = db.Informazioni.Where(n => n.Id == originalVal.Descrizione_Informazione.Id).FirstOrDefault();
                                        }
                                    }
                                    costiAggiuntivi.Costo = originalVal.Costo;
                                    costiAggiuntivi.Vendita = originalVal.Vendita;
                                    costiAggiuntivi.FormulaCosto = originalVal.FormulaCosto;
                                    costiAggiuntivi.FormulaVendita = originalVal.FormulaVendita;
                                }
                                else
                                {
                                    ccRem.Add(costiAggiuntivi);
                                }
                            }
                        }

                        foreach (var costiAggiuntivi in record.CostiAggiuntivi)
                        {
                            if (costiAggiuntivi != null)
                            {
                                if (entity.Entity.CostiAggiuntivi.Where(n => n.Descrizione_Informazione?.Id == costiAggiuntivi.Descrizione_Informazione?.Id).Count() == 0)
                                {
                                    // New costs are detached from any offer, and their description
                                    // is replaced by the tracked Informazione, or by null when the
                                    // id is unknown.
                                    costiAggiuntivi.Offerta = null;
                                    if (costiAggiuntivi.Descrizione_Informazione != null)
                                    {
                                        costiAggiuntivi.Descrizione_Informazione = db.Informazioni.Where(n => n.Id == costiAggiuntivi.Descrizione_Informazione.Id).FirstOrDefault();
                                    }
                                    ccAdd.Add(costiAggiuntivi);
                                }
                            }
                        }

                        foreach (var e in ccAdd)
                        {
                            entity.Entity.CostiAggiuntivi.Add(e);
                        }

                        foreach (var e in ccRem)
                        {
                            entity.Entity.CostiAggiuntivi.Remove(e);
                        }
                    }

                    //entity Permessi
                    if (record.PermessiUtente != null)
                    {
                        // Permissions are matched on the pair of user id and permission id, so
                        // changing either side of a pair removes the old entry and adds a new one.
                        var permAdd = new List<PermessoUtenteOfferta>();
                        var permRem = new List<PermessoUtenteOfferta>();
                        // The loaded collection is walked by index with ElementAt; additions and
                        // removals still wait until after the loop.
                        for (int i = 0; i < entity.Entity.PermessiUtente.Count; ++i)
                        {
                            var permessoUtente = entity.Entity.PermessiUtente.ElementAt(i);
                            if (permessoUtente != null)
                            {
                                var resultCheck = record.PermessiUtente.Where(n => n.Utente?.Id == permessoUtente.Utente?.Id && n.Permesso?.Id == permessoUtente.Permesso?.Id);
                                if (resultCheck.Count() > 0)
                                {
                                    // The matched permission is read again with its user, offer
                                    // and permission. Within the same context this returns the
                                    // instance already tracked, which is then updated in place.
                                    permessoUtente = db.PermessiUtentiOfferte.Include(nx => nx.Utente).Include(nx => nx.Offerta).Include(nx => nx.Permesso).Where(n => n.Id == permessoUtente.Id).FirstOrDefault();
                                    var originalVal = resultCheck.First();
                                    permessoUtente.TipoPermesso = originalVal.TipoPermesso;
                                    if (originalVal.Utente == null)
                                    {
                                        permessoUtente.Utente = null;
                                    }
                                    else
                                    {
                                        if (permessoUtente.Utente == null || !permessoUtente.Utente.Id.Equals(originalVal.Utente.Id))
                                        {
                                            permessoUtente.Utente = db.LoginUsers.Where(n => n.Id == originalVal.Utente.Id).FirstOrDefault();
                                        }
                                    }
                                    if (originalVal.Permesso == null)
                                    {
                                        permessoUtente.Permesso = null;
                                    }
                                    else
                                    {
                                        if (permessoUtente.Permesso == null || !permessoUtente.Permesso.Id.Equals(originalVal.Permesso.Id))
                                        {
                                            permessoUtente.Permesso = db.Permessi.Where(n => n.Id == originalVal.Permesso.Id).FirstOrDefault();
                                        }
                                    }
                                }
                                else
                                {
                                    permRem.Add(permessoUtente);
                                }
                            }
                        }

                        // New pairs are detached from any offer and get tracked user and
                        // permission instances, or null for unknown ids.
                        foreach (var permessoUtente in record.PermessiUtente)
                        {
                            if (permessoUtente != null)
                            {
                                if (entity.Entity.PermessiUtente.Where(n => n.Utente?.Id == permessoUtente.Utente?.Id && n.Permesso?.Id == permessoUtente.Permesso?.Id).Count() == 0)
                                {
                                    permessoUtente.Offerta = null;
                                    if (permessoUtente.Utente != null)
                                    {
                                        permessoUtente.Utente = db.LoginUsers.Where(n => n.Id == permessoUtente.Utente.Id).FirstOrDefault();
                                    }
                                    if (permessoUtente.Permesso != null)
                                    {
                                        permessoUtente.Permesso = db.Permessi.Where(n => n.Id == permessoUtente.Permesso.Id).FirstOrDefault();
                                    }
                                    permAdd.Add(permessoUtente);
                                }
                            }
                        }

                        foreach (var e in permAdd)
                        {
                            entity.Entity.PermessiUtente.Add(e);
                        }

                        foreach (var e in permRem)
                        {
                            entity.Entity.PermessiUtente.Remove(e);
                        }
                    }

                    //entity Allegati
                    if (record.Allegati != null)
                    {
                        // Attachments are matched by their own Id, and the add and remove lists
                        // are applied after the loops.
                        var allegatiAdd = new List<Allegato>();
                        var allegatiRem = new List<Allegato>();
                        foreach (var allegato in entity.Entity.Allegati)
                        {
                            if (allegato != null)
                            {
                                var resultCheck = record.Allegati.Where(n => n.Id == allegato.Id);
                                if (resultCheck.Count() > 0)
                                {
                                    var originalVal = resultCheck.First();
                                    // A matched attachment takes the incoming data, but its
                                    // modification time is set to now whatever the record sends.
                                    allegato.DataCreazione = originalVal.DataCreazione;
                                    allegato.DataModifica = DateTime.Now;
                                    allegato.Filename = originalVal.Filename;
                                    allegato.FileSize = originalVal.FileSize;
                                    allegato.Hash = originalVal.Hash;
                                    allegato.Stato = originalVal.Stato;
                                    allegato.TipoAllegato = originalVal.TipoAllegato;
                                    allegato.Nota = originalVal.Nota;
                                    if(originalVal.UtenteCreazione == null)
                                    {
                                        allegato.UtenteCreazione = null;
                                    }
                                    else
                                    {
                                        if(allegato.UtenteCreazione == null || !allegato.UtenteCreazione.Id.Equals(originalVal.UtenteCreazione.Id))
                                        {
                                            allegato.UtenteCreazione = db.LoginUsers.Where(n => n.Id == originalVal.UtenteCreazione.Id).FirstOrDefault();
                                        }
                                    }

                                    if (originalVal.UtenteModifica == null)
                                    {
                                        allegato.UtenteModifica = null;
                                    }
                                    else
                                    {
                                        if (allegato.UtenteModifica == null || !allegato.UtenteModifica.Id.Equals(originalVal.UtenteModifica.Id))
                                        {
                                            allegato.UtenteModifica = db.LoginUsers.Where(n => n.Id == originalVal.UtenteModifica.Id).FirstOrDefault();
                                        }
                                    }

                                    // Parent rule: a null incoming parent clears the link, and a
                                    // changed one is looked up by id. A folder parent
                                    // (TipoAllegato.Cartella) not found in the database is kept as
                                    // the incoming object, which makes it a new entity in the
                                    // context. Any other parent that is not found becomes null.
                                    if (originalVal.Parent == null)
                                    {
                                        allegato.Parent = null;
                                    }
                                    else
                                    {
                                        if (allegato.Parent == null || !allegato.Parent.Id.Equals(originalVal.Parent.Id))
                                        {
                                            var attachedParent = db.Allegati.Where(n => n.Id == originalVal.Parent.Id).FirstOrDefault();
                                            if (originalVal.Parent.TipoAllegato == TipoAllegato.Cartella)
                                            {
                                                if(attachedParent != null)
                                                {
                                                    allegato.Parent = attachedParent;
                                                }
                                                else
                                                {
                                                    allegato.Parent = originalVal.Parent;
                                                }
                                            }
                                            else
                                            {
                                                allegato.Parent = attachedParent;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    allegatiRem.Add(allegato);
                                }
                            }
                        }

                        foreach (var allegato in record.Allegati)
                        {
                            if (allegato != null)
                            {
                                // An incoming attachment whose Id is not among the stored ones is
                                // new, and both of its dates are set to the current time.
                                if (entity.Entity.Allegati.Where(n => n.Id == allegato.Id).Count() == 0)
                                {
                                    allegato.Offerta = null;
                                    allegato.DataCreazione = DateTime.Now;
                                    allegato.DataModifica = allegato.DataCreazione;
                                    // The folder offer is the one the attachment names, looked up
                                    // by id, or this offer when none is named.
                                    if (allegato.OffertaAllegatoFolder != null)  //assegna child entity
                                    {
                                        allegato.OffertaAllegatoFolder = db.OfferteTestata.Where(n => n.Id == allegato.OffertaAllegatoFolder.Id).FirstOrDefault();
                                    }
                                    else
                                    {
                                        allegato.OffertaAllegatoFolder = allegato.OffertaAllegatoFolder = db.OfferteTestata.Where(n => n.Id == entity.Entity.Id).FirstOrDefault();
                                    }

                                    if (allegato.UtenteCreazione != null)
                                    {
                                        allegato.UtenteCreazione = db.LoginUsers.Where(n => n.Id == allegato.UtenteCreazione.Id).FirstOrDefault();
                                    }
                                    if (allegato.UtenteModifica != null)
                                    {
                                        allegato.UtenteModifica = db.LoginUsers.Where(n => n.Id == allegato.UtenteModifica.Id).FirstOrDefault();
                                    }

                                    // A parent found in the database replaces the incoming one;
                                    // otherwise the incoming parent object stays in place.
                                    if (allegato.Parent != null)
                                    {
                                        var attached = db.Allegati.Where(n => n.Id == allegato.Parent.Id).FirstOrDefault();
                                        if (attached != null)
                                        {
                                            allegato.Parent = attached;
                                        }
                                    }
                                    allegatiAdd.Add(allegato);
                                }
                            }
                        }

                        foreach (var e in allegatiAdd)
                        {
                            entity.Entity.Allegati.Add(e);
                        }

                        // Removed attachments lose their folder link, both the key and the
                        // reference, before they leave the collection.
                        foreach (var e in allegatiRem)
                        {
                            e.OffertaAllegatoFolder_Id = null;
                            e.OffertaAllegatoFolder = null;
                            entity.Entity.Allegati.Remove(e);
                        }
                    }

                    //entity Listini
                    if (record.Listini != null)
                    {
                        // For price lists, stored entries are matched to incoming ones by their
                        // own Id. A matched entry takes the incoming lists, exchange rates,
                        // calculation type, surcharges, margin, discounts and sort order.
                        var listiniOffertaAdd = new List<ListinoOfferta>();
                        var listiniOffertaRem = new List<ListinoOfferta>();
                        foreach (var listiniOfferta in entity.Entity.Listini)
                        {
                            if (listiniOfferta != null)
                            {
                                var resultCheck = record.Listini.Where(n => n.Id == listiniOfferta.Id);
                                if (resultCheck.Count() > 0)
                                {
                                    var originalVal = resultCheck.First();

                                    if(originalVal.Listino == null)
                                    {
                                        listiniOfferta.Listino = null;
                                    }
                                    else
                                    {
                                        if(listiniOfferta.Listino == null || !listiniOfferta.Listino.Id.Equals(originalVal.Listino.Id))
                                        {
                                            listiniOfferta.Listino = db.Listini.Where(n => n.Id == originalVal.Listino.Id).FirstOrDefault();
                                        }
                                    }

                                    if (originalVal.ListinoCosto == null)
                                    {
                                        listiniOfferta.ListinoCosto = null;
                                    }
                                    else
                                    {
                                        if (listiniOfferta.ListinoCosto == null || !listiniOfferta.ListinoCosto.Id.Equals(originalVal.ListinoCosto.Id))
                                        {
                                            listiniOfferta.ListinoCosto = db.Listini.Where(n => n.Id == originalVal.ListinoCosto.Id).FirstOrDefault();
                                        }
                                    }
                                    listiniOfferta.CambioValutaListino = originalVal.CambioValutaListino;
                                    listiniOfferta.CambioValutaListinoCosto = originalVal.CambioValutaListinoCosto;
                                    listiniOfferta.CalcType = originalVal.CalcType;
                                    listiniOfferta.Maggiorazione1 = originalVal.Maggiorazione1;
                                    listiniOfferta.Maggiorazione2 = originalVal.Maggiorazione2;
                                    listiniOfferta.Maggiorazione3 = originalVal.Maggiorazione3;
                                    listiniOfferta.Margine = originalVal.Margine;
                                    listiniOfferta.Sconto1 = originalVal.Sconto1;
                                    listiniOfferta.Sconto2 = originalVal.Sconto2;
                                    listiniOfferta.Sconto3 = originalVal.Sconto3;
                                    listiniOfferta.Sort = originalVal.Sort;
                                }
                                else
                                {
                                    listiniOffertaRem.Add(listiniOfferta);
                                }
                            }
                        }

                        foreach (var listiniOfferta in record.Listini)
                        {
                            if (listiniOfferta != null)
                            {
                                // An incoming entry is treated as new when no stored entry points
                                // to the same Listino id, a different key from the Id used in the
                                // update pass above. A new entry gets tracked Listino and
                                // ListinoCosto instances.
                                if (entity.Entity.Listini.Where(n => n.Listino?.Id == listiniOfferta.Listino?.Id).Count() == 0)
                                {
                                    listiniOfferta.Offerta = null;
                                    if (listiniOfferta.Listino != null)
                                    {
                                        listiniOfferta.Listino = db.Listini.Where(n => n.Id == listiniOfferta.Listino.Id).FirstOrDefault();
                                    }

                                    if (listiniOfferta.ListinoCosto != null)
                                    {
                                        listiniOfferta.ListinoCosto = db.Listini.Where(n => n.Id == listiniOfferta.ListinoCosto.Id).FirstOrDefault();
                                    }

                                    listiniOffertaAdd.Add(listiniOfferta);
                                }
                            }
                        }

                        foreach (var e in listiniOffertaAdd)
                        {
                            entity.Entity.Listini.Add(e);
                        }

                        foreach (var e in listiniOffertaRem)
                        {
                            entity.Entity.Listini.Remove(e);
                        }
                    }

                    // Marking the offer Modified flags all of its scalar properties, so every
                    // column is written. DetectChanges then collects the reference and collection
                    // edits made while automatic detection was off.
                    entity.State = EntityState.Modified;
                    db.ChangeTracker.DetectChanges();

                    try
                    {
                        // The final save writes the offer and all reconciled children. SyncOfferte
                        // runs only after the save succeeds, and so does ResetListinoLinks, for an
                        // offer in status Preferito.
                        db.SaveChanges();
                        SyncOfferte(record.Id, false, true);

                        if (record.Status == Stato.Preferito)
                        {
                            ResetListinoLinks(record.Id);
                        }
                        
                    }
                    catch (DbUpdateConcurrencyException)
                    {
                        // A concurrency failure on an offer that no longer exists gives 404;
                        // otherwise the exception is rethrown, and the outer catch turns it into
                        // 500.
                        if (!RecordExists(id))
                        {
                            return NotFound();
                        }
                        else
                        {
                            throw;
                        }
                    }

                    return StatusCode(HttpStatusCode.NoContent);
                }
                finally
                {
                    // Runs on every exit from the inner block, including the early 404 returns and
                    // exceptions, so the context gets its original setting back.
                    db.Configuration.AutoDetectChangesEnabled = autoDetect;
                }
            }
            catch (Exception exc)
            {
                (new DataExchangeWriteLog() { ErrorID = 3197, ErrorMessage = exc.Message }).InsertLogRecord();
                // The client receives only the code 3197; the exception message goes to the log
                // record written just above.
                return Content(HttpStatusCode.InternalServerError, 3197);
            }
        }
    }
}
