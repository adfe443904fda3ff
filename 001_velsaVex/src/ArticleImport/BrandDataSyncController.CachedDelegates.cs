/*
 * Builds a dictionary from a sequence by grouping it on a key, writes one log entry naming keys
 * that the duplicate filter flags, and still returns one value per key. Reusable delegates are
 * kept in static fields: a field is read, and when it is null a delegate bound to a shared
 * Instance object is created and stored for later calls. The nested CachedDelegates and
 * EntityGroupHelpers classes follow the same layout, with a singleton Instance, public static
 * delegate fields that start null, and small instance methods whose signatures match those fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Http;

namespace ArticleImport
{
    internal partial class BrandDataSyncController : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Groups items by keySelector once, then reuses those groups twice: first to find the
        /// groups the cached duplicate filter selects and log them, then to build the result. For
        /// example, keys A, B, A give two groups, A with two items and B with one. The log message
        /// carries the number of flagged groups and at most ten of their keys. Flagged duplicates
        /// do not stop the method; it still returns one entry per group, with the value produced by
        /// firstItemSelector.SelectFirst.
        /// </summary>
        private static Dictionary<RecordKey, RecordValue> BuildLookupWithDuplicateCheck<ExchangeRecord, RecordKey, RecordValue>(IEnumerable<ExchangeRecord> items, Func<ExchangeRecord, RecordKey> keySelector, Func<ExchangeRecord, RecordValue> valueSelector, Guid? logOwnerId, string processName)
        {
            // The wrapper holds valueSelector so that its SelectFirst method can be passed to
            // ToDictionary as an ordinary Func over a group.
            var firstItemSelector = new BrandDataSyncController.FirstItemSelector<ExchangeRecord, RecordKey, RecordValue>();
            firstItemSelector.Selector = valueSelector;

            // ToList forces the deferred GroupBy, so items is enumerated only once even though the
            // groups are read by both the duplicate check and ToDictionary.
            List<IGrouping<RecordKey, ExchangeRecord>> groups = items.GroupBy(keySelector).ToList();

            // Each combination of type arguments has its own DelegateCache statics, so this slot
            // is null on the first call for that combination and filled afterwards. If concurrent
            // first calls race, each stores a delegate to the same Instance method.
            Func<IGrouping<RecordKey, ExchangeRecord>, bool> duplicateFilter = BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.DuplicateGroupFilter;
            if (duplicateFilter == null)
            {
                duplicateFilter = BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.Instance.HasMultipleItems;
                BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.DuplicateGroupFilter = duplicateFilter;
            }

            // The flagged groups are materialized so that Count and Take(10) work on one fixed
            // list instead of re-running the filter.
            List<IGrouping<RecordKey, ExchangeRecord>> duplicates = groups.Where(duplicateFilter).ToList();
            if (duplicates.Count > 0)
            {
                // Same lazy caching as the filter above; this delegate turns a flagged group into
                // the key shown in the log text.
                Func<IGrouping<RecordKey, ExchangeRecord>, RecordKey> duplicateKeySelector = BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.GroupKeySelector;
                if (duplicateKeySelector == null)
                {
                    duplicateKeySelector = BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.Instance.ExtractKey;
                    BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.GroupKeySelector = duplicateKeySelector;
                }

                // Written only when at least one group was flagged. logOwnerId is nullable and is
                // passed through unchanged. The message uses a format string from StringTable with
                // the flagged-group count and up to ten keys joined by a separator string, so a
                // long duplicate list stays bounded in the log.
                new velsaVex.DataExchange.DataExchangeWriteLog(logOwnerId, null, true)
                {
                    ProcessName = processName,
                    ErrorMessage = string.Format(StringTable.GetParameterName(1014877), duplicates.Count, string.Join(StringTable.GetParameterName(929425), duplicates.Take(10).Select(duplicateKeySelector)))
                }.Write();
            }

            // A third lazily cached delegate supplies the dictionary key for each group.
            Func<IGrouping<RecordKey, ExchangeRecord>, RecordKey> groupKeyProjector = BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.GroupKeyProjector;
            if (groupKeyProjector == null)
            {
                groupKeyProjector = BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.Instance.SelectKey;
                BrandDataSyncController.DelegateCache<ExchangeRecord, RecordKey, RecordValue>.GroupKeyProjector = groupKeyProjector;
            }

            // ToDictionary uses the default equality comparer of RecordKey, the same one GroupBy
            // used when it formed the groups.
            return groups.ToDictionary(groupKeyProjector, new Func<IGrouping<RecordKey, ExchangeRecord>, RecordValue>(firstItemSelector.SelectFirst));
        }
        
        /// <summary>
        /// A stateless holder: the class never assigns its static delegate fields, so any reader
        /// must check each field for null and assign it from a method on Instance. Several field
        /// and method pairs return the same property and differ only by name, so each call site can
        /// keep its own cached delegate.
        /// </summary>
        [System.Serializable()]
        private sealed class CachedDelegates
        {
            
            /// <summary>
            /// The single object that delegates bind to; the class holds no instance state, so one
            /// shared instance serves every field.
            /// </summary>
            public static readonly BrandDataSyncController.CachedDelegates Instance = new BrandDataSyncController.CachedDelegates();
            
            /// <summary>
            /// Matches IsAnagraficaNull and has the Predicate shape used by List methods such as
            /// RemoveAll.
            /// </summary>
            public static System.Predicate<velsaVex.Models.Anagrafica> AnagraficaNullFilter;
            
            /// <summary>
            /// Each For… pair of Id and Version delegates reads the same two properties of
            /// VersionedEntity; only the field slot differs.
            /// </summary>
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForLookup;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForLookup;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForGroup;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForGroup;
            
            /// <summary>
            /// Delegate slots for the article-language text key and for the entry's Id.
            /// </summary>
            public static System.Func<ArticleLanguageEntry<System.Guid, System.Nullable<System.Guid>, System.Nullable<System.Guid>>, string> ArticleLanguageKeyText;
            
            public static System.Func<ArticleLanguageEntry<System.Guid, System.Nullable<System.Guid>, System.Nullable<System.Guid>>, System.Guid> ArticleLanguageId;
            
            public static System.Func<velsaVex.Models.Lingua, System.Guid> LinguaId;
            
            public static System.Func<velsaVex.Models.Lingua, string> LinguaDescription;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForSelect;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForSelect;
            
            /// <summary>
            /// Accessory links are keyed by the pair of article id and accessory id, and paired
            /// with a picker that keeps the last link of each group.
            /// </summary>
            public static System.Func<velsaVex.Models.ArticoloLegameAccessorio, System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>> AccessorioLinkKey;
            
            public static System.Func<System.Linq.IGrouping<System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>, velsaVex.Models.ArticoloLegameAccessorio>, velsaVex.Models.ArticoloLegameAccessorio> AccessorioLinkLastOfGroup;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForJoin;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForJoin;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForMerge;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForMerge;
            
            /// <summary>
            /// Delegate slots for the cancelled-status test on blocked articles and for reading
            /// their Id.
            /// </summary>
            public static System.Func<velsaVex.Models.ArticoloBlocco, bool> BlockedArticleFilter;
            
            public static System.Func<velsaVex.Models.ArticoloBlocco, System.Guid> BlockedArticleId;
            
            /// <summary>
            /// Turns a Guid into the text produced by WrapGuidInQuotes.
            /// </summary>
            public static System.Func<System.Guid, string> GuidToText;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForFilter;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForFilter;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForOrder;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForOrder;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForCompare;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForCompare;
            
            public static System.Func<VersionedEntity<System.Guid, int>, System.Guid> VersionedEntityIdForKey;
            
            public static System.Func<VersionedEntity<System.Guid, int>, int> VersionedEntityVersionForKey;
            
            /// <summary>
            /// Matches IsArticleLinkCancelled, which treats a null Stato as its default value.
            /// </summary>
            public static System.Func<velsaVex.Models.AllacciamentoArticolo, bool> ArticleLinkCancelledFilter;
            
            /// <summary>
            /// Navigation delegates: parent and next ids are read as plain Guids, with a missing id
            /// mapped to Guid.Empty.
            /// </summary>
            public static System.Func<velsaVex.Models.Navigazione, System.Guid> NavigationId;
            
            public static System.Func<System.Linq.IGrouping<System.Guid, velsaVex.Models.Navigazione>, System.Guid> NavigationGroupKey;
            
            public static System.Func<velsaVex.Models.Navigazione, System.Guid> NavigationParentId;
            
            public static System.Func<velsaVex.Models.Navigazione, velsaVex.Models.Navigazione> NavigationSelf;
            
            /// <summary>
            /// Matches CopyPriceList, which returns a new object and does not alias the source.
            /// </summary>
            public static System.Func<velsaVex.Models.Listino, velsaVex.Models.Listino> PriceListCopy;
            
            /// <summary>
            /// Price rows are keyed by the pair of article id and price-list id, and paired with a
            /// last-of-group picker.
            /// </summary>
            public static System.Func<velsaVex.Models.PrezzoListino, System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>> PriceKey;
            
            public static System.Func<System.Linq.IGrouping<System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>, velsaVex.Models.PrezzoListino>, velsaVex.Models.PrezzoListino> PriceLastOfGroup;
            
            public static System.Func<velsaVex.Models.Listino, System.Guid> PriceListId;
            
            public static System.Func<velsaVex.Models.Listino, System.Guid> PriceListKeyId;
            
            public static System.Func<velsaVex.Models.Listino, System.Nullable<velsaVex.Models.Stato>> PriceListStatus;
            
            /// <summary>
            /// Delegate slots for SqlParameter names without the leading '@', for DataColumn names,
            /// and for text passed through the StringTable format.
            /// </summary>
            public static System.Func<System.Data.SqlClient.SqlParameter, string> SqlParameterName;
            
            public static System.Func<System.Data.DataColumn, string> DataColumnName;
            
            public static System.Func<string, string> TextIdentity;
            
            /// <summary>
            /// Returns true only for a null reference; any existing object, even an empty one,
            /// gives false.
            /// </summary>
            internal bool IsAnagraficaNull(velsaVex.Models.Anagrafica anagrafica)
            {
                return (anagrafica == null);
            }
            
            /// <summary>
            /// Returns Id unchanged; the Version getters below return Version in the same way.
            /// </summary>
            internal System.Guid GetIdForLookup(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForLookup(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            internal System.Guid GetIdForGroup(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForGroup(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            /// <summary>
            /// Concatenates ArticoloId, a separator string from StringTable, and LinguaId. Under C#
            /// string concatenation a null nullable id adds nothing, so an entry with a missing id
            /// still gets a key that ends or begins with the separator.
            /// </summary>
            internal string BuildArticleLanguageKey(ArticleLanguageEntry<System.Guid, System.Nullable<System.Guid>, System.Nullable<System.Guid>> entry)
            {
                return (entry.ArticoloId + (StringTable.GetParameterName(929460) + entry.LinguaId));
            }
            
            internal System.Guid GetArticleLanguageId(ArticleLanguageEntry<System.Guid, System.Nullable<System.Guid>, System.Nullable<System.Guid>> entry)
            {
                return entry.Id;
            }
            
            internal System.Guid GetLinguaId(velsaVex.Models.Lingua lingua)
            {
                return lingua.Id;
            }
            
            internal string GetLinguaDescription(velsaVex.Models.Lingua lingua)
            {
                return lingua.DescrizioneBreve;
            }
            
            internal System.Guid GetIdForSelect(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForSelect(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            /// <summary>
            /// ValueTuple equality compares both components, including null to null. Two links with
            /// the same article and accessory ids therefore land in one group, even when both ids
            /// are null.
            /// </summary>
            internal System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>> BuildAccessorioLinkKey(velsaVex.Models.ArticoloLegameAccessorio link)
            {
                return new System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>(link.RifArticolo_Id, link.RifAccessorio_Id);
            }
            
            /// <summary>
            /// GroupBy keeps the source order within each group, so Last returns the latest link
            /// for the pair in input order. A group is never empty, so Last does not throw here.
            /// </summary>
            internal velsaVex.Models.ArticoloLegameAccessorio LastAccessorioLink(System.Linq.IGrouping<System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>, velsaVex.Models.ArticoloLegameAccessorio> group)
            {
                return System.Linq.Enumerable.Last(group);
            }
            
            internal System.Guid GetIdForJoin(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForJoin(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            internal System.Guid GetIdForMerge(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForMerge(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            /// <summary>
            /// GetValueOrDefault maps a null Status to default(Stato) before comparing it with
            /// Cancellato.
            /// </summary>
            internal bool IsBlockedArticleCancelled(velsaVex.Models.ArticoloBlocco blocco)
            {
                return ((blocco.Status).GetValueOrDefault() == velsaVex.Models.Stato.Cancellato);
            }
            
            internal System.Guid GetBlockedArticleId(velsaVex.Models.ArticoloBlocco blocco)
            {
                return blocco.Id;
            }
            
            /// <summary>
            /// Puts the same StringTable string before and after the Guid's default ToString form,
            /// which has hyphens and no braces.
            /// </summary>
            internal string WrapGuidInQuotes(System.Guid id)
            {
                return (StringTable.GetParameterName(494987) + (id).ToString() + StringTable.GetParameterName(494987));
            }
            
            internal System.Guid GetIdForFilter(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForFilter(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            internal System.Guid GetIdForOrder(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForOrder(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            internal System.Guid GetIdForCompare(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForCompare(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            internal System.Guid GetIdForKey(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Id;
            }
            
            internal int GetVersionForKey(VersionedEntity<System.Guid, int> entity)
            {
                return entity.Version;
            }
            
            internal bool IsArticleLinkCancelled(velsaVex.Models.AllacciamentoArticolo link)
            {
                return ((link.Stato).GetValueOrDefault() == velsaVex.Models.Stato.Cancellato);
            }
            
            /// <summary>
            /// A missing Parent_Id becomes Guid.Empty, so grouping on this value puts every
            /// parentless node in a single group instead of failing on null.
            /// </summary>
            internal System.Guid GetParentIdOrEmpty(velsaVex.Models.Navigazione navigazione)
            {
                System.Nullable<System.Guid> parentId = navigazione.Parent_Id;
                if ((parentId.HasValue == false))
                {
                    return System.Guid.Empty;
                }
                return parentId.GetValueOrDefault();
            }
            
            /// <summary>
            /// Returns the Guid that the navigation group was formed on.
            /// </summary>
            internal System.Guid GetNavigationGroupKey(System.Linq.IGrouping<System.Guid, velsaVex.Models.Navigazione> group)
            {
                return group.Key;
            }
            
            /// <summary>
            /// Same mapping for Next_Id: a node with no successor yields Guid.Empty.
            /// </summary>
            internal System.Guid GetNextIdOrEmpty(velsaVex.Models.Navigazione navigazione)
            {
                System.Nullable<System.Guid> nextId = navigazione.Next_Id;
                if ((nextId.HasValue == false))
                {
                    return System.Guid.Empty;
                }
                return nextId.GetValueOrDefault();
            }
            
            /// <summary>
            /// Identity projection, usable as the element or value selector when the node itself is
            /// the wanted value.
            /// </summary>
            internal velsaVex.Models.Navigazione SelfNavigation(velsaVex.Models.Navigazione navigazione)
            {
                return navigazione;
            }
            
            /// <summary>
            /// Copies six fields into a fresh Listino and resets LastUpdateVersion to 0 instead of
            /// copying it. Properties not listed, including Status, keep the defaults of a new
            /// Listino.
            /// </summary>
            internal velsaVex.Models.Listino CopyPriceList(velsaVex.Models.Listino listino)
            {
                return new velsaVex.Models.Listino() {
                        Id = listino.Id,
                        Albero_Id = listino.Albero_Id,
                        Valuta_Id = listino.Valuta_Id,
                        RifIdBrand_Id = listino.RifIdBrand_Id,
                        TipoListino = listino.TipoListino,
                        Descrizione = listino.Descrizione,
                        LastUpdateVersion = new System.Nullable<int>(0)};
            }
            
            /// <summary>
            /// Keyed by article id and price-list id, so one article can have separate prices in
            /// different price lists.
            /// </summary>
            internal System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>> BuildPriceKey(velsaVex.Models.PrezzoListino prezzo)
            {
                return new System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>(prezzo.Articolo_Id, prezzo.Listino_Id);
            }
            
            /// <summary>
            /// Keeps the last price row in input order for each article and price-list pair;
            /// GroupBy never yields an empty group.
            /// </summary>
            internal velsaVex.Models.PrezzoListino LastPriceOfGroup(System.Linq.IGrouping<System.ValueTuple<System.Nullable<System.Guid>, System.Nullable<System.Guid>>, velsaVex.Models.PrezzoListino> group)
            {
                return System.Linq.Enumerable.Last(group);
            }
            
            /// <summary>
            /// GetPriceListId and GetPriceListKeyId both return Id, so they can be used
            /// interchangeably.
            /// </summary>
            internal System.Guid GetPriceListId(velsaVex.Models.Listino listino)
            {
                return listino.Id;
            }
            
            internal System.Guid GetPriceListKeyId(velsaVex.Models.Listino listino)
            {
                return listino.Id;
            }
            
            /// <summary>
            /// Returns Status as is, null included, without applying a default.
            /// </summary>
            internal System.Nullable<velsaVex.Models.Stato> GetPriceListStatus(velsaVex.Models.Listino listino)
            {
                return listino.Status;
            }
            
            internal string TrimSqlParameterName(System.Data.SqlClient.SqlParameter parameter)
            {
                return parameter.ParameterName.TrimStart('@');
            }
            
            /// <summary>
            /// Returns the column name exactly as stored in the DataColumn.
            /// </summary>
            internal string GetDataColumnName(System.Data.DataColumn column)
            {
                return column.ColumnName;
            }
            
            /// <summary>
            /// text is passed as a format argument, not as the format itself, so braces inside text
            /// are not parsed as placeholders.
            /// </summary>
            internal string FormatText(string text)
            {
                return System.String.Format(StringTable.GetParameterName(1236124), text);
            }
        }
        
        [System.Serializable()]
        private sealed partial class EntityGroupHelpers<T>
            where T : velsaVex.Models.TabellaBase
        {
            
            /// <summary>
            /// A separate set of these statics exists for each T, and T must derive from
            /// TabellaBase. Like CachedDelegates, the fields start null, with Instance as the
            /// binding target.
            /// </summary>
            public static readonly BrandDataSyncController.EntityGroupHelpers<T> Instance = new BrandDataSyncController.EntityGroupHelpers<T>();
            
            /// <summary>
            /// Delegate slots for an entity's Guid id, for the last entity of a Guid-keyed group,
            /// and for a text check.
            /// </summary>
            public static System.Func<T, System.Guid> EntityId;
            
            public static System.Func<System.Linq.IGrouping<System.Guid, T>, T> LastEntityOfGroup;
            
            public static System.Func<string, bool> IsNonEmptyText;
        }
    }
}
