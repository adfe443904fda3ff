/*
 * Handles deletion of offer rows by marking them cancelled rather than removing them. The delete
 * flow loads the row with its header, cancels the row and its direct child rows, saves, then asks
 * the header controller to resync that header. The public IsHardDelete flag decides whether soft
 * deletion is used. Failures are logged with a numeric error code.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Left false, CanSoftDelete returns true and deletes go through the SoftDelete override
        /// below.
        /// </summary>
        public bool IsHardDelete = false;

        public OffertaRigaController()
            : base()
        {

        }

        public OffertaRigaController(string tenantName)
            : base(tenantName)
        {

        }

        public OffertaRigaController(DAL.IQuoteContext dbContext)
            : base(dbContext)
        {
            
        }


        public override bool CanSoftDelete()
        {
            try
            {
                return !(IsHardDelete);
            }
            catch (Exception ex) 
            {

                // On failure the error is logged under code 3097 and false is returned, so soft
                // deletion is reported as unavailable.
                var exchange = new DataExchangeWriteLog { ErrorID = 3097, ErrorMessage = ex.Message };
                exchange.WriteLogEntry();
                return false;

            }
        }



        protected override IHttpActionResult SoftDelete(Guid id)
        {
            try
            {
                var registriOffertaRiga = db.OfferteRighe.Include(o => o.RifIdOfferta).FirstOrDefault(p => p.Id == id);
                if (registriOffertaRiga == null) return NotFound();

                // The header id is read here because the header sync after saving needs it.
                Guid currHeaderID = registriOffertaRiga.RifIdOfferta.Id;

                // Only rows whose immediate Parent is this row are matched, so grandchildren keep
                // their status.
                var listaSubRegistri = from t in db.OfferteRighe
                                       where t.Parent != null
                                          && t.Parent.Id == id
                                       select t;
                if (listaSubRegistri != null)
                {
                    if (listaSubRegistri.Count() > 0)
                    {
                        foreach (var item in listaSubRegistri)
                        {
                            item.Status = Stato.Cancellato;
                        }
                    }
                }
                registriOffertaRiga.Status = Stato.Cancellato;
                db.SaveChanges();

                // A separate header controller is built for the same tenant name. When no tenant
                // is set, the null-conditional passes null.
                OffertaTestataController ControllerTestata = new OffertaTestataController(db.CurrentTenant?.Descrizione);
                ControllerTestata.SyncOfferte(currHeaderID, true, true);

                return Ok(registriOffertaRiga);
            }
            catch(Exception ex)
            {
                var exchange = new DataExchangeWriteLog { ErrorID = 3098, ErrorMessage = ex.Message };
                exchange.WriteLogEntry();  
                // The client gets HTTP 500 with the same code, 3098, as the log entry.
                return Content( HttpStatusCode.InternalServerError, 3098);
            }
        }
    }
}
