/*
 * Builds a navigation tree of category nodes up to four levels deep from the category rows,
 * hanging article nodes from the article table under each category. CreateCategoryNavigation makes
 * each category node from a parent node and the node that should come before it.
 * AddArticleNavigation is called once per matching article row, and each call receives the node
 * returned by the call before it. Every created category node is appended to
 * dataExchange.Navigazione.Lista and gets four short descriptions (IT, EN, FR, DE) in
 * dataExchange.ArticoloDescrizione.Lista. Language ids come from tmpPqLingue keys 0 to 3, and the
 * language entities come from context. Under each category its articles are added first, and its
 * first child category is then created with the last of those articles as its predecessor.
 */
namespace ArticleImport
{
    using velsaVex.DataExchange;
    using velsaVex.DAL;
    using velsaVex.Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    internal partial class ArticleAccessoryImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Walks the category rows in their given order and emits nodes depth-first: a top-level
        /// category, its articles, then each sub-category with its articles and deeper levels,
        /// before moving on to the next top-level category. Nothing is returned; all output is
        /// appended to the dataExchange lists, so calling this twice for the same rows would add
        /// duplicate nodes and descriptions.
        /// </summary>
        private void ImportNavigation(DataRow[] rows, DataTable articleTable, DataExchange dataExchange, NavigazioneTestata header, IQuoteContext context, int version, IDictionary<string, Articolo> articles)
        {
            // Shared scratch values, overwritten before each use at every level. languageId
            // receives the tmpPqLingue lookup result, and language receives the entity loaded for
            // that id.
            var languageId = Guid.Empty;
            // Starts as "" so the first row with a non-empty id_catparent differs from it. A first
            // row whose id_catparent is null also differs, which only resets the tracker.
            var previousParent = "";
            // Last top-level node created, passed as the predecessor of the next one, so top-level
            // categories form one chain in row order. The first top-level node gets null.
            Navigazione previousNavigation = null;
            var descIt = "";
            var descDe = "";
            var descFr = "";
            var descEn = "";
            Lingua language = null;
            // Every row is visited here, including rows that also appear as children at deeper
            // levels. Whether a row creates a top-level node depends only on its id_catparent.
            foreach (var row in rows)
            {
                // Change detection against the previous row only, not a distinct set: parents A,
                // A, B, A create top-level nodes A, B, A. The rows must arrive grouped by
                // id_catparent for each parent to appear once.
                if (row.Field<string>("id_catparent") != previousParent)
                {
                    previousParent = row.Field<string>("id_catparent");
                    // A null or empty parent key updates the tracker but creates nothing.
                    // Following rows with the same empty key are therefore skipped too.
                    if (!string.IsNullOrEmpty(previousParent))
                    {
                        // Top-level nodes have no parent node; only the predecessor link orders
                        // them.
                        var navigation = CreateCategoryNavigation(null, previousNavigation, header, rows, row, version, context);
                        dataExchange.Navigazione.Lista.Add(navigation);
                        previousNavigation = navigation;
                        // Key 0 is paired with Desc_IT, 1 with Desc_EN, 2 with Desc_FR and 3 with
                        // Desc_DE; the same pairing is repeated at every level. The TryGetValue
                        // result is ignored, so a missing key leaves languageId at its default.
                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out languageId);
                        descIt = row.Field<string>("Desc_IT");
                        // AsNoTracking loads the language without the context tracking it.
                        // FirstOrDefault yields null when no language has that id, and the
                        // description is then added with RifLanguage null.
                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                        // Descriptions attach to navigation.Articolo, the entity created alongside
                        // the navigation node, not to the node itself.
                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = navigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descIt, RifLanguage = language, LastUpdateVersion = version });
                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out languageId);
                        descEn = row.Field<string>("Desc_EN");
                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = navigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descEn, RifLanguage = language, LastUpdateVersion = version });
                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out languageId);
                        descFr = row.Field<string>("Desc_FR");
                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = navigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descFr, RifLanguage = language, LastUpdateVersion = version });
                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out languageId);
                        descDe = row.Field<string>("Desc_DE");
                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = navigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descDe, RifLanguage = language, LastUpdateVersion = version });
                        // The parent key is inserted directly into the DataTable filter
                        // expression. The "id_sort" sort string orders the matches ascending,
                        // which fixes the order of the article chain below.
                        DataRow[] articleRows = articleTable.Select(string.Format("Id_Catlow={0}", row.Field<string>("id_catparent")), "id_sort");
                        // Reset per category so article chains never link across categories. It
                        // stays null when the category has no articles.
                        Navigazione lastArticle = null;
                        foreach (DataRow articleRow in articleRows)
                        {
                            // Each call gets the node returned by the previous call. For three
                            // matching rows sorted by id_sort 1, 2, 3, the second call receives
                            // the first node and the third call receives the second.
                            lastArticle = AddArticleNavigation(articleRow, header, navigation, lastArticle, articles, version);
                        }

                        // The first sub-category uses lastArticle as its predecessor, so it
                        // follows the parent's articles. Later sub-categories use the previous
                        // sub-category.
                        Navigazione previousSubNavigation = null;
                        var previousSubKey = "";
                        // The candidates are materialised with ToArray and sorted descending by
                        // id_catlow2. Sub-nodes are then created only when id_catlow2 changes from
                        // one row to the next, so equal keys must end up adjacent after sorting.
                        foreach (var subRow in rows.Where(r => r.Field<string>("id_catlow") == row.Field<string>("id_catparent")).OrderByDescending(r => r.Field<string>("id_catlow2")).ToArray())
                        {
                            // Same adjacent-change test as the top level, now on id_catlow2. The
                            // descending sort makes equal id_catlow2 values consecutive, so each
                            // distinct value among these rows creates one sub-node.
                            if (subRow.Field<string>("id_catlow2") != previousSubKey)
                            {
                                previousSubKey = subRow.Field<string>("id_catlow2");
                                // With no articles under the parent, lastArticle is null, and the
                                // first sub-node is then created with a null predecessor.
                                Navigazione subNavigation = previousSubNavigation == null ? CreateCategoryNavigation(navigation, lastArticle, header, rows, subRow, version, context) : CreateCategoryNavigation(navigation, previousSubNavigation, header, rows, subRow, version, context);
                                dataExchange.Navigazione.Lista.Add(subNavigation);
                                previousSubNavigation = subNavigation;
                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out languageId);
                                descIt = subRow.Field<string>("Desc_IT");
                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = subNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descIt, RifLanguage = language, LastUpdateVersion = version });
                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out languageId);
                                descEn = subRow.Field<string>("Desc_EN");
                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = subNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descEn, RifLanguage = language, LastUpdateVersion = version });
                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out languageId);
                                descFr = subRow.Field<string>("Desc_FR");
                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = subNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descFr, RifLanguage = language, LastUpdateVersion = version });
                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out languageId);
                                descDe = subRow.Field<string>("Desc_DE");
                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = subNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descDe, RifLanguage = language, LastUpdateVersion = version });
                                // Matches articles on the sub-row's own id_catparent and
                                // id_catlow2, both inserted directly into the filter, in id_sort
                                // order.
                                DataRow[] subArticleRows = articleTable.Select(string.Format("Id_Catlow={0} AND id_catlow2={1}", subRow.Field<string>("id_catparent"), subRow.Field<string>("id_catlow2")), "id_sort");
                                Navigazione lastSubArticle = null;
                                foreach (DataRow subArticleRow in subArticleRows)
                                {
                                    lastSubArticle = AddArticleNavigation(subArticleRow, header, subNavigation, lastSubArticle, articles, version);
                                }

                                Navigazione previousVariantNavigation = null;
                                var previousVariantKey = "";
                                // Third-level rows are those whose id_catlow equals the current
                                // sub-row's id_catlow2. They are sorted descending by id_catlow3,
                                // so equal keys are adjacent for the change test below.
                                foreach (var variantRow in rows.Where(r => r.Field<string>("id_catlow") == subRow.Field<string>("id_catlow2")).OrderByDescending(r => r.Field<string>("id_catlow3")).ToArray())
                                {
                                    if (variantRow.Field<string>("id_catlow3") != previousVariantKey)
                                    {
                                        previousVariantKey = variantRow.Field<string>("id_catlow3");
                                        // Same predecessor rule as one level up. The first variant
                                        // follows the last article under subNavigation, or gets
                                        // null if there were none; later variants follow the
                                        // previous variant.
                                        Navigazione variantNavigation = previousVariantNavigation == null ? CreateCategoryNavigation(subNavigation, lastSubArticle, header, rows, variantRow, version, context) : CreateCategoryNavigation(subNavigation, previousVariantNavigation, header, rows, variantRow, version, context);
                                        dataExchange.Navigazione.Lista.Add(variantNavigation);
                                        previousVariantNavigation = variantNavigation;
                                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out languageId);
                                        descIt = variantRow.Field<string>("Desc_IT");
                                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = variantNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descIt, RifLanguage = language, LastUpdateVersion = version });
                                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out languageId);
                                        descEn = variantRow.Field<string>("Desc_EN");
                                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = variantNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descEn, RifLanguage = language, LastUpdateVersion = version });
                                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out languageId);
                                        descFr = variantRow.Field<string>("Desc_FR");
                                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = variantNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descFr, RifLanguage = language, LastUpdateVersion = version });
                                        dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out languageId);
                                        descDe = variantRow.Field<string>("Desc_DE");
                                        language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                        dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = variantNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descDe, RifLanguage = language, LastUpdateVersion = version });
                                        // Third-level articles must match all three keys of the
                                        // variant row: id_catparent, id_catlow2 and id_catlow3.
                                        DataRow[] variantArticleRows = articleTable.Select(string.Format("Id_Catlow={0} AND id_catlow2={1} AND id_catlow3={2}", variantRow.Field<string>("id_catparent"), variantRow.Field<string>("id_catlow2"), variantRow.Field<string>("id_catlow3")), "id_sort");
                                        Navigazione lastVariantArticle = null;
                                        foreach (DataRow variantArticleRow in variantArticleRows)
                                        {
                                            lastVariantArticle = AddArticleNavigation(variantArticleRow, header, variantNavigation, lastVariantArticle, articles, version);
                                        }

                                        Navigazione previousDetailNavigation = null;
                                        var previousDetailKey = "";
                                        // Fourth-level rows are those whose id_catlow equals the
                                        // variant row's id_catlow3. Grouping and sorting use
                                        // id_catlow3 again, not a fourth key.
                                        foreach (var detailRow in rows.Where(r => r.Field<string>("id_catlow") == variantRow.Field<string>("id_catlow3")).OrderByDescending(r => r.Field<string>("id_catlow3")).ToArray())
                                        {
                                            if (detailRow.Field<string>("id_catlow3") != previousDetailKey)
                                            {
                                                previousDetailKey = detailRow.Field<string>("id_catlow3");
                                                // Fourth-level nodes hang under variantNavigation
                                                // and follow its last article, or null, before
                                                // chaining to each other.
                                                Navigazione detailNavigation = previousDetailNavigation == null ? CreateCategoryNavigation(variantNavigation, lastVariantArticle, header, rows, detailRow, version, context) : CreateCategoryNavigation(variantNavigation, previousDetailNavigation, header, rows, detailRow, version, context);
                                                dataExchange.Navigazione.Lista.Add(detailNavigation);
                                                previousDetailNavigation = detailNavigation;
                                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out languageId);
                                                descIt = detailRow.Field<string>("Desc_IT");
                                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = detailNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descIt, RifLanguage = language, LastUpdateVersion = version });
                                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out languageId);
                                                descEn = detailRow.Field<string>("Desc_EN");
                                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = detailNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descEn, RifLanguage = language, LastUpdateVersion = version });
                                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out languageId);
                                                descFr = detailRow.Field<string>("Desc_FR");
                                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = detailNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descFr, RifLanguage = language, LastUpdateVersion = version });
                                                dataExchange.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out languageId);
                                                descDe = detailRow.Field<string>("Desc_DE");
                                                language = context.Lingue.AsNoTracking().Where(lingua => lingua.Id == languageId).FirstOrDefault();
                                                dataExchange.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = detailNavigation.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = descDe, RifLanguage = language, LastUpdateVersion = version });
                                                // string.Format fills only placeholders {0} to {2},
                                                // so this filter matches the detail row's
                                                // id_catparent, id_catlow2 and id_catlow3 in id_sort
                                                // order.
                                                DataRow[] detailArticleRows = articleTable.Select(string.Format("Id_Catlow={0} AND id_catlow2={1} AND id_catlow3={2}", detailRow.Field<string>("id_catparent"), detailRow.Field<string>("id_catlow2"), detailRow.Field<string>("id_catlow3"), detailRow.Field<string>("id_catlow3")), "id_sort");
                                                Navigazione lastDetailArticle = null;
                                                foreach (DataRow detailArticleRow in detailArticleRows)
                                                {
                                                    // This is the deepest level. Articles are attached
                                                    // here, but no further category rows are searched
                                                    // below detailNavigation.
                                                    lastDetailArticle = AddArticleNavigation(detailArticleRow, header, detailNavigation, lastDetailArticle, articles, version);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
