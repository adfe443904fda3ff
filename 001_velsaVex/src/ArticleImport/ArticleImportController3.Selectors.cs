/*
 * Provides the selectors and match predicates the import controller uses to compare DataRow values
 * and stored models such as Articolo, Allacciamento, Anagrafica, Navigazione and PrezzoListino
 * entries. SelectorCache groups the stateless projections: key and identity selectors, a reader
 * that normalizes a code column, a non-empty row filter and price-group accessors. Every other
 * nested class carries values in public fields, and those fields must be set before any of its
 * methods are called, because each method compares an incoming item against them. Some of these
 * classes point to another one (DescriptionScope to LanguageScope to RowScope), so values set at
 * an outer level stay reachable from an inner one.
 */
namespace ArticleImport {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    
    internal partial class ArticleImportController3 : velsaVex.DataExchange.DataExchangeBaseController {
        
        /// <summary>
        /// Stateless holder for projections and filters. Its methods read only their argument, so
        /// the single shared Instance can serve any number of callers.
        /// </summary>
        [System.Serializable()]
        private sealed class SelectorCache {
            
            public static readonly SelectorCache Instance = new SelectorCache();
            
            /// <summary>
            /// Like every delegate field in this class, this one has no initializer and stays null
            /// until assigned. Invoking it before then throws NullReferenceException.
            /// </summary>
            public static Func<velsaVex.Models.Articolo, string> ArticleCodeSelector;
            
            public static Func<velsaVex.Models.Articolo, velsaVex.Models.Articolo> ArticleSelector;
            
            public static Func<velsaVex.Models.Articolo, string> ArticleCodeKeySelector;
            
            public static Func<velsaVex.Models.Articolo, velsaVex.Models.Articolo> ArticleKeySelector;
            
            public static Func<velsaVex.Models.Articolo, string> ArticleCodeGroupKey;
            
            public static Func<velsaVex.Models.Articolo, velsaVex.Models.Articolo> ArticleGroupSelector;
            
            public static Func<velsaVex.Models.Allacciamento, string> AllacciamentoCodeSelector;
            
            public static Func<velsaVex.Models.Allacciamento, velsaVex.Models.Allacciamento> AllacciamentoSelector;
            
            public static Func<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo, System.Nullable<System.Guid>> PropertyLinkIdSelector;
            
            public static Func<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo, System.Nullable<System.Guid>> PropertyLinkIdKeySelector;
            
            public static Func<System.Data.DataRow, string> DataRowCodeSelector;
            
            public static Func<velsaVex.Models.Articolo, string> ArticleCodeProjector;
            
            public static Func<velsaVex.Models.Articolo, velsaVex.Models.Articolo> ArticleProjector;
            
            public static Func<System.Data.DataRow, bool> DataRowHasValueFilter;
            
            public static Func<IGrouping<System.Guid, velsaVex.Models.PrezzoListino>, System.Guid> PriceGroupKeySelector;
            
            public static Func<IGrouping<System.Guid, velsaVex.Models.PrezzoListino>, velsaVex.Models.PrezzoListino> PriceGroupFirstSelector;
            
            public static Func<velsaVex.Models.PrezzoListino, System.Guid> PriceIdSelector;
            
            internal string GetArticleCode(velsaVex.Models.Articolo item) {
                return item.Codice;
            }
            
            internal velsaVex.Models.Articolo SelectArticle(velsaVex.Models.Articolo item) {
                return item;
            }
            
            internal string GetArticleCodeValue(velsaVex.Models.Articolo item) {
                return item.Codice;
            }
            
            internal velsaVex.Models.Articolo SelectArticleItem(velsaVex.Models.Articolo item) {
                return item;
            }
            
            internal string GetArticleCodeText(velsaVex.Models.Articolo item) {
                return item.Codice;
            }
            
            internal velsaVex.Models.Articolo SelectArticleEntity(velsaVex.Models.Articolo item) {
                return item;
            }
            
            internal string GetAllacciamentoCode(velsaVex.Models.Allacciamento item) {
                return item.Codice;
            }
            
            internal velsaVex.Models.Allacciamento SelectAllacciamento(velsaVex.Models.Allacciamento item) {
                return item;
            }
            
            internal System.Nullable<System.Guid> GetPropertyLinkId(velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo item) {
                return item.Proprieta_Id;
            }
            
            internal System.Nullable<System.Guid> GetPropertyLinkIdValue(velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo item) {
                return item.Proprieta_Id;
            }
            
            /// <summary>
            /// Field&lt;string&gt; returns null for a DBNull cell, and ToUpper on that null throws
            /// NullReferenceException. Only trailing spaces are trimmed, so "ab12  " becomes "AB12"
            /// while " ab12" keeps its leading space as " AB12".
            /// </summary>
            internal string ReadUpperCode(System.Data.DataRow row) {
                return System.Data.DataRowExtensions.Field<string>(row, StringTable.GetParameterName(1052134)).ToUpper().TrimEnd(new char[] {
                            ' '});
            }
            
            internal string GetArticleCodeString(velsaVex.Models.Articolo item) {
                return item.Codice;
            }
            
            internal velsaVex.Models.Articolo SelectArticleRecord(velsaVex.Models.Articolo item) {
                return item;
            }
            
            /// <summary>
            /// Both a null (DBNull) cell and "" count as empty and return false. A cell holding
            /// only spaces counts as non-empty and returns true.
            /// </summary>
            internal bool HasNonEmptyField(System.Data.DataRow row) {
                return !string.IsNullOrEmpty(System.Data.DataRowExtensions.Field<string>(row, StringTable.GetParameterName(1052170)));
            }
            
            internal System.Guid GetGroupKey(IGrouping<System.Guid, velsaVex.Models.PrezzoListino> group) {
                return group.Key;
            }
            
            /// <summary>
            /// First throws on an empty sequence, but groups produced by GroupBy always hold at
            /// least one element. Taking the first of each group keeps one PrezzoListino per Guid
            /// key.
            /// </summary>
            internal velsaVex.Models.PrezzoListino GetFirstPrice(IGrouping<System.Guid, velsaVex.Models.PrezzoListino> group) {
                return group.First();
            }
            
            internal System.Guid GetPriceId(velsaVex.Models.PrezzoListino item) {
                return item.Id;
            }
        }
        
        /// <summary>
        /// Holds a supplier name and a resolved supplier record. Each is read by its own predicate
        /// below.
        /// </summary>
        private sealed class SupplierScope {
            public string SupplierName2;
            
            public velsaVex.Models.Anagrafica SupplierRecord;
            
            /// <summary>
            /// Two conditions must both hold: the record's type must be Fornitore, and its
            /// Ragionesociale must equal SupplierName2 exactly. The string comparison is ordinal
            /// and case-sensitive.
            /// </summary>
            internal bool IsSupplierWithName(velsaVex.Models.Anagrafica item) {
                if ((item.Type == velsaVex.Models.TipoAnagrafica.Fornitore)) {
                    return (item.Ragionesociale == this.SupplierName2);
                }
                return false;
            }
            
            /// <summary>
            /// SupplierRecord must be assigned first, or reading its Id throws.
            /// </summary>
            internal bool MatchesAnagraficaId(velsaVex.Models.Anagrafica item) {
                return (item.Id == this.SupplierRecord.Id);
            }
        }
        
        private sealed class BrandScope3 {
            
            public velsaVex.Models.Brand BrandItem;
        }
        
        /// <summary>
        /// Applies the same upper-case and trailing-space normalization as ReadUpperCode, but to
        /// whichever column is named in ColumnName. ColumnName must be set first, and a DBNull cell
        /// throws on ToUpper.
        /// </summary>
        private sealed class ColumnValueReader {
            
            public string ColumnName;
            
            internal string ReadTrimmedColumn(System.Data.DataRow row) {
                return System.Data.DataRowExtensions.Field<string>(row, this.ColumnName).ToUpper().TrimEnd(new char[] {
                            ' '});
            }
        }
        
        private sealed class BrandFilter {
            
            public velsaVex.Models.Brand BrandItem;
        }
        /// <summary>
        /// Plain holder with no behaviour of its own. It carries a code filter, a description, a
        /// brand and a price list together so that related steps can read the same values.
        /// </summary>
        private sealed class ImportState2 {

            public string CodeFilter;

            public string Description;

            public velsaVex.Models.Brand BrandItem;

            public velsaVex.Models.Listino PriceList;
        }
        private sealed class NavigationLink {
            public velsaVex.Models.Navigazione ParentNavigation;

            public velsaVex.Models.Navigazione NextNavigation;

            /// <summary>
            /// The parent link and the next link are checked in the same way. If either side of a
            /// pair holds a value, both sides must be present and their Guids must be equal. If
            /// neither side holds a value, that pair passes. For example, Parent_Id null with
            /// ParentNavigation null, plus Next_Id = G with NextNavigation.Id = G, returns true. If
            /// Next_Id is null while NextNavigation is set, it returns false.
            /// </summary>
            internal bool IsNavigationLinked(velsaVex.Models.Navigazione item) {
                System.Nullable<System.Guid> b = item.Parent_Id;
                System.Guid c;
                if ((b.HasValue || (this.ParentNavigation != null)))
                {
                    b = item.Parent_Id;
                    if ((b.HasValue == false || (this.ParentNavigation == null)))
                    {
                        return false;
                    }
                    b = item.Parent_Id;
                    c = this.ParentNavigation.Id;
                    if ((b.HasValue == false
                        || (b.GetValueOrDefault() != c)))
                    {
                        return false;
                    }
                }
                // This line is reached only when the parent pair matched or was absent on both
                // sides.
                b = item.Next_Id;
                if ((b.HasValue || (this.NextNavigation != null)))
                {
                    b = item.Next_Id;
                    if ((b.HasValue && (this.NextNavigation != null)))
                    {
                        b = item.Next_Id;
                        c = this.NextNavigation.Id;
                        if ((b.HasValue == false))
                        {
                            return false;
                        }
                        return (b.GetValueOrDefault() == c);
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Uses string ==, so a null Codice compared against a null ArticleCode counts as a match
        /// and nothing throws.
        /// </summary>
        private sealed class ArticleCodeFilter {
            public string ArticleCode;

            internal bool MatchesArticleCode(velsaVex.Models.Articolo item) {
                return (item.Codice == this.ArticleCode);
            }
        }
        private sealed class BrandScope {

            public velsaVex.Models.Brand BrandItem;
        }

        private sealed class LanguageFilter {

            public string LanguageShortName;

            internal bool MatchesShortDescription(velsaVex.Models.Lingua language) {
                return (language.DescrizioneBreve == this.LanguageShortName);
            }
        }

        private sealed class BrandScope2 {

            public velsaVex.Models.Brand BrandItem;
        }
        private sealed class ArticleScope {
            public velsaVex.Models.Articolo Article;
        }
        private sealed class ArticleRow2 {
            public string ArticleCodeValue;

            internal bool MatchesArticleCodeKey(velsaVex.Models.Articolo item) {
                return (item.Codice == this.ArticleCodeValue);
            }
        }

        /// <summary>
        /// Keeps the article code alongside the article that was resolved for it, so LanguageScope
        /// can reach both values through its ArticleScope field.
        /// </summary>
        private sealed class RowScope {

            public string ArticleCodeValue;

            public velsaVex.Models.Articolo ArticleItem;

            internal bool MatchesArticleCodeScoped(velsaVex.Models.Articolo item) {
                return (item.Codice == this.ArticleCodeValue);
            }
        }
        /// <summary>
        /// The language match compares DescrizioneBreve exactly, with case-sensitive ordinal string
        /// equality.
        /// </summary>
        private sealed class LanguageScope {
            public string LanguageShortName;

            public RowScope ArticleScope;

            internal bool MatchesLanguageShortName(velsaVex.Models.Lingua language) {
                return (language.DescrizioneBreve == this.LanguageShortName);
            }
        }

        /// <summary>
        /// Pairs a resolved Lingua with the LanguageScope it came from, which in turn leads back to
        /// the row's article data.
        /// </summary>
        private sealed class DescriptionScope {

            public velsaVex.Models.Lingua LanguageItem;

            public LanguageScope LanguageMatchItem;
        }

        private sealed class ImportContext2 {

            public velsaVex.Models.Brand BrandItem;
        }
        private sealed class ArticleRow {
            public string ArticleCodeValue;

            /// <summary>
            /// Unlike the == based matchers, this calls Equals on item.Codice. An article whose
            /// Codice is null therefore throws NullReferenceException instead of returning false.
            /// </summary>
            internal bool CodeEqualsValue(velsaVex.Models.Articolo item) {
                return item.Codice.Equals(this.
                                        ArticleCodeValue);
            }
        }

        private sealed class ImportContext {
            public velsaVex.Models.Articolo Article;
            public string AllacciamentoCode;

            /// <summary>
            /// Calls Equals on item.Codice as well, so an Allacciamento with a null Codice throws
            /// instead of being skipped.
            /// </summary>
            internal bool MatchesAllacciamentoCode(velsaVex.Models.Allacciamento item) {
                return item.Codice.Equals(this.
                                        AllacciamentoCode);
            }
        }
        /// <summary>
        /// Links a resolved Allacciamento with the ImportContext that holds its article and code.
        /// </summary>
        private sealed class ImportState {

            public velsaVex.Models.Allacciamento AllacciamentoLink;

            public ImportContext CodeScope;
        }

        private sealed class AllacciamentoTypeMatch {
            public string AllacciamentoCodeValue;

            public velsaVex.Models.Allacciamento AllacciamentoLink;

            internal bool MatchesAllacciamentoCodeValue(velsaVex.Models.Allacciamento item) {
                return (item.Codice == this.AllacciamentoCodeValue);
            }

            /// <summary>
            /// Compares two nullable Guids. Both null counts as a match, one null against one value
            /// does not, and two values must be equal. AllacciamentoLink must be set first, or
            /// reading Type_Id throws.
            /// </summary>
            internal bool MatchesTipoAllacciamento(velsaVex.Models.ProprietaTipoAllacciamento propertyType) {
                System.Nullable<System.Guid> b = propertyType.TipoAllacciamento_Id;
                System.Nullable<System.Guid> c = this.AllacciamentoLink.Type_Id;
                if ((b.HasValue != c.HasValue)) {
                    return false;
                }
                if ((b.HasValue == false)) {
                    return true;
                }
                return (b.GetValueOrDefault() == c.GetValueOrDefault());
            }
        }
        
        private sealed class PropertyValueContext {
            
            public velsaVex.Models.ProprietaTipoAllacciamento ProprietaTipo;

            /// <summary>
            /// A ProprietaTipo whose Proprieta_Id is null never matches any property. Otherwise the
            /// property's Id must equal that value. ProprietaTipo must be assigned before the call.
            /// </summary>
            internal bool MatchesProprietaId(velsaVex.Models.Proprieta property) {
                System.Guid b = property.Id;
                System.Nullable<System.Guid> c = this.ProprietaTipo.Proprieta_Id;
                if ((c.HasValue == false)) {
                    return false;
                }
                return (b == c.GetValueOrDefault());
            }
        }
    }
}
