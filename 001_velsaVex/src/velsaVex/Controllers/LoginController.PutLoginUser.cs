using System;
using System.Collections.Generic;
using velsaVex.Models;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using System.Data.Entity;
using velsaVex.DataExchange;
using System.Net;

namespace velsaVex.Controllers
{
    public partial class LoginController : ControllerBase<LoginUser>
    {
        /// <summary>
        /// Updates a LoginUser and reconciles its Permessi in two saves, returning 400 on id
        /// mismatch or invalid model, 404 when no stored user has the id, 204 on success, and a 500
        /// carrying code 3280 for any exception raised inside.
        /// </summary>
        public IHttpActionResult PutLoginUser(Guid id, LoginUser record)
        {
            try
            {
                if (id != record.Id) return BadRequest();

                if (!ModelState.IsValid) return BadRequest(ModelState);

                if (record.Parent != null)
                {
                    // The client's Parent is swapped for the instance loaded by Id so the context
                    // tracks the stored user rather than attaching the posted copy; if no user has
                    // that Id, FirstOrDefault yields null, reading Parent.Id throws and the 500
                    // path is taken.
                    var ParentId = record.Parent.Id;
                    record.Parent = null; // Previene l'inizializzazione del Parent
                    record.Parent = db.LoginUsers.Where(x => x.Id == ParentId).FirstOrDefault();
                    record.Parent_Id = record.Parent.Id;
                }
                else
                {
                    // Sending no Parent clears the foreign key.
                    record.Parent_Id = null;
                }

                var entity = db.Entry(record);
                // When the posted record is not tracked, the stored user is loaded with Permessi
                // (and their Permesso and Utente) plus Parent, and all later changes are applied
                // to that tracked entity.
                if (entity.State == System.Data.Entity.EntityState.Detached)
                {
                    var q = db.LoginUsers
                                    .Include(p => p.Permessi.Select(x => x.Permesso))
                                    .Include(p => p.Permessi.Select(x => x.Utente))
                                    .Include(p => p.Parent)
                                    .Where(e => e.Id == id);
                    if (q.Count() > 0)
                    {
                        entity = db.Entry(q.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }
                // Set by hand because CurrentValues.SetValues copies scalar properties only, not
                // navigation properties.
                entity.Entity.Parent = record.Parent;

                entity.CurrentValues.SetValues(record);
                try
                {
                    // This first save persists scalar and parent changes before the permission
                    // collection is reconciled.
                    var Changes = db.SaveChanges();
                }
                catch
                {
                    throw;
                }
                var aggPermessi = new List<PermessoUtente>();
                var remPermessi = new List<PermessoUtente>();

                // A null Permessi list leaves stored permissions untouched, while an empty list
                // marks every stored one for removal.
                if (record.Permessi != null)
                {
                    // A stored permission is kept only when exactly one incoming item has its Id;
                    // otherwise it goes to remPermessi. Example: stored {A,B}, incoming {B,C}
                    // keeps B, removes A and adds C.
                    foreach (var item in entity.Entity.Permessi)
                    {
                        if (item != null)
                        {
                            var exists = record.Permessi.Where(e => e.Id == item.Id);
                            if (exists != null)
                            {
                                if (exists.Count() == 1)
                                {
                                    var curr = exists.First();

                                    if (curr.Permesso != null)
                                        curr.Permesso = db.Permessi.Where(e => e.Id == curr.Permesso.Id).FirstOrDefault();
                                    if (curr.Utente != null)
                                        curr.Utente = db.LoginUsers.Where(e => e.Id == curr.Utente.Id).FirstOrDefault();
                                    // The matched incoming item gets tracked references and the
                                    // current tenant, but it is not the object added to the
                                    // collection.
                                    curr.Tenant = db.Tenants.Where(e => e.Id == this.db.CurrentTenant.Id).FirstOrDefault();
                                    continue;
                                }
                            }
                            remPermessi.Add(item);
                        }
                    }

                    foreach (var item in record.Permessi)
                    {
                        if (item != null)
                        {
                            // An incoming item whose Id matches no stored permission is new; its
                            // references are resolved from the context and the foreign keys are
                            // copied from them.
                            if (entity.Entity.Permessi.Where(e => e.Id == item.Id).Count() == 0)
                            {
                                if (item.Permesso != null)
                                {
                                    item.Permesso = db.Permessi.Where(e => e.Id == item.Permesso.Id).FirstOrDefault();
                                    item.Permesso_Id = item.Permesso.Id;
                                }
                                if (item.Utente != null)
                                {
                                    item.Utente = db.LoginUsers.Where(e => e.Id == item.Utente.Id).FirstOrDefault();
                                    item.Utente_Id = item.Utente.Id;
                                }
                                // The tenant always comes from the current context, whatever the
                                // client sent; a missing tenant makes Tenant.Id throw.
                                item.Tenant = db.Tenants.Where(e => e.Id == this.db.CurrentTenant.Id).FirstOrDefault();
                                item.Tenant_Id = item.Tenant.Id;
                                aggPermessi.Add(item);
                            }
                        }
                    }

                    // Additions and removals are applied after both loops because changing
                    // Permessi while enumerating it would throw.
                    foreach (var item in aggPermessi)
                    {
                        entity.Entity.Permessi.Add(item);
                    }

                    foreach (var item in remPermessi)
                    {
                        // Remove only takes the item out of the collection; the rows themselves
                        // are deleted after the save below.
                        var result = entity.Entity.Permessi.Remove(item);
                    }
                }


                // The second save persists the user as Modified together with the collection
                // changes.
                entity.State = System.Data.Entity.EntityState.Modified;
                try
                {
                    var Changes = db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }

                if (remPermessi != null)
                {
                    if (remPermessi.Count > 0)
                    {
                        // Removed permission rows are deleted through a PermessoUtenteController
                        // built with the current tenant's Descrizione and disposed by the using
                        // block.
                        using (var contr = new PermessoUtenteController(db.CurrentTenant?.Descrizione))
                        {
                            foreach (var item in remPermessi)
                            {
                                contr.DeletePermessoUtente(item.Id);
                            }
                        }
                    }
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                // Any failure is logged with ErrorID 3280 and the exception message, and the
                // client receives only the code.
                var log = new DataExchangeWriteLog { ErrorID = 3280, ErrorMessage = ex.Message };
                log.Write();
                return this.Content(HttpStatusCode.InternalServerError, 3280);
            }
        }
    }
}
