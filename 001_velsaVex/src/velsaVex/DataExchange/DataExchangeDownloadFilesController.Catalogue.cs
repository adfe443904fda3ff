using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeDownloadFilesController
    {
        /// <summary>
        /// Stores a brand the client keeps in its file-system backup but the database lacks,
        /// after its parent when that is missing too (brands holds the client's brands by id).
        /// </summary>
        internal void AddBrandFromFSBackup(Brand brand, IQuoteContext db, Dictionary<string, Brand> brands)
        {
            if (brand.Parent_Id.HasValue && !db.Brands.Any(b => b.Id == brand.Parent_Id)
                && brands.TryGetValue(brand.Parent_Id.ToString(), out Brand parent) && parent != brand)
            {
                AddBrandFromFSBackup(parent, db, brands);
                brand.Parent_Id = parent.Id;
            }

            brand.Parent = null;
            brand.Tenant = null;
            brand.Listini = null;
            brand.Foglie = null;
            db.Brands.Add(brand);
            db.SaveChanges();
        }
    }
}
