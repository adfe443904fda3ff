/*
 * Builds the navigation tree of one brand from a DataTable of rows and queues the results on the
 * current data exchange. Rows are grouped by their PathGerarchico value, and ImportBrandNavigation
 * loads or creates the brand's navigation header. ImportNavigationLevel then walks the groups
 * recursively, from level 1 down to level 4, and links each new section to its parent and to the
 * section before it. Errors from both methods are added to one counter passed by reference and
 * written to the log. The counter decides the return value.
 */
namespace ArticleImport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using B=velsaVex.Models;
    internal partial class ArticleImportController4:velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Returns 2 when no error was counted, including when brand or context is null; otherwise
        /// returns the error count, which includes errors counted inside ImportNavigationLevel.
        /// </summary>
        internal int ImportBrandNavigation(System.Data.DataTable table,velsaVex.DAL.IQuoteContext context, velsaVex.Models.Brand brand, System.Nullable<System.Guid> processId)
        {
        int c = 0;

            // This start entry is written before any checks, so it also appears for a null brand,
            // using the fallback parameter text.
            new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, false)
            {
                ProcessName = StringTable.GetParameterName(1038501),
                ErrorMessage = StringTable.GetParameterName(968555),
                parameters = brand?.Descrizione ?? StringTable.GetParameterName(932553)
            }.Write();


        try
        {
            // Both are needed below, for the header and article queries and for brand.Id, so the
            // method logs and stops here without touching the exchange.
            if (brand == null || context == null)
            {
                 new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                 {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = (brand?.Descrizione == null ? StringTable.GetParameterName(932553) : brand.Descrizione)
                }.Write();


                 new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                 {
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorID = 5164,
                    ErrorMessage = StringTable.GetParameterName(1016905)  + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()
                }.Write();


                 new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                 {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.Write();

                 new velsaVex.DataExchange.DataExchangeWriteLog()
                 {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = (brand?.Descrizione == null ? StringTable.GetParameterName(932553) : brand.Descrizione)
                }.Write();

                 new velsaVex.DataExchange.DataExchangeWriteLog()
                 {
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorID = 5164,
                    ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()
                }.Write();

                 new velsaVex.DataExchange.DataExchangeWriteLog()
                 {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.Write();


                return 2;
            }

            // The query is untracked, so an existing header comes back detached; it is only
            // updated and queued, not saved by this context.
            var header = context.NavigazioniTestate.Where(n => n.Brand_Id == brand.Id).AsNoTracking().FirstOrDefault();
            if (header == null)
            {
                header = new B.NavigazioneTestata()
                {
                    Id = System.Guid.NewGuid(),
                    Brand_Id = brand.Id,
                    LastUpdateVersion = brand.LastUpdateVersion,
                };
            }


            // A header that already exists is given the brand's current version, just like a new
            // one.
            header.LastUpdateVersion = brand.LastUpdateVersion;
                
            // The header is queued on CurrentExchange before any rows are processed, so it is
            // queued even if the row import later fails.
            CurrentExchange.NavigazioneTestata.Lista.Add(header);

            // Groups are sorted by key length, shortest first; for example "A.B" comes before
            // "A.B.C".
            List<IGrouping<string, DataRow>> groups = table.AsEnumerable().GroupBy(row => row["PathGerarchico"].ToString()).OrderBy(group => group.Key.Length).ToList();
            // Groups that contain at least one row of the excluded TipoRiga are dropped whole,
            // with all their other rows.
            int removedCount = groups.RemoveAll(group => group.FirstOrDefault(row => row["TipoRiga"].ToString() == StringTable.GetParameterName(895106)) != null);

            // After the reverse the longest paths come first, and equal-length keys end up in
            // reverse of their grouped order.
            groups.Reverse();

            // ToDictionary throws on a duplicate Path; the catch below would count that as one
            // error, and no navigation would be imported.
            Dictionary<string, velsaVex.Models.Articolo> arts =
                    context.Articoli.Where(x => x.RifBrand_Id == brand.Id && x.Type == velsaVex.Models.TipoArticolo.Articolo)
                    .Distinct()
                        .AsNoTracking()
                    .ToDictionary(article => article.Path, article => article);


            // Level 1 starts with no parent and no previous section; a null LastUpdateVersion
            // becomes version 0.
            ImportNavigationLevel(groups, CurrentExchange, header, context, brand.LastUpdateVersion.GetValueOrDefault(), arts, 1, null, null, ref c,processId);



        }
        catch (Exception e)
        {

            // Errors are added to c, which may already hold errors counted by
            // ImportNavigationLevel through the ref parameter.
            c++;
             new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, false)
             {
                ProcessName = StringTable.GetParameterName(1038501),
                ErrorMessage = e.Message 
            }.Write();
            if (processId.HasValue)
            {
                 new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                 {
                    ProcessName = StringTable.GetParameterName(1026048),
                    ErrorID = 5181,
                    ErrorMessage = e.Message 
                }.Write();
            }



             new velsaVex.DataExchange.DataExchangeWriteLog()
             {
                ProcessName = StringTable.GetParameterName(1026048),
                ErrorID = 5181,
                ErrorMessage = e.Message
            }.Write();

        }


            // The end entries are written on every path that reaches here, whether the import
            // succeeded or threw.
            new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, false)
            {
                ProcessName = StringTable.GetParameterName(1038501),
                ErrorMessage = StringTable.GetParameterName(968594),
                parameters = brand == null ? null : brand.Descrizione
            }.Write();

            if (processId.HasValue)
            {
                 new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                 {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1016833),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.Write();
            }



            new velsaVex.DataExchange.DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = StringTable.GetParameterName(1016833),
                ErrorMessage = StringTable.GetParameterName(968594)
            }.Write();

        // Any counted error wins over the success code, so the caller gets the number of errors.
        if (c > 0) return c;
        return 2;
        }


        /// <summary>
        /// Handles one level of the tree: it creates a section for each group, adds that section's
        /// items, and recurses into sub-paths while level is below 4, so no level deeper than 4 is
        /// ever created.
        /// </summary>
        void ImportNavigationLevel(List<IGrouping<string, DataRow>> groups,velsaVex.DataExchange.DataExchange exchange, velsaVex.Models.NavigazioneTestata header, velsaVex.DAL.IQuoteContext context, int version, System.Collections.Generic.IDictionary<string, velsaVex.Models.Articolo> articles, int level, velsaVex.Models.Navigazione parentNavigation, velsaVex.Models.Navigazione previousNavigation, ref int errorCount,System.Nullable<System.Guid> processId)
        {

            try
            {

                // Each section is created with the section made just before it, so siblings are
                // chained; at a deeper level the chain starts from the last item built by the
                // parent.
                var navigation = previousNavigation;
                foreach (var group in groups.ToList())
                {
                    // Only the first row of the group describes the section; a null result is
                    // passed on as the previous section of the next sibling.
                    navigation = AddSectionNavigation(parentNavigation, navigation, header, group.FirstOrDefault(), version, context, level, ref errorCount);

                    if (navigation != null) exchange.Navigazione.Lista.Add(navigation);
                    List<DataRow> rows = null;
                    // Below level 4, only rows whose dot-separated path contains the formatted key
                    // for the next level become items; at level 4 every row in the group does.
                    if (level < 4)
                    {
                        var levelKey = string.Format(StringTable.GetParameterName(1038546), level + 1);
                        rows = group.Where(row => row["PathGerarchico"].ToString().Split('.').Contains(levelKey)).ToList();
                    }
                    else
                    {
                        rows = group.ToList();
                    }

                    // Rows are reversed before the items are built, in the same way as the group
                    // lists.
                    rows.Reverse();

                    velsaVex.Models.Navigazione lastNavigation = null;

                    // The last item returned here becomes the previous navigation for the first
                    // child section in the recursive call.
                    lastNavigation = BuildNavigationItems(rows, articles, exchange, navigation, version, header, ref errorCount);

                    if (level < 4)
                    {

                        var nextLevel = level + 1;
                        // Rows are keyed by the path segment at index nextLevel plus a dot: at
                        // level 1, "A.B.C" gives "C.", and "A.B" gives null plus a dot, which is
                        // ".". Because the rows of a top-level group share one PathGerarchico
                        // value, they end up in a single subgroup here.
                        var subGroups = group.GroupBy(row => (row["PathGerarchico"].ToString().Split('.').ElementAtOrDefault(nextLevel) + ".")
                        ).OrderBy(subGroup => subGroup.Key).ToList();

                        // The same whole-group exclusion as in ImportBrandNavigation, but using a
                        // different TipoRiga value.
                        var removedCount = subGroups.RemoveAll(subGroup => subGroup.FirstOrDefault(row => row["TipoRiga"].ToString() == StringTable.GetParameterName(895145)) != null);
                        if (subGroups.Count() > 0)
                        {
                            // Sorting by key and then reversing means children are processed in
                            // descending key order.
                            subGroups.Reverse();
                            ImportNavigationLevel(subGroups, exchange, header, context, version, articles, nextLevel, navigation, lastNavigation, ref errorCount,processId);
                        }

                    }




                }
            }
            catch (Exception e)
            {
                // The try wraps the whole loop, so an exception skips every remaining group at
                // this level, but it counts as only one error; the caller's level goes on with its
                // next group.
                errorCount++;

                if (processId.HasValue)
                {
                     new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                     {
                        ProcessName = StringTable.GetParameterName(1026048),
                        ErrorID = 5166,
                        ErrorMessage = e.Message
                    }.Write();
                }



                 new velsaVex.DataExchange.DataExchangeWriteLog()
                 {
                    ProcessName = StringTable.GetParameterName(1026048),
                    ErrorID = 5166,
                    ErrorMessage = e.Message,
                }.Write();

            }


        }
    }
}
