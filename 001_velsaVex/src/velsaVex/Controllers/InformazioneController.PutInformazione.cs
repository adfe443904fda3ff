/*
 * Updates one stored Informazione from an HTTP PUT using Entity Framework. It checks the request,
 * then resolves the related Descrizione, Tenant, Workgroup and Parent against the database. It
 * copies the incoming values onto the tracked entity, or onto the stored row loaded by id, and
 * saves. Exceptions are logged with code 3080 and returned as a 500 response. RecordExists answers
 * the existence check with its own code, 3081.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;
namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        // PUT: api/Informazione/5
        public IHttpActionResult PutInformazione(Guid id, Informazione record)
        {
            try
            {
                #region Controlli preliminari

                // Verifico la correttezza della richiesta http
                if (id != record.Id)
                {
                    // The route id must equal the body's Id; a mismatch returns 400 before any
                    // database access.
                    return BadRequest();
                }

                // Verifico dati utente
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                #endregion

                #region Tabelle collegate

                // Gestione descrizioni 
                if (record.Descrizione != null)
                {
                    // The incoming DescrizioneBase is kept before the stored localized value
                    // replaces the object, then written back onto it, so the edited text is saved
                    // on the existing row; an unknown Descrizione is added as new.
                    var oldValue = record.Descrizione.DescrizioneBase;
                    var element = db.ValoriLocalizzati.Where(x => x.Id == record.Descrizione.Id).FirstOrDefault();
                    if (element != null)
                    {
                        record.Descrizione = element;
                        record.Descrizione_Id = record.Descrizione.Id;
                        record.Descrizione.DescrizioneBase = oldValue;
                    }
                    else
                    {
                        db.ValoriLocalizzati.Add(record.Descrizione);
                    }
                }
                #endregion

                #region Salvataggio record
                var edit = db.Entry(record);
                // A detached record means the context tracks no entity for it, so the stored row
                // is loaded with its four navigations and its entry is edited instead; a missing
                // row gives 404.
                if (edit.State == System.Data.Entity.EntityState.Detached)
                {
                    var recordAttached = db.Informazioni
                                            .Include(x => x.Descrizione)
                                            .Include(x => x.Parent)
                                            .Include(x => x.Tenant)
                                            .Include(x => x.Workgroup)
                                            .Where(x => x.Id == id);
                    if (recordAttached.Count() != 0)
                    {
                        edit = db.Entry(recordAttached.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }
                // The Tenant is looked up by id; without one, the context's current tenant is
                // used, so Tenant_Id is always filled from a database row.
                if (record.Tenant != null)
                {
                    record.Tenant = db.Tenants.Where(x => x.Id == record.Tenant.Id).FirstOrDefault();
                }
                else
                {
                    record.Tenant = db.Tenants.Where(x => x.Id == db.CurrentTenant.Id).FirstOrDefault();
                }
                record.Tenant_Id = record.Tenant.Id;
                // Workgroup and Parent are optional: when present they are reloaded from the
                // database and their key is copied; when null the foreign key is cleared.
                if (record.Workgroup != null)
                {
                    record.Workgroup = db.Workgroups.Where(x => x.Id == record.Workgroup.Id).FirstOrDefault();
                    record.Workgroup_Id = record.Workgroup.Id;
                }
                else
                {
                    record.Workgroup_Id = null;
                }
                if (record.Parent != null)
                {
                    record.Parent = db.Informazioni.Where(x => x.Id == record.Parent.Id).FirstOrDefault();
                    record.Parent_Id = record.Parent.Id;
                }
                else
                {
                    record.Parent_Id = null;
                }
                // SetValues copies only scalar properties, so the navigation properties are
                // assigned one by one below.
                edit.CurrentValues.SetValues(record);
                edit.Entity.Descrizione = record.Descrizione;
                edit.Entity.Workgroup = record.Workgroup;
                edit.Entity.Tenant = record.Tenant;
                edit.Entity.Parent = record.Parent;
                try
                {
                    db.SaveChanges();
                }
                catch { }
                // Marking the entry Modified makes the next save write every scalar column, not
                // only the ones that changed.
                edit.State = System.Data.Entity.EntityState.Modified;
                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    // Rethrown errors reach the outer catch, which logs them as 3080.
                    throw;
                }
                return StatusCode(HttpStatusCode.NoContent);
                #endregion
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog() { ErrorID = 3080, ErrorMessage = ex.Message };
                myLog.WriteLog();
                return Content(HttpStatusCode.InternalServerError, 3080);
            }
        }

        // Mi dice se un dato esiste
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // True when at least one row has the id; any error is logged as 3081 and reported
                // as false.
                return db.Set<Informazione>().Count(x => x.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog() { ErrorID = 3081, ErrorMessage = ex.Message };
                myLog.WriteLog();
                return false;
            }
        }
    }
}
