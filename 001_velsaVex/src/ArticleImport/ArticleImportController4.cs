/*
 * Builds two lookup tables that map a key to a list of column names, and points the base
 * controller at the library path of the data context. Both tables are filled once in the
 * constructor with ten entries each. Only the first entry's key differs between them. The other
 * nine keys and every column list match.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Newtonsoft.Json;

namespace ArticleImport
{
	internal partial class ArticleImportController4 : velsaVex.DataExchange.DataExchangeBaseController
	{
		/// <summary>
		/// Maps a key to the column names that belong to it. Each entry gets its own new list, so
		/// changing a list here does not change the matching list in fileGroups.
		/// </summary>
		private Dictionary<string, List<string>> languageColumns = new Dictionary<string, List<string>>();

		/// <summary>
		/// Groups column names under a key. Nine of its keys and all its lists are the same as in
		/// languageColumns; only the first key differs.
		/// </summary>
		private Dictionary<string, List<string>> fileGroups = new Dictionary<string, List<string>>();

		internal ArticleImportController4()
		{
			// Copied from the context's static value when the object is built, so later changes to
			// that value do not reach this instance.
			base.LibPath = velsaVex.DAL.IQuoteContext.LibPath;
			// Dictionary.Add throws if a key repeats, so two lookups that return the same name
			// would stop construction.
			languageColumns.Add("", new List<string> { StringTable.GetParameterName(929709), StringTable.GetParameterName(918220), StringTable.GetParameterName(1026816) });
			languageColumns.Add(StringTable.GetParameterName(1038665), new List<string> { StringTable.GetParameterName(918209) });
			languageColumns.Add(StringTable.GetParameterName(1038674), new List<string> { StringTable.GetParameterName(918242) });
			languageColumns.Add(StringTable.GetParameterName(1038683), new List<string> { StringTable.GetParameterName(918264) });
			languageColumns.Add(StringTable.GetParameterName(1038692), new List<string> { StringTable.GetParameterName(918253) });
			languageColumns.Add(StringTable.GetParameterName(1038701), new List<string> { StringTable.GetParameterName(1040816) });
			languageColumns.Add(StringTable.GetParameterName(1040827), new List<string> { StringTable.GetParameterName(1040838) });
			languageColumns.Add(StringTable.GetParameterName(1040849), new List<string> { StringTable.GetParameterName(1040860) });
			languageColumns.Add(StringTable.GetParameterName(1038712), new List<string> { StringTable.GetParameterName(1040871) });
			languageColumns.Add(StringTable.GetParameterName(1038723), new List<string> { StringTable.GetParameterName(1040882) });
			// This entry has the same three columns as the first entry in languageColumns, but
			// under a looked-up key.
			fileGroups.Add(StringTable.GetParameterName(1038656), new List<string> { StringTable.GetParameterName(929709), StringTable.GetParameterName(918220), StringTable.GetParameterName(1026816) });
			fileGroups.Add(StringTable.GetParameterName(1038665), new List<string> { StringTable.GetParameterName(918209) });
			fileGroups.Add(StringTable.GetParameterName(1038674), new List<string> { StringTable.GetParameterName(918242) });
			fileGroups.Add(StringTable.GetParameterName(1038683), new List<string> { StringTable.GetParameterName(918264) });
			fileGroups.Add(StringTable.GetParameterName(1038692), new List<string> { StringTable.GetParameterName(918253) });
			fileGroups.Add(StringTable.GetParameterName(1038701), new List<string> { StringTable.GetParameterName(1040816) });
			fileGroups.Add(StringTable.GetParameterName(1040827), new List<string> { StringTable.GetParameterName(1040838) });
			fileGroups.Add(StringTable.GetParameterName(1040849), new List<string> { StringTable.GetParameterName(1040860) });
			fileGroups.Add(StringTable.GetParameterName(1038712), new List<string> { StringTable.GetParameterName(1040871) });
			fileGroups.Add(StringTable.GetParameterName(1038723), new List<string> { StringTable.GetParameterName(1040882) });
		}
	}
}
