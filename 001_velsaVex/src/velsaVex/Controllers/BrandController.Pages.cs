using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the WebForms pages call on the brands.</summary>
    public partial class BrandController : ControllerBase<Brand>
    {
        /// <summary>The brands shared with the customers (free or under request), with their parent; null on error.</summary>
        internal List<Brand> GetSharedBrands()
        {
            try
            {
                return db.Brands.Include(b => b.Parent)
                    .Where(b => b.Tipo_Condivisione != TipoCondivisioneBrand.Nessuno)
                    .OrderBy(b => b.Label).ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8817, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }
    }
}
