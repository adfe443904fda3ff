/*
 * Builds a brand's three-level navigation tree from a DataTable into the in-memory lists of
 * CurrentExchange; db is only queried, for the brand's existing navigation header and its section
 * articles. ImportBrandData checks its inputs, then reuses or creates the header.
 * AddNavigationLevel recurses over the Codice, Codice2 and Codice3 columns, and for each distinct
 * code CreateNavigationNode makes a new section article, its description (through
 * AddArticleDescription) and a navigation node. At level three, BuildNavigationChain adds leaf
 * nodes that point to articles already in db. Sibling nodes are linked through Next_Id, and
 * failures are counted in a shared ref errCount.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange.Ixmelix
{
    public partial class IxmelixDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 2 when Brand or db is null or when any error was counted, otherwise 0. An
        /// exception thrown outside the try block, such as from the database queries, propagates to
        /// the caller.
        /// </summary>
        internal int ImportBrandData(DataTable dt, IQuoteContext db, Guid? currentThreadId)
        {
            if (CurrentExchange.Brand == null || db == null)
            {
                new DataExchangeWriteLog(currentThreadId)
                {
                    ErrorID = 2000,
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorMessage = "",
                    parameters = (CurrentExchange.Brand?.Descrizione ?? "null")
                }.WriteLogEntry();

                new DataExchangeWriteLog(currentThreadId)
                {
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorID = 5490,
                    ErrorMessage = "Parametro nullo: de.Brand == null - " + (CurrentExchange.Brand == null)+"; db == null - "+(db == null)
                };

                new DataExchangeWriteLog(currentThreadId)
                {
                    ErrorID = 20000,
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorMessage = "FINE"
                }.WriteLogEntry();

                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorMessage = "",
                    parameters = (CurrentExchange.Brand?.Descrizione ?? "null")
                }.WriteLogEntry();

                new DataExchangeWriteLog()
                {
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorID = 5490,
                    ErrorMessage = "Parametro nullo: de.Brand == null - " + (CurrentExchange.Brand == null) + "; db == null - " + (db == null)
                };

                new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorMessage = "FINE"
                }.WriteLogEntry();

                return 2;
            }
            ThreadManagerController.SetStatus(currentThreadId, "Elaborazione struttura Gruppi/Modelli");
            ThreadManagerController.UpdateMainProgress(currentThreadId, 0d);
        
            // Start and end markers are logged twice: once tied to the thread when there is one,
            // and once with no thread id.
            if (currentThreadId != null)
            {
                new DataExchangeWriteLog(currentThreadId)
                {
                    ErrorID = 2000,
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorMessage = "",
                    parameters = CurrentExchange.Brand.Descrizione
                }.WriteLogEntry();
            }

            new DataExchangeWriteLog()
            {
                ErrorID = 2000,
                ProcessName = "Man.Controller.ImportGMT",
                ErrorMessage = "",
                parameters = CurrentExchange.Brand.Descrizione
            }.WriteLogEntry();

            // The header is read with AsNoTracking, so db does not track it; the LastUpdateVersion
            // set below is carried only by the copy added to
            // CurrentExchange.NavigazioneTestata.Lista.
            var old_NavigazioneTestata = db.NavigazioniTestate.Where(n => n.Brand_Id == CurrentExchange.Brand.Id).AsNoTracking().FirstOrDefault();

            // With no stored header for the brand, a new one with a fresh Guid is used. Either
            // way, its Id becomes RadiceNavigazione_Id for every node built below.
            if (old_NavigazioneTestata == null)
            {
                old_NavigazioneTestata = new NavigazioneTestata()
                {
                    Id = Guid.NewGuid(),
                    Brand_Id = CurrentExchange.Brand.Id
                };
            }
            old_NavigazioneTestata.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;

            // The lookup loaded next holds only this brand's section-type articles, keyed by
            // Codice, and BuildNavigationChain resolves leaf codes against it. ToDictionary throws
            // if two of them share a Codice, and this happens before any try block.
            CurrentExchange.NavigazioneTestata.Lista.Add(old_NavigazioneTestata);

            // Recupero la struttura della tabella Articoli Per la mia Brand e nessun figlio
            IDictionary<string, Articolo> articolosR = db.Articoli.Where(a => a.RifBrand_Id == CurrentExchange.Brand.Id && a.Type == TipoArticolo.Sezione).AsNoTracking().ToDictionary(a => a.Codice, a => a);

            int errCount = 0;
            //-----------------------------------------
            //     livello 0: GRUPPI
            //-----------------------------------------
            var rows = dt.Select(string.Format("{0} IS NOT NULL", "Codice")).ToList();
            // Only rows with a non-null Codice take part. Level one groups directly on the
            // "Codice" column, while leaf codes are read through tabellaArticoloMapping["Codice"].
            IEnumerable< IGrouping<string, DataRow>> grppi0 = rows.GroupBy(r => r.GetString(WriteModalityBuilder.tabellaArticoloMapping["Codice"]));
           
            try
            {
                // Recursion starts at level 1 with no parent, so top-level nodes get a null
                // Parent_Id.
                AddNavigationLevel(rows, articolosR, 1, null, old_NavigazioneTestata, ref errCount);
            }
            catch (Exception ex)
            {

                // An exception escaping the recursion overwrites the running count with 1. Nodes
                // and articles already added to CurrentExchange lists stay there.
                errCount = 1;
            }

            if (currentThreadId != null)
            {
                new DataExchangeWriteLog(currentThreadId)
                {
                    ErrorID = 20000,
                    ProcessName = "Man.Controller.ImportGMT",
                    ErrorMessage = "FINE"
                }.WriteLogEntry();
            }

            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "Man.Controller.ImportGMT",
                ErrorMessage = "FINE"
            }.WriteLogEntry();

            // Any nonzero count becomes 2, so 0 is returned only when no error was counted.
            if (errCount != 0)
            {
                return 2;
            }

            return errCount;
        }
        /// <summary>
        /// Adds one node per distinct code at this level, chains the nodes as siblings, then
        /// recurses into each group's rows until level 3.
        /// </summary>
        private void AddNavigationLevel(List<DataRow> rows, IDictionary<string, Articolo> articoloToDictionary, int level, velsaVex.Models.Navigazione parentNavigazioneCorrente, NavigazioneTestata original_RadiceNavigazione, ref int errCount)
        {
            string levelTableName = "";
            // Maps the level to the column to group on. Levels outside 1 to 3 leave an empty
            // column name, but this code only ever calls with 1, 2 or 3.
            switch (level)
            {
                case 1:
                    levelTableName = "Codice";
                    break;
                case 2:
                    levelTableName = "Codice2"; 
                    break;
                case 3:
                    levelTableName = "Codice3";
                    break;
                default: break;
            }

            Navigazione paginaCorrente = null;

            // Prendo i codici di articolo
            IEnumerable<IGrouping<string, DataRow>> grppi = rows.GroupBy(r => r.GetString(levelTableName));
            // Example: rows (G1,M1,V1), (G1,M1,V2) and (G1,M2,V3) give one level-1 node G1, two
            // level-2 nodes M1→M2 under it, then V1→V2 under M1 and V3 under M2.
            foreach (var g in grppi)
            {
                velsaVex.Models.Navigazione navigazioneCorrente = CreateNavigationNode(parentNavigazioneCorrente, null, original_RadiceNavigazione, g.Key, ref errCount);

                if (navigazioneCorrente != null)
                {
                    // The previous sibling's Next_Id is pointed at this node. A null node from a
                    // failed creation is skipped, so its predecessor links to the next node that
                    // succeeds.
                    if (paginaCorrente != null)
                    {
                        paginaCorrente.Next_Id = navigazioneCorrente.Id;
                    }

                    // La aggiungo
                    CurrentExchange.Navigazione.Lista.Add(navigazioneCorrente);


                    // Only this group's rows go down a level, so child codes are grouped within
                    // their parent code.
                    if (level < 3)
                    {
                        
                        AddNavigationLevel(g.ToList(), articoloToDictionary, level + 1, navigazioneCorrente, original_RadiceNavigazione, ref errCount);
                    }

                    // At the deepest level, each row's mapped Codice becomes a leaf node under
                    // this level-3 node.
                    if (level == 3)
                    {
                        List<string> tList = g.ToList().Select(r => r.GetString(WriteModalityBuilder.tabellaArticoloMapping["Codice"])).ToList();
                        Navigazione articlesList = BuildNavigationChain(tList, articoloToDictionary, CurrentExchange, navigazioneCorrente, original_RadiceNavigazione, ref errCount);
                       
                    }

                    // Updated only after a successful node, which keeps the sibling chain free of
                    // gaps.
                    paginaCorrente = navigazioneCorrente;
                }
            }

            return;
        }
        /// <summary>
        /// Creates a new section article named by codice and a navigation node for it. On any
        /// exception it logs, increments errCount and returns null.
        /// </summary>
        private Navigazione CreateNavigationNode(Navigazione parentNavigazioneCorrente ,
                                                        Navigazione nextNavigazione,
                                                        NavigazioneTestata original_RadiceNavigazione,
                                                        string codice,
                                                        ref int errCount
                                                        )
        {
            Navigazione navigazioneCorrente = null;
            try
            {
                // The article is added to the exchange before its description and node are built.
                // If a later step throws, the article stays in the list with no node pointing to
                // it.
                Articolo articoloSezione = new Articolo()
                {
                    Id = Guid.NewGuid(),
                    Type = TipoArticolo.Sezione,
                    RifBrand_Id = CurrentExchange.Brand.Id,
                    LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion
                };
                // Lo Aggiunto
                CurrentExchange.Articolo.Lista.Add(articoloSezione);

                // Creo la descrizione 
                AddArticleDescription(codice, articoloSezione, ref errCount);
                // Every caller in this code passes null for nextNavigazione; Next_Id is set later
                // by AddNavigationLevel when the next sibling is created.
                navigazioneCorrente = new velsaVex.Models.Navigazione()
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione_Id = original_RadiceNavigazione.Id,
                    Articolo_Id = articoloSezione.Id,
                    Parent_Id = parentNavigazioneCorrente?.Id,
                    Next_Id = nextNavigazione?.Id
                };
            }
            catch (Exception e)
            {
                // Counts the failure so that ImportBrandData returns 2.
                errCount = errCount + 1;
                new DataExchangeWriteLog()
                {
                    ProcessName = "Ixmelix_CreateNavigazioneForSection",
                    ErrorMessage = e.Message
                }.WriteLogEntry();
                return null;
            }

            return navigazioneCorrente;
        }
        /// <summary>
        /// Adds a short description, the code itself, for the article in the language whose Codice
        /// is "1". Its exceptions are caught here, so they never reach CreateNavigationNode.
        /// </summary>
        private void AddArticleDescription(string codice, Articolo articoloCurrent, ref int errCount)
        {
            try
            {
                // With no matching language, RifLanguage_Id stays null and the description is
                // still added.
                Lingua xx = CurrentExchange.Lingua.Lista.FirstOrDefault(a => a.Codice == "1");
                var descrizione = new ArticoloDescrizione
                {
                    DescrizBreve = codice,
                    Status = articoloCurrent.Status,
                    Dataupdate = DateTime.UtcNow,
                    RifLanguage_Id = xx?.Id,               
                    RifArticolo_Id = articoloCurrent?.Id,
                    Id = Guid.NewGuid()
                };
                descrizione.LastUpdateVersion = articoloCurrent.LastUpdateVersion;
                // An empty code adds no description. A null code makes Equals throw, which the
                // catch below logs and counts.
                if (!descrizione.DescrizBreve.Equals(""))
                {
                    CurrentExchange.ArticoloDescrizione.Lista.Add(descrizione);
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeController_CompleteMarketPriceList_GenerateArticoloDescrizione",
                    ErrorMessage = e.Message,
                    ErrorID = 5167
                }.WriteLogEntry();
                // Increments the caller's count through the ref parameter, so the error shows in
                // ImportBrandData's result.
                errCount++;
            }
        }

        /// <summary>
        /// Turns leaf codes into a chain of navigation nodes under the parent, each pointing to an
        /// existing article found by code. Returns the last node created, or null.
        /// </summary>
        private Navigazione BuildNavigationChain(List<string> rowsPagine,
                                                            IDictionary<string, Articolo> articolosR,
                                                            DataExchange de,
                                                            velsaVex.Models.Navigazione parentNavigazioneCorrente,
                                                            NavigazioneTestata original_RadiceNavigazione,
                                                            ref int errCount)
        {
            Navigazione currNavigazione = null;
            Navigazione  oldNavigazione = null;
            

            try
            {
                foreach (string key in rowsPagine)
                {
                    // Codes are trimmed before lookup, so padding in the table does not prevent a
                    // match; blank codes are skipped.
                    string codice = key.Trim();
                    if (!string.IsNullOrWhiteSpace(codice))
                    {
                        Articolo article;
                        // A code with no matching section article is skipped silently, without
                        // counting an error.
                        articolosR.TryGetValue(codice, out article);

                        if (article != null)
                        {
                            // Creo la sola Navigazione
                            Navigazione navigazionePagina = new velsaVex.Models.Navigazione()
                            {
                                Id = Guid.NewGuid(),
                                RadiceNavigazione_Id = original_RadiceNavigazione.Id,
                                Articolo_Id = article.Id,
                                Parent_Id = parentNavigazioneCorrente?.Id,
                                Next_Id = null
                            };

                            currNavigazione = navigazionePagina;
                            // Links the previously created leaf to this one, so leaves form a list
                            // in row order. A code that repeats gives one node per occurrence.
                            if (oldNavigazione!=null)
                            {
                                oldNavigazione.Next_Id = currNavigazione.Id;
                            }

                            // La aggiungo
                            de.Navigazione.Lista.Add(currNavigazione);

                            oldNavigazione= currNavigazione;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeController_CompleteMarketPriceList_CreateArticoloTesto",
                    RowNumber = -1,
                    ErrorMessage = e.Message,
                    ErrorID = 5168
                }.WriteLogEntry();
                // An exception ends the loop, and leaves already added stay linked. Only one error
                // is counted, however many codes remain.
                errCount = errCount + 1;
            }
            // Callers in this code ignore the returned node; the leaves are reachable through
            // de.Navigazione.Lista.
            return currNavigazione;
        }
    }
}
