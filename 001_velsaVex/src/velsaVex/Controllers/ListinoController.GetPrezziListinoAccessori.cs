/*
 * Returns the price-list entries, with their article loaded, for the accessories linked to one
 * article within one price list. The accessory links are counted first: with none, null is
 * returned; otherwise a filtered query is built. Any exception is logged under error 3253 and null
 * is returned.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using velsaVex.Models;
using System.Data.Entity.Core.Objects;
using System.Data;
using System.Data.Entity;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        [HttpGet, Route("api/Listino/GetPrezziListinoAccessori/{ArticoloId}/{ListinoId}")]
        public IQueryable<PrezzoListino> GetPrezziListinoAccessori(Guid ArticoloId, Guid ListinoId)
        {
            try
            {

                var accessori = db.ArticoliLegamiAccessori.Where(l => l.RifArticolo.Id == ArticoloId).Select(el => el.RifAccessorio);

                if (accessori != null)
                {
                    // Count() runs a database query here; the returned query itself runs only when
                    // the caller enumerates it, outside this try block.
                    switch (accessori.Count())
                    {
                        case 0 :
                            return null;

                        default:
                            // The accessories query is composed as a subquery, so matching is on
                            // accessory ids within the chosen price list.
                            return db.PrezziListini.Include(pl => pl.Articolo).Where(pl => pl.Listino.Id == ListinoId && accessori.Any(a => a.Id == pl.Articolo.Id));
                            
                    }
                }
                return null;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3253;
                log.ErrorMessage = ex.Message;
                log.Write();

                return null;
            }
        }
    }
}
