using System;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    /// <summary>
    /// The state the connection link import (ImportBrandArticles) keeps per brand, per row and per
    /// stored link, and the codes and ids its property mapping (BuildConnectionProperties) names.
    /// </summary>
    internal partial class ArticleImportController4
    {
        private sealed class BrandCapture
        {
            public Brand brand;
        }

        private sealed class RowCodeFilter
        {
            public string rowCode;

            internal bool MatchesArticleCode(Articolo articolo) => articolo.Codice == rowCode;
        }

        private sealed class PendingLink
        {
            public AllacciamentoArticolo link;

            /// <summary>A stored link counts as imported when the row queued it again (same id).</summary>
            internal bool IsAlreadyAdded(AllacciamentoArticolo imported) => imported.Id == link.Id;
        }

        /// <summary>The user preference of that name, true when it reads "true".</summary>
        private static bool ReadFlag(IQuoteContext context, string key)
        {
            var preferenza = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave == key);
            return preferenza != null && string.Equals(preferenza.Valore, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        internal bool GetImportFlag(IQuoteContext context) => ReadFlag(context, nameof(GetImportFlag));

        internal bool IsMatriceLibreria(IQuoteContext context) => ReadFlag(context, nameof(IsMatriceLibreria));

        /// <summary>Connection type codes (Allacciamento.Codice) whose properties are read from their own columns.</summary>
        private static class AllacciamentoCodes
        {
            public const string FRIGORIFERO = "FRIGORIFERO";
            public const string CELLA = "CELLA";
            public const string APPARECCHIATURE_PER_GELATERIA = "APPARECCHIATURE_PER_GELATERIA";
            public const string LAVAPADELLE = "LAVAPADELLE";
        }

        private static class PropertyIds
        {
            internal static class DatiTecnici
            {
                /// <summary>
                /// The id of the property whose allowed values hold the technical data texts. No
                /// file gives it, so it stays empty and no allowed value matches: the properties
                /// read through it are left without a value.
                /// </summary>
                internal static readonly Guid? ValoreProprietaPredefinito = null;
            }
        }
    }
}
