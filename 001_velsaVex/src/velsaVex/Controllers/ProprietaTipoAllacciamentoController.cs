/*
 * Stores and reads the properties attached to a connection type, each of which may carry a
 * localized text value. A post links property and connection type by key and puts a new text value
 * into the context before the base insert. Deletion removes the row first, then the value's
 * descriptions, then the value itself, each through its own controller built for the current
 * tenant's description.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class ProprietaTipoAllacciamentoController : ControllerBase<ProprietaTipoAllacciamento>
    {
        #region Construct

        public ProprietaTipoAllacciamentoController() : base() { }
        public ProprietaTipoAllacciamentoController(string tenantName) : base(tenantName) { }
        public ProprietaTipoAllacciamentoController(IQuoteContext db) : base(db) { }

        #endregion

        #region Members

        // POST: api/ProprietaTipoAllacciamento
        public IHttpActionResult PostProprietaTipoAllacciamento(Guid id, ProprietaTipoAllacciamento record)
        {
            // Property and connection type come from the page's own context: link them by key.
            record.Proprieta_Id = record.Proprieta?.Id ?? record.Proprieta_Id;
            // The keys are copied before the references are cleared below; in the other order the
            // keys sent by the page would be lost.
            record.TipoAllacciamento_Id = record.TipoAllacciamento?.Id ?? record.TipoAllacciamento_Id;
            record.Proprieta = null;
            record.TipoAllacciamento = null;
            // A text value sent with the record is added to this context ahead of the insert, so
            // it is stored as a new localized value together with the row.
            if (record.StrValue != null)
                db.ValoriLocalizzati.Add(record.StrValue);
            return _PostRecord(record);
        }

        // PUT: api/ProprietaTipoAllacciamento
        public IHttpActionResult PutProprietaTipoAllacciamento(Guid id, ProprietaTipoAllacciamento record)
        {
            return _PutRecord(id, record);
        }

        /// <summary>
        /// The properties of the connection type with their property and text value.
        /// </summary>
        internal List<ProprietaTipoAllacciamento> GetRecordsByTipo(Guid tipoAllacciamentoId)
        {
            // Returns an empty list when the connection type has no properties.
            return db.ProprietaTipiAllacciamenti.Include(p => p.Proprieta).Include(p => p.TipoAllacciamento).Include(p => p.StrValue)
                .Where(p => p.TipoAllacciamento_Id == tipoAllacciamentoId).ToList();
        }

        internal bool ExistsForProprietaAndTipo(Guid proprietaId, Guid tipoAllacciamentoId)
        {
            // Lets a caller see whether a property is already linked to the connection type before
            // posting a second link for the same pair.
            return db.ProprietaTipiAllacciamenti.Any(p => p.Proprieta_Id == proprietaId && p.TipoAllacciamento_Id == tipoAllacciamentoId);
        }

        /// <summary>
        /// Deletes the property of the connection type and then its localized text value with its descriptions.
        /// </summary>
        internal bool DeleteWithValues(Guid id)
        {
            // The value and its descriptions are loaded now because they are reached through this
            // row, which is deleted first.
            ProprietaTipoAllacciamento record = db.ProprietaTipiAllacciamenti.Include(p => p.StrValue.Descrizioni).FirstOrDefault(p => p.Id == id);
            if (record == null)
            {
                // No row with this id: nothing is deleted, and the value is not looked for.
                return false;
            }

            ValoreLocalizzato valore = record.StrValue;
            DeleteRecord(id);
            if (valore != null)
            {
                if (valore.Descrizioni != null && valore.Descrizioni.Count > 0)
                {
                    ValoreLocalizzatoDescrizioneController ctrl1 = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);
                    // The loop runs over a copy of the descriptions, so it stays valid if a
                    // deletion changes the loaded collection.
                    foreach (ValoreLocalizzatoDescrizione descrizione in valore.Descrizioni.ToList())
                    {
                        ctrl1.DeleteDescrizione(descrizione.Id);
                    }
                }
                ValoreLocalizzatoController ctrl2 = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);
                // The value is deleted only after all its descriptions are gone.
                ctrl2.DeleteQuietly(valore.Id);
            }
            return true;
        }

        #endregion
    }
}
