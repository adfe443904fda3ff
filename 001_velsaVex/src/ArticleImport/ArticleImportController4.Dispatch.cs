using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>The steps ProcessBrandExchange2 calls under names this importer holds otherwise.</summary>
    internal partial class ArticleImportController4
    {
        /// <summary>ImportBrandArticles on the technologies sheet.</summary>
        internal int ImportBrandArticles2(DataTable articles, DataTable technologies, IQuoteContext context, Brand brand, Guid? threadId) =>
            ImportBrandArticles(articles, technologies, context, brand, threadId);

        /// <summary>ImportArticles on a second sheet; a workbook without it has nothing to add.</summary>
        internal int ImportArticles2(DataTable table, IQuoteContext context, Brand brand, Guid? threadId) =>
            table == null ? 0 : ImportArticles(table, context, brand, threadId);

        /// <summary>The price-list step of the brand importers (ArticleDescriptionImporter.ImportPriceLists).</summary>
        internal int ImportPriceLists(DataTable table, IQuoteContext context, Brand brand, Guid? threadId, ref List<string> files) =>
            new ArticleDescriptionImporter().ImportPriceLists(table, context, brand, threadId, ref files);

        /// <summary>The library file exchange at the end of the import (ExchangeLibraryFiles).</summary>
        internal void SalvaCombinazioni(DataTable files, DataTable table, Brand brand, Guid? threadId, IQuoteContext context) =>
            ExchangeLibraryFiles(files, table, brand, threadId, context);
    }
}
