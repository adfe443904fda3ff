/*
 * Web API controller for Workgroup records, built on the generic ControllerBase and its shared
 * context db, whose CurrentTenant scopes the listing and duplicate-description queries. The two
 * HTTP actions insert or update a workgroup after pointing its Tenant navigation and Tenant_Id at
 * one tenant loaded from db, then save through Entity Framework. The internal helpers serve other
 * server code with lookups, a check for rows in other tables that reference a workgroup, and a
 * cascade delete that first removes the workgroup's WorkgroupsTenantListini rows. Each API and
 * helper method catches its own exceptions, logs them through DataExchangeWriteLog under its own
 * error number, and then returns an error status, null, false or nothing instead of throwing.
 */
using velsaVex.DataExchange;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DAL;
using System.Web.Http.Description;
using System.Data.Entity;

namespace velsaVex.Controllers
{
    public class WorkgroupController: ControllerBase<Workgroup>
    {
        #region COSTRUTTORI
        /// <summary>
        /// Each constructor only forwards its argument to the matching base constructor; how db is
        /// built from it is decided there.
        /// </summary>
        public WorkgroupController() : base() { }
        public WorkgroupController(string tenantName) : base(tenantName) { }
        public WorkgroupController(IQuoteContext db) : base(db) { }
        #endregion

        #region API

        /// <summary>
        /// Inserts a new workgroup and answers 400 for an invalid model, 409 when a row with the
        /// same Id already exists, 201 on success, or 500 carrying error number 3579 for anything
        /// else.
        /// </summary>
        public IHttpActionResult PostWorkgroup(Guid id, Workgroup record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Prima di eseguire le modifiche, ri-allineo Tenant e Tenant_Id in modo che puntino entrambi al medesimo Tenant
                if (record.Tenant != null)
                {
                    // Loading the tenant from db.Tenants gives the record an instance tracked by
                    // this context, and Tenant_Id is copied from it so the navigation and the
                    // foreign key name the same tenant.
                    record.Tenant = db.Tenants.Where(x => x.Id == record.Tenant.Id).FirstOrDefault();
                    record.Tenant_Id = record.Tenant.Id;
                }
                else
                {
                    // With no tenant in the request body, the workgroup is assigned to the
                    // context's current tenant.
                    record.Tenant = db.Tenants.Where(x => x.Id == this.db.CurrentTenant.Id).FirstOrDefault();
                    record.Tenant_Id = record.Tenant.Id;
                }


                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Inserimento del record
                db.Set<Workgroup>().Attach(record);
                // Attach puts the whole graph in Unchanged, and switching only the workgroup to
                // Added means the linked Tenant is referenced, not inserted again.
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert is reported as a conflict only if the Id is already stored;
                    // any other update failure is rethrown to the outer catch and becomes a 500.
                    if (RecordExists(record.Id))
                        return Conflict();
                    else
                        throw;
                }

                this.db.SaveChanges();

                // The response points at the new record through the DefaultApi route with its Id.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);

            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3579,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                // The client sees only the error number; the exception message goes to the log.
                return this.Content(HttpStatusCode.InternalServerError, 3579);
            }
        }

        /// <summary>
        /// Updates an existing workgroup; it answers 400 when the route id and record.Id differ or
        /// the model is invalid, 404 when no stored row has that id, 204 on success, and 500 with
        /// 3580 on failure.
        /// </summary>
        public IHttpActionResult PutWorkgroup(Guid id, Workgroup record)
        {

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

                // Prima di eseguire le modifiche, ri-allineo Tenant e Tenant_Id in modo che puntino entrambi al medesimo Tenant
                if (record.Tenant != null)
                {
                    record.Tenant = db.Tenants.Where(x => x.Id == record.Tenant.Id).FirstOrDefault();
                    record.Tenant_Id = record.Tenant.Id;
                } 

                // A record deserialized from the request is normally Detached, so the stored row,
                // with its Tenant, is loaded and its tracked entry is edited instead; if the
                // record is already tracked, its own entry is used.
                var entity = this.db.Entry(record);

                if (entity.State == EntityState.Detached)
                {
                    var attachedEntity = this.db.Workgroups.Include(x => x.Tenant).Where(p => p.Id == id).ToList<Workgroup>();
                    if (attachedEntity.Count() > 0)
                    {
                        // You need to inform the context about the entity version in the database 
                        // So, the context can know the differences of current object (entity parameter) 
                        // from the last version when you call the SaveChanges(). 
                        entity = this.db.Entry(attachedEntity.First());
                    }
                    else
                        return NotFound();
                }

                // SetValues copies only scalar properties onto the tracked entity, so the Tenant
                // navigation is assigned separately.
                entity.CurrentValues.SetValues(record);
                entity.Entity.Tenant = record.Tenant;

                // Prima provo ad update anche con Tenant
                try
                {
                    // Any failure of this first save, which includes the Tenant change, is
                    // swallowed; the second save below decides the outcome.
                    this.db.SaveChanges();
                }
                catch
                {
                }

                // Poi provo ad update senza l'entità Tenant
                entity.State = EntityState.Modified;

                // Marking the entry Modified flags every scalar property as changed, so this save
                // writes all columns; its exception reaches the outer catch and returns 3580.
                try
                {
                    this.db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3580,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                return this.Content(HttpStatusCode.InternalServerError, 3580);
            }
        }
        #endregion 
        #region METODI DI SUPPORTO
        /// <summary>
        /// Counts rows with the given Id; a query failure is logged under 3581 and reported as
        /// false, so a failed check reads as not existing.
        /// </summary>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                return db.Set<Workgroup>().Count(e => e.Id == id) > 0;
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3581,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                return false;
            }
        }
        internal List<Workgroup> GetWorkgroups()
        {
            try
            {
                // Only workgroups of the current tenant are returned, sorted by Descrizione.
                return db.Workgroups.Where(x => x.Tenant.Id == this.db.CurrentTenant.Id).OrderBy(w => w.Descrizione).ToList();
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3582,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                // Callers must tell this null, meaning an error, apart from an empty list, meaning
                // the tenant has no workgroups.
                return null;
            }
        }

        internal void RemoveRecordSafely(Guid id)
        {
            try
            {
                // DeleteRecord comes from the base class; any exception it throws is logged under
                // 3583 and swallowed, so the caller gets no signal of failure.
                DeleteRecord(id);
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3583,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

            }
        }

        internal bool DescriptionExists(string testo)
        {
            try
            {
                // Matches descriptions ignoring case and only within the current tenant; an error
                // yields false, the same as no match.
                return db.Workgroups.Any(x => x.Tenant.Id == this.db.CurrentTenant.Id && x.Descrizione.Equals(testo, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3584,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                return false;
            }
        }
        internal Workgroup FindWorkgroup(Guid id)
        {
            try
            {
                // Unlike GetWorkgroups, this lookup is not restricted to the current tenant; it
                // returns null both when nothing matches and on error.
                return db.Workgroups.Where(record => record.Id == id).FirstOrDefault(); ;
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3585,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                return null;
            }
        }
        /// <summary>
        /// Returns false as soon as any of the seven checked tables has a row referencing this
        /// workgroup, true only when none does, and false as well when a query fails.
        /// </summary>
        internal bool HasDependentRecords(Guid id)
        {
            try
            {
                if (db.Anagrafiche.Any(a => a.Workgroup != null && a.Workgroup.Id == id))
                    return false;
                if (db.OfferteTestata.Any(a => a.Workgroup != null && a.Workgroup.Id == id))
                    return false;
                if (db.PreferenzeLegendeAllacciamenti.Any(a => a.Workgroup != null && a.Workgroup.Id == id))
                    return false;
                if (db.PreferenzeReports.Any(a => a.Workgroup != null && a.Workgroup.Id == id))
                    return false;
                if (db.UsersAnagraficaWorkgroup.Any(a => a.RifWorkgroup != null && a.RifWorkgroup.Id == id))
                    return false;
                if (db.WorkgroupsUtenti.Any(a => a.Workgroup != null && a.Workgroup.Id == id))
                    return false;
                if (db.Informazioni.Any(a => a.Workgroup != null && a.Workgroup.Id == id))
                    return false;
                return true;
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3586,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                return false;
            }
        }
        /// <summary>
        /// Runs the same query as FindWorkgroup but logs failures under 5018.
        /// </summary>
        internal Workgroup LoadWorkgroup(Guid id)
        {
            try
            {
                return db.Workgroups.Where(x => x.Id == id).FirstOrDefault();
            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 5018,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();

                return null;
            }
        }
        #endregion

        #region LEGAMI CON LISTINI
        // Cancellazione di un record
        internal bool DeleteWorkgroupCascade(Guid id)
        {
            try
            {
                // A missing workgroup makes the whole cascade return false before anything is
                // deleted.
                bool bCanViewRecord = db.Workgroups.Where(c => c.Id == id).Any();
                if (!bCanViewRecord)
                {
                    return false;
                }

                // PRIMA CANCELLO I RECORD THE CORRISPONDONO AL MIO GUID NELLA TABELLA WorkgroupTenantListino
                var lRecordsWorkgroupTenantListino = db.WorkgroupsTenantListini.Where(a => a.Workgroup != null && a.Workgroup.Id == id).ToList();
                if (lRecordsWorkgroupTenantListino != null && lRecordsWorkgroupTenantListino.Count > 0)
                {
                    // The inner controller is built from the current tenant's description, and
                    // each link row is deleted through it, so it works with its own context rather
                    // than this one.
                    WorkgroupTenantListinoController TblInner = new WorkgroupTenantListinoController(this.db.CurrentTenant?.Descrizione);

                    foreach (var record in lRecordsWorkgroupTenantListino)
                    {
                        try
                        {
                            // The first link that fails to delete stops the loop and returns
                            // false; links already deleted stay deleted and the workgroup itself
                            // is kept.
                            TblInner.DeleteRecord(record.Id);
                        }
                        catch
                        {
                            return false;
                        }

                    }
                }
                // This save runs on this controller's context, which has made no changes so far in
                // this method.
                this.db.SaveChanges();

                // Ora faccio la cancellazione chiamando il metodo della classe base
                this.db = new IQuoteContext(false, 300, this.db?.CurrentTenant?.Descrizione, null);

                // From here db is a fresh IQuoteContext that tracks none of the entities loaded
                // above, and it stays assigned to this controller after the method returns.
                try
                {
                    // The base DeleteRecord removes the workgroup itself; a failure there returns
                    // false without logging, while failures outside the inner try blocks are
                    // logged under 3587.
                    DeleteRecord(id);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;

            }
            catch (Exception e)
            {
                DataExchangeWriteLog oLog = new DataExchangeWriteLog()
                {
                    ErrorID = 3587,
                    ErrorMessage = e.Message
                };
                oLog.WriteLogEntry();
                return false;
            }
        }
        #endregion
    }
}
