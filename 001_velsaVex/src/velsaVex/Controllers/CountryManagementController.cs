/*
 * Manages CountryManagement rows, each pairing a Country with a manager LoginUser. Posting
 * replaces the country and manager objects sent by the client with the ones loaded from the
 * context, sets the matching foreign-key ids, and then inserts the row through attach-and-Added.
 * Two internal queries return, for one manager, either the distinct countries assigned to them or
 * the assignment rows themselves. Failures are logged under distinct error numbers and end in null
 * or a 500.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class CountryManagementController : ControllerBase<CountryManagement>
    {

        public CountryManagementController()
            : base()
        { }

        public CountryManagementController(string tenantName)
            : base(tenantName)
        { }

        public CountryManagementController(DAL.IQuoteContext db)
            : base(db)
        { }

        public IHttpActionResult PostCountryManagement(Guid id, CountryManagement record)
        {
            try
            {
                if (!ModelState.IsValid) return BadRequest(ModelState);

                // The client-sent country is replaced by the stored Country with the same Id, so
                // the new row points at that Country. If there is no match, FirstOrDefault gives
                // null and the ?. leaves RifCountry_Id null as well.
                if (record.RifCountry != null)
                {
                    record.RifCountry = db.Countries.Where(a => a.Id == record.RifCountry.Id).FirstOrDefault();
                    record.RifCountry_Id = record.RifCountry?.Id;
                }

                // The manager is resolved against LoginUsers in the same way, and RifManager_Id is
                // set to null when no user matches.
                if (record.RifManager != null)
                {
                    record.RifManager = record.RifManager = db.LoginUsers.Where(a => a.Id == record.RifManager.Id).FirstOrDefault();
                    record.RifManager_Id = record.RifManager?.Id;
                }

                if (!ModelState.IsValid) return BadRequest(ModelState);

                db.Set<CountryManagement>().Attach(record);        // Attach the client to the database context
                db.Entry(record).State = EntityState.Added;    // marks the record to be inserted based on the content of its argument in the Post call

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)        // problems with concurrency handling...
                {
                    // An insert that fails because the Id is already present returns 409. Other
                    // update failures reach the outer catch, which logs 3069.
                    if (RecordExists(record.Id))
                        return Conflict();
                    else
                        throw;
                }

                db.SaveChanges();

                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3069,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3069);
            }
        }

        /// <summary>
        /// Loads only rows that have both references set and whose manager Id matches. Because EF
        /// keeps one tracked instance per key, two assignments of the same country collapse to one
        /// entry under Distinct. The method returns null when nothing matches as well as on
        /// failure.
        /// </summary>
        internal List<Country> GetCountriesByManager(Guid loginUserId)
        {
            try
            {
                var records = db.CountriesManagements.
                    Include(a => a.RifCountry).
                    Include(a => a.RifManager).Where(a => a.RifCountry != null && a.RifManager != null && a.RifManager.Id == loginUserId).ToList();
                if (records != null && records.Count > 0)
                {
                    return records.Select(a => a.RifCountry).Distinct().ToList();
                }
                return null;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3070,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// RifCountry is eager-loaded so callers can read it without issuing more queries. No match
        /// gives an empty list, and a failure gives null.
        /// </summary>
        internal List<CountryManagement> GetCountryManagementsByManager(Guid managerId)
        {
            try
            {
                return db.CountriesManagements.Include(a => a.RifCountry).
                    Where(a => a.RifManager != null && a.RifManager.Id == managerId).ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3071,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return null;
            }
        }

    }
}
