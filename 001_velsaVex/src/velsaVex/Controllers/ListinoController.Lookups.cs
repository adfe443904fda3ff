/*
 * Looks up price lists (Listino) in two ways: lists reachable from the current tenant through
 * TenantsListini link rows, and single lists read by id. Every method catches any exception,
 * writes its message to the DataExchange log with an error code and returns null. Callers must
 * therefore handle null as well as an empty list or a missing id.
 */
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Windows.Forms;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {

        #region internal methods

        internal List<Listino> GetListiniForCurrentTenant()
        {
            try
            {
                // Keeps link rows of the current tenant whose list is not Cancellato. The first
                // ToList runs the query before the projection. Thanks to AsNoTracking, the
                // returned lists, with currency, brand and brand parent loaded, are not tracked by
                // db.
                return db.TenantsListini
                    .Include(t => t.Listino.Valuta)
                    .Include(t => t.Listino.RifIdBrand.Parent)
                    .AsNoTracking()
                    .Where(t => t.Tenant.Id == db.CurrentTenant.Id && t.Listino.Status != Stato.Cancellato).ToList().Select(t => t.Listino).ToList();
            }
            catch (Exception ex1)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 3257, ErrorMessage = ex1.Message }.done();
                return null;
            }
        }

        internal List<Listino> GetListiniByBrand(Guid idBrand)
        {
            try
            {
                // Unlike the tenant lookup, this keeps cancelled lists and leaves entities
                // tracked. Distinct drops repeats when several link rows lead to the same Listino.
                return db.TenantsListini
                    .Include(t => t.Listino.Valuta)
                    .Include(t => t.Listino.RifIdBrand)
                    .Where(t => t.Tenant.Id == db.CurrentTenant.Id && t.Listino.RifIdBrand != null && t.Listino.RifIdBrand.Id == idBrand).ToList().Select(t => t.Listino).Distinct().ToList();
            }
            catch (Exception ex1)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 3258, ErrorMessage = ex1.Message }.done();
                return null;
            }
        }

        internal Listino GetListinoById(Guid id)
        {
            try
            {
                // Not limited to the current tenant and loads no related data. FirstOrDefault
                // yields null when no list has this id.
                return db.Listini
                                .Where(t => t.Id == id)
                                .FirstOrDefault();
            }
            catch (Exception ex1)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 3259, ErrorMessage = ex1.Message }.done();
                return null;
            }
        }

        internal Listino GetListinoWithBrandById(Guid id)
        {
            try
            {
                // Same lookup as GetListinoById, but RifIdBrand is filled in by this query.
                return db.Listini
                                // Precaricamento delle tabelle relative
                                .Include(l => l.RifIdBrand)
                                .Where(t => t.Id == id)
                                .FirstOrDefault();
            }
            catch (Exception ex1)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 3259, ErrorMessage = ex1.Message }.done();
                return null;
            }
        }

        #endregion

    }
}
