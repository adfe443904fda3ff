/*
 * Deletes an Informazione together with the rows that depend on it, and looks records up with
 * their Parent or Workgroup loaded. The delete runs in a fixed order: visibility rows first, then
 * the record, then its localized value's descriptions, and finally the localized value itself. The
 * helper controllers are built from the current tenant's Descrizione. Exceptions are logged
 * through DataExchangeWriteLog with a per-method error code, then reported to the caller as false
 * or null.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DataExchange;
using iQuoteSQLiteManager;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<velsaVex.Models.Informazione>
    {
        internal Boolean DeleteInformazione(Guid informazioneId)
        {
            try
            {
                // Visibility rows are deleted one by one through their own controller before the
                // record itself; an empty list means nothing is deleted here.
                var iv = this.db.InformazioniVisibility.AsNoTracking()
                            .Where(x => x.Informazione.Id == informazioneId).ToList();
                if (iv != null)
                {
                    using (InformazioneVisibilityController ivc = new InformazioneVisibilityController(this.db.CurrentTenant?.Descrizione))
                    {
                        foreach (var item in iv)
                        {
                            ivc.DeleteRecord(item.Id);
                        }
                    }
                }

                // Descrizione and its Descrizioni are loaded now because the localized value must
                // still be known after the record is deleted.
                var record = this.db.Informazioni.Where(x => x.Id == informazioneId)
                                    .Include(x => x.Descrizione.Descrizioni)
                                    .AsNoTracking()
                                    .FirstOrDefault();

                if (record != null)
                {
                    var valLocalizzatoToDel = record.Descrizione;
                    try
                    {
                        // If this delete throws, the method returns false without logging, and any
                        // visibility rows already removed stay removed.
                        this.DeleteRecord(record.Id);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    // Cancello in Cascata
                    if (valLocalizzatoToDel != null)
                    {
                        if (valLocalizzatoToDel.Descrizioni != null)
                        {
                            if (valLocalizzatoToDel.Descrizioni.Count > 0)
                            {
                                ValoreLocalizzatoDescrizioneController vDesCtr = new ValoreLocalizzatoDescrizioneController(this.db.CurrentTenant?.Descrizione);
                                foreach (var item in valLocalizzatoToDel.Descrizioni)
                                    vDesCtr.DeleteDescrizione(item.Id);
                            }
                        }
                        ValoreLocalizzatoController vCtr = new ValoreLocalizzatoController(this.db.CurrentTenant?.Descrizione);
                        vCtr.DeleteQuietly(valLocalizzatoToDel.Id);
                    }
                    // True once the record delete succeeded; an exception during the cascade is
                    // caught by the outer handler, logged as 3083, and returns false.
                    return true;
                }
                // No record with this Id was found.
                return false;
            }
            catch (Exception e)
            {
                DataExchangeWriteLog wl = new DataExchangeWriteLog() { ErrorID = 3083, ErrorMessage = e.Message };
                wl.WriteLog();

                return false;
            }
        }
        internal Informazione FindWithParent(Guid informazioneId)
        {
            try
            {
                // Tracked query with Parent eager-loaded; null when no match or after logging
                // error 3085.
                return this.db.Informazioni
                                            .Include(x => x.Parent)
                                            .Where(x => x.Id == informazioneId)   
                                            .FirstOrDefault();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wl = new DataExchangeWriteLog() { ErrorID = 3085, ErrorMessage = ex.Message };
                wl.WriteLog();
                return null;
            }
        }
        internal Informazione FindWithWorkgroup(Guid descrizioneId)
        {
            try
            {
                // Matches on the Id of the record's Descrizione, not on the record's own Id;
                // returns null after logging error 5695.
                return this.db.Informazioni
                                            .Include(x => x.Workgroup)
                                            .FirstOrDefault(x => x.Descrizione.Id == descrizioneId);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wl = new DataExchangeWriteLog() { ErrorID = 5695, ErrorMessage = ex.Message };
                wl.WriteLog();
                return null;
            }
        }
    }
}
