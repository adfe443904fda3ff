/*
 * Controller of the additional costs: its constructors only choose the data context, and it adds a
 * lookup of the costs of one offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class CostoAggiuntivoController : ControllerBase<CostoAggiuntivo>
    {
        #region Construct

        public CostoAggiuntivoController() : base() { }
        public CostoAggiuntivoController(string tenantName) : base(tenantName) { }
        public CostoAggiuntivoController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        internal List<CostoAggiuntivo> GetCostsForOffer(Guid idOfferta)
        {
            // Matches on the offer's foreign key alone, so an offer with no costs gives an empty
            // list.
            return db.CostiAggiuntivi.Where(c => c.Offerta_Id == idOfferta).ToList();
        }

        #endregion
    }
}
