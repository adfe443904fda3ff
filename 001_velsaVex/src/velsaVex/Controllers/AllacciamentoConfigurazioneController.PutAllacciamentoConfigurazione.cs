/*
 * Handles a PUT that overwrites a stored AllacciamentoConfigurazione and its Dettaglio children
 * from the posted record. The record is used only as a source of values: a tracked copy is loaded
 * with its detail graph, and all changes are applied to that copy. The method then moves the
 * IsDefault flag within the same Articolo and re-resolves the Articolo, LoginUser and Workgroup
 * references from the context. Next it diffs the Dettaglio collection by Id, adding new items and
 * deleting missing ones with their property instances. One SaveChanges commits everything, and any
 * failure is logged under code 5234 and returned as a 500.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {
        // PUT: api/AllacciamentoConfigurazione/5
        [ResponseType(typeof(void))]
        public IHttpActionResult PutAllacciamentoConfigurazione(Guid id, AllacciamentoConfigurazione record)
        {
            // Every exception ends in the catch at the bottom, including the one rethrown after a
            // concurrency conflict. A null record also lands there, because reading record.Id
            // throws.
            try
            {
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // A posted record is not tracked, so its entry is Detached. The entry is then
                // switched to the loaded entity, and from here on record only supplies values.
                DbEntityEntry<AllacciamentoConfigurazione> dbEntry = db.Entry(record);
                if (dbEntry.State == EntityState.Detached)
                {
                    if (dbEntry.State == System.Data.Entity.EntityState.Detached)
                    {
                        // Eager loading brings the stored details, their property instances and
                        // the localized values into the context. The diff and the cascade deletion
                        // below walk these objects.
                        IQueryable<AllacciamentoConfigurazione> query = db.AllacciamentoConfigurazioni
                            .Include(x => x.Articolo)
                            .Include(x => x.Dettaglio.Select(y => y.Allacciamento))
                            .Include(x => x.Dettaglio.Select(y => y.Proprieta))
                            .Include(x => x.Dettaglio.Select(y => y.Proprieta.Select(p => p.Proprieta.ValoriAmmissibiliProprieta)))
                            .Include(x => x.Dettaglio.Select(y => y.Proprieta.Select(p => p.Proprieta.Descrizioni)))
                            .Include(x => x.Dettaglio.Select(y => y.Proprieta.Select(p => p.StrValue.Descrizioni)))
                            .Include(x => x.Dettaglio.Select(y => y.Proprieta.Select(p => p.StrValue.Descrizioni.Select(d => d.Lingua))))
                            .Include(x => x.LoginUser)
                            .Include(x => x.Workgroup)
                            .Where(x => x.Id == record.Id);
                        // Count and First run as two separate queries. If no row has the id, the
                        // request gets a 404 and nothing is changed.
                        if (query.Count()> 0)
                        {
                            var entity = query.First();
                            dbEntry = db.Entry<AllacciamentoConfigurazione>(entity);
                        }
                        else
                        {
                            return NotFound();
                        }
                    }
                }

                #region default
                // Only an explicit true triggers this; null or false leave the other
                // configurations alone. For example, if A and B share an Articolo and A is the
                // default, putting B with IsDefault true sets A to false. Both changes are saved
                // by the same SaveChanges. This branch reads record.Articolo.Id, so a default
                // record without an Articolo fails with a 500.
                if (record.IsDefault != null && record.IsDefault.Value) // set all others to false
                {
                    var list = db.AllacciamentoConfigurazioni.Where(x => x.Articolo.Id == record.Articolo.Id && x.IsDefault == true && x.Id != record.Id);
                    foreach (var item in list)
                    {
                        item.IsDefault = false;
                    }
                }
                #endregion

                #region attached entities
                // Each reference is replaced with the instance the context loads by Id, so the
                // link points at a row the context already tracks. If no row has that Id,
                // FirstOrDefault yields null and the link is cleared. A null reference in the
                // record also clears it.
                if (record.Articolo != null)
                {
                    dbEntry.Entity.Articolo = db.Articoli.Where(x => x.Id == record.Articolo.Id).FirstOrDefault();
                }
                else
                {
                    dbEntry.Entity.Articolo = null;
                }
                if (record.LoginUser != null)
                {
                    dbEntry.Entity.LoginUser = db.LoginUsers.Where(x => x.Id == record.LoginUser.Id).FirstOrDefault();
                }
                else 
                { 
                    dbEntry.Entity.LoginUser = null;
                }
                if (record.Workgroup != null)
                {
                    dbEntry.Entity.Workgroup = db.Workgroups.Where(x => x.Id == record.Workgroup.Id).FirstOrDefault();
                }
                else
                {
                    dbEntry.Entity.Workgroup = null;
                }
                #endregion

                #region collections
                // SetValues copies only scalar values, so the navigation properties assigned above
                // are kept.
                dbEntry.CurrentValues.SetValues(record);

                // A null Dettaglio leaves the stored details untouched. An empty list, by
                // contrast, marks every stored detail for removal.
                if (record.Dettaglio != null)
                {
                    List<AllacciamentoConfigurazioneDettaglio> toAdd = new List<AllacciamentoConfigurazioneDettaglio>();
                    List<AllacciamentoConfigurazioneDettaglio> toRemove = new List<AllacciamentoConfigurazioneDettaglio>();
                    // Stored details whose Id is not in the posted list are collected first. The
                    // collection cannot change while it is being enumerated.
                    foreach (var item in dbEntry.Entity.Dettaglio)
                    {
                        if (item != null)
                        {
                            if (record.Dettaglio.Where(x => x.Id == item.Id).Count() == 0)
                            {
                                toRemove.Add(item);
                            }
                        }
                    }
                    foreach (var item in record.Dettaglio)
                    {
                        if (item != null)
                        {
                            // Only posted items whose Id is not already stored count as new.
                            // Posted items that match a stored detail are not applied, so edits to
                            // existing details are ignored.
                            if (dbEntry.Entity.Dettaglio.Where(x => x.Id == item.Id).Count() == 0)
                            {
                                #region instance methods

                                // The references of a new detail are swapped for context-loaded
                                // instances, just as for the parent.
                                if (item.Allacciamento != null)
                                {
                                    item.Allacciamento = db.Allacciamenti.Where(x => x.Id == item.Allacciamento.Id).FirstOrDefault();
                                }
                                if (item.AllacciamentoConfigurazione != null)
                                {
                                    item.AllacciamentoConfigurazione = db.AllacciamentoConfigurazioni.Where(x => x.Id == item.AllacciamentoConfigurazione.Id).FirstOrDefault();
                                }

                                if (item.Proprieta != null)
                                {
                                    foreach (var pi in item.Proprieta)
                                    {
                                        // This back-reference ties each property instance to the
                                        // new detail it arrives with.
                                        pi.AllacciamentoConfigurazioneDettaglio = item;

                                        if (pi.Proprieta != null)
                                        {
                                            pi.Proprieta = db.Proprieta.Where(x => x.Id == pi.Proprieta.Id).FirstOrDefault();
                                        }
                                        if (pi.StrValue != null)
                                        {
                                            if (pi.StrValue.Descrizioni != null)
                                            {
                                                foreach (var d in pi.StrValue.Descrizioni)
                                                {
                                                    if (d.Lingua != null)
                                                    {
                                                        d.Lingua = db.Lingue.Where(x => x.Id == d.Lingua.Id).FirstOrDefault();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                #endregion

                                toAdd.Add(item);
                            }
                        }
                    }
                    // Additions run only after both scans are done, so neither enumeration sees a
                    // changed collection.
                    foreach (var item in toAdd)
                    {
                        dbEntry.Entity.Dettaglio.Add(item);
                    }
                    // For each removed detail, its localized string values, its property instances
                    // and finally the detail row itself are deleted explicitly.
                    foreach (var item in toRemove)
                    {
                        dbEntry.Entity.Dettaglio.Remove(item);
                        // ToList takes a snapshot, because deleting the instances can change
                        // item.Proprieta while it is being walked.
                        foreach (var pi in item.Proprieta.ToList())
                        {
                            if (pi.StrValue != null)
                            {
                                db.ValoriLocalizzati.Remove(db.ValoriLocalizzati.Where(x => x.Id == pi.StrValue.Id).FirstOrDefault());
                            }
                            db.ProprietaIstanzeAllacciamentiConfigurazioniDettaglio.Remove(db.ProprietaIstanzeAllacciamentiConfigurazioniDettaglio.Where(x => x.Id == pi.Id).FirstOrDefault());
                        }
                        db.AllacciamentoConfigurazioneDettagli.Remove(db.AllacciamentoConfigurazioneDettagli.Where(x => x.Id == item.Id).FirstOrDefault());
                    }
                }

                #endregion

                // Marking the entry Modified makes every scalar property part of the update.
                dbEntry.State = System.Data.Entity.EntityState.Modified;
                try
                {
                    // This single SaveChanges commits the default flags, references, additions and
                    // deletions together.
                    db.SaveChanges();
                }
                catch (DbUpdateConcurrencyException)
                {
                    // If the row vanished meanwhile, the client gets a 404. Any other conflict is
                    // rethrown and becomes a 500 through the outer catch.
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
            catch (Exception ex)
            {
                // The exception message is logged under the fixed code 5234, and the response body
                // carries only that code.
                DataExchangeWriteLog l = new DataExchangeWriteLog { ErrorID = 5234, ErrorMessage = ex.Message };
                l.WriteLog();
                return Content(HttpStatusCode.InternalServerError, 5234);
            }
        }
    }
}
