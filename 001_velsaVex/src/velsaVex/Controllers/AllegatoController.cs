/*
 * Gives access to offer attachments through the base controller's db context. Its one query lists
 * an offer's attachments that are not cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class AllegatoController : ControllerBase<Allegato>
    {
        #region Construct

        public AllegatoController() : base() { }
        public AllegatoController(string tenantName) : base(tenantName) { }
        public AllegatoController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        /// <summary>
        /// The offer's attachments that are not deleted.
        /// </summary>
        internal List<Allegato> GetFilteredAllegatiByOfferta(Guid idOfferta)
        {
            // Cancelled attachments stay in the table and are only filtered out here. An offer
            // with none gives an empty list.
            return db.Allegati.Where(a => a.Offerta_Id == idOfferta && a.Stato != Stato.Cancellato).ToList();
        }

        #endregion
    }
}
