using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class PreferenzeUtenteController : ControllerBase<PreferenzeUtente>
    {
        #region Construct

        public PreferenzeUtenteController() : base() { }
        public PreferenzeUtenteController(string tenantName) : base(tenantName) { }
        public PreferenzeUtenteController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        // POST: api/PreferenzeUtente
        public IHttpActionResult PostPreferenzeUtente(Guid id, PreferenzeUtente record)
        {
            // The pages pass the workgroup, tenant and user as bare { Id } objects: link them by key.
            record.Workgroup_Id = record.Workgroup?.Id ?? record.Workgroup_Id;
            record.Tenant_Id = record.Tenant?.Id ?? record.Tenant_Id;
            record.Utente_Id = record.Utente?.Id ?? record.Utente_Id;
            record.Workgroup = null;
            record.Tenant = null;
            record.Utente = null;
            return _PostRecord(record);
        }

        // PUT: api/PreferenzeUtente
        public IHttpActionResult PutPreferenzeUtente(Guid id, PreferenzeUtente record)
        {
            return _PutRecord(id, record);
        }

        /// <summary>
        /// The server preference (no user, no workgroup) stored under chiave, or null.
        /// </summary>
        internal PreferenzeUtente GetPreferenzaByChiave(string chiave)
        {
            return db.PreferenzeUtenti.FirstOrDefault(p => p.Utente_Id == null && p.Workgroup_Id == null && p.Chiave == chiave);
        }

        /// <summary>
        /// The server preferences: rows with no user and no workgroup, as ReadPreferenzeServer reads them.
        /// </summary>
        internal List<PreferenzeUtente> GetOrphanPreferenze()
        {
            return db.PreferenzeUtenti.Where(p => p.Utente_Id == null && p.Workgroup_Id == null).ToList();
        }

        internal List<PreferenzeUtente> GetPreferenzeByWorkgroupId(Guid idWorkgroup)
        {
            return db.PreferenzeUtenti.Include("Workgroup").Where(p => p.Workgroup_Id == idWorkgroup).ToList();
        }

        #endregion
    }
}
