/*
 * Imports one brand's exchanged data into the IQUOTE database, and also into a cloud database when
 * one is opened, using one transaction per database. ExchangeBrandData first resolves the brand
 * and reads the IDs already stored for each kind of row through the context. It then passes
 * languages, navigation headers, articles, article descriptions and navigations to ImportRows in
 * that order, after clearing the detail-language rows beneath each incoming header. Navigations
 * are first reordered by BuildNavigationList, which groups them by parent and walks the groups
 * from the Guid.Empty key. Both transactions are committed one after the other at the end, or
 * rolled back on any error, and the outcome is returned as 0 or 1. DeleteArticleLinks is a
 * separate helper that calls DeleteForArticoli on a configuration controller and then
 * DeleteWithProperties for each link.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;

namespace ArticleImport
{
    internal partial class BrandDataSyncController : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Removes the given links in two steps: DeleteForArticoli receives the whole list, then
        /// each link is deleted by its Id. Both controllers are built from the tenant description
        /// of the context, or from null when the context or its tenant is missing. An exception
        /// from any call ends the method without reaching the caller, so links after the failing
        /// one stay in place.
        /// </summary>
        private void DeleteArticleLinks(velsaVex.DAL.IQuoteContext context, System.Collections.Generic.List<velsaVex.Models.AllacciamentoArticolo> articleLinks)
        {
            try
            {
                var configurationController = new velsaVex.Controllers.AllacciamentoConfigurazioneController(context == null ? null : context.CurrentTenant?.Descrizione);
                configurationController.DeleteForArticoli(articleLinks, null, null);
                var articleLinkController = new velsaVex.Controllers.AllacciamentoArticoloController(context?.CurrentTenant?.Descrizione);
                // An empty list skips this loop, but DeleteForArticoli has already been called
                // with it.
                foreach (AllacciamentoArticolo articleLink in articleLinks)
                {
                    articleLinkController.DeleteWithProperties(articleLink.Id);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0 after the transactions commit, or 1 when a step inside the try block throws;
        /// the exception is logged first. A missing brand, a null list among the five exchange
        /// lists, or a failure opening the default, target or cloud connection throws to the caller
        /// instead, because those steps run before the try.
        /// </summary>
        private int ExchangeBrandData(Guid? logOwnerId, bool overwriteExisting, IQuoteContext context)
        {
            if (CurrentExchange.Brand == null)
            {
                if (CurrentExchange.Brands?.Lista == null || CurrentExchange.Brands.Lista.Count == 0)
                {
                    throw new Exception("Missing brand");
                }
            }
            // Brand wins when set. Example: Brand is null and Brands.Lista holds two brands, so
            // the first brand's Id becomes brandId.
            Guid brandId = CurrentExchange.Brand?.Id ?? CurrentExchange.Brands.Lista[0].Id;
            // One total over all five lists, for example 3 languages + 2 headers + 40 articles +
            // 40 descriptions + 10 navigations = 95, handed unchanged to every ImportRows call.
            long totalRows = CurrentExchange.Lingua.Lista.Count + CurrentExchange.NavigazioneTestata.Lista.Count + CurrentExchange.Articolo.Lista.Count + CurrentExchange.ArticoloDescrizione.Lista.Count + CurrentExchange.Navigazione.Lista.Count;
            using (var defaultConnection = OpenDefaultConnection())
            {
                // If the IQUOTE entry is missing, the indexer returns null and reading
                // ConnectionString throws.
                using (var targetConnection = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["IQUOTE"].ConnectionString))
                {
                    targetConnection.Open();
                    // May return null; this method guards each direct use of the cloud connection
                    // and its transaction with a null check, so the writes then go to the target
                    // database alone.
                    var cloudConnection = OpenCloudConnection(logOwnerId);
                    try
                    {
                        using (var targetTransaction = targetConnection.BeginTransaction())
                        {
                            // Null when there is no cloud connection; a using block accepts null
                            // and disposes nothing.
                            using (var cloudTransaction = cloudConnection?.BeginTransaction())
                            {
                                try
                                {
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Import Lingue" }.WriteLogEntry();
                                    // Language IDs are read for every language in the context,
                                    // while the later sets are limited to brandId.
                                    var existingLanguageIds = new HashSet<Guid>(context.Lingue.Select(item => item.Id));
                                    ImportRows(defaultConnection, targetConnection, targetTransaction, cloudConnection, cloudTransaction, CurrentExchange.Lingua.Lista, existingLanguageIds, logOwnerId, overwriteExisting, totalRows, null);
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Import NavigazioneTestata" }.WriteLogEntry();
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read NavigazioneTestata already present" }.WriteLogEntry();
                                    // Only headers of this brand count as existing; the set is
                                    // passed to ImportRows together with overwriteExisting.
                                    var existingHeaderIds = new HashSet<Guid>(context.NavigazioniTestate.Where(header => (header.Brand_Id == brandId)).Select(item => item.Id));
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read NavigazioneTestata already present: " + existingHeaderIds.Count + " - New: " + CurrentExchange.NavigazioneTestata.Lista.Count }.WriteLogEntry();
                                    // For every incoming header, deletes the language rows of the
                                    // navigation details under its navigations, in both databases
                                    // and inside their transactions, so a rollback restores them.
                                    // This runs before the headers and navigations are imported.
                                    foreach (var header in CurrentExchange.NavigazioneTestata.Lista)
                                    {
                                        using (var command = new SqlCommand(@"DELETE NavigazioneDettaglioLingua WHERE RifNavigazioneDettaglio IN (SELECT Id FROM NavigazioneDettaglio WHERE RifNavigazione IN 
                                        (SELECT Id FROM Navigazione WHERE RifTestata = @Id))", targetConnection, targetTransaction) { CommandTimeout = CommandTimeoutSeconds })
                                        {
                                            command.Parameters.AddWithValue("@Id", header.Id);
                                            var deletedRows = command.ExecuteNonQuery();
                                        }
                                        if (cloudConnection != null)
                                        {
                                            using (var command = new SqlCommand(@"DELETE NavigazioneDettaglioLingua WHERE RifNavigazioneDettaglio IN (SELECT Id FROM NavigazioneDettaglio WHERE RifNavigazione IN 
                                            (SELECT Id FROM Navigazione WHERE RifTestata = @Id))", cloudConnection, cloudTransaction) { CommandTimeout = CommandTimeoutSeconds })
                                            {
                                                command.Parameters.AddWithValue("@Id", header.Id);
                                                var deletedRows = command.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Removed NavigazioneDettaglioLingua" }.WriteLogEntry();
                                    ImportRows(defaultConnection, targetConnection, targetTransaction, cloudConnection, cloudTransaction, CurrentExchange.NavigazioneTestata.Lista, existingHeaderIds, logOwnerId, overwriteExisting, totalRows, null);
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Import della navigazione" }.WriteLogEntry();
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Import Articoli" }.WriteLogEntry();
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read Articoli already present" }.WriteLogEntry();
                                    // Only articles of this brand whose Type is
                                    // TipoArticolo.Sezione count as existing; articles of other
                                    // types are left out of the set.
                                    var existingArticleIds = new HashSet<Guid>(context.Articoli.Where(article => ((article.RifBrand_Id == brandId) && (article.Type == TipoArticolo.Sezione))).Select(item => item.Id));
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read Articoli already present: " + existingArticleIds.Count }.WriteLogEntry();
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read Articoli - ArticoliDescrizione " }.WriteLogEntry();
                                    // Descriptions are filtered through their RifArticolo with the
                                    // same brand and Sezione rule as the articles.
                                    var existingDescriptionIds = new HashSet<Guid>(context.ArticoliDescrizione.Where(description => ((description.RifArticolo.RifBrand_Id == brandId) && (description.RifArticolo.Type == TipoArticolo.Sezione))).Select(item => item.Id));
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read ArticoliDescrizioni already present " + existingDescriptionIds.Count }.WriteLogEntry();
                                    // Descriptions refer to their article through RifArticolo, and
                                    // articles are imported before them.
                                    ImportRows(defaultConnection, targetConnection, targetTransaction, cloudConnection, cloudTransaction, CurrentExchange.Articolo.Lista, existingArticleIds, logOwnerId, overwriteExisting, totalRows, null);
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Import Articoli Descrizioni" }.WriteLogEntry();
                                    ImportRows(defaultConnection, targetConnection, targetTransaction, cloudConnection, cloudTransaction, CurrentExchange.ArticoloDescrizione.Lista, existingDescriptionIds, logOwnerId, overwriteExisting, totalRows, null);
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Import NavigazioneTestata" }.WriteLogEntry();
                                    // Left empty, so ImportRows receives no navigation ID as
                                    // already present.
                                    var existingNavigationIds = new HashSet<Guid>();
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read Navigazioni" }.WriteLogEntry();
                                    // Navigation rows are imported in the order
                                    // BuildNavigationList returns, not in the order of the
                                    // exchange list.
                                    var orderedNavigations = BuildNavigationList(CurrentExchange.Navigazione.Lista, logOwnerId);
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Read Navigazioni done " + orderedNavigations.Count }.WriteLogEntry();
                                    ImportRows(defaultConnection, targetConnection, targetTransaction, cloudConnection, cloudTransaction, orderedNavigations, existingNavigationIds, logOwnerId, overwriteExisting, totalRows, null);
                                    new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = "Attachment: Process Guid: " + logOwnerId + " - Commit imports" }.WriteLogEntry();
                                    // The target commits before the cloud; these are two separate
                                    // commits, not one distributed transaction.
                                    targetTransaction.Commit();
                                    if (cloudTransaction != null)
                                    {
                                        cloudTransaction.Commit();
                                    }
                                }
                                catch
                                {
                                    // A failure inside the transactions rolls back the target and,
                                    // when present, the cloud transaction, then rethrows to the
                                    // outer catch, which logs it and returns 1.
                                    targetTransaction.Rollback();
                                    if (cloudTransaction != null)
                                    {
                                        cloudTransaction.Rollback();
                                    }
                                    throw;
                                }
                            }
                        }
                        return 0;
                    }
                    catch (Exception exception)
                    {
                        // The full exception text, stack trace included, goes to the exchange log
                        // under the same process ID as the progress entries.
                        new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true) { ProcessName = "iQuoteExportDataController.Rebuild", ErrorMessage = exception.ToString() }.WriteLogEntry();
                        return 1;
                    }
                    finally
                    {
                        // The cloud connection is not in a using block, so it is disposed here on
                        // success and on failure alike; the target and default connections are
                        // disposed by their using blocks.
                        cloudConnection?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Reorders navigations for import. The list is grouped by the parent key selector and
        /// turned into a dictionary whose values ToNavigationMap builds. WalkChain then starts at
        /// Guid.Empty with an empty VisitedIds set and fills OrderedNodes, which is returned.
        /// </summary>
        private static List<Navigazione> BuildNavigationList(List<Navigazione> navigations, Guid? logOwnerId)
        {
            var state = new GroupingState();
            state.LogOwnerId = logOwnerId;
            state.ChildrenByParent = navigations
                .GroupBy(CachedDelegates.Instance.GetParentIdOrEmpty)
                .ToDictionary(CachedDelegates.Instance.GetNavigationGroupKey, state.ToNavigationMap);
            // Pre-sized to the input count, so appending that many nodes needs no regrowth.
            state.OrderedNodes = new List<Navigazione>(navigations.Count);
            state.VisitedIds = new HashSet<Guid>();
            // The returned list is whatever OrderedNodes holds once this walk from the Guid.Empty
            // key ends.
            state.WalkChain(Guid.Empty);
            return state.OrderedNodes;
        }
    }
}
