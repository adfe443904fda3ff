/*
 * Serves shelf (Scaffale) records over Web API: insert, update and existence checks go to
 * ControllerBase, and three GET routes look shelves up by brand. Those routes return a brand's
 * shelves with their linked articles, the brands that own at least one shelf, and the distinct
 * depths used by one brand. Every method uses the same pattern: catch, log the message under a
 * fixed code from 3484 to 3489, then return a 500 with that code, false, or null.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Collections.Generic;
using System.Data.Entity;

namespace velsaVex.Controllers
{
    public class ScaffaleController : ControllerBase<Scaffale>
    {
        public ScaffaleController(): base()
        {
            
        }
        public ScaffaleController(string tenantName):base(tenantName) { }
        public ScaffaleController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Inserisce uno Scaffale
        /// </summary>
        public IHttpActionResult PostScaffale(Guid id, Scaffale record)
        {
            try
            {
                // The id parameter is ignored; only the record reaches the base insert, and
                // failures answer 500 with code 3484.
                return base._PostRecord(record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3484;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3484);
            }
        }
        /// <summary>
        /// Modifica uno Scaffale
        /// </summary>
        public IHttpActionResult PutScaffale(Guid id, Scaffale record)
        {
            try
            {
                return base._PutRecord(id, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3485;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3485);
            }
        }

        /// <summary>
        /// Cerca tra gli oggetti Scaffale lo Scaffale con l'Id specificato per vedere se esiste nel db
        /// </summary>
        /// <param name="id">Id del record di Scaffale da vedere se esiste nel db</param>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // True means at least one shelf has this Id. A failed query is logged under 3486
                // and also reported as false.
                return db.Set<Scaffale>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3486;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return false;
            }
        }

        [HttpGet]
        [Route("api/Scaffale/RetrieveScaffaliBrand/{BrandId}")]
        public List<Scaffale> RetrieveScaffaliBrand(Guid BrandId)
        {
            try
            {
                // The five Include calls load the linked crociera, fianco, giunzione, mensola
                // bombata and mensola liscia articles along with each shelf. Shelves without a
                // brand are excluded. No match gives an empty list; only an exception (3487) gives
                // null.
                return (from c in db.Scaffali
                        where c.RifBrand != null && c.RifBrand.Id == BrandId
                        select c)
                             .Include(r => r.RifArticoloCrociera)
                             .Include(r => r.RifArticoloFianco)
                             .Include(r => r.RifArticoloGiunzione)
                             .Include(r => r.RifArticoloMensolaBombata)
                             .Include(r => r.RifArticoloMensolaLiscia)
                             .ToList();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3487;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return null;
            }
        }

        [HttpGet]
        [Route("api/Scaffale/RetrieveListaBrandConScaffali/")]
        public List<Brand> RetrieveListaBrandConScaffali()
        {
            try
            {
                // This yields one RifBrand per shelf, so a brand with four shelves appears four
                // times. Distinct then runs in memory on the materialized list.
                var LstBrand = (from c in db.Scaffali where c.RifBrand != null select c.RifBrand).ToList();

                // An empty result returns null, the same value as an error (3488), so callers must
                // read null as either "no brands" or "lookup failed".
                if (LstBrand != null && LstBrand.Count > 0)
                    return LstBrand.Distinct().ToList();
                else
                    return null;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3488;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return null;
            }
        }

        [HttpGet]
        [Route("api/Scaffale/RetrieveListaProfonditaByBrand/{BrandId}")]
        public List<double> RetrieveListaProfonditaByBrand(Guid BrandId)
        {
            try
            {
                // This yields one Profondita per shelf of the brand. Distinct runs in memory and
                // does not sort, so depths 40, 30, 40 become 40, 30.
                var ListaProfonditaByBrand = (from c in db.Scaffali
                    where c.RifBrand != null && c.RifBrand.Id == BrandId
                    select c.Profondita).ToList();

                // A brand with no shelves returns null rather than an empty list, which matches
                // the error return (3489).
                if (ListaProfonditaByBrand != null && ListaProfonditaByBrand.Count > 0)
                    return ListaProfonditaByBrand.Distinct().ToList();
                else
                    return null;                
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3489;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return null;
            }
        }
    }
}
