/*
 * Loads one offer line by id, eagerly loading its article, brand and brand parent, and its offer
 * with language, plus optionally its two price lists, and returns it untracked or null.
 */
using System;
using System.Linq;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System.Web.Http;
using System.Data.Entity;
using System.Net.Http;

using Newtonsoft.Json;
using System.Data.Entity.Core.Objects;
using Microsoft.Win32;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        internal OffertaRiga FindRigaWithDetails(Guid id, bool includeListini)
        {
            try
            {
                IQueryable<OffertaRiga> query = db.OfferteRighe.Include(o => o.RifArticolo.RifBrand.Parent)
                                                    .Include(o => o.RifIdOfferta.RifLanguage);

                if (includeListini)
                {
                    // Price-list navigations are loaded only when includeListini is true.
                    query = query.Include(o => o.RifIdListino)
                                 .Include(o => o.RifIdListinoCosto);
                }

                // Untracked, so edits to the result are not saved by this context; FirstOrDefault
                // gives null when no row matches.
                return query.AsNoTracking()
                                        .FirstOrDefault(i => i.Id == id);
            }
            catch (Exception ex)
            {
                // Any exception also yields null, the same result as a missing id.
                return null;
            }
        }
    }
}
