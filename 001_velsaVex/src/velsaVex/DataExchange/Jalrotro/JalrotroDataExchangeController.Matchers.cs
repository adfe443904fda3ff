/*
 * Nested helper types for the controller, each holding state in public fields that a caller must
 * set before using its match or lookup method. The filters and matchers compare entities by id or
 * by the language short description, while ImportContext and PriceListContext only carry values.
 * ArticlePriceContext also keeps a row dictionary keyed by code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.Models;

namespace velsaVex.DataExchange.Jalrotro
{
    public partial class JalrotroDataExchangeController : DataExchangeBaseController
    {
        private sealed partial class NavigationFilter
        {
            /// <summary>
            /// A root item (no Parent_Id) matches only when no parent is set; if exactly one side
            /// is missing it fails; otherwise the ids must be equal.
            /// </summary>
            internal bool MatchesParent(Navigazione navigazione)
            {
                if (!navigazione.Parent_Id.HasValue && ParentNavigazione == null)
                {
                    return true;
                }
                if (navigazione.Parent_Id.HasValue && ParentNavigazione != null)
                {
                    return navigazione.Parent_Id.Value == ParentNavigazione.Id;
                }
                return false;
            }
        }

        private sealed class LanguageCodeFilter
        {
            public string LanguageCode;

            internal bool MatchesLanguageCode(Lingua lingua)
            {
                // A null LanguageCode yields false, but a null DescrizioneBreve throws.
                return lingua.DescrizioneBreve.Equals(LanguageCode, StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class ImportContext
        {
            public string Code;
            public string Description;
            public JalrotroDataExchangeController Owner;
        }

        private sealed class PriceListContext
        {
            public Listino PriceList;
        }

        private sealed class ArticlePriceContext
        {
            public Dictionary<string, DataRow> RowsByCode;
            public Articolo Article;
            public Func<PrezzoListino, bool> PriceFilter;

            internal DataRow GetRowByCode(string code)
            {
                // A code missing from RowsByCode throws KeyNotFoundException.
                return RowsByCode[code];
            }

            internal bool MatchesArticle(PrezzoListino prezzo)
            {
                // Prices without an article id never match.
                return prezzo.Articolo_Id.HasValue && prezzo.Articolo_Id.Value == Article.Id;
            }
        }

        private sealed class PriceListItemMatcher
        {
            public PrezzoListino Item;

            internal bool MatchesItem(PrezzoListino prezzo)
            {
                // Matching is by Id only, so another instance with the same Id also matches.
                return prezzo.Id == Item.Id;
            }
        }

        private sealed class PriceItemMatcher
        {
            public PrezzoListino Target;

            internal bool MatchesTarget(PrezzoListino prezzo)
            {
                return prezzo.Id == Target.Id;
            }
        }
    }
}
