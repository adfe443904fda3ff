/*
 * Serves the offer-row endpoints for saving a row, soft-deleting a list of rows and copying a row.
 * Saving and deleting both persist first, then call SyncOfferte on a new OffertaTestataController
 * built from the current tenant's Descrizione. Errors are logged with a numeric ID and returned as
 * HTTP 500 carrying that ID.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Results;
using Newtonsoft.Json.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
		#region Metodi

		/// <summary>
		/// Aggiorna una riga associata all'offerta
		/// </summary>
		/// <param name="id"></param>
		/// <param name="record"></param>
		/// <returns></returns>
		public IHttpActionResult PostOffertaRiga(Guid id, OffertaRiga record)
		{
            try
            {				
				// Both dates get the current time, replacing any values sent by the client.
				record.DataCreazione = DateTime.Now;
				record.DataModifica = DateTime.Now;

				var result = base._PostRecord(record);

				var controller = new OffertaTestataController(this.db.CurrentTenant?.Descrizione);
				// Runs after _PostRecord, so the header sync sees the saved row.
				controller.SyncOfferte(record.RifIdOfferta.Id, false, true);

				return result;
			}
			catch (Exception ex)
			{
				(new DataExchangeWriteLog() { ErrorID = 3119, ErrorMessage = ex.Message }).WriteLogEntry();
				return Content(HttpStatusCode.InternalServerError, 3119);
			}
		}

		/// <summary>
		/// Elimina una lista di righe associate all'offerta
		/// </summary>
		/// <param name="Elements"></param>
		/// <returns></returns>
		[Route("api/OffertaRiga/DeleteList/")]
		[HttpPost]
        public IHttpActionResult DeleteList([FromBody] List<Guid> Elements)
        {
            try
            {
				// Ends up holding the offer of the last listed row; with an empty list it stays
				// Guid.Empty and SyncOfferte receives Guid.Empty.
				Guid offertaId = Guid.Empty;

				foreach (Guid OffertaRigaId in Elements)
				{
					OffertaRiga OffertaRiga = db.OfferteRighe.Include(x => x.RifIdOfferta).Include(x => x.Parent).FirstOrDefault(x => x.Id == OffertaRigaId);

					if (OffertaRiga == null)
					{
						// Returns 404 before SaveChanges, so changes made to earlier rows in the
						// list are not saved by this call.
						return NotFound();
					}

					offertaId = OffertaRiga.RifIdOfferta.Id;

					// Child rows are cancelled before the row itself is marked; the row is flagged
					// Cancellato rather than removed.
					this.CancelChildRows(OffertaRiga.Id);

					OffertaRiga.Status = Stato.Cancellato;

					// The parent id, the offer id and the whole request list are passed on to
					// EliminaIcReRicorsiva.
					if (OffertaRiga.Parent != null)
						this.EliminaIcReRicorsiva(OffertaRiga.Parent.Id, OffertaRiga.RifIdOfferta.Id, Elements);
				}

				// A single save after the loop writes every status change together.
				db.SaveChanges();

				var controller = new OffertaTestataController(this.db.CurrentTenant?.Descrizione);
				controller.SyncOfferte(offertaId, true, true);
				return Ok();
            }
            catch (Exception ex)
            {
                (new DataExchangeWriteLog() { ErrorID = 3099, ErrorMessage = ex.Message }).WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3099);
            }
        }

        /// <summary>
        /// Copia riga in offerta
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="OffertaRigaId"></param>
        /// <param name="RifOffertaRigaId"></param>
        /// <param name="RifOffertaTestataId"></param>
        /// <param name="BeforeAfterChild"></param>
        /// <param name="FromPreferiti"></param>
        /// <returns></returns>
        [ResponseType(typeof(List<velsaVex.Models.OffertaRiga>))]
        [Route("api/OffertaRiga/CopiaRiga/{UserId}/{OffertaRigaId}/{RifOffertaRigaId}/{RifOffertaTestataId}/{BeforeAfterChild}/{FromPreferiti}")]
        [HttpGet]
        public IHttpActionResult CopiaRiga(Guid UserId, Guid OffertaRigaId, Guid? RifOffertaRigaId, Guid? RifOffertaTestataId, int BeforeAfterChild, Boolean FromPreferiti)
        {
            // When there is no CurrentTenant, the tenant description passed on is null.
            return this.CopiaRiga(UserId, OffertaRigaId, RifOffertaRigaId, RifOffertaTestataId, BeforeAfterChild, FromPreferiti, db.CurrentTenant?.Descrizione);
        }

        #endregion
    }
}
