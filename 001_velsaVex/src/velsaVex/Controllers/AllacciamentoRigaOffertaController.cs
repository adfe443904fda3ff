using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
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

        /// <summary>
        /// The connections grouped under offer row idRiga (the row the offer page expands), with their
        /// connection's descriptions and their properties.
        /// </summary>
        internal List<AllacciamentoRigaOfferta> GetByGruppoId(Guid idRiga)
        {
            return db.AllacciamentiRigheOfferte.Include(a => a.Allacciamento.Descrizioni).Include(a => a.Proprieta.Select(p => p.Proprieta))
                .Where(a => a.RigaOfferta_Id == idRiga).ToList();
        }
    }
}
