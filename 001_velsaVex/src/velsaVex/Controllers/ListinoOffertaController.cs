/*
 * Web API controller for ListinoOfferta records, which link an offer to a price list and a cost
 * list. Create and update go through the base class's _PostRecord and _PutRecord, and RecordExists
 * overrides the base class's lookup by Id. A custom GET route returns an offer's linked lists,
 * with their related data preloaded and sorted by Sort. Each failure is logged under its own
 * numeric error ID. Failed writes become HTTP 500 responses carrying that ID, while failed lookups
 * return false or null.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Web.Http;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {
        public ListinoOffertaController() : base() { }

        public ListinoOffertaController(string tenantName) : base(tenantName) { }

        public ListinoOffertaController(IQuoteContext db) : base(db) { }

        // POST: api/ListinoOfferta
        public IHttpActionResult PostListinoOfferta(Guid id, ListinoOfferta record)
        {

            try
            {
                return _PostRecord(record);


            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3261, ErrorMessage = ex.Message }.WriteLogEntry();
                // The response body holds only the number 3261; the exception message goes to the
                // log alone.
                return Content(System.Net.HttpStatusCode.InternalServerError, 3261);
            }

        }

        // PUT: api/ListinoOfferta/XXXX-XXXX-XXXX-XXXX-XXXX
        public IHttpActionResult PutListinoOfferta(Guid id, ListinoOfferta record)
        {

            try
            {
                return _PutRecord(id, record);

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3262, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, 3262);
            }
        }


        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Any database error here, such as a lost connection, is logged as 3263 and
                // reported as "record not found".
                return db.Set<ListinoOfferta>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3263, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }


        [HttpGet]
        [Route("api/ListinoOfferta/GetListiniPerOfferta/{OffertaTestataId}")]
        public IQueryable<ListinoOfferta> GetListiniPerOfferta(Guid OffertaTestataId) //in pratica l'Id dell'offerta
        {
            try
            {
                // per risparmiare query metto direttamente il campo che è stato
                // indicato nel modello di ogni singolo elemento della sub-gerarchia

                IQueryable<ListinoOfferta> listiniOfferta = db.ListiniOfferte
                    .Include(l =>  l.Listino.Descrizioni)
                    .Include(l => l.Listino.RifIdBrand.Parent)
                    .Include(l => l.Listino.Valuta)
                    .Include(l => l.Listino.Albero)

                    .Include(l => l.ListinoCosto.Descrizioni)
                    .Include(l => l.ListinoCosto.RifIdBrand.Parent)
                    .Include(l => l.ListinoCosto.Valuta)
                    .Include(l => l.ListinoCosto.Albero)

                    .Include(l => l.Offerta.RifLanguage) // RIF LINGUA
                    .Include(l => l.Offerta.Valuta) // RIF VALUTA

                    .Where(l => l.Offerta.Id == OffertaTestataId);

                // The query runs only when it is enumerated, after this method returns, so errors
                // raised while it executes bypass this catch.
                return listiniOfferta.OrderBy(l => l.Sort).AsQueryable();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3260, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

    }
}
