/*
 * Each member runs another piece's step under the name that this importer's callers use. The
 * article, description and link steps each run on a new ArticleImportController that writes into
 * this importer's CurrentExchange, and the description step passes the table's DataSet, or an
 * empty one when the table is null. The last two members forward to this class's own
 * ImportBrandNavigation and SyncLibrary.
 */
using System;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>The steps ImportBrandData2 calls under names other pieces hold.</summary>
    internal partial class ArticleDescriptionImporter
    {
        /// <summary>The sheet's articles (ArticleImportController.ImportArticles) into this exchange.</summary>
        internal int ImportArticles(DataTable table, Brand brand, IQuoteContext context, Guid? threadId) =>
            new ArticleImportController { de = CurrentExchange }.ImportArticles(table, brand, context, threadId);

        /// <summary>Their descriptions (ArticleImportController.ImportArticleDescriptions).</summary>
        internal int ImportArticleDescriptions(DataTable table, Brand brand, IQuoteContext context, Guid? threadId) =>
            new ArticleImportController { de = CurrentExchange }.ImportArticleDescriptions(table?.DataSet ?? new DataSet(), brand, context, threadId);

        /// <summary>Their accessory links (ArticleImportController.ImportAccessoryLinks).</summary>
        internal int ImportArticleLinks(DataTable table, Brand brand, IQuoteContext context, Guid? threadId) =>
            new ArticleImportController { de = CurrentExchange }.ImportAccessoryLinks(table, brand, context, threadId);

        /// <summary>
        /// Whatever its name suggests, this only runs the navigation import and returns that count.
        /// </summary>
        internal int UpdateLastUpdateVersion(DataTable table, IQuoteContext context, Brand brand, Guid? threadId) =>
            ImportBrandNavigation(table, context, brand, threadId);

        /// <summary>
        /// Hands the same arguments to SyncLibrary, in the same order.
        /// </summary>
        internal void WriteLibraryHistoryRecord(DataSet data, Brand brand, Guid? threadId, IQuoteContext context) =>
            SyncLibrary(data, brand, threadId, context);
    }
}
