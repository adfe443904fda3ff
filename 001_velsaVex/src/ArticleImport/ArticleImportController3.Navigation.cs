/*
 * Builds a four-level navigation tree from grouped import rows. Each group becomes a section node
 * backed by a new section article with per-language descriptions, and the deepest level also gets
 * a chain of nodes pointing at articles looked up by code. BuildNavigationTree drives the
 * recursion: it calls GetOrCreateNavigation for each group, calls BuildArticleChain at level 3,
 * and uses GetLevelName to pick the column that splits the next level. Nodes, articles and
 * descriptions pile up in the exchange lists. Each step catches its own failures, logs them and
 * counts them through the shared errorCount reference. ImportBrandPriceList loads a brand's
 * navigation header and capacity articles, runs ImportPriceList per section and writes the brand
 * price list file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.OleDb;
using velsaVex.DAL;
using velsaVex.Models;
using System.Data.Entity.Infrastructure;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lapis;
using System.Security.Policy;
using System.Security.Cryptography;





namespace ArticleImport
{
    internal partial class ArticleImportController3 : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Builds one level of the tree from a set of groups; next carries the sibling created in
        /// the previous pass so the new node can point to it. Groups are walked in reverse, so
        /// groups A, B, C create C first (with the incoming next), then B with Next C, then A with
        /// Next B. The Next links therefore follow the original group order. Recursion passes the
        /// new node down as parent and goes no deeper than level 3.
        /// </summary>
        private void BuildNavigationTree(IEnumerable<IGrouping<string, DataRow>> groups,
            int level, 
            DataExchange exchange, NavigazioneTestata header, 
            IDictionary<string, Articolo> articles, Navigazione parent, Navigazione next, 
            ref int errorCount,
            Guid? logId)
        {
            try
            {
                GetLevelName(level);

                foreach (var group in groups.Reverse())
                {
                    Navigazione chain = null;
                    // A null result (creation failed) clears next, so the sibling made after it
                    // gets no Next.
                    next =  GetOrCreateNavigation(parent, next, header, group.FirstOrDefault(), ref errorCount, level);
                    // A null result is never listed, and a node already held in the list is not
                    // added a second time.
                    if (next != null && !exchange.Navigazione.Lista.Contains(next)) 
                    { 
                        exchange.Navigazione.Lista.Add(next); 
                    }
                    if (level == 3)
                    {
                        // Only level 3 rows that pass HasNonEmptyField reach the article chain,
                        // which hangs under the node just made.
                        var rows = group.Where(SelectorCache.Instance.HasNonEmptyField).ToList();
                        chain = BuildArticleChain(rows, articles, exchange, next, header, ref errorCount);
                    }
                    if (level < 3)
                    {
                        var reader = new ColumnValueReader { ColumnName = GetLevelName(level + 1) };
                        // Splits this group's rows by the trimmed value of the next level's
                        // column. For example, level 1 groups are divided by the level 2 column.
                        var subGroups = group.ToList().GroupBy(reader.ReadTrimmedColumn);
                        // chain is still null at levels below 3, so each child level starts its
                        // sibling links with no Next.
                        BuildNavigationTree(subGroups, level + 1,
                            exchange, header,
                            articles, next, chain, ref errorCount, logId);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception ends the walk of the remaining groups at this level. When logId is
                // set, an extra entry goes to that log besides the general one.
                errorCount++;
                if (logId.HasValue)
                    new DataExchangeWriteLog(logId, null, true) { ProcessName = StringTable.GetParameterName(1026048), ErrorID = 5965, ErrorMessage = ex.Message }.WriteLogEntry();
                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(1026048), ErrorID = 5965, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Returns a new section node when no listed node matches the parent/next link, else the
        /// matching node. It returns null on failure. The caller adds a new node to the list; the
        /// section article is added here.
        /// </summary>
        private Navigazione GetOrCreateNavigation(Navigazione parent, 
            Navigazione next, 
            NavigazioneTestata header, 
            DataRow row, 
            ref int errorCount, 
            int level)
        {
            // The link holds the parent and next pair that is passed to IsNavigationLinked when
            // searching the list.
            var link = new NavigationLink { ParentNavigation = parent, NextNavigation = next };
            Navigazione result = null;
            try
            {
                // The search covers only CurrentExchange's list and takes the first match, so a
                // node is found only if it was listed there before.
                var existing = CurrentExchange.Navigazione.Lista.Where(link.IsNavigationLinked).FirstOrDefault();
                if (existing == null)
                {
                    var article = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand_Id = CurrentExchange.Brand.Id,
                        LastUpdateVersion = header.LastUpdateVersion
                    };

                    // The article is listed before its descriptions are built, so it stays in the
                    // list even if a later step throws and null is returned.
                    CurrentExchange.Articolo.Lista.Add(article);

                    AddArticleDescriptions(row, article, ref errorCount, level);

                    // A null parent or next gives a null Parent_Id or Next_Id, as for a top-level
                    // node or the first sibling created.
                    var navigation = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = header.Id,
                        Articolo_Id = article.Id,
                        Parent_Id = (Guid?)link.ParentNavigation?.Id,
                        Next_Id = (Guid?)link.NextNavigation?.Id,
                    };
                    result = navigation;
                }
                else
                {
                    result = existing;
                }
            }
            catch (Exception ex)
            {
                // Any failure is counted once and logged here, and the caller receives null.
                errorCount++;

                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(975309), ErrorMessage = ex.Message, ErrorID = 5966}.WriteLogEntry();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Creates one node per row with a non-blank code, all under parent, each pointing to the
        /// node made just before it. Rows r1, r2, r3 give n1 (Next null), n2 (Next n1) and n3 (Next
        /// n2). Returns the last node, or null when no row qualifies.
        /// </summary>
        private Navigazione BuildArticleChain(List<DataRow> rows, 
            IDictionary<string, Articolo> articles,
            DataExchange exchange,
            Navigazione parent, 
            NavigazioneTestata header, 
            ref int errorCount)
        {
            Navigazione previous = null;

            try
            {
                foreach (var row in rows)
                {
                    var code = row.Field<string>(StringTable.GetParameterName(1052170));
                    // A blank code is skipped without counting an error.
                    if (string.IsNullOrWhiteSpace(code))
                        continue;
                    // Only trailing spaces are removed, so "A1  " is looked up as "A1" while
                    // leading spaces stay.
                    code = code.TrimEnd(' ');

                    Articolo article;
                    // A code missing from articles leaves article null, and the node is still made
                    // with no Articolo_Id.
                    articles.TryGetValue(code, out article);

                    var navigation = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = header.Id,
                        Articolo_Id = article?.Id,
                        Parent_Id = parent?.Id,
                        Next_Id = (Guid?)previous?.Id,
                        LastUpdateVersion = header.LastUpdateVersion
                    };
                    
                    previous = navigation;
                    exchange.Navigazione.Lista.Add(previous);
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop. Nodes already added stay in the list, and the last of
                // them is still returned.
                new DataExchangeWriteLog()
                { ProcessName = StringTable.GetParameterName(1026220), RowNumber = -1, ErrorMessage = ex.Message, ErrorID = 5970}.WriteLogEntry();
                errorCount++;
            }

            return previous;
        }

        /// <summary>
        /// Maps levels 0 to 3 to the column holding that level's value; any other level gives an
        /// empty string.
        /// </summary>
        private string GetLevelName(int level)
        {
            string columnName = "";

            switch (level)
            {
                case 0:
                    columnName = StringTable.GetParameterName(1052134);
                    break;
                case 1:
                    columnName = StringTable.GetParameterName(1052121);
                    break;
                case 2:
                    columnName = StringTable.GetParameterName(1047113);
                    break; 
                case 3:
                    columnName = StringTable.GetParameterName(1052463);
                    break;
            }
            return columnName;
        }

        /// <summary>
        /// Uses the same level-to-column mapping as GetLevelName. For each language group, the
        /// description is read with the same arguments for every language code, so a group with two
        /// codes gives two entries that differ by language id.
        /// </summary>
        private void AddArticleDescriptions(DataRow row, Articolo article, ref int errorCount, int level)
        {
            try
            {
                string columnName = "";

                switch (level)
                {
                    case 0:
                        columnName = StringTable.GetParameterName(1052134);
                        break;
                    case 1:
                        columnName = StringTable.GetParameterName(1052121);
                        break;
                    case 2:
                        columnName = StringTable.GetParameterName(1047113);
                        break;
                    case 3:
                        columnName = StringTable.GetParameterName(1052463);
                        break;
                }
                
                foreach (var languageGroup in languageColumns)
                {
                    foreach (var languageCode in languageGroup.Value)
                    {
                        var filter = new LanguageFilter { LanguageShortName = languageCode };
                        // A code with no matching language leaves RifLanguage_Id null, and the
                        // description is still built.
                        var language = CurrentExchange.Lingua.Lista.FirstOrDefault(filter.MatchesShortDescription);

                        var description = ReadDescription(TipoDescrizione.Navigazione, row, languageGroup.Key, columnName);

                        var articleDescription = new ArticoloDescrizione()
                        {
                            DescrizBreve = description,
                            RifLanguage_Id = language?.Id,
                            RifArticolo_Id = article?.Id,
                            Id = Guid.NewGuid(),
                            Status = article.Status,
                            Dataupdate = DateTime.UtcNow,
                            LastUpdateVersion = article.LastUpdateVersion
                        };

                        // Empty descriptions are dropped, so a row without text for a language
                        // adds nothing for it.
                        if (!articleDescription.DescrizBreve.Equals(""))
                        {
                            CurrentExchange.ArticoloDescrizione.Lista.Add(articleDescription);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // A failure ends the loop over the remaining languages, and descriptions already
                // added stay in the list.
                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(1026173), ErrorMessage = ex.Message, ErrorID = 5968}.WriteLogEntry();
                errorCount++;
            }
            
        }


        /// <summary>
        /// Loads the brand's navigation header and capacity articles, runs ImportPriceList for each
        /// section, then writes the brand price list file and records its name in files.
        /// </summary>
        internal void ImportBrandPriceList(DataTable table, IQuoteContext context, Brand brand, Guid? logId, ref List<String> files)
        {
            int errorCount = 0;

            try
            {
                if (brand.Parent != null)
                {
                    string parentDescription = brand.Parent.Descrizione;
                }

                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(20627), RowNumber = -1, ErrorMessage = string.Format(StringTable.GetParameterName(970006) ,brand.Descrizione)  }.WriteLogEntry();
                    new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                }

                // The header is read without change tracking, and only the first one for the brand
                // is taken.
                var header = context.NavigazioniTestate.AsNoTracking().Where(x => x.Brand_Id == brand.Id ).FirstOrDefault();
                // A missing header is logged, but the import goes on with a null header passed to
                // ImportPriceList.
                if (header == null)
                {
                    new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(975582), RowNumber = -1, ErrorMessage = string.Format(StringTable.GetParameterName(1026269), brand.Id) }.WriteLogEntry();
                    new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                }

                var sections = new List<string>();

                sections = new List<string>();
                // The list ends up holding a single section, so ImportPriceList runs once.
                sections = new List<string> { StringTable.GetParameterName(1052492) };

                // AsNoTracking loads the brand's capacity articles without the context tracking
                // changes to them.
                var capacities = context.Articoli.AsNoTracking().Where(x => x.RifBrand_Id == brand.Id  && x.Type == TipoArticolo.Capacità).ToList();

                foreach (string section in sections)
                {
                    ImportPriceList(table, capacities, brand, ref files, section, header, context);
                }

                // CurrentExchange is replaced with a new price list exchange just before the
                // writer gets it.
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);
                var writer = new ExchangeFileWriter();
                var fileName = writer.CreateBrandListino(brand, false, CurrentExchange, context, StringTable.GetParameterName(1052537));

                // A null or empty name means no file to report, so files is left unchanged.
                if (!string.IsNullOrEmpty(fileName))
                {
                    files.Add(fileName);
                }

                new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
            }
            catch(Exception ex)
            {
                // errorCount is local, so this count stays inside the method.
                new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5971, ErrorMessage = ex.Message }.WriteLogEntry();
                errorCount++;
            }
        }
    }
}
