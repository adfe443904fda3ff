/*
 * Inserts one Informazione record through Web API: it validates the model, saves or updates its
 * localized description, and swaps the tenant, workgroup and parent sent by the client for the
 * entities stored in the context. It then attaches the record as Added and saves. A failed save
 * whose record Id already exists becomes 409 Conflict; any other exception is logged through
 * DataExchangeWriteLog and answered with 500 and ErrorValue.InternalError.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Management;



namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        /// <summary>
        /// Each constructor only passes its argument on to the matching base constructor.
        /// </summary>
        public InformazioneController() : base() { }
        public InformazioneController(string tenantName) : base(tenantName) { }
        public InformazioneController(IQuoteContext db) : base(db) { }

        // PUT: api/informazione/5
        [System.Web.Http.HttpPut]
        [ResponseType(typeof(void))]
        public IHttpActionResult PostInformazione(Guid id, Informazione record)
        {
            try
            {

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // The description is marked Modified when its Id already exists in
                // ValoriLocalizzati and added as new otherwise, so it is saved together with the
                // record.
                if (record.Descrizione != null)
                {
                    if (db.ValoriLocalizzati.Any(x => x.Id == record.Descrizione.Id))
                    {
                        db.ValoriLocalizzati.Attach(record.Descrizione);
                        db.Entry(record.Descrizione).State = System.Data.Entity.EntityState.Modified;
                    }
                    else
                        db.ValoriLocalizzati.Add(record.Descrizione);
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // The client's Tenant is replaced by the stored entity with the same Id, or by the
                // context's current tenant when none was sent, so Tenant_Id is read from that
                // entity.
                if (record.Tenant != null)
                {
                    record.Tenant = db.Tenants.FirstOrDefault(t => t.Id == record.Tenant.Id);
                }
                else
                {
                    record.Tenant = db.Tenants.FirstOrDefault(t => t.Id == db.CurrentTenant.Id);
                }
                record.Tenant_Id = record.Tenant.Id;


                // Workgroup and Parent are optional: when given they are swapped for stored
                // entities so Attach does not insert copies, and when missing their foreign keys
                // are cleared.
                if (record.Workgroup != null)
                {
                    record.Workgroup = db.Workgroups.FirstOrDefault(x => x.Id == record.Workgroup.Id);
                    record.Workgroup_Id = record.Workgroup.Id;
                }
                else
                {
                    record.Workgroup_Id = null;
                }

                if (record.Parent != null)
                {
                    record.Parent = db.Informazioni.FirstOrDefault(x => x.Id == record.Parent.Id);
                    record.Parent_Id = record.Parent.Id;
                }
                else
                {
                    record.Parent_Id = null;
                }


                // Attaching and then marking the record Added makes SaveChanges insert it with the
                // references set above.
                db.Informazioni.Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // The update error becomes 409 only when a row with this Id exists, that is, a
                    // duplicate key; otherwise it is rethrown to the outer handler.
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
                // Only the exception message is logged, and the client gets the fixed internal
                // error value.
                new DataExchangeWriteLog() { ErrorID = ErrorValue.InternalError, ErrorMessage = ex.Message }.InsertWriteLog();
                return Content(HttpStatusCode.InternalServerError, ErrorValue.InternalError);
            }
        }
    }

}
