using System.Data.Entity;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>Writes exchange files of a brand that BrandDataSyncController.TryImport loads back.</summary>
    public partial class ExchangeFileWriter
    {
        /// <summary>
        /// Puts the brand's stored price lists and their prices into the exchange and writes it as
        /// LibPath/Db/(LibraryFolder)/(brand)_Listini_(version - 1)_(version).iql, the list name and
        /// password flag passed on to WriteXml. Returns the file's path, or null when the brand has
        /// no price list.
        /// </summary>
        internal string CreateBrandListino(Brand brand, bool protect, DataExchange exchange, IQuoteContext context, string listName)
        {
            var lists = context.Listini.AsNoTracking().Where(l => l.RifIdBrand_Id == brand.Id).ToList();
            if (lists.Count == 0)
                return null;
            var ids = lists.Select(l => (System.Guid?)l.Id).ToList();
            exchange.Brand = brand;
            exchange.Listino.Lista.AddRange(lists);
            exchange.PrezzoListino.Lista.AddRange(context.PrezziListini.AsNoTracking().Where(p => ids.Contains(p.Listino_Id)).ToList());

            int version = brand.LastUpdateVersion ?? 0;
            string path = Path.Combine(IQuoteContext.LibPath, "Db", brand.LibraryFolder, $"{brand.Descrizione}_Listini_{version - 1}_{version}.iql");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            exchange.WriteXml(path, protect, "", "", listName, brand.Descrizione, brand.Id);
            return path;
        }
    }
}
