/*
 * Builds a navigation tree in the data exchange from folder rows read through SqlAccess, starting
 * at one folder id and recursing into every subfolder. Each folder row becomes an active Articolo
 * with one short description per language and a Navigazione node under the given parent. Articles
 * contained in that folder are looked up among the articles already collected and linked as child
 * nodes. Siblings are chained through Next, each node pointing at the node created just before it,
 * so the last node created heads the chain.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EmbeddedResources;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace iQuoteLibraryImport
{
    public partial class frmiQuoteLibraryImport : Form
    {
        // Language id and resource key of the source column for each further short description, in insertion order
        private static readonly (long LanguageId, int ColumnKey)[] OtherDescriptionLanguages =
        {
            (2L, 37808), (185L, 37808), (187L, 37808), (188L, 37808),
            (151L, 37823),
            (150L, 37838), (191L, 37838), (194L, 37838),
            (149L, 37853), (193L, 37853), (195L, 37853),
            (156L, 37868), (154L, 37883), (153L, 37898), (157L, 37913),
            (159L, 37928), (158L, 37943), (160L, 37958), (161L, 37973),
            (167L, 37988), (165L, 38003), (197L, 38018), (200L, 38033),
            (164L, 38048)
        };

        /// <summary>
        /// Adds one level of the tree for folderId, then calls itself for each subfolder; parent
        /// must not be null because its Id is read directly, while previous may be null for the
        /// first sibling.
        /// </summary>
        private void ImportNavigationTree(
            DataExchange dataExchange,
            NavigazioneTestata navigationRoot,
            long folderId,
            Navigazione parent,
            Navigazione previous)
        {
            // The query text comes from a resource format string with the folder id substituted as
            // its only argument.
            var dataTable = SqlAccess.getTable(
                string.Format(StringResources.GetString(36841), 
                    folderId));

            // A null or empty result ends this branch of the recursion, so leaf folders add
            // nothing.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    var articleId = Guid.NewGuid();
                    var article = new Articolo
                    {
                        Id = articleId,
                        Status = Stato.Attivo,
                        Type = TipoArticolo.Articolo,
                        LastUpdateVersion = 1
                    };

                    // Article with its short description in each language
                    dataExchange.Articolo.Lista.Add(article);
                    // Language 1 takes its text from its own column; the others follow from the
                    // table, several languages sharing one source column.
                    dataExchange.ArticoloDescrizione.Lista.Add(
                        new ArticoloDescrizione
                        {
                            Id = Guid.NewGuid(),
                            RifArticolo = article,
                            RifArticolo_Id = article.Id,
                            LastUpdateVersion = 1,
                            Status = Stato.Attivo,
                            RifLanguage = FindLingua(1L),
                            RifLanguage_Id = FindLingua(1L).Id,
                            DescrizBreve = ToStringOrNull(dataRow[
                                StringResources.GetString(37793)])
                        });

                    // Adds one description per table entry, in table order, each read from that
                    // entry's column of the same folder row.
                    foreach (var language in OtherDescriptionLanguages)
                    {
                        dataExchange.ArticoloDescrizione.Lista.Add(
                            new ArticoloDescrizione
                            {
                                Id = Guid.NewGuid(),
                                RifArticolo = article,
                                RifArticolo_Id = article.Id,
                                LastUpdateVersion = 1,
                                Status = Stato.Attivo,
                                RifLanguage = FindLingua(language.LanguageId),
                                RifLanguage_Id = FindLingua(language.LanguageId).Id,
                                DescrizBreve = ToStringOrNull(dataRow[
                                    StringResources.GetString(language.ColumnKey)])
                            });
                    }

                    var navigationId = Guid.NewGuid();
                    // Next is set to the previously created sibling, so the chain runs from newest
                    // to oldest.
                    var navigation = new Navigazione
                    {
                        Id = navigationId,
                        Articolo = article,
                        Articolo_Id = article.Id,
                        LastUpdateVersion = 1,
                        RadiceNavigazione = navigationRoot,
                        RadiceNavigazione_Id = navigationRoot.Id,
                        Parent = parent,
                        Parent_Id = parent.Id,
                        Next = previous,
                        Next_Id = previous?.Id
                    };
                    // Updating previous here makes the next folder row at this level point back to
                    // this node.
                    previous = navigation;
                    dataExchange.Navigazione.Lista.Add(navigation);

                    // The folder row's id column serves both as the key for its contained articles
                    // and as the folderId of the recursive call.
                    var containedArticles = SqlAccess.getTable(
                        string.Format(StringResources.GetString(38063), 
                            dataRow.Field<long>(StringResources.GetString(5668))));

                    // Holds the last child node created for this folder, or null when none is
                    // linked.
                    Navigazione navigazione = null;

                    // If the query returns null, the lifted comparison null > 0 is false, so the
                    // block is skipped just as for an empty table.
                    if (containedArticles?.Rows.Count > 0)
                    {
                        foreach (DataRow containedArticleRow in containedArticles.Rows)
                        {
                            var matcher = new ArticleCodeMatcher { Row = containedArticleRow };
                            var childNavigationId = Guid.NewGuid();
                            // Only articles already in the exchange list can match, including
                            // folder articles created earlier in this import; the first match
                            // wins.
                            var childArticle = dataExchange.Articolo.Lista
                                .FirstOrDefault(matcher.MatchesArticleCodeAlternate);

                            // Rows with no matching article are skipped without a node, so they do
                            // not break the Next chain.
                            if (childArticle != null)
                            {
                                var childNavigation = new Navigazione
                                {
                                    Id = childNavigationId,
                                    Articolo = childArticle,
                                    Articolo_Id = childArticle.Id,
                                    Parent = navigation,
                                    Parent_Id = navigation.Id,
                                    Next = navigazione,
                                    Next_Id = navigazione?.Id,
                                    RadiceNavigazione = navigationRoot,
                                    RadiceNavigazione_Id = navigationRoot.Id
                                };
                                dataExchange.Navigazione.Lista.Add(childNavigation);
                                // The last child node is passed as previous to the recursive call,
                                // so the subfolders' chain continues on from the contained-article
                                // nodes under the same parent.
                                navigazione = childNavigation;
                            }
                        }
                    }

                    // Recursive call for subfolders
                    ImportNavigationTree(
                        dataExchange,
                        navigationRoot,
                        dataRow.Field<long>(StringResources.GetString(5668)),
                        navigation,
                        navigazione);
                }
            }
        }
    }
}
