using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>The property values of the offer rows, as the offer page shows them under a row.</summary>
    public class ProprietaIstanzaRigaOffertaController : ControllerBase<ProprietaIstanzaRigaOfferta>
    {
        public ProprietaIstanzaRigaOffertaController() : base() { }
        public ProprietaIstanzaRigaOffertaController(string tenantName) : base(tenantName) { }
        public ProprietaIstanzaRigaOffertaController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// The property values of the offer row, with their property (its descriptions and unit with its
        /// quantity) and their localized value's descriptions.
        /// </summary>
        [NonAction]
        public List<ProprietaIstanzaRigaOfferta> GetRowsForOffer(Guid idRigaOfferta)
        {
            return db.ProprietaIstanzeRigheOfferte
                .Include(p => p.Proprieta.Descrizioni.Select(d => d.Lingua))
                .Include(p => p.Proprieta.Um.Grandezza)
                .Include(p => p.StrValue.Descrizioni.Select(d => d.Lingua))
                .Where(p => p.RigaOfferta_Id == idRigaOfferta)
                .ToList();
        }
    }
}
