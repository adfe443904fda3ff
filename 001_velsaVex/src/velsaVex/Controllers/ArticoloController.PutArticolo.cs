/*
 * Handles an update request for an Articolo by merging the graph sent by the client onto the copy
 * stored in the database, instead of attaching the sent graph directly. The method checks the
 * request, reads the workgroup and user login from the auth headers, and loads the stored article
 * with every child collection it will touch. It then re-points single references by looking them
 * up by Id and copies the scalar values with SetValues. Each child collection is reconciled into
 * added and removed lists: Descrizioni, Proprieta, Accessori, Allacciamenti (with nested property
 * instances and localized strings), Tags and Blocchi. Finally the article is marked Modified and
 * saved in one SaveChanges. Any exception is logged and answered with a 500 carrying a numeric
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;
using velsaVex.Enums;
using System.Web;
using System.Security.Principal;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Net;
using System.Data.Entity.Infrastructure;
using System.Net.Http;
using static System.Net.Mime.MediaTypeNames;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// Returns 400 for an id mismatch, an invalid model or an unknown workgroup. Returns 404
        /// when no article with that id exists, 204 on success and 500 with an error code when
        /// anything throws. From the load step on, the entity being changed is the one read from
        /// the database, and record only supplies values and Ids.
        /// </summary>
        public IHttpActionResult PutArticolo(Guid id, Articolo record)
        {
            try
            {
                // The route id and the body's Id must agree. For example, a PUT to id A whose body
                // carries Id B is rejected before the database is read.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    // Model binding errors are returned in the 400 body so the client can see
                    // which fields failed.
                    return BadRequest(ModelState);
                }

                // The headers come back as a dictionary, so a missing key makes the indexer below
                // throw KeyNotFoundException. The outer catch turns that into the logged 500
                // response.
                Dictionary<string, string> requestParameters = ReadAuthHeaders();

                // The header key is the parameter name the string table returns for this key. The
                // header value is compared with workgroup descriptions below.
                string workgroupName = requestParameters[ResourceStrings.StringTable.GetParameterName(26334)];

                // The workgroup is searched only among those of the current tenant, and the
                // description is compared with an ordinal case-insensitive comparison. A workgroup
                // with the same description in another tenant is not matched.
                Workgroup wgRequested = db.Workgroups.FirstOrDefault(wg => wg.Tenant.Id == db.CurrentTenant.Id && wg.Descrizione.Equals(workgroupName, StringComparison.OrdinalIgnoreCase));

                if (wgRequested == null)
                {
                    // An unknown workgroup stops the update before any entity is loaded or
                    // changed.
                    return BadRequest();
                }

                // The user login is read the same way as the workgroup. The user found from it is
                // used only when removed Allacciamenti are passed to the connection configuration
                // handling further down.
                string userLogin = requestParameters[ResourceStrings.StringTable.GetParameterName(25028)];

                // AsNoTracking keeps this user row out of the change tracker, so it takes no part
                // in the SaveChanges at the end. userRequested is null when no login matches, and
                // the method still continues.
                LoginUser userRequested = (from wg in db.LoginUsers.AsNoTracking()
                                  where wg.LogName.Equals(userLogin, StringComparison.OrdinalIgnoreCase)
                                           select wg).FirstOrDefault();

                // A freshly deserialized record is normally Detached. In that case the branch
                // below replaces entry with an entry for the stored article, so from then on
                // entry.Entity is the database copy.
                var entry = db.Entry(record);

                if (entry.State == EntityState.Detached)
                {
                    if (entry.State == EntityState.Detached)
                    {

                        // Every navigation path the merge code walks is eager-loaded in this
                        // query. That covers the brand, descriptions, properties with allowed
                        // values and localized strings, connections with their properties,
                        // revision, supplier, accessories, tags with their information, and
                        // blocks. The comparisons below therefore run against the stored children.
                        IQueryable<Articolo> entities = db.Articoli
                                                        .Include(art => art.RifBrand)
                                                        .Include(art => art.Allacciamenti.Select(allArt => allArt.Proprieta.Select(prp => prp.Proprieta.ValoriAmmissibiliProprieta)))
                                                        .Include(art => art.Allacciamenti.Select(allArt => allArt.Proprieta.Select(prp => prp.Proprieta.Descrizioni)))
                                                        .Include(art => art.Allacciamenti.Select(allArt => allArt.Proprieta.Select(prp => prp.Proprieta.StrValue.Descrizioni)))
                                                        .Include(art => art.Allacciamenti.Select(allArt => allArt.Proprieta.Select(prp => prp.StrValue.Descrizioni)))
                                                        .Include(art => art.Descrizioni)
                                                        .Include(art => art.Proprieta.Select(prp => prp.Proprieta.ValoriAmmissibiliProprieta))
                                                        .Include(art => art.Proprieta.Select(prp => prp.Proprieta.Descrizioni))
                                                        .Include(art => art.Proprieta.Select(prp => prp.Proprieta.StrValue.Descrizioni))
                                                        .Include(art => art.Proprieta.Select(prp => prp.StrValue.Descrizioni))
                                                        .Include(art => art.RefRevisione)
                                                        .Include(art => art.RifFornitore)
                                                        .Include(art => art.Accessori)
                                                        .Include(art => art.Tags.Select(tag => tag.InformazioneTag))
                                                        .Include(art => art.Blocchi)
                                                        .Where(art => art.Id == id);

                        // Count and First each run the query against the database. When no article
                        // has this id, the method returns 404 without changing anything.
                        if (entities.Count() == 0)
                        {
                            return NotFound();
                        }

                        // entry now tracks the loaded article, and all later changes are applied
                        // to this tracked instance.
                        entry = db.Entry(entities.First());
                    }
                }

                // When record has no brand, the stored brand is left as it is. When the brand Id
                // differs from the stored one, or none is stored, the reference is re-pointed.
                // When the Ids match, the sent description and logo are copied onto the stored
                // brand row itself.
                if (record.RifBrand != null)
                {
                    if (entry.Entity.RifBrand == null || entry.Entity.RifBrand.Id != record.RifBrand.Id)
                    {
                        // Find searches the set for the runtime type of the sent brand, checking
                        // entities already tracked before querying the database. It yields null
                        // when no row has that Id, which clears the reference.
                        db.Entry((object)entry.Entity).Reference("RifBrand").CurrentValue = db.Set(record.RifBrand.GetType()).Find(record.RifBrand.Id);
                    }
                    else
                    {
                        entry.Entity.RifBrand.Descrizione = record.RifBrand.Descrizione;
                        entry.Entity.RifBrand.FileLogo = record.RifBrand.FileLogo;
                    }
                }

                // The revision is replaced by the article whose Id was sent, or by null if none
                // exists. A null revision in record leaves the stored one unchanged, unlike the
                // supplier below.
                if (record.RefRevisione != null)
                {
                    entry.Entity.RefRevisione = db.Articoli.Where(art => art.Id == record.RefRevisione.Id)
                                                    .FirstOrDefault();
                }

                if (record.RifFornitore != null)
                {
                    // The supplier is resolved from Anagrafiche by the sent Id, so the tracked row
                    // is linked rather than the sent copy.
                    entry.Entity.RifFornitore = db.Anagrafiche.Where(art => art.Id == record.RifFornitore.Id)
                                                    .FirstOrDefault();
                }
                else
                {
                    // A null supplier in record clears the stored supplier. For example, sending
                    // RifFornitore = null removes an existing supplier link.
                    if (entry.Entity.RifFornitore != null)
                    {
                        entry.Entity.RifFornitore = null;
                    }
                }

                // SetValues copies the scalar property values of record onto the tracked article
                // by name. Navigation properties are not copied, which is why references are
                // handled above and collections below.
                entry.CurrentValues.SetValues(record);

                // Each collection below follows the same pattern. Stored items matched in record
                // are updated in place, and stored items without a match are queued in removed.
                // Items in record with no stored match are queued in added. Both lists are applied
                // only after the loops, because changing a collection inside its own foreach
                // throws InvalidOperationException. A null Descrizioni in record leaves the stored
                // descriptions untouched.
                if (record.Descrizioni != null)
                {
                    List<ArticoloDescrizione> added = new List<ArticoloDescrizione>();
                    List<ArticoloDescrizione> removed = new List<ArticoloDescrizione>();

                    foreach (ArticoloDescrizione actDescriz in entry.Entity.Descrizioni)
                    {
                        if (actDescriz != null)
                        {
                            // Descriptions are matched by language Id. For example, if the stored
                            // descriptions are in IT and EN and record has EN and DE, then EN is
                            // updated, IT is queued for removal and DE is queued for addition.
                            var recordsFound = record.Descrizioni.Where(actRec => actRec.RifLanguage != null && actRec.RifLanguage.Id == actDescriz.RifLanguage.Id);
                            if (recordsFound.Count() > 0)
                            {
                                var updatedRecord = recordsFound.First();
                                // Only these text, file, version and status fields are copied onto
                                // the matched stored description.
                                actDescriz.Dataupdate = updatedRecord.Dataupdate;
                                actDescriz.DescrizBreve = updatedRecord.DescrizBreve;
                                actDescriz.DescrizCompleta = updatedRecord.DescrizCompleta;
                                actDescriz.Filetechnics = updatedRecord.Filetechnics;
                                actDescriz.LastUpdateVersion = updatedRecord.LastUpdateVersion;
                                actDescriz.Status = updatedRecord.Status;

                                if (updatedRecord.RifLanguage == null)
                                {
                                    // A description sent without a language has its stored
                                    // language reference cleared.
                                    actDescriz.RifLanguage = null;
                                }
                                else if (actDescriz.RifLanguage != null)
                                {
                                    Guid lingId = actDescriz.RifLanguage.Id;
                                }
                                else
                                {
                                    // When the stored description has no language yet, it is
                                    // linked to the Lingue row with the sent Id.
                                    actDescriz.RifLanguage = db.Lingue.Where(ling => ling.Id == updatedRecord.RifLanguage.Id)
                                                                    .FirstOrDefault();
                                }
                            }
                            else
                            {
                                // This stored description has no counterpart language in record
                                // and is removed from the collection after the loop.
                                removed.Add(actDescriz);
                            }
                        }
                    }

                    foreach (var recDescriz in record.Descrizioni)
                    {
                        if (recDescriz != null)
                        {
                            if (entry.Entity.Descrizioni.Where(actDescriz => actDescriz.RifLanguage.Id == recDescriz.RifLanguage.Id).Count() == 0)
                            {
                                // Adding a detached object to a tracked collection makes EF treat
                                // it, and the objects it references, as new. So the sent article
                                // link is cleared, and the language is swapped for the tracked
                                // Lingue row with the same Id.
                                recDescriz.RifArticolo = null;

                                // dobbiamo sbrogliare il collegamento della lingua
                                if (recDescriz.RifLanguage != null)
                                {
                                    recDescriz.RifLanguage = db.Lingue.Where(ling => ling.Id == recDescriz.RifLanguage.Id)
                                                                    .FirstOrDefault();
                                }

                                added.Add(recDescriz);
                            }
                        }
                    }


                    // New descriptions become part of the stored article's collection and are
                    // linked to it on save.
                    foreach (var addedItem in added)
                    {
                        entry.Entity.Descrizioni.Add(addedItem);
                    }

                    foreach (var removedItem in removed)
                    {
                        // Removal here only takes the description out of the navigation
                        // collection. Properties further down are instead removed from their
                        // DbSet.
                        entry.Entity.Descrizioni.Remove(removedItem);
                    }
                }


                // Property instances are matched by the Id of their property definition. A null
                // Proprieta list in record leaves the stored instances untouched.
                if (record.Proprieta != null)
                {
                    List<ProprietaIstanzaArticolo> added = new List<ProprietaIstanzaArticolo>();
                    List<ProprietaIstanzaArticolo> removed = new List<ProprietaIstanzaArticolo>();

                    foreach (ProprietaIstanzaArticolo actPrpA in entry.Entity.Proprieta)
                    {
                        if (actPrpA != null)
                        {
                            // Entries of record that are null, or that have no definition, are
                            // skipped when looking for a match.
                            var recordsFound = record.Proprieta.Where(actRec => actRec != null && actRec.Proprieta != null && actRec.Proprieta.Id == actPrpA.Proprieta.Id);
                            if (recordsFound.Count() > 0)
                            {
                                var updatedRecord = recordsFound.First();
                                // The typed values and the value type are copied from the sent
                                // instance, and StrValue is assigned from the sent object.
                                actPrpA.DateValue = updatedRecord.DateValue;
                                actPrpA.DblValue = updatedRecord.DblValue;
                                actPrpA.IntValue = updatedRecord.IntValue;
                                actPrpA.ValueType = updatedRecord.ValueType;
                                actPrpA.StrValue = updatedRecord.StrValue;

                                if (updatedRecord.Proprieta == null)
                                {
                                    // A sent instance without a definition clears the stored
                                    // definition reference.
                                    actPrpA.Proprieta = null;
                                }
                                else if (actPrpA.Proprieta != null)
                                {
                                    Guid prpId = actPrpA.Proprieta.Id;

                                    // The definition is reloaded only when its Id changes. With
                                    // the same Id, the tracked definition is kept.
                                    if (prpId != updatedRecord.Proprieta.Id)
                                    {
                                        actPrpA.Proprieta = db.Proprieta.Where(actDescr => actDescr.Id == updatedRecord.Proprieta.Id)
                                                                .FirstOrDefault();
                                    }
                                }
                                else
                                {
                                    // A stored instance with no definition is linked to the one
                                    // whose Id was sent.
                                    actPrpA.Proprieta = db.Proprieta.Where(actDescr => actDescr.Id == updatedRecord.Proprieta.Id)
                                                            .FirstOrDefault();
                                }
                            }
                            else
                            {
                                removed.Add(actPrpA);
                            }
                        }
                    }

                    foreach (var recPrpA in record.Proprieta)
                    {
                        if (recPrpA != null)
                        {
                            // A sent instance whose definition Id is not among the stored ones is
                            // treated as new.
                            if (entry.Entity.Proprieta.Where(actel => actel.Proprieta.Id == recPrpA.Proprieta.Id).Count() == 0)
                            {
                                // sblocco il record dalla relazione
                                recPrpA.Articolo = null;

                                if (recPrpA.Proprieta != null)
                                {
                                    // The definition is replaced by the tracked Proprieta row so
                                    // that EF does not insert the sent copy as a new definition.
                                    recPrpA.Proprieta = db.Proprieta.Where(actDescr => actDescr.Id == recPrpA.Proprieta.Id)
                                                            .FirstOrDefault();
                                }

                                added.Add(recPrpA);
                            }
                        }
                    }


                    foreach (var addedItem in added)
                    {
                        entry.Entity.Proprieta.Add(addedItem);
                    }

                    foreach (var removedItem in removed)
                    {
                        // Unmatched property instances are removed from their DbSet, not just from
                        // the article's collection, so their rows are marked for deletion.
                        db.Set<ProprietaIstanzaArticolo>().Remove(removedItem);
                    }
                }

                // Accessories are matched by the Id of the referenced accessory article. A null
                // Accessori list in record leaves them untouched.
                if (record.Accessori != null)
                {
                    List<ArticoloLegameAccessorio> added = new List<ArticoloLegameAccessorio>();
                    List<ArticoloLegameAccessorio> removed = new List<ArticoloLegameAccessorio>();

                    foreach (ArticoloLegameAccessorio actAccess in entry.Entity.Accessori)
                    {
                        if (actAccess != null)
                        {
                            var recordsFound = record.Accessori.Where(actRec => actRec != null && actRec.RifAccessorio != null && actRec.RifAccessorio.Id == actAccess.RifAccessorio.Id);
                            if (recordsFound.Count() > 0)
                            {
                                var updatedRecord = recordsFound.First();
                                actAccess.Dataupdate = updatedRecord.Dataupdate;
                                actAccess.Quantita = updatedRecord.Quantita;

                                // The accessory and the owning article are both re-resolved from
                                // Articoli using the Ids in the sent record, so the stored link
                                // follows whatever articles the client sent.
                                actAccess.RifAccessorio = db.Articoli.Where(acc => acc.Id == updatedRecord.RifAccessorio.Id)
                                                            .FirstOrDefault();

                                actAccess.RifArticolo = db.Articoli.Where(acc => acc.Id == updatedRecord.RifArticolo.Id)
                                                            .FirstOrDefault();

                                actAccess.LastUpdateVersion = updatedRecord.LastUpdateVersion;
                                actAccess.FileRfaConfiguration = updatedRecord.FileRfaConfiguration;
                            }
                            else
                            {
                                removed.Add(actAccess);
                            }
                        }
                    }

                    foreach (var recAccess in record.Accessori)
                    {
                        if (recAccess != null)
                        {
                            if (entry.Entity.Accessori.Where(acc => acc.RifAccessorio.Id == recAccess.RifAccessorio.Id).Count() == 0)
                            {
                                // For a new accessory, the owning article is resolved from the Id
                                // in the sent accessory itself, not from the route id.
                                recAccess.RifArticolo = db.Articoli.Where(acc => acc.Id == recAccess.RifArticolo.Id)
                                                                .FirstOrDefault();

                                recAccess.RifAccessorio = db.Articoli.Where(acc => acc.Id == recAccess.RifAccessorio.Id)
                                                            .FirstOrDefault();

                                added.Add(recAccess);
                            }
                        }
                    }

                    foreach (var addedItem in added)
                    {
                        entry.Entity.Accessori.Add(addedItem);
                    }

                    foreach (var removedItem in removed)
                    {
                        entry.Entity.Accessori.Remove(removedItem);
                    }
                }


                // Connections are matched by their own Id. Each matched connection has its
                // property instances reconciled in a nested pass, and the string values of those
                // instances have their localized descriptions reconciled in a third pass.
                if (record.Allacciamenti != null)
                {
                    List<AllacciamentoArticolo> added = new List<AllacciamentoArticolo>();
                    List<AllacciamentoArticolo> removed = new List<AllacciamentoArticolo>();

                    foreach (AllacciamentoArticolo actAllac in entry.Entity.Allacciamenti)
                    {
                        if (actAllac != null)
                        {
                            var recordsFound = record.Allacciamenti.Where(actRec => actRec != null && actRec.Id == actAllac.Id);
                            if (recordsFound.Count() > 0)
                            {
                                var updatedRecord = recordsFound.First();



                                // The connection reference is handled in three cases. A null sent
                                // value clears it, a different Id reloads it from Allacciamenti,
                                // and the same Id keeps the tracked one.
                                if (updatedRecord.Allacciamento == null)
                                {
                                    actAllac.Allacciamento = null;
                                }
                                else if (actAllac.Allacciamento != null)
                                {
                                    Guid aqId = actAllac.Allacciamento.Id;

                                    if (aqId != updatedRecord.Allacciamento.Id)
                                    {
                                        actAllac.Allacciamento = db.Allacciamenti.Where(descr => descr.Id == updatedRecord.Allacciamento.Id)
                                                                .FirstOrDefault();
                                    }
                                }
                                else
                                {
                                    actAllac.Allacciamento = db.Allacciamenti.Where(descr => descr.Id == updatedRecord.Allacciamento.Id)
                                                            .FirstOrDefault();
                                }

                                actAllac.LastUpdateVersion = updatedRecord.LastUpdateVersion;

                                // These lists are per connection and are applied only after that
                                // connection's property loop, for the same reason as the outer
                                // added and removed lists.
                                List<ProprietaIstanzaAllacciamentoArticolo> lastaddedPI = new List<ProprietaIstanzaAllacciamentoArticolo>();
                                List<ProprietaIstanzaAllacciamentoArticolo> lastremovedPI = new List<ProprietaIstanzaAllacciamentoArticolo>();

                                foreach (var actPI in actAllac.Proprieta)
                                {
                                    if (actPI == null)
                                        continue;

                                    // If the sent connection carries no property list, every
                                    // stored property instance of that connection is queued for
                                    // removal.
                                    if (updatedRecord.Proprieta == null)
                                    {
                                        lastremovedPI.Add(actPI);
                                        continue;
                                    }

                                    // Property instances of a connection are matched by the Id of
                                    // their property definition.
                                    var recordsFoundPI = updatedRecord.Proprieta.Where(actRecPI => actRecPI.Proprieta.Id == actPI.Proprieta.Id);
                                    if (recordsFoundPI.Count() > 0)
                                    {
                                        // siccome i VA sono progettualmente condivisi tra tutti i record,
                                        // e sono delle pazziesche matrioske di sotto-VA, andiamo di update progressivo

                                        var updatedRecordPI = recordsFoundPI.First();
                                        actPI.DblValue = updatedRecordPI.DblValue;
                                        actPI.IntValue = updatedRecordPI.IntValue;
                                        actPI.DateValue = updatedRecordPI.DateValue;

                                        // The string value is handled in three cases. A null sent
                                        // value clears it. If both sides have one, it is updated
                                        // in place, copying the base description and reconciling
                                        // its localized descriptions by language. If only the sent
                                        // side has one, the sent object is adopted.
                                        if (updatedRecordPI.StrValue == null)
                                        {
                                            actPI.StrValue = null;
                                        }
                                        else if (actPI.StrValue != null)
                                        {
                                            actPI.StrValue.DescrizioneBase = updatedRecordPI.StrValue.DescrizioneBase;

                                            List<ValoreLocalizzatoDescrizione> lastedVLDadded = new List<ValoreLocalizzatoDescrizione>();
                                            List<ValoreLocalizzatoDescrizione> lastedVLDremoved = new List<ValoreLocalizzatoDescrizione>();

                                            foreach (ValoreLocalizzatoDescrizione actVLD in actPI.StrValue.Descrizioni)
                                            {
                                                if (actVLD != null)
                                                {
                                                    // If the sent string value has no description list,
                                                    // every stored localized description is queued for
                                                    // removal.
                                                    if (updatedRecordPI.StrValue.Descrizioni != null)
                                                    {
                                                        // Localized descriptions are matched by language Id,
                                                        // in the same way as the article descriptions above.
                                                        var recordsFoundVLD = updatedRecordPI.StrValue.Descrizioni.Where(actRecVLD => actRecVLD.Lingua.Id == actVLD.Lingua.Id);
                                                        if (recordsFoundVLD.Count() > 0)
                                                        {
                                                            var updatedRecordVLD = recordsFoundVLD.First();
                                                            actVLD.Descrizione = updatedRecordVLD.Descrizione;
                                                            if (updatedRecordVLD.Lingua != null)
                                                            {
                                                                // The language of a matched description is reset to
                                                                // the tracked Lingue row for the sent Id, or cleared
                                                                // when none was sent.
                                                                actVLD.Lingua = db.Lingue.Where(lang => lang.Id == updatedRecordVLD.Lingua.Id)
                                                                                        .FirstOrDefault();
                                                            }
                                                            else
                                                            {
                                                                actVLD.Lingua = null;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lastedVLDremoved.Add(actVLD);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lastedVLDremoved.Add(actVLD);
                                                    }
                                                }
                                            }


                                            if (updatedRecordPI.StrValue.Descrizioni != null)
                                            {
                                                foreach (ValoreLocalizzatoDescrizione actRecVLD in updatedRecordPI.StrValue.Descrizioni)
                                                {
                                                    if (actRecVLD != null)
                                                    {
                                                        if (actPI.StrValue.Descrizioni.Where(actVLD => actVLD.Lingua.Id == actRecVLD.Lingua.Id).Count() == 0)
                                                        {
                                                            // A new localized description is attached to the
                                                            // stored string value, and its language is swapped
                                                            // for the tracked row before it is added.
                                                            actRecVLD.Valore = actPI.StrValue;

                                                            // dobbiamo sbrogliare il collegamento della lingua
                                                            if (actRecVLD.Lingua != null)
                                                            {
                                                                actRecVLD.Lingua = db.Lingue.Where(lang => lang.Id == actRecVLD.Lingua.Id)
                                                                    .FirstOrDefault();
                                                            }

                                                            lastedVLDadded.Add(actRecVLD);
                                                        }
                                                    }
                                                }
                                            }

                                            foreach (var lastedAddedItem in lastedVLDadded)
                                            {
                                                actPI.StrValue.Descrizioni.Add(lastedAddedItem);
                                            }

                                            foreach (var lastedRemovedItem in lastedVLDremoved)
                                            {
                                                actPI.StrValue.Descrizioni.Remove(lastedRemovedItem);
                                            }
                                        }
                                        else
                                        {
                                            // The sent string value is taken over as it is. Each
                                            // of its descriptions then has its language replaced
                                            // by the tracked Lingue row with the same Id.
                                            actPI.StrValue = updatedRecordPI.StrValue;

                                            if (actPI.StrValue != null && actPI.StrValue.Descrizioni != null)
                                            {
                                                foreach (var actstrval in actPI.StrValue.Descrizioni)
                                                {
                                                    actstrval.Lingua = db.Lingue.Where(lang => lang.Id == actstrval.Lingua.Id)
                                                                                    .FirstOrDefault();
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lastremovedPI.Add(actPI);
                                    }
                                }

                                // Sent property instances whose definition is not on the stored
                                // connection are added. They are linked to the stored connection
                                // and get the tracked definition row.
                                if (updatedRecord.Proprieta != null)
                                {
                                    foreach (var actRecPI in updatedRecord.Proprieta)
                                    {
                                        if (actRecPI != null)
                                        {
                                            if (actAllac.Proprieta.Where(actPI => actPI.Proprieta.Id == actRecPI.Proprieta.Id).Count() == 0)
                                            {
                                                // anche qui devo sbrogliare i collegamenti dei record nella lista collegati a questo padre
                                                actRecPI.AllacciamentoArticolo = actAllac;

                                                actRecPI.Proprieta = db.Proprieta.Where(prp => prp.Id == actRecPI.Proprieta.Id)
                                                                        .FirstOrDefault();

                                                lastaddedPI.Add(actRecPI);
                                            }
                                        }
                                    }
                                }

                                foreach (ProprietaIstanzaAllacciamentoArticolo lastaddedItem in lastaddedPI)
                                {
                                    actAllac.Proprieta.Add(lastaddedItem);
                                }

                                foreach (ProprietaIstanzaAllacciamentoArticolo lastremovedItem in lastremovedPI)
                                {
                                    actAllac.Proprieta.Remove(lastremovedItem);
                                }
                            }
                            else
                            {
                                // A stored connection whose Id is not in the sent list is queued
                                // for removal. Its configuration is handled before it is removed.
                                removed.Add(actAllac);
                            }
                        }
                    }

                    foreach (var recAllac in record.Allacciamenti)
                    {
                        if (recAllac != null)
                        {
                            if (entry.Entity.Allacciamenti.Where(actArt => actArt.Id == recAllac.Id).Count() == 0)
                            {


                                // A new connection has its article link cleared. Its connection
                                // reference and each of its property definitions are replaced by
                                // tracked rows before it is added to the stored article.
                                recAllac.Articolo = null;

                                if (recAllac.Allacciamento != null)
                                {
                                    recAllac.Allacciamento = db.Allacciamenti.Where(descr => descr.Id == recAllac.Allacciamento.Id)
                                                                .FirstOrDefault();
                                }



                                foreach (var recAllacPI in recAllac.Proprieta)
                                {
                                    if (recAllacPI.Proprieta != null)
                                    {
                                        recAllacPI.Proprieta = db.Proprieta.Where(prp => prp.Id == recAllacPI.Proprieta.Id)
                                                                .FirstOrDefault();
                                    }
                                }

                                added.Add(recAllac);
                            }
                        }
                    }


                    // The helper controller is built with the current tenant's description, which
                    // is null when there is no current tenant.
                    AllacciamentoConfigurazioneController aqc = new AllacciamentoConfigurazioneController(db.CurrentTenant?.Descrizione);

                    foreach (var addedItem in added)
                    {
                        entry.Entity.Allacciamenti.Add(addedItem);
                    }

                    foreach (var removedItem in removed)
                    {
                        // For each removed connection, the configuration handling receives the
                        // article Id, the connection, the user and the workgroup resolved earlier.
                        // Only after that is the connection taken out of the collection.
                        aqc.ManageAllacciamentoConfigurazione(record.Id, removedItem, userRequested, wgRequested);
                        entry.Entity.Allacciamenti.Remove(removedItem);
                    }
                }
                else
                {
                    // Unlike the other collections, a null Allacciamenti in record sets the stored
                    // navigation to null instead of leaving it untouched.
                    entry.Entity.Allacciamenti = null;
                }


                // Tags are matched by their own Id. A matched tag has its information and article
                // re-resolved from the sent Ids. A new tag is linked to the stored article found
                // by record.Id, together with the tracked information row.
                if (record.Tags != null)
                {
                    List<ArticoloTag> added = new List<ArticoloTag>();
                    List<ArticoloTag> removed = new List<ArticoloTag>();

                    foreach (ArticoloTag actTag in entry.Entity.Tags)
                    {
                        if (actTag != null)
                        {
                            var recordsFound = record.Tags.Where(actRec => actRec != null && actRec.Id == actTag.Id);
                            if (recordsFound.Count() > 0)
                            {
                                var updatedRecord = recordsFound.First();

                                actTag.LastUpdateVersion = updatedRecord.LastUpdateVersion;

                                actTag.InformazioneTag = db.Informazioni.Where(info => info.Id == updatedRecord.InformazioneTag.Id)
                                                            .FirstOrDefault();
                                actTag.Articolo = db.Articoli.Where(art => art.Id == updatedRecord.Articolo.Id)
                                    .FirstOrDefault();

                            }
                            else
                            {
                                removed.Add(actTag);
                            }
                        }
                    }

                    foreach (var recTag in record.Tags)
                    {
                        if (recTag != null)
                        {
                            if (entry.Entity.Tags.Where(acc => acc.Id == recTag.Id).Count() == 0)
                            {
                                recTag.Articolo = db.Articoli.Where(art => art.Id == record.Id)
                                                                .FirstOrDefault();

                                recTag.InformazioneTag = db.Informazioni.Where(info => info.Id == recTag.InformazioneTag.Id)
                                                            .FirstOrDefault();

                                added.Add(recTag);
                            }
                        }
                    }

                    foreach (var addedItem in added)
                    {
                        entry.Entity.Tags.Add(addedItem);
                    }

                    // Removed tags are not taken out of the collection here. Each one is deleted
                    // by Id through the tag controller, built for the current tenant.
                    ArticoloTagController atc = new ArticoloTagController(db.CurrentTenant?.Descrizione);

                    foreach (var removedItem in removed)
                    {
                        atc.DeleteRecord(removedItem.Id);
                    }
                }

                // Blocks are matched by their own Id. A matched block gets the sent file names and
                // version, and its article is re-resolved. A new block is linked to the stored
                // article found by record.Id.
                if (record.Blocchi != null)
                {
                    List<ArticoloBlocco> added = new List<ArticoloBlocco>();
                    List<ArticoloBlocco> removed = new List<ArticoloBlocco>();

                    foreach (ArticoloBlocco actBlock in entry.Entity.Blocchi)
                    {
                        if (actBlock != null)
                        {
                            var recordsFound = record.Blocchi.Where(actRec => actRec != null && actRec.Id == actBlock.Id);
                            if (recordsFound.Count() > 0)
                            {
                                var updatedRecord = recordsFound.First();

                                actBlock.Filedwg = updatedRecord.Filedwg;
                                actBlock.FileRfa = updatedRecord.FileRfa;

                                actBlock.Articolo = db.Articoli.Where(art => art.Id == updatedRecord.Articolo.Id)
                                                            .FirstOrDefault();
                                actBlock.LastUpdateVersion = updatedRecord.LastUpdateVersion;
                            }
                            else
                            {
                                removed.Add(actBlock);
                            }
                        }
                    }

                    foreach (var recBlock in record.Blocchi)
                    {
                        if (recBlock != null)
                        {
                            if (entry.Entity.Blocchi.Where(acc => acc.Id == recBlock.Id).Count() == 0)
                            {
                                recBlock.Articolo = db.Articoli.Where(art => art.Id == record.Id)
                                                                .FirstOrDefault();
                                added.Add(recBlock);
                            }
                        }
                    }

                    foreach (var addedItem in added)
                    {
                        entry.Entity.Blocchi.Add(addedItem);
                    }

                    // Each removed block has its CAD block and Revit family files deleted first.
                    // The block record is then deleted by Id through the block controller.
                    ArticoloBloccoController abc = new ArticoloBloccoController(db.CurrentTenant?.Descrizione);

                    foreach (var removedItem in removed)
                    {
                        DeleteArticoloFile(removedItem.Id, FileCategory.CadBlocks);
                        DeleteArticoloFile(removedItem.Id, FileCategory.RevitFamilies);

                        abc.DeleteRecord(removedItem.Id);
                    }
                }

                // Marking the entry Modified makes SaveChanges write every scalar column of the
                // article, together with the reference and collection changes tracked above.
                entry.State = EntityState.Modified;

                try
                {
                    // All changes tracked on db are persisted in this single call.
                    db.SaveChanges();
                }
                catch (DbUpdateConcurrencyException)
                {
                    // On a concurrency conflict, the method answers 404 if RecordExists reports
                    // that the article is gone. Otherwise the exception is rethrown and reaches
                    // the outer catch, which logs it and returns 500.
                    if (!RecordExists(id))
                    {
                        return NotFound();
                    }
                    else
                    {
                        throw;
                    }
                }

                // Success is reported as 204 with no body.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                // Any exception, including a rethrown concurrency conflict or a missing header
                // key, is logged through DataExchangeWriteLog with its message and this error
                // number.
                new DataExchangeWriteLog()
                {
                    ErrorID = 2964,
                    ErrorMessage = ex.Message
                }.Run();

                // The client receives a 500 whose body is the same error number that was logged.
                return Content(HttpStatusCode.InternalServerError, 2964);
            }
        }


    }
}
