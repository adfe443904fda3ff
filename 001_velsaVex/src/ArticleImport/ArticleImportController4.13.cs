using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>
    /// Names under which ProcessBrandExchange2 calls the steps of this importer.
    /// </summary>
    internal partial class ArticleImportController4 : velsaVex.DataExchange.DataExchangeBaseController
    {
        internal int ImportArticles2(DataTable table, IQuoteContext context, Brand brand, Guid? processId) => ImportArticles(table, context, brand, processId);

        internal int ImportBrandArticles2(DataTable articlesTable, DataTable linksTable, IQuoteContext context, Brand brand, Guid? processId) => ImportBrandArticles(articlesTable, linksTable, context, brand, processId);

        internal int SalvaCombinazioni(DataTable articlesTable, DataTable linksTable, Brand brand, Guid? processId, IQuoteContext context) => ImportBrandArticles(articlesTable, linksTable, context, brand, processId);

        internal int ImportPriceLists(DataTable table, IQuoteContext context, Brand brand, Guid? processId, ref List<string> exportedFiles)
        {
            return new ArticleDescriptionImporter() { de = CurrentExchange }.ImportPriceLists(table, context, brand, processId, ref exportedFiles);
        }
    }
}
