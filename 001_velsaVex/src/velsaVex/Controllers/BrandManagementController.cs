/*
 * Web API actions that create and update BrandManagement records through the context supplied by
 * the base class. Both actions swap the brand and manager objects sent by the client for entities
 * loaded by Id and copy those Ids into the matching foreign-key fields before saving. Any
 * exception is logged with a numeric code and answered as a 500 whose body is that code. POST
 * inserts the record and reports a key collision as 409. PUT copies the values onto a tracked
 * entry, loading the stored row when the incoming object is not tracked.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        /// <summary>
        /// Each constructor forwards its argument to the matching base constructor, which sets up
        /// the context used as db.
        /// </summary>
        public BrandManagementController() : base() { }
        public BrandManagementController(string tenantName) : base(tenantName) { }
        public BrandManagementController(IQuoteContext db) : base(db) { }

        public IHttpActionResult PostBrandManagement(Guid id, BrandManagement record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // The record's brand becomes the brand loaded by the sent Id. If no brand has that
                // Id, both RifBrand and RifBrand_Id end up null.
                if (record.RifBrand != null)
                {
                    record.RifBrand = db.Brands.Where(x => x.Id == record.RifBrand.Id).FirstOrDefault();
                    record.RifBrand_Id = record.RifBrand?.Id;
                }
                if (record.RifManager != null)
                {
                    record.RifManager = db.LoginUsers.Where(x => x.Id == record.RifManager.Id).FirstOrDefault();
                    record.RifManager_Id = record.RifManager?.Id;
                }
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                // Attaching the record and then marking it Added makes SaveChanges issue an insert
                // for it.
                db.Set<BrandManagement>().Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // If the insert failed and a record with this Id already exists, the answer is
                    // 409. Any other update failure is rethrown to the outer handler.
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
                new DataExchangeWriteLog { ErrorID = 3015, ErrorMessage = ex.Message }.LogError();
                // The error code 3015 is logged and also sent back as the response body.
                return Content(HttpStatusCode.InternalServerError, 3015);
            }
        }

        // PUT api/[Controller]/5
        [ResponseType(typeof(BrandManagement))]
        public IHttpActionResult PutBrandManagement(Guid id, BrandManagement record)
        {
            try
            {
                // When the route id differs from the body's Id, the answer is 400 with no model
                // errors.
                if (id != record.Id)
                {
                    return BadRequest();
                }
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                if (record.RifBrand != null)
                {
                    record.RifBrand = db.Brands.Where(x => x.Id == record.RifBrand.Id).FirstOrDefault();
                    record.RifBrand_Id = record.RifBrand?.Id;
                }
                if (record.RifManager != null)
                {
                    record.RifManager = db.LoginUsers.Where(x => x.Id == record.RifManager.Id).FirstOrDefault();
                    record.RifManager_Id = record.RifManager?.Id;
                }
                var entry = db.Entry(record);
                // An untracked incoming object is not updated directly. Instead, the stored row is
                // loaded with its brand and manager, and its entry receives the new values. A
                // missing row gives 404.
                if (entry.State == EntityState.Detached)
                {
                    var currentEntry = db.BrandManagements.Include(x => x.RifBrand).Include(x => x.RifManager).Where(x => x.Id == id).ToList();
                    if (currentEntry.Count() > 0)
                    {
                        entry = db.Entry(currentEntry.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }
                // SetValues copies only scalar properties, including the foreign-key Ids. That is
                // why the navigation properties are assigned separately just below.
                entry.CurrentValues.SetValues(record);

                entry.Entity.RifBrand = record.RifBrand;
                entry.Entity.RifManager = record.RifManager;
                try
                {
                    db.SaveChanges();
                }
                catch { throw; }
                // Marking the entry Modified flags every property, so the save that follows
                // updates all columns of the row.
                entry.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (Exception) { throw; }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3016, ErrorMessage = ex.Message }.LogError();
                // Update failures are logged with code 3016, and that code is returned as the 500
                // body.
                return Content(HttpStatusCode.InternalServerError, 3016);
            }
        }
    }
}
