/*
 * A Web API controller for CadHandleRigaOfferta records, built on ControllerBase. Deleting is a
 * soft delete: it marks the record and every CadHandleAllacciamento whose HandleArticolo equals
 * the record's Handle as Cancellato, then saves once. The post methods swap the incoming
 * RigaOfferta for the row of the same Id from OfferteRighe before handing the record to
 * _PostRecord. Each method catches its exceptions, logs them under its own ErrorID, and returns
 * that number in a 500 response, or false for the bool methods.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public class CadHandleRigaOffertaController : ControllerBase<CadHandleRigaOfferta>
    {
        /// <summary>
        /// CanSoftDelete returns the negation of this field, so the default of false keeps deletes
        /// soft.
        /// </summary>
        public bool IsHardDelete = false;

        public CadHandleRigaOffertaController() : base() { }

		public CadHandleRigaOffertaController(string tenantName) : base(tenantName) { }

		public CadHandleRigaOffertaController(IQuoteContext db) : base(db) { }

		public override bool CanSoftDelete()
		{
			try
			{   
				return !IsHardDelete;
			}
			catch (Exception ex)
			{
				DataExchangeWriteLog logger = new DataExchangeWriteLog
				{
					ErrorID = 3028,
					ErrorMessage = ex.Message,
				};
				logger.WriteLogEntry();
				return false;
			}
		}

		protected override IHttpActionResult SoftDelete(Guid id)
		{
			try
			{
				var data = db.CadHandlesRigaOfferta.FirstOrDefault(d => d.Id == id);
				
				if (data == null)
				{
					return NotFound();
				}
				
				// The cascade matches on the Handle string, not on a key, so every allacciamento
				// sharing that handle is cancelled. These entities are only marked here and are
				// written by the SaveChanges below.
				db.CadHandlesAllacciamento.Where(c => c.HandleArticolo.Equals(data.Handle)).ToList().ForEach(c => { c.Status = Stato.Cancellato; });
			
				data.Status = Stato.Cancellato;
                // This single SaveChanges persists both the cascaded rows and the record itself.
                db.SaveChanges();
				
                return Ok(data);
            }
			catch (Exception e)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog
                {
                    ErrorID = 3029,
                    ErrorMessage = e.Message,
                };
                logger.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3029);
            }
        }

        public IHttpActionResult PostCadHandleRigaOfferta(Guid id, CadHandleRigaOfferta record)
        {
            try
            {
                if (record != null)
                {
					if (record.RigaOfferta != null)
					{
						// The RigaOfferta sent by the client is replaced with the row loaded by
						// the context when its Id is found. If no row matches, the object as sent
						// is kept.
						var righe = db.OfferteRighe.Where(a => a.Id == record.RigaOfferta.Id);
						if (righe.Count() > 0)
						{
							record.RigaOfferta = righe.First();
						}
					}
				}

				// A null record still reaches _PostRecord, which decides how to answer.
				return _PostRecord(record);
            }
			catch (Exception e)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog
                {
                    ErrorID = 3031,
                    ErrorMessage = e.Message,
                };
                logger.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3031);
            }
        }

        public IHttpActionResult PutCadHandleRigaOfferta(Guid id, CadHandleRigaOfferta record)
        {
            try
            {
				return _PutRecord(id, record);
			}
			catch (Exception e)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog
                {
                    ErrorID = 3032,
                    ErrorMessage = e.Message,
                };
                logger.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3032);
            }
        }

		protected override bool RecordExists(Guid id)
		{
			try
			{
				// This returns true when at least one row has the Id. A failing query is logged
				// and reported as not existing.
				return db.Set<CadHandleRigaOfferta>().Count(e => e.Id == id) > 0;
			}
			catch (Exception e)
            {
                DataExchangeWriteLog logger = new DataExchangeWriteLog
                {
                    ErrorID = 3033,
                    ErrorMessage = e.Message,
                };
                logger.WriteLogEntry();
                return false;
            }
		}

		// Post methods

		/// <summary>   
		/// [api/CadHandleRigaOfferta/DeleteElements/] Elimina CadHandleRigaOfferta, passandogli una lista di id in json 
		/// </summary>
		/// <param name="idList">List<Guid></param>
		[HttpPost]
		[Route("api/CadHandleRigaOfferta/DeleteElements/")]
		public IHttpActionResult DeleteElements([FromBody] List<Guid> idList)
		{
			try
			{
				if (idList != null)
				{
					// Ids that match no record are skipped without error. A repeated id just sets
					// the same status again.
					foreach (var item in idList)
					{
						var data = db.CadHandlesRigaOfferta.FirstOrDefault(d => d.Id == item);
						if(data != null)
						{
							db.CadHandlesAllacciamento.Where(c => c.HandleArticolo.Equals(data.Handle)).ToList().ForEach(c => { c.Status = Stato.Cancellato; });

							data.Status = Stato.Cancellato;
						}
					}

					// One save at the end writes the marks for the whole list together.
					db.SaveChanges();
				}
				// A null list returns Ok without changing anything.
				return Ok();
			}
			catch (Exception e)
			{
				DataExchangeWriteLog logger = new DataExchangeWriteLog
				{
					ErrorID = 4057,
					ErrorMessage = e.Message,
				};
				logger.WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 4057);
			}
		}

		[Route("api/CadHandleRigaOfferta/GenericPostElements/")]
		[HttpPost]
		public IHttpActionResult GenericPostElements([FromBody] List<CadHandleRigaOfferta> listaCadHandle)
		{
			try
			{
				// A null list throws here and leads to the 4965 response. Items without a
				// RigaOfferta are skipped and never posted.
				foreach (var item in listaCadHandle)
				{
					if (item != null)
					{
						if (item.RigaOfferta != null)
						{
							var righe = db.OfferteRighe.Where(a => a.Id == item.RigaOfferta.Id);
							if (righe.Count() > 0)
							{
								item.RigaOfferta = righe.First();
							}
							// The result of _PostRecord is ignored, so a rejected item does not
							// stop the loop or change the final response.
							_PostRecord(item);
						}
					}
				}
			}
			catch (Exception e)
			{
				DataExchangeWriteLog logger = new DataExchangeWriteLog
				{
					ErrorID = 4965,
					ErrorMessage = e.Message,
				};
				logger.WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 4965);
			}
			// Ok is returned even when some items were skipped.
			return Ok();
		}
	}
}
