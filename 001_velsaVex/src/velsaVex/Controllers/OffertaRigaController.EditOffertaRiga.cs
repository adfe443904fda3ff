/*
 * Handles a POST that edits an offer row. The posted record's references are each re-read from the
 * database context db, by foreign-key id or by the id of the nested object the client sent: offer
 * header, next and parent rows, shelf instance, supplier, two languages and a short description.
 * The resolved record then goes to the three-argument EditOffertaRiga overload, whose result
 * decides between 200 with the row and 404. Progress markers under ErrorID 5289 are written
 * between the lookup stages. Any exception inside the try becomes a 3113 log entry and a 500
 * response.
 */
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.UI.WebControls;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {

        /// <summary>
        /// The route carries sessionId, which is used here only as the ProcessName of the progress
        /// log entries; the row to edit is identified by record.Id from the body.
        /// </summary>
        [ResponseType(typeof(OffertaRiga))]
        [Route("api/OffertaRiga/EditOffertaRiga/{sessionId}")]
        [HttpPost]
        public IHttpActionResult EditOffertaRiga([FromBody] OffertaRiga record, Guid sessionId)
        {
            // The first two markers are written outside the try, so they record the row id
            // (RowNumber 0) and the session (RowNumber 1) before any database work.
            new DataExchangeWriteLog
            {
                ErrorID = 5289,
                LivelloLogMessaggio = LivelloLog.VeryHigh,
                RowNumber = 0,
                ProcessName = record.Id.ToString()
            }.Write();

            new DataExchangeWriteLog
            {
                ErrorID = 5289,
                LivelloLogMessaggio = LivelloLog.VeryHigh,
                RowNumber = 1,
                ProcessName = sessionId.ToString()
            }.Write();

            try
            {
                // Each reference follows the same rule: if the navigation object is missing but
                // the foreign-key id is set and not Guid.Empty, the entity is loaded by that id;
                // when both are absent, neither branch runs and the id keeps whatever value the
                // client sent, Guid.Empty included.
                if (record.RifIdOfferta == null && (record.RifIdOfferta_Id != null && record.RifIdOfferta_Id != Guid.Empty))
                {
                    // In this branch the id is left as sent even if no header matches, so
                    // RifIdOfferta can end up null while RifIdOfferta_Id still holds the unmatched
                    // id.
                    record.RifIdOfferta = db.OfferteTestata.Where(i => i.Id == record
                        .RifIdOfferta_Id).FirstOrDefault();

                }
                else
                if (record.RifIdOfferta != null)
                {
                    // When the client sends a nested object, only its Id is used; the object is
                    // replaced with the database copy, so any other fields posted inside it are
                    // discarded.
                    record.RifIdOfferta = db.OfferteTestata.Where(i => i.Id == record
                        .RifIdOfferta.Id).FirstOrDefault();
                    // The id is rewritten from the loaded entity, so the nested object wins over a
                    // conflicting id: sending RifIdOfferta = {Id = A} with RifIdOfferta_Id = B
                    // yields A if A exists, and null for both if it does not.
                    record.RifIdOfferta_Id = record.RifIdOfferta?.Id;
                }
                // RowNumber 2 marks that the header reference is resolved; markers 3, 4, 5, 8 and
                // 9 follow later stages, so the last marker logged for a session shows how far a
                // failing request got.
                new DataExchangeWriteLog
                {
                    ErrorID = 5289,
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    RowNumber = 2,
                    ProcessName = sessionId.ToString()
                }.Write();
                // Next and Parent are both looked up in OfferteRighe, the same set this row
                // belongs to, linking rows to other offer rows.
                if (record.Next == null && (record.Next_Id != null && record.Next_Id != Guid.Empty))
                {
                    record.Next = db.OfferteRighe.Where(i => i.Id == record
                        .Next_Id).FirstOrDefault();

                }
                else
                if (record.Next != null)
                {
                    record.Next = db.OfferteRighe.Where(i => i.Id == record
                        .Next.Id).FirstOrDefault();
                    record.Next_Id = record.Next?.Id;
                }
                new DataExchangeWriteLog
                {
                    ErrorID = 5289,
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    RowNumber = 3,
                    ProcessName = sessionId.ToString()
                }.Write();
                if (record.Parent == null && (record.Parent_Id != null && record.Parent_Id != Guid.Empty))
                {
                    record.Parent = db.OfferteRighe.Where(i => i.Id == record
                        .Parent_Id).FirstOrDefault();

                }
                else
                if (record.Parent != null)
                {
                    record.Parent = db.OfferteRighe.Where(i => i.Id == record
                        .Parent.Id).FirstOrDefault();
                    record.Parent_Id = record.Parent?.Id;
                }
                new DataExchangeWriteLog
                {
                    ErrorID = 5289,
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    RowNumber = 4,
                    ProcessName = sessionId.ToString()
                }.Write();
                if (record.RifScaffaleIstanza == null && (record.RifScaffaleIstanza_Id != null && record.RifScaffaleIstanza_Id != Guid.Empty))
                {
                    record.RifScaffaleIstanza = db.ScaffaliIstanze.Where(i => i.Id == record
                        .RifScaffaleIstanza_Id).FirstOrDefault();

                }
                else
                if (record.RifScaffaleIstanza != null)
                {
                    // Only this nested-object branch eager-loads RifBrand with the shelf instance;
                    // the branch above that loads by RifScaffaleIstanza_Id does not.
                    record.RifScaffaleIstanza = db.ScaffaliIstanze.Where(i => i.Id == record
                        .RifScaffaleIstanza.Id).Include(a => a.RifBrand).FirstOrDefault();
                    record.RifScaffaleIstanza_Id = record.RifScaffaleIstanza?.Id;
                }


                // The supplier comes from Anagrafiche and is resolved right after the shelf
                // instance, with no marker between them, so marker 5 covers both.
                if (record.RifFornitore == null && (record.RifFornitore_Id != null && record.RifFornitore_Id != Guid.Empty))
                {
                    record.RifFornitore = db.Anagrafiche.Where(i => i.Id == record
                        .RifFornitore_Id).FirstOrDefault();

                }
                else
                if (record.RifFornitore != null)
                {
                    record.RifFornitore = db.Anagrafiche.Where(i => i.Id == record
                        .RifFornitore.Id).FirstOrDefault();
                    record.RifFornitore_Id = record.RifFornitore?.Id;
                }
                new DataExchangeWriteLog
                {
                    ErrorID = 5289,
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    RowNumber = 5,
                    ProcessName = sessionId.ToString()
                }.Write();
                // The short and full descriptions each have their own language reference, both
                // resolved from Lingue.
                if (record.RifLinguaDescrizioneBreve == null && (record.RifLinguaDescrizioneBreve_Id != null && record.RifLinguaDescrizioneBreve_Id != Guid.Empty))
                {
                    record.RifLinguaDescrizioneBreve = db.Lingue.Where(i => i.Id == record
                        .RifLinguaDescrizioneBreve_Id).FirstOrDefault();

                }
                else
                if (record.RifLinguaDescrizioneBreve != null)
                {
                    record.RifLinguaDescrizioneBreve = db.Lingue.Where(i => i.Id == record
                        .RifLinguaDescrizioneBreve.Id).FirstOrDefault();
                    record.RifLinguaDescrizioneBreve_Id = record.RifLinguaDescrizioneBreve?.Id;
                }

                if (record.RifLinguaDescrizioneCompleta == null && (record.RifLinguaDescrizioneCompleta_Id != null && record.RifLinguaDescrizioneCompleta_Id != Guid.Empty))
                {
                    record.RifLinguaDescrizioneCompleta = db.Lingue.Where(i => i.Id == record
                        .RifLinguaDescrizioneCompleta_Id).FirstOrDefault();

                }
                else
                if (record.RifLinguaDescrizioneCompleta != null)
                {
                    record.RifLinguaDescrizioneCompleta = db.Lingue.Where(i => i.Id == record
                        .RifLinguaDescrizioneCompleta.Id).FirstOrDefault();
                    record.RifLinguaDescrizioneCompleta_Id = record.RifLinguaDescrizioneCompleta?.Id;
                }

                // The short description entry is looked up in Informazioni; marker 8 follows once
                // it and the two languages are set.
                if (record.DescrizBreve_Informazione == null && (record.DescrizBreve_Informazione_Id != null && record.DescrizBreve_Informazione_Id != Guid.Empty))
                {
                    record.DescrizBreve_Informazione = db.Informazioni.Where(i => i.Id == record
                        .DescrizBreve_Informazione_Id).FirstOrDefault();

                }
                else
                if (record.DescrizBreve_Informazione != null)
                {
                    record.DescrizBreve_Informazione = db.Informazioni.Where(i => i.Id == record
                        .DescrizBreve_Informazione.Id).FirstOrDefault();
                    record.DescrizBreve_Informazione_Id = record.DescrizBreve_Informazione?.Id;
                }
                new DataExchangeWriteLog
                {
                    ErrorID = 5289,
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    RowNumber = 8,
                    ProcessName = sessionId.ToString()
                }.Write();
                // The overload receives the row id, the record with its references now pointing at
                // database entities, and null as third argument.
                OffertaRiga _OffertaRiga = EditOffertaRiga(record.Id, record, null);
                new DataExchangeWriteLog
                {
                    ErrorID = 5289,
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    RowNumber = 9,
                    ProcessName = sessionId.ToString()
                }.Write();
                // A null result from the overload is reported as 404.
                if (_OffertaRiga == null)
                {
                    return NotFound();
                }

                // The response body is whatever object the overload returned.
                return Ok(_OffertaRiga);
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged, under ErrorID 3113, without the session id
                // or row id.
                new DataExchangeWriteLog
                {
                    ErrorID = 3113,
                    ErrorMessage = ex.Message,
                }.Write();
                // The client gets status 500 with the number 3113 as body, the same code used in
                // the log entry.
                return Content(HttpStatusCode.InternalServerError, 3113);
            }
        }
    }
}
