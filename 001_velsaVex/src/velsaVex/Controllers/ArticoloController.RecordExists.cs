/*
 * Checks whether an Articolo with the given Id exists by counting matching rows; if the query
 * throws, it logs the message and reports false.
 */
using System;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Models.Articolo>
    {
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Any count above zero is true, so duplicate Ids still count as existing.
                return db.Set<Models.Articolo>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchange.DataExchangeWriteLog() { ErrorID = 2965, ErrorMessage = ex.Message }.addData();
                return false;
            }
        }
    }
}
