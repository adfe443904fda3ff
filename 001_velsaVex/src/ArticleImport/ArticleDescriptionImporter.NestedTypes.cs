/*
 * Nested helper classes for the article description import. Each one holds values such as a brand,
 * a data row, an article, a language or a connection code in public fields, and most of them
 * expose one predicate that compares a candidate against those fields, ready for filtering or
 * searching collections. Callers must fill the fields before calling a predicate, because the
 * predicates read them directly and do not check them for null. Classes with no method only carry
 * a shared value that several lambdas can read and update by reference.
 */
using velsaVex.Models;
using System;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : velsaVex.DataExchange.DataExchangeBaseController
    {
        private sealed class KeyValueEntry
        {
            public System.Collections.Generic.KeyValuePair<string, string> Pair;
        }

        private sealed class FileEntry
        {
            public string FileName;
            public ArticleDescriptionImporter.KeyValueEntry Match;

            /// <summary>
            /// Both tests must pass. First the key must appear in the candidate with case-sensitive
            /// matching. Then the file name without its extension must appear in the candidate,
            /// ignoring case. For example, FileName "Desc.xlsx" needs "DESC" anywhere in the
            /// uppercased candidate. Match and FileName must be set.
            /// </summary>
            internal bool ContainsFileKey(string candidate)
            {
                if (candidate.Contains(Match.Pair.Key))
                {
                    return candidate.ToUpper().Contains(System.IO.Path.GetFileNameWithoutExtension(FileName).ToUpper());
                }
                return false;
            }
        }

        private sealed class TextFilter
        {
            public string Text;

            public TextFilter()
            {
            }

            /// <summary>
            /// Both sides are uppercased, so the match ignores case. An empty Text matches every
            /// candidate, and a null Text throws.
            /// </summary>
            internal bool ContainsText(string candidate)
            {
                return candidate.ToUpper().Contains(Text.ToUpper());
            }
        }

        private sealed class ImportState
        {
            public Brand SelectedBrand;

            public ImportState()
            {
            }
        }

        private sealed class RowContext2
        {
            public System.Data.DataRow Row2;

            public RowContext2()
            {
            }

            /// <summary>
            /// The column name comes from StringTable. String == compares values with ordinal,
            /// case-sensitive matching, and a null code matches a null cell without throwing.
            /// </summary>
            internal bool MatchesArticoloCode(Articolo article)
            {
                return article.Codice == System.Data.DataRowExtensions.Field<string>(Row2, StringTable.GetParameterName(925866));
            }
        }

        private sealed class ArticleLookup
        {
            public Articolo Article;

            public ArticleLookup()
            {
            }
        }

        private sealed class LanguageRowState
        {
            public Tuple<string, string> NamePair;
            public ArticleDescriptionImporter.ArticleLookup Holder;

            public LanguageRowState()
            {
            }

            /// <summary>
            /// The short description must equal the first tuple item exactly, with case-sensitive
            /// matching. NamePair must be set.
            /// </summary>
            internal bool MatchesShortDescription(Lingua language)
            {
                return language.DescrizioneBreve == NamePair.Item1;
            }
        }

        private sealed class LanguageScope
        {
            public Lingua Language2;
            public ArticleDescriptionImporter.LanguageRowState Pair;

            public LanguageScope()
            {
            }
        }

        private sealed class BrandHolder
        {
            public Brand SelectedBrand;

            public BrandHolder()
            {
            }
        }

        private sealed class RowState
        {
            public Allacciamento Connection;
            public string CodeValue;
            public Articolo Article;

            public RowState()
            {
            }

            /// <summary>
            /// Calls Equals on the article's code, so an article whose Codice is null throws
            /// instead of returning false.
            /// </summary>
            internal bool MatchesArticleCode(Articolo article)
            {
                return article.Codice.Equals(CodeValue);
            }
        }

        private sealed class PropertyState
        {
            public string CodeValue;

            public PropertyState()
            {
            }

            /// <summary>
            /// Same rule as in RowState. A connection with a null Codice throws, and the comparison
            /// is case-sensitive.
            /// </summary>
            internal bool MatchesCodeValue(Allacciamento connection)
            {
                return connection.Codice.Equals(CodeValue);
            }
        }

        private sealed class AllacciamentoTypeFilter
        {
            public string CodeValue;
            public Allacciamento Connection;

            public AllacciamentoTypeFilter()
            {
            }

            /// <summary>
            /// Uses == rather than Equals, so a null Codice gives false (or true when CodeValue is
            /// also null) instead of throwing.
            /// </summary>
            internal bool MatchesCode(Allacciamento connection)
            {
                return connection.Codice == CodeValue;
            }

            /// <summary>
            /// Nullable Guid equality. Two missing ids count as a match, exactly one missing id is
            /// a mismatch, and otherwise the Guid values are compared. Connection must be set.
            /// </summary>
            internal bool MatchesConnectionType(ProprietaTipoAllacciamento propertyType)
            {
                System.Nullable<System.Guid> typeId = propertyType.TipoAllacciamento_Id;
                System.Nullable<System.Guid> connectionTypeId = Connection.Type_Id;
                if (typeId.HasValue != connectionTypeId.HasValue)
                {
                    return false;
                }
                if (!typeId.HasValue)
                {
                    return true;
                }
                return typeId.GetValueOrDefault() == connectionTypeId.GetValueOrDefault();
            }
        }

        private sealed class PropertyTypeContext
        {
            public ProprietaTipoAllacciamento PropertyType;

            public PropertyTypeContext()
            {
            }

            /// <summary>
            /// A property type with no linked property id matches no property at all.
            /// </summary>
            internal bool MatchesPropertyId(Proprieta property)
            {
                System.Guid propertyId = property.Id;
                System.Nullable<System.Guid> linkedPropertyId = PropertyType.Proprieta_Id;
                if (!linkedPropertyId.HasValue)
                {
                    return false;
                }
                return propertyId == linkedPropertyId.GetValueOrDefault();
            }
        }

        private sealed class BrandContext
        {
            public Brand SelectedBrand;

            public BrandContext()
            {
            }
        }

        private sealed class ColumnFormatter
        {
            public int Index;
            public System.Func<System.Data.DataRow, string> Selector;

            public ColumnFormatter()
            {
            }

            /// <summary>
            /// Builds the column name by formatting a StringTable template with Index, then reads
            /// that column as a string. Selector is not used here.
            /// </summary>
            internal string FormatColumn(System.Data.DataRow row)
            {
                return System.Data.DataRowExtensions.Field<string>(row, string.Format(StringTable.GetParameterName(1236962), Index));
            }
        }

        private sealed class NavigazioneLinkFilter
        {
            public Navigazione Parent;
            public Navigazione Next;

            public NavigazioneLinkFilter()
            {
            }

            /// <summary>
            /// Both links must agree for a match. For each link, if both sides are null it agrees,
            /// if exactly one side is null it fails, and otherwise the ids must be equal. For
            /// example, with item.Parent_Id null and Parent null, and item.Next_Id equal to
            /// Next.Id, the item matches. If Parent is set but item.Parent_Id is null, it does not
            /// match.
            /// </summary>
            internal bool MatchesNavigation(Navigazione item)
            {
                if (item.Parent_Id.HasValue || Parent != null)
                {
                    if (!item.Parent_Id.HasValue || Parent == null || item.Parent_Id.GetValueOrDefault() != Parent.Id)
                    {
                        return false;
                    }
                }
                if (item.Next_Id.HasValue || Next != null)
                {
                    if (item.Next_Id.HasValue && Next != null)
                    {
                        return item.Next_Id.GetValueOrDefault() == Next.Id;
                    }
                    return false;
                }
                return true;
            }
        }
    }
}
