using System;
using System.Collections.Generic;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The connections of the offer rows (AllacciamentoRigaOfferta).
    /// </summary>
    public class AllacciamentoRigaOffertaController : ControllerBase<AllacciamentoRigaOfferta>
    {
        public AllacciamentoRigaOffertaController() : base() { }

        public AllacciamentoRigaOffertaController(string tenantName) : base(tenantName) { }

        public AllacciamentoRigaOffertaController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Stores a connection of a configurator line as a new offer row connection of a group of
        /// its own and returns its id; the caller ties it to the row and keeps its position
        /// among the row's locations.
        /// </summary>
        internal List<Guid> AddMCodeConnectionInDb(Connection connection)
        {
            AllacciamentoRigaOfferta allacciamento = new AllacciamentoRigaOfferta { IdGruppo = Guid.NewGuid(), Status = Stato.Attivo };
            db.AllacciamentiRigheOfferte.Add(allacciamento);
            db.SaveChanges();
            return new List<Guid> { allacciamento.Id };
        }
    }
}
