/*
 * Synchronises an exchange's currencies, price lists and prices into the target database, and into
 * a cloud database when one is configured. SyncPriceLists makes four SyncEntities passes in order:
 * currencies, price lists, prices, then price lists again restricted to their own ids. Each pass
 * runs in its own target transaction and, when present, a cloud transaction. Afterwards it links
 * new price lists to the current tenant and, outside simulation, handles cancelled prices and
 * refreshes the price-list tree. Failures are logged and turned into a return code of 1; success
 * returns 0.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


namespace ArticleImport
{
    internal partial class BrandDataSyncController : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 on success and 1 when any step inside the try fails after logging the
        /// exception text. The brand check below runs before the try, so its exception reaches the
        /// caller instead of becoming 1.
        /// </summary>
        private int SyncPriceLists(Guid? logOwnerId, bool simulate, IQuoteContext context)
        {
            // A single Brand is not required; a non-empty Brands list is accepted as a fallback.
            if (CurrentExchange.Brand == null)
            {
                if (CurrentExchange.Brands?.Lista == null || CurrentExchange.Brands.Lista.Count == 0)
                {
                    throw new Exception(StringTable.GetParameterName(1013527));
                }
            }
            Brand brand = CurrentExchange.Brand;
            // Without a single Brand, the first entry of Brands.Lista supplies the id that scopes
            // the existing price lists and prices read from the context.
            Guid brandId = brand == null ? CurrentExchange.Brands.Lista[0].Id : brand.Id;
            // Progress total across all four passes, with price lists counted twice because they
            // are synced twice. Example: 3 currencies, 100 prices and 5 price lists give 3 + 100 +
            // 10 = 113.
            long totalCount = CurrentExchange.Valuta.Lista.Count + CurrentExchange.PrezzoListino.Lista.Count + 2 * CurrentExchange.Listino.Lista.Count;
            using (SqlConnection sourceConnection = OpenDefaultConnection())
            {
                using (SqlConnection targetConnection = new SqlConnection(ConfigurationManager.ConnectionStrings[StringTable.GetParameterName(916065)].ConnectionString))
                {
                    targetConnection.Open();
                    // May be null, and every later use tolerates that; the finally block disposes
                    // it because, unlike the other two connections, it is not in a using.
                    SqlConnection cloudConnection = OpenCloudConnection(logOwnerId);
                    try
                    {
                        ExcludedCatalogFilters filters = new ExcludedCatalogFilters();
                        // The ids of currencies already in the context drive both the filter
                        // predicate and the excluded set handed to SyncEntities.
                        filters.ExcludedValutaIds = new HashSet<Guid>(context.Valute.Select(v => v.Id));
                        List<Valuta> valute = CurrentExchange.Valuta.Lista.Where(filters.IsValutaAllowed).ToList();
                        SyncEntities(sourceConnection, targetConnection, cloudConnection, valute, filters.ExcludedValutaIds, logOwnerId, simulate, totalCount, null);

                        // Only price lists of the resolved brand feed this set, so lists of other
                        // brands take no part in the exclusion.
                        filters.ExcludedListinoIds = new HashSet<Guid>(context.Listini.Where(l => l.RifIdBrand_Id == brandId).Select(l => l.Id));
                        // Allowed price lists pass through CopyPriceList, and this first pass
                        // syncs those mapped items rather than the exchange's own objects.
                        List<Listino> listini = CurrentExchange.Listino.Lista.Where(filters.IsListinoAllowed).Select(CachedDelegates.Instance.CopyPriceList).ToList();
                        SyncEntities(sourceConnection, targetConnection, cloudConnection, listini, filters.ExcludedListinoIds, logOwnerId, simulate, totalCount, null);

                        HashSet<Guid> existingPriceIds = new HashSet<Guid>(context.PrezziListini.Where(p => p.Listino.RifIdBrand_Id == brandId).Select(p => p.Id));
                        // Prices sharing a BuildPriceKey key collapse to the single item picked by
                        // LastPriceOfGroup. Example: 120 incoming prices that form 115 groups
                        // leave 115 to sync.
                        List<PrezzoListino> prezzi = CurrentExchange.PrezzoListino.Lista.GroupBy(CachedDelegates.Instance.BuildPriceKey).Select(CachedDelegates.Instance.LastPriceOfGroup).ToList();
                        // Any collapsed prices are recorded in a log entry whose count is the
                        // difference (5 in the example above), and the sync then carries on.
                        if (prezzi.Count != CurrentExchange.PrezzoListino.Lista.Count)
                        {
                            new DataExchangeWriteLog(logOwnerId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(1013807),
                                ErrorMessage = string.Format(StringTable.GetParameterName(1013846), CurrentExchange.PrezzoListino.Lista.Count - prezzi.Count)
                            }.Write();
                        }
                        SyncEntities(sourceConnection, targetConnection, cloudConnection, prezzi, existingPriceIds, logOwnerId, simulate, totalCount, null);

                        // The second price-list pass uses the exchange's original objects with an
                        // empty exclusion set, limited to these ids through includedIds.
                        HashSet<Guid> listinoIds = new HashSet<Guid>(CurrentExchange.Listino.Lista.Select(CachedDelegates.Instance.GetPriceListId));
                        SyncEntities(sourceConnection, targetConnection, cloudConnection, CurrentExchange.Listino.Lista, new HashSet<Guid>(), logOwnerId, simulate, totalCount, listinoIds);

                        TenantListinoController tenantListinoController = new TenantListinoController();
                        // Runs even when simulating; a tenant link is posted only for price lists
                        // with no existing TenantListino in the context.
                        foreach (Listino listino in CurrentExchange.Listino.Lista)
                        {
                            if (!context.TenantsListini.Any(tl => tl.Listino.Id == listino.Id))
                            {
                                TenantListino tenantListino = new TenantListino
                                {
                                    Listino = listino,
                                    Listino_Id = listino.Id,
                                    Tenant = context.CurrentTenant,
                                    Tenant_Id = context.CurrentTenant.Id
                                };
                                tenantListinoController.PostTenantListino(Guid.Empty, tenantListino);
                            }
                        }

                        if (!simulate)
                        {
                            PriceIndex priceIndex = new PriceIndex();
                            // ToDictionary throws on a duplicate key, and the outer catch turns
                            // that into a return of 1.
                            priceIndex.ListinoStatuses = CurrentExchange.Listino.Lista.ToDictionary(CachedDelegates.Instance.GetPriceListKeyId, CachedDelegates.Instance.GetPriceListStatus);
                            if (CurrentExchange.Listino.Lista.Count > 0 && CurrentExchange.PrezzoListino.Lista.Any(priceIndex.IsPriceCancelled))
                            {
                                // The cancellation delete and the tree processing below read
                                // CurrentExchange.Listino.Lista[0], so both are skipped when the
                                // exchange carries no price lists.
                                DeleteElements(null, CurrentExchange.Listino.Lista[0].Id, true, targetConnection, default(Guid?), default(double?));
                            }
                            // The null-conditional operators let this run with a null context or
                            // tenant, passing a null description in that case.
                            WorkgroupTenantListinoController workgroupController = new WorkgroupTenantListinoController(context?.CurrentTenant?.Descrizione);
                            workgroupController.RefreshTenantListini(null);
                            ListinoController listinoController = new ListinoController(context);
                            if (CurrentExchange.Listino.Lista.Count > 0)
                            {
                                listinoController.ProcessListinoTree(CurrentExchange.Listino.Lista[0].Id, true, false, default(Guid?));
                            }
                        }

                        // This cloud stored-procedure call is made only on this server type and
                        // only when the cloud connection opened; its failure is logged without
                        // being rethrown, so the method still returns 0.
                        if (IQuoteContext.TipoServer == TipoServer.DranedexServer && cloudConnection != null)
                        {
                            using (SqlCommand command = new SqlCommand(StringTable.GetParameterName(961421), cloudConnection)
                            {
                                CommandType = CommandType.StoredProcedure,
                                CommandTimeout = CommandTimeoutSeconds
                            })
                            {
                                command.Parameters.Add(StringTable.GetParameterName(961456), SqlDbType.NVarChar).Value = StringTable.GetParameterName(18004);
                                try
                                {
                                    command.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    new DataExchangeWriteLog(logOwnerId, null, true)
                                    {
                                        ProcessName = StringTable.GetParameterName(1014088),
                                        ErrorMessage = ex.Message
                                    }.Write();
                                }
                            }
                        }
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        new DataExchangeWriteLog(logOwnerId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1013807),
                            ErrorMessage = ex.ToString()
                        }.Write();
                        return 1;
                    }
                    finally
                    {
                        // Runs on both the success and failure paths; the null-conditional
                        // operator covers the case where no cloud connection was opened.
                        cloudConnection?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The caller must dispose the returned connection; here the using in SyncPriceLists does
        /// that.
        /// </summary>
        private SqlConnection OpenDefaultConnection()
        {
            SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings[StringTable.GetParameterName(916065)].ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Returns null when this server type or TransferToCloud rules the cloud out. It also
        /// returns null when opening fails, including a missing connection-string entry, after
        /// logging, so the sync then runs against the target alone.
        /// </summary>
        private SqlConnection OpenCloudConnection(Guid? logOwnerId)
        {
            if (IQuoteContext.TipoServer != TipoServer.DranedexServer || !IQuoteContext.TransferToCloud)
            {
                return null;
            }
            try
            {
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[StringTable.GetParameterName(935782)];
                if (settings == null)
                {
                    throw new Exception(StringTable.GetParameterName(1014167));
                }
                SqlConnection connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                return connection;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog(logOwnerId, null, true)
                {
                    ProcessName = StringTable.GetParameterName(1014276),
                    ErrorMessage = ex.ToString()
                }.Write();
                return null;
            }
        }

        /// <summary>
        /// Imports one batch through ImportRows inside a target transaction and, when a cloud
        /// connection exists, a parallel cloud transaction. The source connection gets no
        /// transaction.
        /// </summary>
        private void SyncEntities<T>(SqlConnection sourceConnection, SqlConnection targetConnection, SqlConnection cloudConnection, IReadOnlyList<T> items, HashSet<Guid> excludedIds, Guid? logOwnerId, bool simulate, long totalCount, HashSet<Guid> includedIds = null) where T : TabellaBase
        {
            // An empty or null batch returns at once, so no transaction is opened for it.
            if (items == null || items.Count == 0)
            {
                return;
            }
            using (SqlTransaction targetTransaction = targetConnection.BeginTransaction())
            {
                using (SqlTransaction cloudTransaction = cloudConnection != null ? cloudConnection.BeginTransaction() : null)
                {
                    try
                    {
                        ImportRows(sourceConnection, targetConnection, targetTransaction, cloudConnection, cloudTransaction, items, excludedIds, logOwnerId, simulate, totalCount, includedIds);
                        // The target commits before the cloud transaction.
                        targetTransaction.Commit();
                        if (cloudTransaction != null)
                        {
                            cloudTransaction.Commit();
                        }
                    }
                    catch
                    {
                        // On any failure both transactions are rolled back and the exception is
                        // rethrown, so SyncPriceLists skips the remaining passes and returns 1.
                        targetTransaction.Rollback();
                        if (cloudTransaction != null)
                        {
                            cloudTransaction.Rollback();
                        }
                        throw;
                    }
                }
            }
        }
    }
}
