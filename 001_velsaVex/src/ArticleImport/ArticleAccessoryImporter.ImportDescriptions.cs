/*
 * Imports article descriptions for one brand from a data table into the current exchange, with up
 * to four language slots per row. Rows are sorted first. Each row's article code is looked up
 * among articles already in the exchange, then among the brand's stored articles. For every slot
 * with a non-empty short text, a new active description is queued in
 * CurrentExchange.ArticoloDescrizione. Rows are handled in groups by article: when the article
 * changes, and once more after the last row, stored descriptions of the finished article whose
 * language was not seen in its rows are queued again, marked as deleted. Row failures are logged
 * and make the method return false, but the import goes on.
 */
using System.Data.Entity;
using System.Linq;

namespace ArticleImport;

internal partial class ArticleAccessoryImporter : velsaVex.DataExchange.DataExchangeBaseController
{
    /// <summary>
    /// Returns false when brand is null or any row failed, and true otherwise, including when the
    /// table has no columns. A completion message with the current UTC time is written on both the
    /// null-brand path and the normal path.
    /// </summary>
    internal bool ImportDescriptions(System.Data.DataTable table,
        velsaVex.Models.Brand brand,
        velsaVex.DAL.IQuoteContext context)
    {
        var brandScope = new BrandScope2();
        brandScope.Brand2 = brand;

        if (brandScope.Brand2 == null)
        {
            // The null-brand case is logged with row number -1, so it is tied to no row. The
            // format argument uses the null-conditional operator, so it is null here.
            new velsaVex.DataExchange.DataExchangeWriteLog()
            {
                ProcessName = StringTable.GetParameterName(20627),
                RowNumber = -1,
                ErrorMessage = string.Format(StringTable.GetParameterName(970006),
                    brandScope.Brand2?.Descrizione)
            }.Write();
            new velsaVex.DataExchange.DataExchangeWriteLog().WriteMessage(string.Format(
                StringTable.GetParameterName(970525),
                System.DateTime.UtcNow));
            return false;
        }

        var result = true;
        // A table with no columns skips all processing and leaves result true.
        if (table.Columns.Count > 0)
        {
            var state = new ImportState();
            // Rows are ordered by the sort expression from the string table. The grouping below
            // relies on all rows of one article arriving next to each other, because the deletion
            // pass runs each time a row's article differs from the previous one.
            var rows =
                table.Select("", StringTable.GetParameterName(970640));
            var rowNumber = 0;
            // Holds the language ids seen in the rows of the current article group. It is cleared
            // when the group changes and is checked by each deletion pass.
            var languageIds = new System.Collections.Generic.List<System.Guid>();
            state.PreviousArticle = null;
            velsaVex.Models.Articolo article = null;

            // Loaded once, untracked, for all type-0 articles of the brand, keyed by
            // CodiceInterno. ToDictionary throws on a duplicate or null code, and because this
            // runs outside the per-row try block, that exception ends the method.
            var articlesByCode = System.Linq.Enumerable.ToDictionary(
                System.Data.Entity.QueryableExtensions.AsNoTracking(context.Articoli).Where(x =>
                    x.RifBrand.Id == brandScope.Brand2.Id && x.Type == 0), x => x.CodiceInterno, x => x);

            foreach (var row in rows)
            {
                try
                {
                    var rowScope = new RowScope2();
                    // Incremented before any work, so the logged row number is 1-based and also
                    // counts failed rows.
                    rowNumber++;
                    rowScope.ArticleCode = System.Data.DataRowExtensions.Field<string>(row, StringTable.GetParameterName(6454));
                    // Articles already in the current exchange are tried before stored ones, so a
                    // row can refer to an article added earlier in the same exchange.
                    var articolo =
                        System.Linq.Enumerable.FirstOrDefault(
                            System.Linq.Enumerable.Where(CurrentExchange.Articolo.Lista, rowScope.MatchesArticleCode));
                    if (articolo == null)
                    {
                        // Reached only when the exchange had no match. A null article code makes
                        // TryGetValue throw ArgumentNullException, which is logged like a missing
                        // article.
                        articlesByCode.TryGetValue(rowScope.ArticleCode, out articolo);
                        if (articolo == null)
                        {
                            // Thrown so that the catch below logs the row and moves on.
                            // PreviousArticle and languageIds are left as they were.
                            throw new System.Exception(string.Format(
                                StringTable.GetParameterName(970657),
                                rowScope.ArticleCode, brandScope.Brand2.Id));
                        }
                    }

                    article = articolo;
                    // The first row of a new article closes the previous group. For example, rows
                    // A, A, B run the pass for A when the B row arrives, using the languages
                    // collected from both A rows.
                    if (state.PreviousArticle != null && state.PreviousArticle != article)
                    {
                        // Stored descriptions are read untracked, so their status change is
                        // carried by adding them to the exchange list rather than through the
                        // context. Stored descriptions with an empty short text are never
                        // considered.
                        foreach (var description in System.Linq.Enumerable.ToList(
                                     System.Data.Entity.QueryableExtensions.AsNoTracking(
                                         context.ArticoliDescrizione.Include(x => x.RifLanguage)
                                             .Include(x => x.RifArticolo)
                                             .Where(x => x.RifArticolo.Id == state.PreviousArticle.Id &&
                                                         !string.IsNullOrEmpty(x.DescrizBreve)))))
                        {
                            // A language seen in any row of the group keeps its stored
                            // description. For example, with languages L1 and L2 seen and stored
                            // descriptions in L1 and L3, only the L3 one is marked Cancellato.
                            if (!languageIds.Contains(description.RifLanguage.Id))
                            {
                                description.Status = velsaVex.Models.Stato.Cancellato;
                                CurrentExchange.ArticoloDescrizione.Lista.Add(description);
                            }
                        }

                        // Starts the new group. Clearing the ids here keeps languages of the
                        // previous article from protecting this article's stored descriptions.
                        state.PreviousArticle = article;
                        languageIds.Clear();
                    }

                    // Reached with a null marker only on the first row that resolves an article.
                    // After that, PreviousArticle stays set for the rest of the loop.
                    if (state.PreviousArticle == null)
                    {
                        state.PreviousArticle = article;
                    }

                    velsaVex.Models.ArticoloDescrizione descrizione = null;
                    if (descrizione == null)
                    {
                        // TryGetValue stores the slot-0 entry of tmpPqLingue in rowScope.Language,
                        // or the default value when key 0 is missing, before the language list is
                        // searched.
                        CurrentExchange.tmpPqLingue.TryGetValue(System.Convert.ToInt64(0), out rowScope.Language);
                        {
                            var language =
                                System.Linq.Enumerable
                                    .FirstOrDefault(System.Linq.Enumerable.Where(CurrentExchange.Lingua.Lista,
                                        rowScope.MatchesFirstLanguage));
                            // The full-text column goes through two fixed replacements. A null or
                            // empty value becomes an empty string.
                            var fullDescription = System.Data.DataRowExtensions.Field<string>(row,
                                StringTable.GetParameterName(970782));
                            if (!string.IsNullOrEmpty(fullDescription))
                            {
                                fullDescription = fullDescription.Replace(StringTable.GetParameterName(970813), StringTable.GetParameterName(943832))
                                    .Replace(StringTable.GetParameterName(970830),
                                        StringTable.GetParameterName(930428));
                            }
                            else
                            {
                                fullDescription = "";
                            }

                            // Each slot builds a new active description with a fresh id for the
                            // resolved article and language. A null short text becomes empty.
                            descrizione = new velsaVex.Models.ArticoloDescrizione()
                            {
                                DescrizBreve = System.Data.DataRowExtensions.Field<string>(row,
                                    StringTable.GetParameterName(21226)) == null
                                    ? ""
                                    : System.Data.DataRowExtensions.Field<string>(row,
                                        StringTable.GetParameterName(21226)),
                                DescrizCompleta = fullDescription,
                                Filetechnics = "",
                                Status = velsaVex.Models.Stato.Attivo,
                                Dataupdate = System.DateTime.UtcNow,
                                RifLanguage = language,
                                RifArticolo = articolo,
                                Id = System.Guid.NewGuid(),
                            };
                            // The language id is recorded even when the short text is empty and
                            // nothing is queued, so a blank slot still keeps a stored description
                            // in that language from being marked deleted. If no language matched,
                            // language is null and this line throws. The row is then logged, but
                            // descriptions queued for earlier slots of that row stay in the list.
                            languageIds.Add(language.Id);
                            // The version is one past the brand's: a brand at 7 gives 8, and a
                            // brand with no version gives 1.
                            descrizione.LastUpdateVersion = (brandScope.Brand2.LastUpdateVersion ?? 0) + 1;
                            // Only slots with a non-empty short text are queued.
                            if (!descrizione.DescrizBreve.Equals(""))
                            {
                                CurrentExchange.ArticoloDescrizione.Lista.Add(descrizione);
                            }
                        }

                        // Slot 1 repeats the slot-0 steps with its own columns and its own
                        // language predicate.
                        CurrentExchange.tmpPqLingue.TryGetValue(System.Convert.ToInt64(1), out rowScope.Language);
                        {
                            var language =
                                System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(CurrentExchange.Lingua.Lista,
                                    rowScope.MatchesSecondLanguage));
                            var fullDescription = System.Data.DataRowExtensions.Field<string>(row,
                                StringTable.GetParameterName(970841));
                            if (!string.IsNullOrEmpty(fullDescription))
                            {
                                fullDescription = fullDescription.Replace(StringTable.GetParameterName(970813), StringTable.GetParameterName(943832))
                                    .Replace(StringTable.GetParameterName(970830),
                                        StringTable.GetParameterName(930428));
                            }
                            else
                            {
                                fullDescription = "";
                            }

                            descrizione = new velsaVex.Models.ArticoloDescrizione()
                            {
                                DescrizBreve = System.Data.DataRowExtensions.Field<string>(row,
                                    StringTable.GetParameterName(970880)) == null
                                    ? ""
                                    : System.Data.DataRowExtensions.Field<string>(row,
                                        StringTable.GetParameterName(970880)),
                                DescrizCompleta = fullDescription,
                                Filetechnics = "",
                                Status = velsaVex.Models.Stato.Attivo,
                                Dataupdate = System.DateTime.UtcNow,
                                RifLanguage = language,
                                RifArticolo = articolo,
                                Id = System.Guid.NewGuid(),
                            };
                            languageIds.Add(language.Id);
                            descrizione.LastUpdateVersion = (brandScope.Brand2.LastUpdateVersion ?? 0) + 1;
                            if (!descrizione.DescrizBreve.Equals(""))
                            {
                                CurrentExchange.ArticoloDescrizione.Lista.Add(descrizione);
                            }
                        }

                        // Slot 2 follows the same pattern with its own columns.
                        CurrentExchange.tmpPqLingue.TryGetValue(System.Convert.ToInt64(2), out rowScope.Language);
                        {
                            var language =
                                System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(CurrentExchange.Lingua.Lista,
                                    rowScope.MatchesThirdLanguage));
                            var fullDescription = System.Data.DataRowExtensions.Field<string>(row,
                                StringTable.GetParameterName(970921));
                            if (!string.IsNullOrEmpty(fullDescription))
                            {
                                fullDescription = fullDescription.Replace(StringTable.GetParameterName(970813), StringTable.GetParameterName(943832))
                                    .Replace(StringTable.GetParameterName(970830),
                                        StringTable.GetParameterName(930428));
                            }
                            else
                            {
                                fullDescription = "";
                            }

                            descrizione = new velsaVex.Models.ArticoloDescrizione()
                            {
                                DescrizBreve = System.Data.DataRowExtensions.Field<string>(row,
                                    StringTable.GetParameterName(970960)) == null
                                    ? ""
                                    : System.Data.DataRowExtensions.Field<string>(row,
                                        StringTable.GetParameterName(970960)),
                                DescrizCompleta = fullDescription,
                                Filetechnics = "",
                                Status = velsaVex.Models.Stato.Attivo,
                                Dataupdate = System.DateTime.UtcNow,
                                RifLanguage = language,
                                RifArticolo = articolo,
                                Id = System.Guid.NewGuid(),
                            };
                            languageIds.Add(language.Id);
                            // Here too a brand with no version gives 1.
                            descrizione.LastUpdateVersion = (brandScope.Brand2.LastUpdateVersion ?? 0) + 1;
                            if (!descrizione.DescrizBreve.Equals(""))
                            {
                                CurrentExchange.ArticoloDescrizione.Lista.Add(descrizione);
                            }
                        }

                        // Slot 3 is the last language slot read from each row.
                        CurrentExchange.tmpPqLingue.TryGetValue(System.Convert.ToInt64(3), out rowScope.Language);
                        {
                            var language =
                                System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(CurrentExchange.Lingua.Lista,
                                    rowScope.MatchesFourthLanguage));
                            var fullDescription = System.Data.DataRowExtensions.Field<string>(row,
                                StringTable.GetParameterName(971001));
                            if (!string.IsNullOrEmpty(fullDescription))
                            {
                                fullDescription = fullDescription.Replace(StringTable.GetParameterName(970813), StringTable.GetParameterName(943832))
                                    .Replace(StringTable.GetParameterName(970830),
                                        StringTable.GetParameterName(930428));
                            }
                            else
                            {
                                fullDescription = "";
                            }

                            descrizione = new velsaVex.Models.ArticoloDescrizione()
                            {
                                DescrizBreve = System.Data.DataRowExtensions.Field<string>(row,
                                    StringTable.GetParameterName(971040)) == null
                                    ? ""
                                    : System.Data.DataRowExtensions.Field<string>(row,
                                        StringTable.GetParameterName(971040)),
                                DescrizCompleta = fullDescription,
                                Filetechnics = "",
                                Status = velsaVex.Models.Stato.Attivo,
                                Dataupdate = System.DateTime.UtcNow,
                                RifLanguage = language,
                                RifArticolo = articolo,
                                Id = System.Guid.NewGuid(),
                            };
                            languageIds.Add(language.Id);
                            descrizione.LastUpdateVersion = (brandScope.Brand2.LastUpdateVersion ?? 0) + 1;
                            if (!descrizione.DescrizBreve.Equals(""))
                            {
                                CurrentExchange.ArticoloDescrizione.Lista.Add(descrizione);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Any row failure, whether from the article lookup, the language or column
                    // access, is logged with the 1-based row number and sets result to false. The
                    // loop then continues with the next row.
                    new velsaVex.DataExchange.DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(971081), RowNumber = rowNumber,
                        ErrorMessage = ex.Message
                    }.Write();
                    result = false;
                }
            }

            // The last article's descriptions are checked for deletion here, then the marker is
            // cleared.
            if (state.PreviousArticle != null)
            {
                // Needed because the in-loop pass only runs when a later row brings a different
                // article, which never happens for the final group.
                foreach (var description in System.Linq.Enumerable.ToList(
                             System.Data.Entity.QueryableExtensions.AsNoTracking(
                                 context.ArticoliDescrizione.Include(x => x.RifLanguage)
                                     .Include(x => x.RifArticolo)
                                     .Where(x => x.RifArticolo.Id == state.PreviousArticle.Id &&
                                                 !string.IsNullOrEmpty(x.DescrizBreve)))))
                {
                    if (!languageIds.Contains(description.RifLanguage.Id))
                    {
                        description.Status = velsaVex.Models.Stato.Cancellato;
                        CurrentExchange.ArticoloDescrizione.Lista.Add(description);
                    }
                }
            }

            state.PreviousArticle = null;
        }

        // Written on the normal path even when rows failed; the return value reports the failure.
        new velsaVex.DataExchange.DataExchangeWriteLog()
            .WriteMessage(string.Format(StringTable.GetParameterName(970525),
                System.DateTime.UtcNow));
        return result;
    }
}
