using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>The steps ImportBrandExchange calls under names this importer holds otherwise.</summary>
    internal partial class AccessoryLinkImportController
    {
        /// <summary>A row of the library import: the article code it names.</summary>
        private class LibraryRow
        {
            internal string Code;
            internal bool MatchesCode(Articolo articolo) => articolo.Codice == Code;
        }

        /// <summary>The descriptions of the sheet's articles (ArticleImportController.ImportArticleDescriptions) into this exchange.</summary>
        internal int ImportArticles(DataTable table, IQuoteContext context, Brand brand, Guid? threadId) =>
            new ArticleImportController { de = CurrentExchange }.ImportArticleDescriptions(table?.DataSet ?? new DataSet(), brand, context, threadId);

        /// <summary>The accessory links of the sheet's articles (ArticleImportController.ImportAccessoryLinks) into this exchange.</summary>
        internal int ImportAccessoryLinks(DataTable table, IQuoteContext context, Brand brand, Guid? threadId) =>
            new ArticleImportController { de = CurrentExchange }.ImportAccessoryLinks(table, brand, context, threadId);

        internal int CreaArticoliProduct01(DataTable articles, DataTable navigation, IQuoteContext context, Brand brand, Guid? threadId) =>
            ImportBrandNavigation(articles, navigation, context, brand, threadId);

        internal void CreaArticoliNazioni(DataTable table, IQuoteContext context, Brand brand, Guid? threadId, ref List<string> files) =>
            ExportBrandPriceList(table, context, brand, threadId, ref files);

        /// <summary>
        /// One list of the brand named after the sheet (with costs its cost list): the rows' prices
        /// go through ArticleAccessoryImporter.ImportPriceList on the brand's navigation tree, and
        /// the list's exchange is written as (brand)_(list)_(version).xml in the brand's library
        /// folder, its path added to files. Nothing is written when no list or price changed.
        /// </summary>
        private void ExportPriceListFile(DataTable table, IDictionary<string, Articolo> articles, Brand brand, ref List<string> files, bool costs,
            string listName, NavigazioneTestata tree, IQuoteContext context)
        {
            string name = costs ? listName + "_" + nameof(TipoListino.Costo) : listName;
            var exchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.PriceList) { Brand = brand };
            new ArticleAccessoryImporter().ImportPriceList(table.Copy(), name, tree.Id, null, costs ? TipoListino.Costo : TipoListino.Prezzo,
                StringTable.GetParameterName(366955), brand, exchange, context);
            if (exchange.Listino.Lista.Count == 0 && exchange.PrezzoListino.Lista.Count == 0)
                return;
            string path = Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(926575), brand.LibraryFolder, $"{brand.Descrizione}_{name}_{brand.LastUpdateVersion ?? 0}.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            exchange.WriteXml(path, false, "", "", name, brand.Descrizione, brand.Id);
            files.Add(path);
        }
    }
}
