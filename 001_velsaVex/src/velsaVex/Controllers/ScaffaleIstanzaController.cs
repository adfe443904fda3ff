/*
 * Web API controller that creates, updates, reads and deletes shelf instances (ScaffaleIstanza)
 * together with their detail rows, which are chained into an order through each row's Next
 * reference. Post and Put first save the header and then the details, resolving every article,
 * brand and parent reference to an entity loaded from db so the context never inserts copies of
 * them. The Next chain is rebuilt from the order of the incoming Elementi list, and the two read
 * actions call OrdinaElementiPerNext on what they load. Failures are logged through
 * DataExchangeWriteLog with a fixed ErrorID per method (3490 to 3495).
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DAL;
using System.Data.Entity.Infrastructure;
using System.Net;
using System.Collections.Generic;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The base class supplies db, RecordExists and DeleteRecord. The tenant-name constructor is
    /// the one used here to build the detail controller, so both controllers work on the same
    /// tenant.
    /// </summary>
    public class ScaffaleIstanzaController : ControllerBase<ScaffaleIstanza>
    {
        public ScaffaleIstanzaController()
            : base()
        {

        }

        public ScaffaleIstanzaController(string tenantName)
            : base(tenantName)
        {

        }

        public ScaffaleIstanzaController(IQuoteContext db)
            : base(db)
        {

        }

        /// <summary>
        /// The id argument is never read; the key comes from record.Id. Success answers 201 through
        /// the "DefaultApi" route, a duplicate key answers 409, and any other error answers 500
        /// with body 3490.
        /// </summary>
        public IHttpActionResult PostScaffaleIstanza(Guid id, ScaffaleIstanza record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // The details are taken off the header so the first SaveChanges inserts only the
                // header row; they are added in the second save, after their references and Next
                // links are set.
                var list = record.Elementi;
                record.Elementi = null;

                //Inserisco i testi collegati affinché liste valori non restituiscano errori di validità nel model
                if (record.RifBrand != null)
                {
                    // Swaps the client's brand object for the tracked one, so attaching the header
                    // does not try to insert a new brand. An unknown Id leaves RifBrand null.
                    record.RifBrand = db.Brands.Where(x => x.Id == record.RifBrand.Id).FirstOrDefault();
                }

                if (!ModelState.IsValid)
                    return BadRequest(ModelState);

                // Attach followed by State = Added marks only the header as new.
                db.Set<ScaffaleIstanza>().Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert becomes 409 Conflict only when a row with this Id already
                    // exists. If RecordExists itself fails it returns false, so the exception is
                    // rethrown and ends up as 3490.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                // The list must be non-null here, since Enumerable.Reverse throws on null and that
                // goes to the outer catch after the header is already saved.
                velsaVex.Models.ScaffaleIstanzaDettaglio firstElemento = null;
                //devo ripristinare l'ordine dell'elenco degli scaffali in base alla sequenza
                //per poterli reinserire nell'ordine giusto (facendo non ho più problemi con i NEXT)
                foreach (var e in Enumerable.Reverse(list))
                {
                    if (e.RifArticoloCrociera != null)
                    {
                        // As with the brand, each article reference is replaced by the entity
                        // loaded from db, or by null if its Id is not found.
                        e.RifArticoloCrociera = db.Articoli.Where(x => x.Id == e.RifArticoloCrociera.Id).FirstOrDefault();
                    }

                    if (e.RifArticoloFianco != null)
                    {
                        e.RifArticoloFianco = db.Articoli.Where(x => x.Id == e.RifArticoloFianco.Id).FirstOrDefault();
                    }

                    if (e.RifArticoloMensola != null)
                    {
                        e.RifArticoloMensola = db.Articoli.Where(x => x.Id == e.RifArticoloMensola.Id).FirstOrDefault();
                    }

                    if (e.RifArticoloGiunzione != null)
                    {
                        e.RifArticoloGiunzione = db.Articoli.Where(x => x.Id == e.RifArticoloGiunzione.Id).FirstOrDefault();
                    }

                    // Links each detail to the header just saved.
                    e.RifScaffaleIstanza = record;

                    if(e != null)
                    {
                        e.Next = firstElemento;
                    }

                    firstElemento = e;
                    db.ScaffaliIstanzeDettagli.Add(e);
                }

                record.Elementi = list;
                // A fresh GraphicId is given on every create.
                record.GraphicId = Guid.NewGuid();
                // The second save inserts the details with their Next links.
                db.SaveChanges();

                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception e)
            {
                // The log gets only the exception message; the client sees just the code 3490.
                var _msg = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3490, ErrorMessage = e.Message };
                _msg.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3490);
            }
        }


        /// <summary>
        /// Answers 400 on an id mismatch or an invalid model, 404 when no header has that Id, 204
        /// on success, and 500 with 3491 on any unhandled error.
        /// </summary>
        public IHttpActionResult PutScaffaleIstanza(Guid id, ScaffaleIstanza record)
        {
            try
            {
                if (id != record.Id)
                {
                    return BadRequest();
                }

                //arrivo al db e vedo se l'idea esiste: se c'è la modifico, altrimenti restituisco NotFound

                if (!ModelState.IsValid)
                    return BadRequest(ModelState);

                //Inserisco i testi collegati affinché liste valori non restituiscano errori di validità nel model
                if (record.RifBrand != null)
                {
                    record.RifBrand = db.Brands.Where(x => x.Id == record.RifBrand.Id).FirstOrDefault();
                }

                // If the incoming record is already tracked, it is itself the entry to update.
                // Otherwise the stored header is loaded with its brand, details and their
                // references, and the update is applied to that.
                var _oldRecord = db.Entry(record);
                if (_oldRecord.State == EntityState.Detached)
                {
                    var _foundedRecord = db.ScaffaliIstanze.Include("RifBrand").Include("Elementi.RifArticoloCrociera").Include("Elementi.RifArticoloFianco").Include("Elementi.RifArticoloMensola")
                                        .Include("Elementi.RifArticoloGiunzione").Include("Elementi.RifScaffaleIstanza").Where(x => x.Id == record.Id);
                    if (_foundedRecord.Count() > 0)
                    {
                        _oldRecord = db.Entry(_foundedRecord.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }

                // SetValues copies scalar properties only. Brand and details are not carried over
                // by this line, which is why the details are merged by hand below.
                _oldRecord.CurrentValues.SetValues(record);
                try
                {
                    // Errors from this first save are swallowed; the later save with State =
                    // Modified writes the same values again.
                    db.SaveChanges();
                }
                catch
                {
                    //Fix per errore che può capitare in caso di colonne con unique index tra cui GraphicID
                }
                //In questo caso effettuo la rimozione e l'inserimento dei dettagli dello scaffale

                var elemAdd = new List<velsaVex.Models.ScaffaleIstanzaDettaglio>();
                // Rows are only collected during the loops and are added or removed afterwards,
                // because changing Elementi while it is being enumerated would throw.
                var elemRem = new List<velsaVex.Models.ScaffaleIstanzaDettaglio>();

                // When the client sends no Elementi, the stored details and the GraphicId are left
                // untouched.
                if (record.Elementi != null)
                {
                    foreach (var elemento in _oldRecord.Entity.Elementi)
                    {
                        if (elemento == null)
                        {
                            continue;
                        }

                        // A stored row is updated only when exactly one incoming row has its Id. A
                        // row sent twice under the same Id counts as 2, so it is removed, just
                        // like a row that is missing.
                        var _oldElemento = record.Elementi.Where(x => x.Id == elemento.Id);
                        
                        //Solo nrl caso in cui lo riceva posso procedere all'aggiornamento
                        if(_oldElemento != null && _oldElemento.Count() == 1)
                        {
                            var _curElem = _oldElemento.First();
                            if (_curElem.RifArticoloCrociera != null)
                            {
                                _curElem.RifArticoloCrociera = db.Articoli.Where(x => x.Id == _curElem.RifArticoloCrociera.Id).FirstOrDefault();
                            }

                            if (_curElem.RifArticoloFianco != null)
                            {
                                _curElem.RifArticoloFianco = db.Articoli.Where(x => x.Id == _curElem.RifArticoloFianco.Id).FirstOrDefault();
                            }

                            if (_curElem.RifArticoloMensola != null)
                            {
                                _curElem.RifArticoloMensola = db.Articoli.Where(x => x.Id == _curElem.RifArticoloMensola.Id).FirstOrDefault();
                            }

                            if (_curElem.RifArticoloGiunzione != null)
                            {
                                _curElem.RifArticoloGiunzione = db.Articoli.Where(x => x.Id == _curElem.RifArticoloGiunzione.Id).FirstOrDefault();
                            }

                            if (_curElem.RifScaffaleIstanza != null)
                            {
                                // The parent reference is also replaced with a tracked instance,
                                // so it cannot be added as a new header.
                                _curElem.RifScaffaleIstanza = db.ScaffaliIstanze.Where(x => x.Id == _curElem.RifScaffaleIstanza.Id).FirstOrDefault();
                            }

                            // Values are copied onto the tracked row rather than attaching the
                            // incoming one, because the context already tracks an entity with that
                            // key.
                            elemento.Altezza = _curElem.Altezza;
                            elemento.CodiceScaffale = _curElem.CodiceScaffale;
                            elemento.IsBombato = _curElem.IsBombato;
                            elemento.Larghezza = _curElem.Larghezza;
                            elemento.NumeroRipiano = _curElem.NumeroRipiano;
                            elemento.Ruote = _curElem.Ruote;
                            elemento.Verso = _curElem.Verso;

                            elemento.RifArticoloCrociera = _curElem.RifArticoloCrociera;
                            elemento.RifArticoloFianco = _curElem.RifArticoloFianco;
                            elemento.RifArticoloGiunzione = _curElem.RifArticoloGiunzione;
                            elemento.RifArticoloMensola = _curElem.RifArticoloMensola;
                            elemento.RifScaffaleIstanza = _curElem.RifScaffaleIstanza;
                        }else
                        {
                            elemRem.Add(elemento);
                        }
                    }//Fine foreach

                    //Aggiungo nuovi elementi
                    foreach (var elemento in record.Elementi)
                    {
                        if (elemento == null)
                        {
                            continue;
                        }

                        // Incoming rows whose Id matches no stored row are treated as new. A row
                        // with an empty or unknown Id lands here too.
                        if (_oldRecord.Entity.Elementi.Where(x => x.Id == elemento.Id).Count() == 0)
                        {
                            if (elemento.RifArticoloCrociera != null)
                            {
                                elemento.RifArticoloCrociera = db.Articoli.Where(x => x.Id == elemento.RifArticoloCrociera.Id).FirstOrDefault();
                            }

                            if (elemento.RifArticoloFianco != null)
                            {
                                elemento.RifArticoloFianco = db.Articoli.Where(x => x.Id == elemento.RifArticoloFianco.Id).FirstOrDefault();
                            }

                            if (elemento.RifArticoloMensola != null)
                            {
                                elemento.RifArticoloMensola = db.Articoli.Where(x => x.Id == elemento.RifArticoloMensola.Id).FirstOrDefault();
                            }

                            if (elemento.RifArticoloGiunzione != null)
                            {
                                elemento.RifArticoloGiunzione = db.Articoli.Where(x => x.Id == elemento.RifArticoloGiunzione.Id).FirstOrDefault();
                            }

                            if (elemento.RifScaffaleIstanza != null)
                            {
                                elemento.RifScaffaleIstanza = db.ScaffaliIstanze.Where(x => x.Id == elemento.RifScaffaleIstanza.Id).FirstOrDefault();
                            }

                            elemAdd.Add(elemento);
                        }
                    }//Fine foreach per aggiunta elementi nuovi

                    foreach(var elemento in elemAdd)
                    {
                        // These instances are the ones from record.Elementi, so the lookups by Id
                        // in the relinking loop below find them.
                        _oldRecord.Entity.Elementi.Add(elemento);
                    }

                    foreach(var elemento in elemRem)
                    {
                        // This only drops the rows from the collection. Their actual deletion
                        // happens at the end, after the final save.
                        _oldRecord.Entity.Elementi.Remove(elemento);
                    }

                    // The GraphicId changes on every update that carries Elementi.
                    _oldRecord.Entity.GraphicId = Guid.NewGuid();
                }


                // Marks the header as Modified so its scalar values are written even when the
                // first save was swallowed. A failure here is rethrown to the outer catch (3491).
                _oldRecord.State = EntityState.Modified;
                try 
                { 
                    db.SaveChanges();
                }
                catch 
                {
                    //Un errore qui (anche di indici unici sulla GraphicId) vuol dire che record ed elementi
                    //non sono salvati: lo riporta il catch esterno (3491)
                    throw;
                }

                // The Next chain is rebuilt from the incoming order: for [A,B,C], c = 0 links A to
                // B, c = 1 links B to C, and c = 2 gives C a null Next.
                int c = 0;
                foreach (var e in record.Elementi ?? new List<velsaVex.Models.ScaffaleIstanzaDettaglio>())
                {
                    // Looks up the tracked row by Id, because the incoming objects of rows that
                    // already existed are not tracked.
                    var dainserire = _oldRecord.Entity.Elementi.Where(x => x.Id == e.Id).FirstOrDefault();

                    if (c != record.Elementi.Count - 1)
                    {
                        dainserire.Next = _oldRecord.Entity.Elementi.Where(x => x.Id == record.Elementi[c + 1].Id).FirstOrDefault();
                    }
                    else
                    {
                        dainserire.Next = null;
                    }

                    c++;
                }

                try
                {
                    // Errors from saving the new links are swallowed. The method still answers 204
                    // in that case.
                    db.SaveChanges();
                }
                catch
                { }



                //Rimuovo i ripiani che non fanno più parte dello scaffale
                if(elemRem != null)
                {
                    if(elemRem.Count > 0)
                    {
                        // The removed rows are handed, by Id, to a detail controller for the same
                        // tenant. This runs only after the new chain is saved, so no remaining row
                        // still points at them through Next.
                        var _scaffaleIstanzaDettaglioController = new ScaffaleIstanzaDettaglioController(db.CurrentTenant?.Descrizione);
                        foreach(var e in elemRem)
                        {
                            _scaffaleIstanzaDettaglioController.UnlinkAndDeleteRecord(e.Id);
                        }
                    }
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception e)
            {
                var _msg = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3491, ErrorMessage = e.Message };
                _msg.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3491);
            }
        }
        #region BATCH SERVICE
        /// <summary>
        /// Used by Post to tell a key conflict from any other insert failure. A query error is
        /// logged as 3492 and reported as "not found".
        /// </summary>
        protected override bool RecordExists(System.Guid id)
        {
            try
            {
                return db.Set<ScaffaleIstanza>().Count(e => e.Id == id) > 0;
            }
            catch (Exception e)
            {
                var _msg = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3492, ErrorMessage = e.Message };
                _msg.WriteLogEntry();
                return false;
            }
        }

        [Route("api/ScaffaleIstanza/RetrieveScaffaleIstanzaById/{ScaffaleIstanzaId}")]
        [HttpGet]
        public ScaffaleIstanza RetrieveScaffaleIstanzaById(Guid ScaffaleIstanzaId)
        {
            try
            {
                // Loads the header with its brand and every detail's articles, parent and Next, so
                // OrdinaElementiPerNext has the links it works from.
                var record = db.ScaffaliIstanze.Where(x => x.Id == ScaffaleIstanzaId)
                    .Include("RifBrand").Include("Elementi.RifArticoloCrociera").Include("Elementi.RifArticoloFianco").Include("Elementi.RifArticoloMensola").Include("Elementi.RifArticoloGiunzione").Include("Elementi.RifScaffaleIstanza").Include("Elementi.Next").FirstOrDefault();

                // The caller gets null both when no header matches and when an error is logged
                // (3493).
                if (record != null)
                {
                    record.OrdinaElementiPerNext();

                    return record;
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                var _msg = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3493, ErrorMessage = e.Message };
                _msg.WriteLogEntry();
                return null;
            }
        }

        [Route("api/ScaffaleIstanza/RetrieveScaffaleIstanzaByOffertaRigaId/{OffertaRigaId}")]
        [HttpGet]
        public ScaffaleIstanza RetrieveScaffaleIstanzaByOffertaRigaId(Guid OffertaRigaId)
        {
            try
            {
                // Reaches the shelf through the offer row. The brand's Parent is loaded here as
                // well, which the lookup by Id does not do.
                var record = db.OfferteRighe.Where(x => x.Id == OffertaRigaId)
                    .Include("RifScaffaleIstanza.RifBrand.Parent").Include("RifScaffaleIstanza.Elementi.RifArticoloCrociera").Include("RifScaffaleIstanza.Elementi.RifArticoloFianco").Include("RifScaffaleIstanza.Elementi.RifArticoloMensola").Include("RifScaffaleIstanza.Elementi.RifArticoloGiunzione").Include("RifScaffaleIstanza.Elementi.RifScaffaleIstanza").Include("RifScaffaleIstanza.Elementi.Next").FirstOrDefault();

                if (record != null)
                {
                    if (record.RifScaffaleIstanza != null)
                    {
                        record.RifScaffaleIstanza.OrdinaElementiPerNext();

                        return record.RifScaffaleIstanza;
                    }
                }

                // Returns null when the offer row is missing or has no shelf attached.
                return null;
            }
            catch (Exception e)
            {
                var _msg = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3494, ErrorMessage = e.Message };
                _msg.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Deletes nothing, without any signal to the caller, when the header is missing or any
        /// offer row still refers to it. Errors are only logged (3495) and not passed on.
        /// </summary>
        internal void DeleteWithDetails(Guid ScaffaleIstanzaId)
        {
            try
            {
                // Only Elementi.Next is included; the detail rows are deleted one at a time by Id
                // through the detail controller.
                var record = db.ScaffaliIstanze.Where(x => x.Id == ScaffaleIstanzaId).Include("Elementi.Next").FirstOrDefault();
                if (record == null)
                {
                    return;
                }

                // A shelf still used by an offer row is kept, together with all of its details.
                if (db.OfferteRighe.Any(x => x.RifScaffaleIstanza != null && x.RifScaffaleIstanza.Id == record.Id) == true)
                {
                    return;
                }

                //Elimino sottorecord
                if (record.Elementi != null)
                {
                    if (record.Elementi.Count > 0)
                    {
                        // The detail controller is created for the same tenant as this context.
                        var _scaffaleIstanzaDettaglioController = new ScaffaleIstanzaDettaglioController(db.CurrentTenant?.Descrizione);
                        foreach (var e in record.Elementi)
                        {
                            _scaffaleIstanzaDettaglioController.UnlinkAndDeleteRecord(e.Id);
                        }
                    }
                }
                //FIX Ripristino devo ricreare contesto per chiusura transazioni lato client 
                db = new IQuoteContext(false, 300, db?.CurrentTenant?.Descrizione);
                // The header is removed by the base DeleteRecord on the new context, which does
                // not carry the entities tracked by the old one.
                this.DeleteRecord(record.Id);
            }
            catch (Exception e)
            {
                var _msg = new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3495, ErrorMessage = e.Message };
                _msg.WriteLogEntry();
            }
        }
        #endregion
    }
}
