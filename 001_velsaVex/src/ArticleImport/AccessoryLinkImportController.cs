/*
 * Builds two lookup tables when the controller is constructed, both keyed by the same five
 * string-table names: one lists description columns per key and the other gives one document path
 * per key.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ArticleImport
{
	internal partial class AccessoryLinkImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Maps each key to its description column names; the first key has three columns and the
        /// other four have one each.
        /// </summary>
        private Dictionary<string, List<string>> descriptionColumns = new Dictionary<string, List<string>>();
        /// <summary>
        /// Holds one path string for each key that descriptionColumns also uses.
        /// </summary>
        private Dictionary<string, string> documentPaths = new Dictionary<string, string>();

        internal AccessoryLinkImportController()
        {
            // Takes the library path from IQuoteContext before the tables are filled.
            LibPath = IQuoteContext.LibPath;

            // Dictionary.Add throws if two ids resolve to the same text, so the keys must stay
            // distinct.
            descriptionColumns.Add(StringTable.GetParameterName(1026561), new List<string> { StringTable.GetParameterName(929709), StringTable.GetParameterName(918220), StringTable.GetParameterName(1026816) });
            descriptionColumns.Add(StringTable.GetParameterName(1026613), new List<string> { StringTable.GetParameterName(918209) });
            descriptionColumns.Add(StringTable.GetParameterName(1026598), new List<string> { StringTable.GetParameterName(918242) });
            descriptionColumns.Add(StringTable.GetParameterName(1026581), new List<string> { StringTable.GetParameterName(918264) });
            descriptionColumns.Add(StringTable.GetParameterName(1026630), new List<string> { StringTable.GetParameterName(918253) });

            // Uses the same keys as descriptionColumns in the same order, so both tables cover the
            // same set.
            documentPaths.Add(StringTable.GetParameterName(1026561), StringTable.GetParameterName(1026827));
            documentPaths.Add(StringTable.GetParameterName(1026613), StringTable.GetParameterName(1026832));
            documentPaths.Add(StringTable.GetParameterName(1026598), StringTable.GetParameterName(1026837));
            documentPaths.Add(StringTable.GetParameterName(1026581), StringTable.GetParameterName(1026842));
            documentPaths.Add(StringTable.GetParameterName(1026630), StringTable.GetParameterName(1026847));
        }
    }
}
