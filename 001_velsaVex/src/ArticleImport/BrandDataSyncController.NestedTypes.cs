/*
 * Nested helper types for BrandDataSyncController hold the state and predicates that its LINQ
 * queries pass as delegates during a brand sync. SyncSession compares each entity's
 * LastUpdateVersion with versions recorded per Guid. GroupingState builds per-parent navigation
 * maps and then walks them into a depth-first ordered list, tracking visited ids. The filter
 * classes keep Guid or string sets and answer membership tests. Their public fields must be
 * assigned before any predicate runs, because a null dictionary or set makes the lookup throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;
namespace ArticleImport {
using velsaVex.DataExchange;
    
    internal partial class BrandDataSyncController : velsaVex.DataExchange.DataExchangeBaseController {
        private sealed partial class EntityGroupHelpers<T>
        where T: velsaVex.Models.TabellaBase {
            internal System.Guid GetId(T item) {
                return item.Id;
            }
            
            /// <summary>
            /// Enumerable.Last returns the final element in the group's enumeration order; groups
            /// from GroupBy keep source order, so this is the last source item sharing that Guid.
            /// </summary>
            internal T GetLastOfGroup(System.Linq.IGrouping<System.Guid, T> group) {
                return System.Linq.Enumerable.Last(group);
            }
            
            /// <summary>
            /// The comparison is ordinal and ignores case, so the result does not depend on the
            /// current culture; a null name throws rather than returning true.
            /// </summary>
            internal bool IsNotEqualIgnoreCase(string name) {
                return !name.Equals(StringTable.GetParameterName(917953), System.StringComparison.OrdinalIgnoreCase);
            }
        }
        
        /// <summary>
        /// The static delegate fields start null and are filled on first use by callers; Instance
        /// is the single object whose methods those delegates are bound to.
        /// </summary>
        [System.Serializable]
        private sealed class DelegateCache<TSource, TKey, TValue> {
            
            public static System.Func<System.Linq.IGrouping<TKey, TSource>, bool> DuplicateGroupFilter;
            
            public static System.Func<System.Linq.IGrouping<TKey, TSource>, TKey> GroupKeySelector;
            
            public static System.Func<System.Linq.IGrouping<TKey, TSource>, TKey> GroupKeyProjector;
            
            public static readonly BrandDataSyncController.DelegateCache<TSource, TKey, TValue> Instance = new BrandDataSyncController.DelegateCache<TSource, TKey, TValue>();
            
            /// <summary>
            /// Count enumerates the whole group; a group of one item fails the test, so only keys
            /// occurring two or more times pass.
            /// </summary>
            internal bool HasMultipleItems(System.Linq.IGrouping<TKey, TSource> group) {
                return System.Linq.Enumerable.Count(group) > 1;
            }
            
            internal TKey ExtractKey(System.Linq.IGrouping<TKey, TSource> group) {
                return group.Key;
            }
            
            internal TKey SelectKey(System.Linq.IGrouping<TKey, TSource> group) {
                return group.Key;
            }
        }
        
        private sealed class IdSetFilter<TEntity>
        where TEntity: velsaVex.Models.TabellaBase {
            
            public System.Collections.Generic.HashSet<System.Guid> IncludedIds;
            
            public System.Collections.Generic.HashSet<System.Guid> ExcludedIds;
            
            /// <summary>
            /// Both sets are keyed by TabellaBase.Id, and each test throws if the set it reads has
            /// not been assigned.
            /// </summary>
            internal bool IsIncluded(TEntity item) {
                return this.IncludedIds.Contains(item.Id);
            }
            
            internal bool IsNotExcluded(TEntity item) {
                return !this.ExcludedIds.Contains(item.Id);
            }
            
            internal bool IsExcluded(TEntity item) {
                return this.ExcludedIds.Contains(item.Id);
            }
        }
        
        private sealed class PropertyLookup<TEntity> {
            
            public System.Type TargetType;
            
            /// <summary>
            /// Type.GetProperty returns null when no public property has that name, and throws
            /// AmbiguousMatchException when more than one matches.
            /// </summary>
            internal System.Reflection.PropertyInfo FindProperty(string name) {
                return this.TargetType.GetProperty(name);
            }
        }
        
        private sealed class FirstItemSelector<TSource, TKey, TResult> {
            
            public System.Func<TSource, TResult> Selector;
            
            /// <summary>
            /// First never throws here for groups produced by GroupBy, because every such group
            /// holds at least one element.
            /// </summary>
            internal TResult SelectFirst(System.Linq.IGrouping<TKey, TSource> group) {
                return this.Selector(System.Linq.Enumerable.First(group));
            }
        }
        
        private sealed class BrandFilter2 {
            
            public string Value;
        }
        
        private sealed class ExclusionFilter {
            
            public string Fragment;
            
            /// <summary>
            /// String.Contains is an ordinal, case-sensitive match; a null value throws instead of
            /// being treated as not containing the fragment.
            /// </summary>
            internal bool DoesNotContain(string value) {
                return !value.Contains(this.Fragment);
            }
        }
        
        private sealed class BrandSyncState {
            
            public System.Guid RootId;
            
            public BrandDataSyncController Controller;
            
            public velsaVex.DAL.IQuoteContext Context;
        }
        
        /// <summary>
        /// Each dictionary maps an entity Id to a version number; an Is...Current check returns
        /// true only when the entity's LastUpdateVersion has a value equal to the stored one.
        /// </summary>
        private sealed class SyncSession {
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ArticoloVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ArticoloDescrizioneVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ArticoloLegameAccessorioVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ArticoloTagVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ArticoloBloccoVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> AllacciamentoArticoloVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ProprietaIstanzaVersions;
            
            public System.Collections.Generic.Dictionary<System.Guid, int> ScaffaleVersions;
            
            public System.Nullable<System.Guid> OptionalId;
            
            public BrandDataSyncController.BrandSyncState SyncContext;
            
            /// <summary>
            /// An item counts as current when its versions match, and also whenever its Type is not
            /// TipoArticolo.Articolo, even if its Id is missing from the dictionary.
            /// </summary>
            internal bool IsArticoloCurrent(velsaVex.Models.Articolo item) {
                if (this.ArticoloVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ArticoloVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    // The non-short-circuit & also requires HasValue, so a null version never
                    // matches: with a stored 0 and a null LastUpdateVersion, GetValueOrDefault
                    // gives 0 but HasValue is false, so the result is false.
                    if ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue) {
                        return true;
                    }
                }
                return item.Type != TipoArticolo.Articolo;
            }
            
            /// <summary>
            /// Unlike IsArticoloCurrent, this check and the ones after it return false when the Id
            /// is absent, whatever the item type.
            /// </summary>
            internal bool IsArticoloDescrizioneCurrent(velsaVex.Models.ArticoloDescrizione item) {
                if (this.ArticoloDescrizioneVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ArticoloDescrizioneVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
            
            internal bool IsArticoloLegameAccessorioCurrent(velsaVex.Models.ArticoloLegameAccessorio item) {
                if (this.ArticoloLegameAccessorioVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ArticoloLegameAccessorioVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
            
            internal bool IsArticoloTagCurrent(velsaVex.Models.ArticoloTag item) {
                if (this.ArticoloTagVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ArticoloTagVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
            
            internal bool IsArticoloBloccoCurrent(velsaVex.Models.ArticoloBlocco item) {
                if (this.ArticoloBloccoVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ArticoloBloccoVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
            
            internal bool IsAllacciamentoArticoloCurrent(velsaVex.Models.AllacciamentoArticolo item) {
                if (this.AllacciamentoArticoloVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.AllacciamentoArticoloVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
            
            internal bool IsProprietaIstanzaCurrent(velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo item) {
                if (this.ProprietaIstanzaVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ProprietaIstanzaVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
            
            internal bool IsScaffaleCurrent(velsaVex.Models.Scaffale item) {
                if (this.ScaffaleVersions.ContainsKey(item.Id)) {
                    int storedVersion = this.ScaffaleVersions[item.Id];
                    System.Nullable<int> lastUpdateVersion = item.LastUpdateVersion;
                    return ((storedVersion == lastUpdateVersion.GetValueOrDefault()) & lastUpdateVersion.HasValue);
                }
                return false;
            }
        }
        
        private sealed class DescriptionLanguages {
            
            public System.Collections.Generic.Dictionary<System.Guid, string> LanguageNames;
            
            public string[] AllowedLanguages;
            
            /// <summary>
            /// A description with no RifLanguage_Id, or with an id missing from LanguageNames, is
            /// rejected; otherwise its name must appear exactly (case-sensitive) in
            /// AllowedLanguages.
            /// </summary>
            internal bool HasAllowedLanguage(velsaVex.Models.ArticoloDescrizione description) {
                string languageName;
                if (description.RifLanguage_Id.HasValue) {
                    if (this.LanguageNames.TryGetValue(description.RifLanguage_Id.Value, out languageName)) {
                        return System.Linq.Enumerable.Contains(this.AllowedLanguages, languageName);
                    }
                }
                return false;
            }
        }
        
        private sealed class AllacciamentoArticoloJob {
            
            public System.Collections.Generic.List<velsaVex.Models.AllacciamentoArticolo> Allacciamenti;
            
            public BrandDataSyncController.SyncSession Versions;
            
            /// <summary>
            /// The stored link list and the shared context both reach the controller's
            /// DeleteArticleLinks through the session's SyncContext, so Versions and its
            /// SyncContext must be set first.
            /// </summary>
            internal void SaveAllacciamenti() {
                this.Versions.SyncContext.Controller.DeleteArticleLinks(this.Versions.SyncContext.Context, this.Allacciamenti);
            }
        }
        
        private sealed class BrandScope {
            
            public System.Guid TargetId;
        }
        
        private sealed class GroupingState {
            
            public System.Nullable<System.Guid> LogOwnerId;
            
            public System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid, velsaVex.Models.Navigazione>> ChildrenByParent;
            
            public System.Collections.Generic.HashSet<System.Guid> VisitedIds;
            
            public System.Collections.Generic.List<velsaVex.Models.Navigazione> OrderedNodes;
            
            /// <summary>
            /// The group is materialized once, then turned into a dictionary keyed by the Guid that
            /// the cached NavigationParentId selector returns, with each node as its own value. The
            /// log owner and a message text are passed to BuildLookupWithDuplicateCheck.
            /// </summary>
            internal System.Collections.Generic.Dictionary<System.Guid, velsaVex.Models.Navigazione> ToNavigationMap(System.Linq.IGrouping<System.Guid, velsaVex.Models.Navigazione> group) {
                System.Collections.Generic.List<velsaVex.Models.Navigazione> items = System.Linq.Enumerable.ToList(group);
                // Both selectors are created once and stored in CachedDelegates, so later calls
                // reuse the same delegate instances.
                System.Func<velsaVex.Models.Navigazione, System.Guid> keySelector = BrandDataSyncController.CachedDelegates.NavigationParentId;
                if ((keySelector == null)) {
                    keySelector = new System.Func<velsaVex.Models.Navigazione, System.Guid>(BrandDataSyncController.CachedDelegates.Instance.GetNextIdOrEmpty);
                    BrandDataSyncController.CachedDelegates.NavigationParentId = keySelector;
                }
                return BrandDataSyncController.BuildLookupWithDuplicateCheck(items, keySelector, (BrandDataSyncController.CachedDelegates.NavigationSelf ?? (BrandDataSyncController.CachedDelegates.NavigationSelf = new System.Func<velsaVex.Models.Navigazione, velsaVex.Models.Navigazione>(BrandDataSyncController.CachedDelegates.Instance.SelfNavigation))), this.LogOwnerId, StringTable.GetParameterName(1236159));
            }
            
            /// <summary>
            /// The walk starts at the child keyed Guid.Empty, then follows each node's Id to the
            /// next sibling. It recurses into that node's own children before moving on, so
            /// OrderedNodes ends up in depth-first, parent-before-child order.
            /// </summary>
            internal void WalkChain(System.Guid parentId) {
                System.Collections.Generic.Dictionary<System.Guid, velsaVex.Models.Navigazione> children;
                // A parent with no entry in ChildrenByParent is a leaf, and the recursion stops
                // there.
                if ((this.ChildrenByParent.TryGetValue(parentId, out children) == false)) {
                    return;
                }
                System.Guid previousId = System.Guid.Empty;
                velsaVex.Models.Navigazione node;
                // Example: children {Empty→A, A→B} yields A, A's subtree, then B; the loop ends
                // when no node is keyed by B's Id.
                while (children.TryGetValue(previousId, out node)) {
                    // HashSet.Add returns false for an Id already placed, which stops a cyclic
                    // chain. The walk writes an error entry naming the node and abandons this
                    // chain, though outer recursion levels continue.
                    if ((this.VisitedIds.Add(node.Id) == false)) {
                        new velsaVex.DataExchange.DataExchangeWriteLog(this.LogOwnerId, null, true){ProcessName=StringTable.GetParameterName(1236226), ErrorMessage=string.Format(StringTable.GetParameterName(1236271), node.Id)}.Write();
                        return;
                    }
                    this.OrderedNodes.Add(node);
                    this.WalkChain(node.Id);
                    previousId = node.Id;
                }
            }
        }
        
        private sealed class BrandFilter {
            
            public System.Guid RequestId;
        }
        
        private sealed class ExcludedCatalogFilters {
            
            public System.Collections.Generic.HashSet<System.Guid> ExcludedValutaIds;
            
            public System.Collections.Generic.HashSet<System.Guid> ExcludedListinoIds;
            
            /// <summary>
            /// Both checks return true when the Id is not in the excluded set; a null set throws.
            /// </summary>
            internal bool IsValutaAllowed(velsaVex.Models.Valuta valuta) {
                return !this.ExcludedValutaIds.Contains(valuta.Id);
            }
            
            internal bool IsListinoAllowed(velsaVex.Models.Listino listino) {
                return !this.ExcludedListinoIds.Contains(listino.Id);
            }
        }
        
        private sealed class ListinoHolder {
            
            public velsaVex.Models.Listino Listino;
        }
        
        private sealed class PriceIndex {
            
            public System.Collections.Generic.Dictionary<System.Guid, System.Nullable<velsaVex.Models.Stato>> ListinoStatuses;
            
            /// <summary>
            /// A price counts as cancelled when its own Status is Cancellato, or when its
            /// Listino_Id is found in ListinoStatuses with status Cancellato. A null status is read
            /// as the enum's default value.
            /// </summary>
            internal bool IsPriceCancelled(velsaVex.Models.PrezzoListino price) {
                System.Nullable<velsaVex.Models.Stato> listinoStatus;
                if ((price.Status.GetValueOrDefault() != velsaVex.Models.Stato.Cancellato)) {
                    if (price.Listino_Id.HasValue) {
                        if (this.ListinoStatuses.TryGetValue(price.Listino_Id.Value, out listinoStatus)) {
                            return (listinoStatus.GetValueOrDefault() == velsaVex.Models.Stato.Cancellato);
                        }
                    }
                    // A price with no Listino_Id, or one whose listino is missing from the index,
                    // is treated as not cancelled.
                    return false;
                }
                return true;
            }
        }
    }
}
