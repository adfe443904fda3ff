using System;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController
    {
        /// <summary>Key and value selectors of the article and connection lookups of AccessoryLinkImportController.</summary>
        protected internal sealed partial class DelegateCache
        {
            internal static DelegateCache Selectors => Instance;

            internal static Func<Articolo, string> articoloKeySelector;
            internal static Func<Articolo, Articolo> articoloSelector;
            internal static Func<Allacciamento, string> allacciamentoKeySelector;
            internal static Func<Allacciamento, Allacciamento> allacciamentoSelector;

            internal string GetArticoloKey(Articolo item) => item.Codice;
            internal Articolo SelectArticolo(Articolo item) => item;
            /// <summary>Connections are keyed by Layer, the code a link line names.</summary>
            internal string GetAllacciamentoKey(Allacciamento item) => item.Layer;
            internal Allacciamento SelectAllacciamento(Allacciamento item) => item;
        }
    }
}
