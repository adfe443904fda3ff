using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// PermessoController - REST API per CRUD di Permesso
    /// </summary>
    public class PermessoController : ControllerBase<Permesso>
    {
        #region Constructor

        public PermessoController() : base() { }

        public PermessoController(String tenantName) : base(tenantName) { }

        public PermessoController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>The permission with this id; null when there is none.</summary>
        internal Permesso FindPermesso(Guid id)
        {
            return db.Permessi.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>
        /// The permissions, ordered by code. For roles (perRuolo) those that only a user can hold are left
        /// out: the ones that disable the updates, which are read from the user's own permissions.
        /// Null on error.
        /// </summary>
        internal List<Permesso> GetFilteredPermessi(bool perRuolo)
        {
            try
            {
                return db.Permessi.Where(p => !perRuolo || !p.DisabilitaAggiornamenti)
                    .OrderBy(p => p.Codice).ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8801, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        #endregion
    }
}
