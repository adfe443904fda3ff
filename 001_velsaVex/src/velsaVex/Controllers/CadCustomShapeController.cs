/*
 * Serves Web API actions for custom CAD shapes, scoped to the CurrentTenant of the context
 * inherited from ControllerBase. Creation stamps the record with that tenant and inserts it,
 * answering 409 when the insert fails and the id already exists. Updates first check that the id
 * belongs to the tenant, then copy the incoming values onto a tracked entity and save. Each action
 * logs any exception under its own error number and returns 500 with that number as the body.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class CadCustomShapeController : velsaVex.Controllers.ControllerBase<CadCustomShape>
    {
        #region Class constructors

        public CadCustomShapeController()
        {
        }

        public CadCustomShapeController(string tenantName) : base(tenantName)
        {
        }

        public CadCustomShapeController(velsaVex.DAL.IQuoteContext db) : base(db)
        {
        }

        #endregion

        // POST: api/CadCustomShape
        public IHttpActionResult PostCadCustomShape(Guid id, CadCustomShape record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Tenant and its key are overwritten from the context, so any tenant sent by the
                // client is ignored.
                record.Tenant = db.CurrentTenant;
                record.Tenant_Id = db.CurrentTenant.Id;

                // Attaching and then marking the entry Added makes SaveChanges issue an insert for
                // it.
                db.CadCustomShapes.Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;

                try
                {
                    this.db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert is reported as 409 only when a row with the same id exists;
                    // RecordExists returns false on its own errors, so those cases rethrow to the
                    // outer handler.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                db.SaveChanges();

                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 5200,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 5200);
            }
        }

        // PUT: api/CadCustomShape
        public IHttpActionResult PutCadCustomShape(Guid id, CadCustomShape record)
        {
            try
            {
                if (id != record.Id)
                    return BadRequest();

                if (!ModelState.IsValid)
                    return BadRequest(ModelState);

                // Because the count is filtered by tenant, a shape owned by another tenant gets
                // 404, the same as a missing one.
                if (db.CadCustomShapes.Count(e => e.Id == id && e.Tenant_Id == this.db.CurrentTenant.Id) == 0)
                    return NotFound();

                var entry = db.Entry(record);

                // When the posted object is not tracked, the stored entity is loaded and becomes
                // the entry that receives the new values.
                if (entry.State == System.Data.Entity.EntityState.Detached)
                {
                    var query = db.CadCustomShapes.Where(e => e.Id == id);

                    if (query.Count() > 0)
                        entry = db.Entry(query.First());
                    else
                        return NotFound();
                }

                // SetValues copies the scalar values of the posted record onto the tracked entity,
                // and the save after it writes the properties that changed.
                entry.CurrentValues.SetValues(record);

                try
                {
                    this.db.SaveChanges();
                }
                catch (Exception ex01)
                {
                    throw;
                }

                // Marking the whole entry Modified makes the second save write every scalar
                // property.
                entry.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (Exception ex)
                {
                    throw;
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 5201,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 5201);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // The count is not limited to the current tenant, so an id used by any tenant
                // counts as existing.
                return db.Set<CadCustomShape>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 5202,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return false;
            }
        }

        [Route("api/CadCustomShape/GetByTenant/")]
        [HttpGet]
        public IHttpActionResult GetByTenant()
        {
            try
            {
                var query = from i in db.CadCustomShapes
                            where i.Tenant_Id == db.CurrentTenant.Id
                            select i;

                // Shapes are returned as a list ordered by Nome; a tenant with no shapes gets an
                // empty list with 200.
                var records = query.OrderBy(c => c.Nome).ToList();

                return Ok(records);
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 5203,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 5203);
            }
        }
    }
}
