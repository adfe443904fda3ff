/*
 * Builds navigation records for an article import: a section article with per-language titles
 * under a given parent, and chains of nodes that point to articles looked up by CATEID. Section
 * articles and their titles go into the lists of CurrentExchange, while item nodes go into the
 * Navigazione list of the exchange passed in. Failures are logged through DataExchangeWriteLog and
 * counted in the caller's ref counter instead of being thrown, so the caller gets null or a
 * partial result.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        /// <summary>
        /// Creates a section only when CurrentExchange has no node under the same parent (a null
        /// parent means the root) whose article is a section; otherwise it returns null. The new
        /// node gets nodePark as its Next_Id and is returned without being added to any navigation
        /// list, so the caller has to add it.
        /// </summary>
        private Navigazione AddSectionNavigation(Navigazione parent, Navigazione nodePark, NavigazioneTestata testata, DataRow row, int lastUpdateVersion, IQuoteContext contextDestination, int i, ref int totalError)
        {
            Navigazione nod = null;
            try
            {
                {
                    if (CurrentExchange.Navigazione.Lista.FirstOrDefault(x => x.Parent_Id == (parent != null ? parent.Id : null) && x.Articolo.Type == TipoArticolo.Sezione) == null)
                    {
                        Articolo art = new Articolo()
                        {
                            Id = Guid.NewGuid(),
                            Type = TipoArticolo.Sezione,
                            RifBrand_Id = CurrentExchange.Brand.Id,
                            LastUpdateVersion = lastUpdateVersion,
                        };
                        CurrentExchange.Articolo.Lista.Add(art);

                        //Insert Article Titles
                        AddArticleDescriptions(row, art, lastUpdateVersion, i, ref totalError);

                        nod = new Navigazione()
                        {
                            Id = Guid.NewGuid(),
                            RadiceNavigazione_Id = testata.Id,
                            Parent_Id = parent?.Id,
                            Next_Id = nodePark?.Id,
                            Articolo_Id = art.Id
                        };



                    }
                }

                return nod;

            }
            catch (Exception ex)
            {
                totalError++;

                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ProcessName = "PrepareHierarchyNodeNavigation";
                // The message carries the row's four SEC_TTL values so the failing section can be
                // found; totalError has already been raised.
                lg.ErrorMessage = string.Format("Errore durante l'inserimento della Navigazione\n\n" +
                    "- SEC_TTL1: {0}\n" +
                    "- SEC_TTL2: {1}\n" +
                    "- SEC_TTL3: {2}\n" +
                    "- SEC_TTL4: {3}\n" +
                    "\n{4}",
                    row.Field<string>("SEC_TTL1"),
                    row.Field<string>("SEC_TTL2"),
                    row.Field<string>("SEC_TTL3"),
                    row.Field<string>("SEC_TTL4"),
                    ex.Message);
                lg.WriteLogEntry();

                return null;
            }
        }

        /// <summary>
        /// Reads the column named "{i}_{key}" for each language entry, so for i = 2 and key IT it
        /// reads 2_IT, and adds one short description per ISO code of that entry. An exception ends
        /// the whole loop, so entries after the failing one get no title and iDescError is raised
        /// once.
        /// </summary>
        private void AddArticleDescriptions(DataRow row, Articolo art, int lastUpdateVersion, int i, ref int iDescError)
        {
            try
            {

                foreach (var item in languageColumns)
                {

                    //Check on column existency
                    try
                    {
                        // Field<string> throws when the column is absent, and a null value is
                        // turned into a throw, so both cases reach the catch and skip this entry.
                        if (row.Field<string>(string.Format("{0}_{1}", i, item.Key)) == null)
                        {
                            throw new Exception();
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    //Iso Code Translation
                    foreach (var iso in item.Value)
                    {

                        // The code cateid is matched to the language whose Codice is the text
                        // NULL; when no language matches, l.Id throws and the outer catch ends the
                        // loop.
                        Lingua l = CurrentExchange.Lingua.Lista.FirstOrDefault(x => x.Codice == (iso == "cateid" ? "NULL" : iso));

                        string campo = string.Format("{0}_{1}", i, item.Key);
                        var d = new ArticoloDescrizione()
                        {
                            DescrizBreve = row.Field<string>(campo),
                            Status = art.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage_Id = l.Id,
                            RifArticolo_Id = art.Id,
                            Id = Guid.NewGuid(),
                            LastUpdateVersion = art.LastUpdateVersion,
                        };

                        //Check if title is empty : don't insert
                        if (!d.DescrizBreve.Equals(""))
                        {
                            // Only non-empty titles are added; a title made only of spaces still
                            // counts as non-empty.
                            CurrentExchange.ArticoloDescrizione.Lista.Add(d);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ProcessName = "PrepareArticleTitles";
                lg.ErrorMessage = ex.Message;
                lg.ErrorID = 5167;
                lg.WriteLogEntry();

                iDescError++;
            }
        }

        /// <summary>
        /// Creates one node per row whose CATEID, cut to its first 50 characters, maps to a
        /// non-null article in dicArt; other rows are skipped. Each node gets nodePark as its
        /// parent and the node created just before it as Next_Id, so rows A, B, C give C to B to A,
        /// A has no next, and C is returned.
        /// </summary>
        private Navigazione BuildNavigationItems(
            List<DataRow> rows,
            IDictionary<string, Articolo> dicArt,
            velsaVex.DataExchange.DataExchange destinationDB,
            Navigazione nodePark,
            int lastUpdateVersion,
            NavigazioneTestata testata,
            ref int totalError)
        {
            Navigazione nod = null;
            try
            {
                foreach (var row in rows)
                {
                    // A null CATEID throws here, and the catch then ends the loop.
                    string sectionItem = row.Field<string>("CATEID").Length > 50 ?  row.Field<string>("CATEID").Substring(0,50) : row.Field<string>("CATEID");
                    Articolo art = null;
                    var isArticoloTrovato = dicArt.TryGetValue(sectionItem, out art);
                    if (!isArticoloTrovato || art == null)
                    {
                        continue;
                    }


                    nod = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = testata.Id,
                        Parent_Id = nodePark?.Id,
                        Next_Id = nod?.Id,
                        Articolo_Id = art.Id
                    };
                    destinationDB.Navigazione.Lista.Add(nod);

                }



            }
            catch (Exception ex)
            {
                // Nodes added before the failure stay in the list, and the last of them is still
                // returned.
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ProcessName = "PrepareHierarchyNodeNavigationByDbfSheetXLSX";
                lg.RowNumber = -1;
                lg.ErrorMessage = ex.Message;
                lg.ErrorID = 5168;
                lg.WriteLogEntry();

                totalError++;
            }
            return nod;
        }
    }
}
