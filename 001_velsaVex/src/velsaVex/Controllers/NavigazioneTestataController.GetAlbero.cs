/*
 * Returns, for one navigation root, a flat list of its nodes that have an article, each with its
 * parent, next link, article id and article type; any error is logged and yields null.
 */
using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class NavigazioneTestataController : ControllerBase<Models.NavigazioneTestata>
    {
        [HttpGet]
        [Route("api/NavigazioneTestata/GetAlbero/{RadiceNavigazioneId}")]
        public IQueryable<Navigazione> GetAlbero(Guid? RadiceNavigazioneId)
        {
            try
            {
                // Only these five fields are read from the database, and no-tracking skips change
                // tracking because the rows are only read.
                var left = from p in db.Navigazioni.Include(x => x.Articolo)
                                .Where(x => x.RadiceNavigazione.Id == RadiceNavigazioneId && x.Articolo != null)
                                .AsNoTracking()
                           select new { Parent = p.Parent, Id = p.Id, ArticoloId = p.Articolo.Id, Type = p.Articolo.Type, Next = p.Next };
                // ToList runs the query here, inside the try, so database errors reach the catch;
                // AsEnumerable builds the Navigazione objects in memory.
                return left.AsEnumerable().Select(x => new Navigazione { Parent = x.Parent, Id = x.Id, ArticoloId = x.ArticoloId, Type = x.Type, Next = x.Next }).ToList().AsQueryable();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ErrorID = SQLiteLogErrors.APILogging,
                    ErrorMessage = ex.Message
                };

                log.LogWrite();

                return null;
            }
        }
    }
}
