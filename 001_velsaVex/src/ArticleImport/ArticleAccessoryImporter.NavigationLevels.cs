/*
 * Builds a navigation tree for the exchange from flat section and catalogue rows.
 * ImportNavigationLevel picks the rows for one of four nesting levels and creates a section node
 * for each distinct row. It then attaches leaf nodes for the matching detail rows and recurses
 * into the rows of the next level. GetOrCreateNavigation creates the section article and its node,
 * and CreateChildNavigation links an existing article as a leaf. Siblings are chained through Next
 * to the node created just before them, and failures are logged through DataExchangeWriteLog
 * rather than rethrown.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web.Http;

namespace ArticleImport
{
    internal partial class ArticleAccessoryImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Processes one level of the tree under parent. rows must hold at least one row, because
        /// rows[0] is read before the try; the recursive call below only passes non-empty arrays.
        /// An exception anywhere in the loop abandons this level's remaining rows and is logged,
        /// but the calling level carries on with its own siblings.
        /// </summary>
        private void ImportNavigationLevel(DataExchange exchange, DataRow[] rows, DataTable detailTable, NavigazioneTestata root, IDictionary<string, Articolo> articles, int version, IQuoteContext context, int level, Navigazione parent)
        {
            string currentKey = "";
            Navigazione previous = null;
            int processed = 0;
            int nextLevel;

            // Seeding from the first row is harmless, because the comparison below is skipped
            // until one row has been processed.
            string lastKey = string.Format("{0};{1};{2};{3};", rows[0].Field<string>("AC_CODICE"), rows[0].Field<string>("FSC_SIGLA"), rows[0].Field<string>("PRF_CODICE"), rows[0].Field<string>("FB_NUMERO"));
            Navigazione created = null;
            try
            {
                DataRow[] levelRows = null;
                switch (level)
                {
                    // Levels differ by which section codes are filled. Level 1 has none, level 2
                    // only FB_CODSEZ, level 3 FB_CODSEZ2 without FB_CODSEZ3, and level 4 takes
                    // every row it is given.
                    case 1:
                        //sezioni
                        levelRows = (from r in rows where (r.Field<string>("FB_CODSEZ") == "" && r.Field<string>("FB_CODSEZ2") == "" && r.Field<string>("FB_CODSEZ3") == "") select r).ToArray();
                        break;
                    case 2:
                        //cat1
                        levelRows = (from r in rows where (r.Field<string>("FB_CODSEZ") != "" && r.Field<string>("FB_CODSEZ2") == "" && r.Field<string>("FB_CODSEZ3") == "") select r).ToArray();
                        break;
                    case 3:
                        //cat2
                        levelRows = (from r in rows where (r.Field<string>("FB_CODSEZ2") != "" && r.Field<string>("FB_CODSEZ3") == "") select r).ToArray();
                        break;
                    case 4:
                        //cat3
                        levelRows = rows;
                        break;
                }
                nextLevel = level + 1;
                foreach (DataRow ds in levelRows)
                {
                    // Only consecutive repeats of the four-part key are skipped. Keys A, A, B, A
                    // produce nodes for A, B and then A again.
                    if (processed > 0)
                    {
                        if (lastKey.Equals(string.Format("{0};{1};{2};{3};", ds.Field<string>("AC_CODICE"), ds.Field<string>("FSC_SIGLA"), ds.Field<string>("PRF_CODICE"), ds.Field<string>("FB_NUMERO"))))
                        {
                            continue;
                        }
                    }
                    processed++;
                    lastKey = string.Format("{0};{1};{2};{3};", ds.Field<string>("AC_CODICE"), ds.Field<string>("FSC_SIGLA"), ds.Field<string>("PRF_CODICE"), ds.Field<string>("FB_NUMERO"));
                    currentKey = lastKey;

                    // A null result means a node with this parent and Next already exists. The row
                    // is then skipped together with its details and sub-levels.
                    created = GetOrCreateNavigation(parent, previous, root, rows, ds, version, context);
                    if (created != null)
                    {
                        // The next sibling gets this node as its Next. Child rows are sorted
                        // descending below, so following Next from the last node created reads
                        // them in ascending order: for C, B, A the chain runs A→B→C.
                        previous = created;
                        exchange.Navigazione.Lista.Add(created);

                        // Detail rows are matched column by column against this row's four key
                        // values, with FB_NOMEFILE compared to AC_CODICE and so on. They are
                        // sorted by FB_BRNORDER, so leaves are linked in that order.
                        var detailRows = detailTable.Select(string.Format("FB_NOMEFILE='{0}' and FB_CODSEZ='{1}' and FB_CODSEZ2='{2}' and FB_CODSEZ3='{3}'", EscapeFilterValue(ds.Field<string>("AC_CODICE")), EscapeFilterValue(ds.Field<string>("FSC_SIGLA")), EscapeFilterValue(ds.Field<string>("PRF_CODICE")), EscapeFilterValue(ds.Field<string>("FB_NUMERO"))), "FB_BRNORDER");
                        Navigazione child = null;
                        foreach (DataRow dr in detailRows)
                        {
                            // Each leaf takes the previous leaf as its Next. When one fails, the
                            // earlier leaf comes back, so the chain simply skips the failed row.
                            child = CreateChildNavigation(dr, root, created, child, articles, version);
                        }
                        DataRow[] childRows = null;
                        // Level 4 has no case here, so childRows stays null and the recursion
                        // stops there.
                        switch (level)
                        {
                            case 1:
                                // Children of a level-1 row share its FB_NOMEFILE and have a
                                // section code. The next call narrows them to those whose
                                // FB_CODSEZ2 and FB_CODSEZ3 are empty.
                                childRows = (from r in rows where r.Field<string>("FB_NOMEFILE") == ds.Field<string>("FB_NOMEFILE") && r.Field<string>("FB_CODSEZ") != "" orderby r.Field<string>("FB_CODSEZ") descending select r).ToArray();
                                break;
                            case 2:
                                childRows = (from r in rows where r.Field<string>("FB_CODSEZ") == ds.Field<string>("FB_CODSEZ") && r.Field<string>("FB_CODSEZ2") != "" orderby r.Field<string>("FB_CODSEZ2") descending select r).ToArray();
                                break;
                            case 3:
                                childRows = (from r in rows where r.Field<string>("FB_CODSEZ2") == ds.Field<string>("FB_CODSEZ2") && r.Field<string>("FB_CODSEZ3") != "" orderby r.Field<string>("FB_CODSEZ3") descending select r).ToArray();
                                break;
                        }
                        if (childRows != null && childRows.Count() > 0)
                        {
                            ImportNavigationLevel(exchange, childRows, detailTable, root, articles, version, context, nextLevel, created);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // currentKey holds the key of the row that was being processed when the failure
                // occurred, or is empty if the failure came before the first row.
                new DataExchangeWriteLog()
                {
                    ProcessName = ("Profilo Sezioni Cataloghi=>" + currentKey),
                    RowNumber = -1,
                    ErrorMessage = ex.Message
                }
                .WriteLogEntry();
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal, so
        /// a'b becomes a''b. Null stays null, and string.Format prints it as empty.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a new section node without adding it to the navigation list; the caller does
        /// that. The new section article, however, is added to CurrentExchange.Articolo.Lista
        /// straight away. Null comes back both when a matching node exists and after a logged
        /// exception.
        /// </summary>
        private Navigazione GetOrCreateNavigation(Navigazione parentNode, Navigazione nextNode, NavigazioneTestata root, DataRow[] rows, DataRow row, int version, IQuoteContext context)
        {
            Navigazione navigation = null;
            try
            {
                // Parent and Next are compared by reference, and any match makes the method return
                // null rather than the existing node.
                if (CurrentExchange.Navigazione.Lista.Where(r => r.Parent == parentNode && r.Next == nextNode).FirstOrDefault() is null)
                {
                    Articolo section = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = CurrentExchange.Brand,
                        LastUpdateVersion = version
                    };

                    CurrentExchange.Articolo.Lista.Add(section);

                    navigation = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = root,
                        Articolo = section,
                        Parent = parentNode,
                        Next = nextNode
                    };
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "Sezioni/Cataloghi",
                    RowNumber = -1,
                    ErrorMessage = string.Format("{0}{1}{2}{3});{4}", row.Field<string>("AC_CODICE"), row.Field<string>("FSC_SIGLA"), row.Field<string>("PRF_CODICE"), row.Field<string>("FB_NUMERO"), ex.Message)
                }
                .WriteLogEntry();
                return null;
            }
            return navigation;
        }

        /// <summary>
        /// Links an already imported article, looked up by the row's NODEKEY, under parentNode, and
        /// adds the node to CurrentExchange.Navigazione.Lista itself. A missing article is thrown,
        /// logged and answered with nextNode, so the caller's chain continues from the last good
        /// leaf.
        /// </summary>
        private Navigazione CreateChildNavigation(DataRow row, NavigazioneTestata root, Navigazione parentNode, Navigazione nextNode, IDictionary<string, Articolo> articles, int version)
        {
            Navigazione navigation = null;
            try
            {
                articles.TryGetValue(row.Field<string>("NODEKEY"), out var article);
                if (article == null)
                {
                    throw new Exception(string.Format("Errore durante la ricerca del Artcolo {0}", row.Field<string>("NODEKEY")));
                }
                navigation = new Navigazione()
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione = root,
                    Articolo = article,
                    Parent = parentNode,
                    Next = nextNode
                };
                CurrentExchange.Navigazione.Lista.Add(navigation);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "Sezioni/Cataloghi",
                    RowNumber = -1,
                    ErrorMessage = string.Format("{0}{1}{2}{3});{4}", row.Field<string>("NODEKEY"), row.Field<string>("FB_CODSEZ"), row.Field<string>("FB_CODSEZ2"), row.Field<string>("FB_CODSEZ3"), ex.Message)
                }
                   .WriteLogEntry();
                return nextNode;
            }
            return navigation;
        }
    }
}
