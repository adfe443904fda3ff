using System;
using System.Collections.Generic;
using System.Data;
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

        /// <summary>
        /// The price list import (RunDataExchange): each delivered table (products, then
        /// categories; a file that was missing or empty gives no columns and is passed over)
        /// becomes the brand's price list named after the table. The override table's rows (code,
        /// list, price) first replace the price of their code in that list; then the rows' prices
        /// go through ArticleAccessoryImporter.ImportPriceList on the brand's navigation tree. Each
        /// list's exchange is written where UpdateDbCore reads it, LibPath\db\(parent
        /// folder)\(brand)\(brand)_(list)_(version).Valvivo, and its path returned; numDeleted
        /// counts the prices the lists dropped.
        /// </summary>
        internal List<string> ImportBrandPriceLists(DataTable products, DataTable categories, DataTable overrides, Brand brand, Guid? jobId, ref int numDeleted)
        {
            var files = new List<string>();
            using (var context = new IQuoteContext(jobId))
            {
                Guid tree = context.NavigazioniTestate.Where(n => n.Brand_Id == brand.Id).Select(n => n.Id).FirstOrDefault();
                foreach (DataTable delivered in new[] { products, categories }.Where(t => t != null && t.Columns.Count > 0))
                {
                    DataTable table = delivered.Copy();
                    foreach (DataRow over in overrides?.Select() ?? new DataRow[0])
                    {
                        if (over[1].ToString() != table.TableName)
                            continue;
                        foreach (DataRow row in table.Select().Where(r => r[ResourceStrings.StringTable.GetParameterName(6454)].ToString() == over[0].ToString()))
                            row[ResourceStrings.StringTable.GetParameterName(975768)] = over[2];
                    }

                    var exchange = new DataExchange(DataExchangeType.PriceList) { Brand = brand };
                    new ArticleImport.ArticleAccessoryImporter().ImportPriceList(table, table.TableName, tree, null, TipoListino.Prezzo,
                        ResourceStrings.StringTable.GetParameterName(366955), brand, exchange, context);
                    if (exchange.Listino.Lista.Count == 0 && exchange.PrezzoListino.Lista.Count == 0)
                        continue;
                    numDeleted += exchange.PrezzoListino.Lista.Count(p => p.Status == Stato.Cancellato);

                    string name = $"{brand.Descrizione}_{delivered.TableName}_{brand.LastUpdateVersion ?? 0}";
                    string folder = Path.Combine(IQuoteContext.LibPath, "db", Path.GetDirectoryName(brand.LibraryFolder), brand.Descrizione);
                    Directory.CreateDirectory(folder);
                    exchange.WriteXml(Path.Combine(folder, brand.Descrizione + ResourceStrings.StringTable.GetParameterName(926566)), false, "",
                        Path.DirectorySeparatorChar + name + ".Valvivo", delivered.TableName, brand.Descrizione, brand.Id);
                    files.Add(Path.Combine(folder, name + ".Valvivo"));
                }
            }
            return files;
        }
    }
}
