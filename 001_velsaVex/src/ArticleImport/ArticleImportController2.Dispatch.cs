using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>The steps ExportBrandData calls under names other importers hold.</summary>
    internal partial class ArticleImportController2
    {
        /// <summary>The descriptions of the sheet's articles (ArticleImportController.ImportArticleDescriptions) into this exchange.</summary>
        internal int ImportArticleDescriptions(DataTable table, DataTable main, IQuoteContext context, Brand brand, Guid? threadId) =>
            new ArticleImportController { de = CurrentExchange }.ImportArticleDescriptions(table?.DataSet ?? new DataSet(), brand, context, threadId);

        /// <summary>One connection column of a row (AccessoryLinkImportController.BuildArticleLinkValue).</summary>
        private string ImportLinkRow(DataRow row, string column, IDictionary<string, Allacciamento> connections, Articolo article, Brand brand, IQuoteContext context, ref int errors, velsaVex.DataExchange.DataExchange exchange) =>
            new AccessoryLinkImportController { de = exchange }.BuildArticleLinkValue(row, column, connections, article, brand, context, ref errors, exchange);

        /// <summary>The navigation step (ArticleDescriptionImporter.ImportBrandNavigation) into this exchange.</summary>
        internal int RememberMyDirectoryToContinue(DataTable table, IQuoteContext context, Brand brand, Guid? threadId) =>
            new ArticleDescriptionImporter { de = CurrentExchange }.ImportBrandNavigation(table, context, brand, threadId);

        /// <summary>The price-list step of the brand importers (ArticleDescriptionImporter.ImportPriceLists).</summary>
        internal int ImportaImmagini(DataTable table, IQuoteContext context, Brand brand, Guid? threadId, ref List<string> files) =>
            new ArticleDescriptionImporter().ImportPriceLists(table, context, brand, threadId, ref files);

        internal void ImportaDocumenti(DataTable table, Brand brand, Guid? threadId, IQuoteContext context) =>
            ProcessLibraryBatches(table, brand, threadId, context);
    }
}
