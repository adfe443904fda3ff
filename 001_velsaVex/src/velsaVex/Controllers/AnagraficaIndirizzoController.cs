/*
 * Provides Web API update and create actions for address records linked to an Anagrafica and a
 * country, using the data context held by the base controller. Both actions swap the incoming
 * related objects for instances loaded from the context by Id, set the matching foreign-key
 * fields, then save. Any unexpected exception is logged with a numeric code and answered with a
 * 500 carrying that same code.
 */
using velsaVex.DAL;
using System;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Web.Http;
using System.Net;
using System.Security.Principal;
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
	public class AnagraficaIndirizzoController : ControllerBase<AnagraficaIndirizzo>
	{
		public AnagraficaIndirizzoController() : base() { }
		public AnagraficaIndirizzoController(string tenantName) : base(tenantName) { }
		public AnagraficaIndirizzoController(IQuoteContext db) : base(db) { }

		public IHttpActionResult PutAnagraficaIndirizzo(Guid id, AnagraficaIndirizzo record)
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

				// The client-sent Anagrafica is replaced by the one loaded from the context. If no
				// row matches its Id, both the navigation property and Anagrafica_Id end up null.
				if (record.Anagrafica != null)
				record.Anagrafica = db.Anagrafiche.FirstOrDefault(e => e.Id == record.Anagrafica.Id);
				record.Anagrafica_Id = record.Anagrafica != null ? record.Anagrafica.Id : null;

				if (record.RifCountry != null)
				record.RifCountry = db.Countries.FirstOrDefault(e => e.Id == record.RifCountry.Id);
				record.RifCountry_Id = record.RifCountry != null ? record.RifCountry.Id : null;

				var current = db.Entry(record);
				// When the incoming record is not attached, the stored row is loaded together with
				// both relations and becomes the entry being updated. If no row has this id, the
				// action returns 404.
				if (current.State == EntityState.Detached)
				{
					var result = db.AnagraficheIndirizzi.Include(e => e.Anagrafica).Include(e => e.RifCountry).Where(e => e.Id == id);
					if (result.Count() > 0)
					{
						current = db.Entry(result.First());
					}
					else
					{
						return NotFound();
					}
				}
				// SetValues copies only scalar properties, so the two navigation properties are
				// assigned by hand.
				current.CurrentValues.SetValues(record);
				current.Entity.Anagrafica = record.Anagrafica;
				current.Entity.RifCountry = record.RifCountry;
				try
				{
					db.SaveChanges();
				}
				catch 
				{
					throw;
				}
				// Marking the entry Modified makes the second save write every scalar column.
				current.State = EntityState.Modified;
				try
				{
					db.SaveChanges();
				}
				catch (Exception)
				{
					throw;
				}

				return StatusCode(HttpStatusCode.NoContent);
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog {ErrorID = 2959, ErrorMessage = ex.Message}.WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 2959);
			}
		}

		public IHttpActionResult PostAnagraficaIndirizzo(Guid id, AnagraficaIndirizzo record)
		{
			try
			{
				if (!ModelState.IsValid)
				{
					return BadRequest(ModelState);
				}

				if (record.Anagrafica != null)
				record.Anagrafica = db.Anagrafiche.FirstOrDefault(e => e.Id == record.Anagrafica.Id);
				record.Anagrafica_Id = record.Anagrafica != null ? record.Anagrafica.Id : null;

				if (record.RifCountry != null)
				record.RifCountry = db.Countries.FirstOrDefault(e => e.Id == record.RifCountry.Id);
				record.RifCountry_Id = record.RifCountry != null ? record.RifCountry.Id : null;


				if (!ModelState.IsValid)
				{
					return BadRequest(ModelState);
				}
				// Attaching and then setting the state to Added makes the next save insert the
				// record as a new row.
				db.AnagraficheIndirizzi.Attach(record);
				db.Entry(record).State = EntityState.Added;

				try
				{
					db.SaveChanges();
				}
				catch (DbUpdateException)
				{
					// A failed insert whose Id already exists answers 409. Other failures are
					// rethrown to the outer handler, which logs code 2958.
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
				new DataExchangeWriteLog {ErrorID = 2958, ErrorMessage = ex.Message}.WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 2958);
			}
		}
	}
}
