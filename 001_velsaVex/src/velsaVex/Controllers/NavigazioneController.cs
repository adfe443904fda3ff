/*
 * Creates or updates a navigation node posted to the Web API in the tenant's data context. Before
 * saving, each reference in the payload (article, parent, root, next node, offer header) is
 * replaced with the entity loaded from the context by its Id, and the matching foreign-key field
 * is set from it. Any exception is logged and answered with code 3300.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        public NavigazioneController() : base()
        {
        }

        public NavigazioneController(string tenantName)
           : base(tenantName)
        {
        }

        public NavigazioneController(IQuoteContext db) : base(db)
        {
        }

        /// <summary>
        /// Returns 201 with the saved node, 400 on invalid model state, 409 when saving fails but
        /// the Id exists, and 500 otherwise.
        /// </summary>
        public IHttpActionResult PostNavigazione(Guid id, Navigazione record)
        {
            try
            {
                // The article controller is built for the same tenant, identified by its
                // description. The null-conditional passes null when no current tenant is set.
                ArticoloController articoloController = new ArticoloController(this.db.CurrentTenant?.Descrizione);
                if (record.Articolo != null)
                {
                    // Only section-type articles are posted through the article controller, and
                    // this happens before the article lookup below.
                    if (record.Articolo.Type == TipoArticolo.Sezione)
                    {
                        articoloController.PostArticolo(record.Articolo.Id, record.Articolo);
                    }
                }
                if (record.Articolo != null)
                {
                    // The Id read on the next line comes from the entity loaded here, not from the
                    // payload.
                    var recordArticolo = db.Articoli.FirstOrDefault(p => p.Id == record.Articolo.Id);
                    record.Articolo = recordArticolo;
                    record.Articolo_Id = record.Articolo.Id;
                }
                if (record.Parent != null)
                {
                    var recordParent = db.Navigazioni.FirstOrDefault(p => p.Id == record.Parent.Id);
                    record.Parent = recordParent;
                    record.Parent_Id = record.Parent.Id;
                }

                if (record.RadiceNavigazione != null)
                {
                    var recordRadice = db.NavigazioniTestate.FirstOrDefault(p => p.Id == record.RadiceNavigazione.Id);
                    record.RadiceNavigazione = recordRadice;
                    record.RadiceNavigazione_Id = record.RadiceNavigazione.Id;
                }

                if (record.Foglie != null)
                {
                    // Clearing the leaves stops Attach from bringing the posted child nodes into
                    // the context with this node.
                    record.Foglie = null;
                }
                if (record.Next != null)
                {
                    var recordNext = db.Navigazioni.FirstOrDefault(p => p.Id == record.Next.Id);
                    record.Next = recordNext;
                    record.Next_Id = record.Next.Id;
                }

                if (record.OffertaTestata != null)
                {
                    var recordAggTestata = db.OfferteTestata.FirstOrDefault(p => p.Id == record.OffertaTestata.Id);
                    record.OffertaTestata = recordAggTestata;
                    record.OffertaTestata_Id = record.OffertaTestata.Id;
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Attaching and then marking a stored node Modified makes SaveChanges issue an
                // UPDATE of every mapped column; any field left empty in the payload overwrites the
                // stored value. A new node (InsertNewNavigazioneForPreferiti posts them) is inserted.
                bool esiste = RecordExists(record.Id);
                db.Set<Navigazione>().Attach(record);
                // Attach puts every reachable reference in the Unchanged state, so only this node
                // is saved.
                db.Entry(record).State = esiste ? EntityState.Modified : EntityState.Added;
                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A second existence check separates a concurrent insert of the same Id (409)
                    // from other failures, which are rethrown to the outer catch.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                // Rethrown save errors also end here and are logged under error 3300.
                DataExchangeWriteLog xlog = new DataExchangeWriteLog();
                xlog.ErrorID = 3300;
                xlog.ErrorMessage = ex.Message;
                xlog.WriteLog();
                return Content(HttpStatusCode.InternalServerError, 3300);
            }
        }
    }
}
