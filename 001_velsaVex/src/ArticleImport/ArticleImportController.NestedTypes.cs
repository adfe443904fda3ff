/*
 * Private holder classes for the controller's import logic. Each one carries values such as a
 * brand, article, row, language or folder mapping, and some add a predicate that tests a candidate
 * article, language, connection, property, navigation entry or file path against those values.
 * Some holders point to another holder through a scope field, so a predicate can reach values set
 * at an outer step. A predicate only gives a useful answer once its fields have been set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController : DataExchangeBaseController
    {
        private sealed class BrandScope
        {
            public Brand Brand;
        }

        private sealed class ImportStep
        {
            /// <summary>
            /// Pair plus the linked BrandScope let later steps reach both the current tuple and the
            /// brand chosen earlier.
            /// </summary>
            public Tuple<string, string> Pair;
            public BrandScope BrandScope;
        }

        private sealed class ListinoScope
        {
            public string Description;
            public Listino PriceList;
            /// <summary>
            /// Links back to the step that holds the current pair and, through it, the brand.
            /// </summary>
            public ImportStep PairScope;
        }

        private sealed class ArticleLookup
        {
            public string Code;

            internal bool MatchesCode(Articolo article)
            {
                // Uses == on strings, so an article with a null Codice simply fails to match
                // instead of throwing.
                return article.Codice == Code;
            }
        }

        private sealed class ContainsTextMatcher
        {
            public string Text;

            internal bool ContainsText(string value)
            {
                // Case-insensitive because both sides are upper-cased; value and Text must be
                // non-null or ToUpper throws.
                return value.ToUpper().Contains(Text.ToUpper());
            }
        }

        private sealed class FileNameMatcher
        {
            public string FileName;

            internal bool FileNameEquals(string path)
            {
                // Compares only the file-name part, ignoring case, so "C:\in\A.CSV" matches a
                // FileName of "a.csv".
                return Path.GetFileName(path).Equals(FileName, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class FolderMapping
        {
            public KeyValuePair<string, Tuple<string, string>> Entry;
        }

        private sealed class FileNameContainedMatcher
        {
            public string FileName;
            public FolderMapping EntryScope;

            internal bool FileNameContained(string path)
            {
                // The folder test on Item1 is case-sensitive, while the file-name test below is
                // not.
                if (path.Contains(EntryScope.Entry.Value.Item1))
                {
                    // The extension is dropped first: FileName "Prices.xlsx" becomes "PRICES",
                    // which matches any upper-cased path containing that text.
                    return path.ToUpper().Contains(Path.GetFileNameWithoutExtension(FileName).ToUpper());
                }
                return false;
            }
        }

        private sealed class RowFileItem
        {
            public string Text;

            internal bool ContainsText(string value)
            {
                return value.ToUpper().Contains(Text.ToUpper());
            }
        }

        private sealed class BrandClosure
        {
            public Brand Brand;
        }

        private sealed class TableSettings
        {
            public string Description;
            public string FieldName;
            public Lingua Language;

            internal bool MatchesLanguage(Lingua language)
            {
                return language.DescrizioneBreve == Description;
            }
        }

        private sealed class RowContext
        {
            public DataRow Row;
            public TableSettings LanguageScope;

            internal bool MatchesCode(Articolo article)
            {
                // The column read from Row is named by the linked TableSettings, so LanguageScope
                // must be set before this is called.
                return article.Codice == Row.Field<string>(LanguageScope.FieldName);
            }
        }

        private sealed class ArticleRowContext
        {
            public Articolo Article;
            public RowContext RowScope;
        }

        private sealed class ImportState
        {
            public Brand Brand;
            public Articolo Article;
        }

        private sealed class RowState
        {
            public string Code;
            public Articolo Article;

            internal bool CodeEquals(Articolo article)
            {
                // Equals is called on Codice, so an article with a null code throws here, unlike
                // the == comparisons above.
                return article.Codice.Equals(Code);
            }
        }

        private sealed class AccessoryRequest
        {
            public string Code;
            public RowState CodeScope;

            internal bool CodeEquals(Articolo article)
            {
                return article.Codice.Equals(Code);
            }
        }

        private sealed class AccessoryMatch
        {
            public Articolo Article;
            /// <summary>
            /// Keeps the accessory article together with the filter that found it, which in turn
            /// reaches the row's RowState.
            /// </summary>
            public AccessoryRequest CodeFilter;
        }

        private sealed class ImportState2
        {
            public Brand Brand;
        }

        private sealed class RowState2
        {
            public Allacciamento Connection;
            public string Code;
            public Articolo Article;

            internal bool CodeEquals(Articolo article)
            {
                return article.Codice.Equals(Code);
            }
        }

        private sealed class ConnectionKeyState
        {
            public string Code;

            internal bool CodeEquals(Allacciamento connection)
            {
                // Calling Equals on connection.Codice needs a non-null code on every connection
                // tested.
                return connection.Codice.Equals(Code);
            }
        }

        private sealed class ImportContext
        {
            public string Code;
            public Allacciamento Connection;

            internal bool CodeEquals(Allacciamento connection)
            {
                return connection.Codice == Code;
            }

            internal bool TypeMatches(ProprietaTipoAllacciamento propertyType)
            {
                // Reads Connection.Type_Id, so Connection must be assigned before this predicate
                // is used.
                return propertyType.TipoAllacciamento_Id == Connection.Type_Id;
            }
        }

        private sealed class PropertyTypeItem
        {
            public ProprietaTipoAllacciamento ConnectionTypeProperty;

            internal bool IdMatches(Proprieta property)
            {
                // Matches a property whose Id equals the Proprieta_Id of the stored
                // connection-type property.
                return property.Id == ConnectionTypeProperty.Proprieta_Id;
            }
        }

        private sealed class BrandContext
        {
            public Brand Brand;
        }

        private sealed class DataRowFieldReader
        {
            public string FieldName;

            internal string ReadField(DataRow row)
            {
                // The column name comes from a StringTable format string with FieldName
                // substituted, and the cell is read as a string.
                return row.Field<string>(string.Format(StringTable.GetParameterName(927100), FieldName));
            }
        }

        private sealed class NavigationLink
        {
            public Navigazione Parent;
            public Navigazione Next;

            internal bool IsChildOf(Navigazione item)
            {
                // Missing ids match only a null reference: an item with no Parent_Id matches only
                // when Parent is null.
                bool parentMatches = (!item.Parent_Id.HasValue && Parent == null)
                    || (item.Parent_Id.HasValue && Parent != null && item.Parent_Id.Value == Parent.Id);
                if (!parentMatches)
                {
                    return false;
                }
                // The next-link rule mirrors the parent rule. With Parent.Id 3 and Next.Id 7, an
                // item with Parent_Id 3 and Next_Id 7 matches, while Next_Id null does not.
                if (!item.Next_Id.HasValue && Next == null)
                {
                    return true;
                }
                return item.Next_Id.HasValue && Next != null && item.Next_Id.Value == Next.Id;
            }
        }

        private sealed class DescriptionColumnMap
        {
            public string Description;

            internal bool MatchesLanguage(Lingua language)
            {
                // Same short-description comparison as TableSettings.MatchesLanguage, without the
                // extra field and language values.
                return language.DescrizioneBreve == Description;
            }
        }
    }
}
