/*
 * Web API controller for ProprietaIstanzaAllacciamentoArticolo records, built on a generic
 * ControllerBase that works through a tenant-scoped context named db. GetRecords gives the base
 * class its query source. POST swaps the related objects sent by the client for rows loaded from
 * db, saving the localized string first, then inserts the record. PUT hands off to the base
 * _PutRecord. Each catch block logs its own error ID (5241 to 5245) through DataExchangeWriteLog.
 */
using System;
using System.Data;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
	public class ProprietaIstanzaAllacciamentoArticoloController : ControllerBase<ProprietaIstanzaAllacciamentoArticolo>
	{
		public ProprietaIstanzaAllacciamentoArticoloController()
		{
		}

		public ProprietaIstanzaAllacciamentoArticoloController(string tenantName) : base(tenantName)
		{
		}

		public ProprietaIstanzaAllacciamentoArticoloController(DAL.IQuoteContext db) : base(db)
		{
		}

		/// <summary>
		/// On an exception this logs 5241 and returns null, so callers get null rather than an
		/// exception.
		/// </summary>
		public override IQueryable<ProprietaIstanzaAllacciamentoArticolo> GetRecords()
		{
			try
			{
				return db.ProprietaIstanzeAllacciamentiArticoli.AsQueryable();
			}
			catch (Exception ex)
			{
				var lLog = new DataExchangeWriteLog()
				{
					ErrorID = 5241,
					ErrorMessage = ex.Message
				};
				lLog.WriteLogEntry();

				return null;
			}
		}

		// POST: api/ProprietaIstanzaAllacciamentoArticolo/GUID

		[ResponseType(typeof(ProprietaIstanzaAllacciamentoArticolo))]
		public IHttpActionResult PostProprietaIstanzaAllacciamentoArticolo(Guid id, ProprietaIstanzaAllacciamentoArticolo record)
		{
			try
			{
				// The localization controller is created with the current tenant's Descrizione, or
				// with null when there is no current tenant.
				var tLocalizationController = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);

				if (record.Proprieta != null)
				{
					// Replaces the client's Proprieta with the row loaded by Id, so the context
					// tracks the existing entity instead of the client's copy.
					record.Proprieta = db.Proprieta.Where(x => x.Id == record.Proprieta.Id).FirstOrDefault();
					record.Proprieta_Id = record.Proprieta.Id;
				}

				if (record.StrValue != null)
				{
					// The localized string is saved first. The record takes the returned value and
					// its Id only when the result is Ok with non-null content.
					var tLocString = tLocalizationController.PostValoreLocalizzato(record.StrValue.Id, record.StrValue);
					if (tLocString is System.Web.Http.Results.OkNegotiatedContentResult<ValoreLocalizzato> okResult)
					{
						if (okResult.Content != null)
						{
							record.StrValue = okResult.Content;
							record.StrValue_Id = okResult.Content.Id;
						}
					}
					if (record.StrValue != null)
					{
						// Reloads the string by Id from this controller's context, so the instance
						// attached below belongs to db.
						record.StrValue = db.ValoriLocalizzati.Where(x => x.Id == record.StrValue.Id).FirstOrDefault();
					}
				}

				AllacciamentoArticolo AllacciamentoArticolo = null;
				if (record.AllacciamentoArticolo != null)
				{
					AllacciamentoArticolo = db.AllacciamentoArticolo.Where(x => x.Id == record.AllacciamentoArticolo.Id).FirstOrDefault();
				}

				record.AllacciamentoArticolo = AllacciamentoArticolo;
				record.AllacciamentoArticolo_Id = AllacciamentoArticolo.Id;

				if (!ModelState.IsValid)
				{
					return BadRequest(ModelState);
				}

				// Attach puts the whole graph in the Unchanged state. Only the root is then set to
				// Added, so the related entities loaded above are not inserted again.
				db.Set<ProprietaIstanzaAllacciamentoArticolo>().Attach(record);
				db.Entry(record).State = System.Data.Entity.EntityState.Added;

				try
				{
					db.SaveChanges();
				}
				catch (DbUpdateException)
				{
					// If the Id already exists, the save failure is a duplicate key and returns
					// 409. Any other failure is rethrown, logged as 5242 and returned as 500.
					if (RecordExists(record.Id))
					{
						return Conflict();
					}
					else
					{
						throw;
					}
				}

				ProprietaIstanzaAllacciamentoArticolo tRecord = db.ProprietaIstanzeAllacciamentiArticoli.Where(x => x.Id == record.Id).FirstOrDefault();
				// Returns 201 Created with a location built from the DefaultApi route and the
				// record's Id.
				return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
			}
			catch (Exception ex)
			{
				var lLog = new DataExchangeWriteLog()
				{
					ErrorID = 5242,
					ErrorMessage = ex.Message
				};
				lLog.WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 5242);
			}
		}

		// PUT: api/ProprietaIstanzaAllacciamentoArticolo/5

		[ResponseType(typeof(void))]
		public IHttpActionResult PutProprietaIstanzaAllacciamentoArticolo(Guid id, ProprietaIstanzaAllacciamentoArticolo record)
		{
			try
			{
				return _PutRecord(id, record);
			}
			catch (Exception ex)
			{
				var lLog = new DataExchangeWriteLog()
				{
					ErrorID = 5243,
					ErrorMessage = ex.Message
				};
				lLog.WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 5243);
			}
		}

		protected override bool RecordExists(Guid id)
		{
			try
			{
				// A failed query is logged as 5244 and treated as "not found", so in POST it leads
				// to a rethrow rather than a Conflict.
				return db.Set<ProprietaIstanzaAllacciamentoArticolo>().Count(e => e.Id == id) > 0;
			}
			catch (Exception ex)
			{
				var lLog = new DataExchangeWriteLog()
				{
					ErrorID = 5244,
					ErrorMessage = ex.Message
				};
				lLog.WriteLogEntry();
			}
			return false;
		}

		/// <summary>
		/// Exceptions from DeleteRecord are logged as 5245 and swallowed, so callers get no sign
		/// that the delete failed.
		/// </summary>
		internal void DeleteRecordQuietly(Guid id)
		{
			try
			{
				DeleteRecord(id);
			}
			catch (Exception ex)
			{
				var lLog = new DataExchangeWriteLog()
				{
					ErrorID = 5245,
					ErrorMessage = ex.Message
				};
				lLog.WriteLogEntry();
			}
		}
	}
}
