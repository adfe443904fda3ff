using System.Collections.Generic;

namespace velsaVex.DataExchange.Ixmelix
{
    /// <summary>
    /// The sheet headers of the article table, by the field of the article they fill: the names of
    /// IxmelixDataExchangeController.cs.
    /// </summary>
    internal static class WriteModalityBuilder
    {
        internal static readonly Dictionary<string, string> tabellaArticoloMapping = new Dictionary<string, string>
        {
            { "Codice", IxmelixDataExchangeController.Articolo_Codice },
        };
    }
}
