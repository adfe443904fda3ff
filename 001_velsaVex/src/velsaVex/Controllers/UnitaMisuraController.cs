using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class UnitaMisuraController : ControllerBase<UnitaMisura>
    {
        #region Construct

        public UnitaMisuraController() : base() { }
        public UnitaMisuraController(string tenantName) : base(tenantName) { }
        public UnitaMisuraController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        // POST: api/UnitaMisura
        public IHttpActionResult PostUnitaMisura(Guid id, UnitaMisura record)
        {
            // The quantity is picked on the page from another context: link it by key.
            record.Grandezza_Id = record.Grandezza?.Id ?? record.Grandezza_Id;
            record.Grandezza = null;
            return _PostRecord(record);
        }

        // PUT: api/UnitaMisura
        public IHttpActionResult PutUnitaMisura(Guid id, UnitaMisura record)
        {
            record.Grandezza_Id = record.Grandezza?.Id ?? record.Grandezza_Id;
            return _PutRecord(id, record);
        }

        internal IHttpActionResult Delete(Guid id)
        {
            return DeleteRecord(id);
        }

        internal UnitaMisura GetById(Guid id)
        {
            return db.UnitaMisura.Find(id);
        }

        // The list is kept beyond this context (IQuoteContext.UnitaMisuraProgramma), so the quantity is loaded with it.
        internal List<UnitaMisura> GetAll()
        {
            return db.UnitaMisura.Include(u => u.Grandezza).ToList();
        }

        /// <summary>The units of measure of quantity idGrandezza.</summary>
        internal List<UnitaMisura> GetByGrandezza(Guid idGrandezza)
        {
            return db.UnitaMisura.Where(u => u.Grandezza_Id == idGrandezza).ToList();
        }

        #endregion
    }
}
