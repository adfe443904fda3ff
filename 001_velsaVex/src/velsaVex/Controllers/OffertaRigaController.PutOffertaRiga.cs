/*
 * Handles a PUT for an offer line by resolving each of eight references on the incoming record
 * against the database context, then passing the record to EditOffertaRiga and translating its
 * result into an HTTP response. For each reference, the navigation object and its matching _Id
 * property are reconciled in the same way. Parent and Next point back into the same OfferteRighe
 * set as the line itself. Any exception along the way is logged and returned as a 500 carrying
 * code 3113.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Takes the target line's id from the route and the new values in record, and changes
        /// record in place before handing it on.
        /// </summary>
        public IHttpActionResult PutOffertaRiga(Guid id, OffertaRiga record)
        {
            // One try covers every lookup and the edit, so a database failure in any of them ends
            // up in the 3113 handler rather than escaping.
            try
            {
                OffertaRiga item;

                // Used when only the _Id was sent. The _Id is nullable, since it receives a ?.Id,
                // so a null _Id also passes the Guid.Empty test and triggers the lookup. If
                // nothing matches, the navigation becomes null while the _Id keeps the value the
                // client sent.
                if ((record.RifIdOfferta == null) && (record.RifIdOfferta_Id != Guid.Empty)) {
                    record.RifIdOfferta = db.OfferteTestata.Where(_ => _.Id == record.RifIdOfferta_Id).FirstOrDefault();
                } else if ((record.RifIdOfferta != null)) {
                    // Used when an object was sent. It is replaced by the stored row with the same
                    // Id, so any other field values the client put on it are discarded.
                    record.RifIdOfferta = db.OfferteTestata.Where(_ => _.Id == record.RifIdOfferta.Id).FirstOrDefault();
                    // The _Id is taken from the loaded row, not from the client. For example, Id X
                    // that exists gives Parent_Id = X, while an unknown Id leaves both Parent and
                    // Parent_Id null.
                    record.RifIdOfferta_Id = record.RifIdOfferta?.Id;
                }
                if ((record.Next == null) && (record.Next_Id != Guid.Empty)) {
                    // Next is looked up in OfferteRighe, the same set as the line being edited.
                    record.Next = db.OfferteRighe.Where(_ => _.Id == record.Next_Id).FirstOrDefault();
                } else if ((record.Next != null)) {
                    record.Next = db.OfferteRighe.Where(_ => _.Id == record.Next.Id).FirstOrDefault();
                    record.Next_Id = record.Next?.Id;
                }
                if ((record.Parent == null) && (record.Parent_Id != Guid.Empty)) {
                    // Parent is resolved exactly like Next, also from OfferteRighe.
                    record.Parent = db.OfferteRighe.Where(_ => _.Id == record.Parent_Id).FirstOrDefault();
                } else if ((record.Parent != null)) {
                    record.Parent = db.OfferteRighe.Where(_ => _.Id == record.Parent.Id).FirstOrDefault();
                    record.Parent_Id = record.Parent?.Id;
                }
                if ((record.RifScaffaleIstanza == null) && (record.RifScaffaleIstanza_Id != Guid.Empty)) {
                    record.RifScaffaleIstanza = db.ScaffaliIstanze.Where(_ => _.Id == record.RifScaffaleIstanza_Id).FirstOrDefault();
                } else if ((record.RifScaffaleIstanza != null)) {
                    // Only this branch eagerly loads RifBrand. The Id-only lookup just above does
                    // not include it.
                    record.RifScaffaleIstanza = db.ScaffaliIstanze.Where(_ => _.Id == record.RifScaffaleIstanza.Id).Include(_ => _.RifBrand).FirstOrDefault();
                    record.RifScaffaleIstanza_Id = record.RifScaffaleIstanza?.Id;
                }
                if ((record.RifFornitore == null) && (record.RifFornitore_Id != Guid.Empty)) {
                    record.RifFornitore = db.Anagrafiche.Where(_ => _.Id == record.RifFornitore_Id).FirstOrDefault();
                } else if ((record.RifFornitore != null)) {
                    record.RifFornitore = db.Anagrafiche.Where(_ => _.Id == record.RifFornitore.Id).FirstOrDefault();
                    record.RifFornitore_Id = record.RifFornitore?.Id;
                }
                if ((record.RifLinguaDescrizioneBreve == null) && (record.RifLinguaDescrizioneBreve_Id != Guid.Empty)) {
                    record.RifLinguaDescrizioneBreve = db.Lingue.Where(_ => _.Id == record.RifLinguaDescrizioneBreve_Id).FirstOrDefault();
                } else if ((record.RifLinguaDescrizioneBreve != null)) {
                    record.RifLinguaDescrizioneBreve = db.Lingue.Where(_ => _.Id == record.RifLinguaDescrizioneBreve.Id).FirstOrDefault();
                    record.RifLinguaDescrizioneBreve_Id = record.RifLinguaDescrizioneBreve?.Id;
                }
                if ((record.RifLinguaDescrizioneCompleta == null) && (record.RifLinguaDescrizioneCompleta_Id != Guid.Empty)) {
                    record.RifLinguaDescrizioneCompleta = db.Lingue.Where(_ => _.Id == record.RifLinguaDescrizioneCompleta_Id).FirstOrDefault();
                } else if ((record.RifLinguaDescrizioneCompleta != null)) {
                    record.RifLinguaDescrizioneCompleta = db.Lingue.Where(_ => _.Id == record.RifLinguaDescrizioneCompleta.Id).FirstOrDefault();
                    record.RifLinguaDescrizioneCompleta_Id = record.RifLinguaDescrizioneCompleta?.Id;
                }
                if ((record.DescrizBreve_Informazione == null) && (record.DescrizBreve_Informazione_Id != Guid.Empty)) {
                    record.DescrizBreve_Informazione = db.Informazioni.Where(_ => _.Id == record.DescrizBreve_Informazione_Id).FirstOrDefault();
                } else if ((record.DescrizBreve_Informazione != null)) {
                    record.DescrizBreve_Informazione = db.Informazioni.Where(_ => _.Id == record.DescrizBreve_Informazione.Id).FirstOrDefault();
                    record.DescrizBreve_Informazione_Id = record.DescrizBreve_Informazione?.Id;
                }
                if ((record.BaseUnit == null) && (record.BaseUnit_Id != Guid.Empty)) {
                    record.BaseUnit = db.UnitaMisura.Where(_ => _.Id == record.BaseUnit_Id).FirstOrDefault();
                } else if ((record.BaseUnit != null)) {
                    record.BaseUnit = db.UnitaMisura.Where(_ => _.Id == record.BaseUnit.Id).FirstOrDefault();
                    record.BaseUnit_Id = record.BaseUnit?.Id;
                }
                // EditOffertaRiga is reached only after every reference holds a row from this context or null,
                // never a client-built object.
                item = EditOffertaRiga(id, record, null);
                // EditOffertaRiga returning null means no line matched id, reported as not-found rather than
                // as an error.
                if (item == null) {
                    return NotFound();
                }

                // The response body is the entity returned by EditOffertaRiga, not the incoming
                // record.
                return Ok(item);
            } catch (Exception ex) {
                // Only ex.Message is written to the log, together with the fixed ErrorID.
                new DataExchangeWriteLog() { ErrorID = 3113, ErrorMessage = ex.Message }.Create();
                // The client receives only the number 3113 with status 500, never the exception
                // text.
                return Content(HttpStatusCode.InternalServerError, 3113);
            }
        }
    }
}
