using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>
    /// Names under which ImportBrandExchange calls the steps of this importer.
    /// </summary>
    internal partial class AccessoryLinkImportController
    {
        internal int ImportArticles(DataTable articles, IQuoteContext context, Brand brand, Guid? threadId) => ImportArticles2(articles, context, brand, threadId);

        internal int CreaArticoliProduct01(DataTable articles, DataTable navigation, IQuoteContext context, Brand brand, Guid? importId) => ImportBrandNavigation(articles, navigation, context, brand, importId);

        internal int ImportAccessoryLinks(DataTable articles, IQuoteContext context, Brand brand, Guid? threadId) => new ArticleImportController { de = CurrentExchange }.ImportAccessoryLinks(articles, brand, context, threadId);

        internal void CreaArticoliNazioni(DataTable articles, IQuoteContext context, Brand brand, Guid? importId, ref List<string> files) => ExportBrandPriceList(articles, context, brand, importId, ref files);
    }
}
