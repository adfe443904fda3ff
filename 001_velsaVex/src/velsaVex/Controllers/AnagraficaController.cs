using velsaVex.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DataExchange;
namespace velsaVex.Controllers
{ 
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {

        public AnagraficaController() : base()
        {

        }

        public AnagraficaController(string tenantName) : base(tenantName)
        {

        }

        public AnagraficaController(velsaVex.DAL.IQuoteContext db) : base(db)
        {

        }

        private static readonly ConcurrentDictionary<Guid, ImportRequest> PendingImports = new ConcurrentDictionary<Guid, ImportRequest>();

        /// <summary>
        /// This methon is used for override the SoftDelete check
        /// </summary>
        /// <returns></returns>
        public override bool CanSoftDelete()
        {
            try
            {

                // Every Anagrafica may be deleted, so SoftDelete decides the outcome on its own.
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 2943, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }


        }


        /// <summary>
        /// This methon is used for override the softdelete function
        /// </summary>
        /// <param name="id">A generic struct that can represent the current table Id value</param>
        /// <returns></returns>
        protected override IHttpActionResult SoftDelete(Guid id)
        {
            try
            {
                //Cerco per Id l'Anagrafica
                Anagrafica Anag = db.Anagrafiche.Include(x => x.Banche).Include(x => x.Contatti).Include(x => x.Indirizzi).Where(x => x.Id == id).FirstOrDefault();

                // A missing id returns 404 before anything is removed.
                if (Anag == null)
                {
                    return NotFound();
                }
                //Restituisce un oggetto collection
                if (Anag.Banche != null)
                {

                    //Senza questo cicle on funziona la delete in cascade 
                    foreach (AnagraficaBanca ite in Anag.Banche.ToList())
                    {
                        // ToList copies each collection first, so removing items does not change
                        // the collection being enumerated.
                        db.Set<AnagraficaBanca>().Remove(ite);

                    }
                }
                if (Anag.Contatti != null)
                {
                    //Senza questo cicle on funziona la delete in cascade 
                    foreach (AnagraficaContatto ite in Anag.Contatti.ToList())
                    {
                        db.Set<AnagraficaContatto>().Remove(ite);

                    }
                }
                if (Anag.Indirizzi != null)
                {
                    //Senza questo cicle on funziona la delete in cascade 
                    foreach (AnagraficaIndirizzo ite in Anag.Indirizzi.ToList())
                    {
                        db.Set<AnagraficaIndirizzo>().Remove(ite);

                    }
                }

                // The banks, contacts and addresses are removed before the parent, and all
                // removals go out in the single SaveChanges below.
                db.Set<Anagrafica>().Remove(Anag);
                db.SaveChanges();
                return Ok();

            }
            catch (Exception ex)
            {

                // A DELETE that conflicts with a REFERENCE constraint means the record is still
                // referenced elsewhere; the database message is logged and returned with 409 so
                // the caller can see what blocks the delete.
                if (ex.InnerException != null && ex.InnerException.InnerException != null && ex.InnerException.InnerException.Message.Contains("DELETE") && ex.InnerException.InnerException.Message.Contains(" REFERENCE") && (ex.InnerException.InnerException.Message.Contains("DELETE") || ex.InnerException.InnerException.Message.Contains("conflicted")))
                {
                    new DataExchangeWriteLog { ErrorID = 4142, ErrorMessage = ex.InnerException.InnerException.Message }.WriteLogEntry();
                    return Content(HttpStatusCode.Conflict, ex.InnerException.InnerException.Message);
                }
                else
                {
                    // Any other failure returns 500 with only the code 2944; the exception message
                    // goes only to the log.
                    new DataExchangeWriteLog { ErrorID = 2944, ErrorMessage = ex.Message }.WriteLogEntry();
                    return Content(HttpStatusCode.InternalServerError, 2944);
                }


            }

        }

        /// <summary>
        /// This methon is used for override the GetItemById function. For Anagrafica we also load addresses and banks with their countries, contacts and the quote template
        /// </summary>
        /// <param name="id">A table Id from the specific record</param>
        /// <returns></returns>
        [ResponseType(typeof(Anagrafica))]
        public override IHttpActionResult GetRecord(Guid id)
        {
            try
            {
                var anagrafica = db.Anagrafiche.Include(x => x.Indirizzi.Select(y => y.RifCountry)).Include(x => x.Banche.Select(y => y.RifCountry)).Include(x => x.Contatti).Include(x => x.OffertaTestataTemplate).Where(x => x.Id == id);

                // The query runs here and again at FirstOrDefault, so a record removed between the
                // two is still caught by the null check.
                if (anagrafica.Count() == 0)
                {
                    return NotFound();

                }

                Anagrafica anag = anagrafica.FirstOrDefault();
                if (anag == null)
                {
                    return NotFound();
                }
                return Ok(anag);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 2945, ErrorMessage = ex.Message }.WriteLogEntry();
                // The caller gets only the code 2945, and the message goes to the log.
                return Content(HttpStatusCode.InternalServerError, 2945);
            }


        }
    }
}
