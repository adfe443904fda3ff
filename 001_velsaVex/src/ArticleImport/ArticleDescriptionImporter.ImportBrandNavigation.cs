using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Funzione di importazione testate della XML Fiera
        /// </summary>
        internal int ImportBrandNavigation(System.Data.DataTable importTable, velsaVex.DAL.IQuoteContext context, velsaVex.Models.Brand brand, Guid? logSessionId)
        {
            int errorCount = 0;
            try
            {
                if (brand == null || context == null)
                {
                    // Without a brand or context, start, error and end are each logged twice, once
                    // to the session log and once to the default log. The method returns before
                    // the end logging below.
                    new DataExchangeWriteLog(logSessionId, null, true)
                    {
                        ErrorID = 2000,
                        ProcessName = "Funzione ImportTestate",
                        ErrorMessage = "Avvio funzione importazione testate",
                        parameters = "Brand:" + (brand?.Descrizione == null ? "" : brand.Descrizione)
                    }.WriteLogEntry();
                    new DataExchangeWriteLog(logSessionId, null, true)
                    {
                        ProcessName = "Funzione ImportTestate",
                        ErrorID = 5164,
                        ErrorMessage = "Errore Function ImportTestate] Brand:" + (brand == null) + " Context:" + (context == null)
                    }.WriteLogEntry();
                    new DataExchangeWriteLog(logSessionId, null, true)
                    {
                        ErrorID = 20000,
                        ProcessName = "Funzione ImportTestate",
                        ErrorMessage = "Termine Funzione importazione testate"
                    }.WriteLogEntry();
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 2000,
                        ProcessName = "Funzione ImportTestate",
                        ErrorMessage = "Avvio funzione importazione testate",
                        parameters = "Brand:" + (brand?.Descrizione == null ? "" : brand.Descrizione)
                    }.WriteLogEntry();
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Funzione ImportTestate",
                        ErrorID = 5164,
                        ErrorMessage = "Errore Function ImportTestate] Brand:" + (brand == null) + " Context:" + (context == null)
                    }.WriteLogEntry();
                    new DataExchangeWriteLog
                    {
                        ErrorID = 20000,
                        ProcessName = "Funzione ImportTestate",
                        ErrorMessage = "Termine Funzione importazione testate"
                    }.WriteLogEntry();
                    // The result is 0 on success and 2 on any failure, never the error count
                    // itself.
                    return 2;
                }
                var parentDescription = brand.Parent == null ? "" : brand.Parent.Descrizione;

                NavigazioneTestata navigationHeader = context.NavigazioniTestate.AsNoTracking().FirstOrDefault(header => header.Brand_Id == brand.Id);
                if (navigationHeader == null)
                {
                    navigationHeader = new NavigazioneTestata()
                    {
                        Id = Guid.NewGuid(),
                        Brand_Id = brand.Id,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                }
                // The header comes from an AsNoTracking query, so this only sets the version on
                // the copy placed in the exchange list. Nothing is saved here.
                navigationHeader.LastUpdateVersion = brand.LastUpdateVersion;//EF - passa => serve per essere certi di eseguire l'update

                // The header is recorded whether it was found or newly created.
                CurrentExchange.NavigazioneTestata.Lista.Add(navigationHeader);//Aggiungo testata di navigazione alla lista dell'istanza AppData


                //Recupero le testate dalla tabella Import
                var groups = importTable.AsEnumerable().GroupBy(row => row.Field<string>("ArticleCode_Level1")).ToList()
                    .OrderBy(group => group.Key).ToList();//Raggruppo per ArticleCode_Level1 e ordino in modo crescente per capire se c'è un ecode di una testata

                // Rows with an empty or blank level-1 code are left out.
                groups.RemoveAll(group => string.IsNullOrWhiteSpace(group.Key));//Cancello la riga con codice primo livello vuoto ( ci sono solo interruzioni di riga nel file)
                // Groups are sorted ascending and then reversed, so they are handled in descending
                // key order. Each navigation created becomes the nextNavigation of the following
                // call, so the chain comes out ascending. For example, keys A, B, C are handled as
                // C, B, A, giving B.Next_Id = C and A.Next_Id = B.
                groups.Reverse();//Inverto l'ordine dell'array

                //Recupero tutti gli ecode già presenti su tabella Articolo e sono delle testate (Type = 0)
                var existingHeaders = context.Articoli.AsNoTracking().Where(article => article.RifBrand_Id == brand.Id && article.Type == TipoArticolo.Articolo).Distinct().ToDictionary(article => article.Cod, article => article);

                //Faccio l'import dei dati delle testate (Type = 0), sarà eseguita la funzione richiamata che a sua volta richiamerà i vari import dei record certi e ormai comstanti alle navigazioni
                //navStg e nav saranno null nell'import delle testate
                ImportGroups(groups, importTable, CurrentExchange, navigationHeader, context, brand.LastUpdateVersion.GetValueOrDefault(), existingHeaders, 1, null, null, ref errorCount, logSessionId);//Import dei dati delle testate


            }
            catch (Exception ex)
            {
                // Any exception outside ImportGroups adds one error and still falls through to the
                // end logging.
                errorCount++;
                if (logSessionId.HasValue)
                {
                    new DataExchangeWriteLog(logSessionId, null, true)
                    {
                        ProcessName = "Funzione ImportTestate",
                        ErrorID = 5181,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = "Funzione ImportTestate",
                    ErrorID = 5181,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }

            if (logSessionId.HasValue)
            {
                new DataExchangeWriteLog(logSessionId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = "Funzione ImportTestate",
                    ErrorMessage = "Termine Funzione importazione testate"
                }.WriteLogEntry();
            }

            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "Funzione ImportTestate",
                ErrorMessage = "Termine Funzione importazione testate"
            }.WriteLogEntry();


            // The error count is turned into the status 0 or 2.
            if (errorCount > 0)
                return 2;
            else
                return errorCount;
        }

        /// <summary>
        /// Funzione ricorsiva dell'import dati. Funzione base per l'import di testata, prodotti sezioni e sottosezioni
        /// </summary>
        /// <param name="childArticles">I dati da inserire/aggiornare</param>
        /// <param name="importTable">Datatable generale da poter selezionare</param>
        /// <param name="navigationHeader">Navigazione testata</param>
        /// <param name="context">Context database iQuote</param>
        /// <param name="brandVersion">Versione Brand, serve per il versioning (RiferimentoVersionbrand)</param>
        /// <param name="level">LIVELLO di IMPORT 1 per testate, 2 per prodotti e sezioni di primo livello, 3 per prodotti e sezioni di secondo livello</param>
        /// <param name="parentNavigation">Navigazione padre</param>
        /// <param name="nextNavigation">Navigazione successiva</param>
        /// <param name="errorCount">ErrorCount</param>
        private void ImportGroups(List<IGrouping<string, DataRow>> childArticles, System.Data.DataTable importTable, velsaVex.DataExchange.DataExchange exchange, NavigazioneTestata navigationHeader, velsaVex.DAL.IQuoteContext context, int brandVersion, IDictionary<string, Articolo> existingArticles, int level, Navigazione parentNavigation, Navigazione nextNavigation, ref int errorCount, Guid? logSessionId)
        {
            try
            {
                // Holds the last navigation created at this level. It is passed on as the "next"
                // of the following group, and a null result leaves the following Next_Id null.
                Navigazione currentNavigation = nextNavigation;
                foreach (var group in childArticles)//Inserisco le testate (Type = 0)
                {
                    //Il primissmo ciclo genera la navigazione di primo livello, quindi la testata, prodotti e sezioni dipendono da essa
                    //parentNavigation corrisponde alla navigazione padre (definita prima del richiamo di questa funzione)
                    //currentNavigation corrisponde alla navigazione successiva, aggiornata a ogni ciclo con la navigazione appena generata
                    currentNavigation = FindOrCreateNavigation(parentNavigation, currentNavigation, navigationHeader, group.FirstOrDefault(), brandVersion, context, level, ref errorCount);

                    // A null navigation, meaning an existing match or a failure, is not added to
                    // the exchange list.
                    if (currentNavigation!=null) exchange.Navigazione.Lista.Add(currentNavigation);//Aggiungo la navigazione alla lista di navigazioni dell'istanza di AppData

                    List<DataRow> rows = null;
                    //Se il livello di import è minore di 3, recupero le righe con code di primo livello uguale (per i prodotti e le soniddette sezioni di primo livello)
                    //Se il lvello è uguale e maggiore di 3, in questo caso recupero i prodotti di secondo livello dalle righe delle sezioni di secondo livello (dove il livello di import è definito sempre maggiore di 2)
                    if (level < 3)
                        rows = importTable.Select(string.Format("ArticleCode_Level{0} = '{1}' AND ArticleCode_Level{2} is null AND ArticleCode_Level{2} is null AND ArticleCode_Level{2} is null AND ArticleCode_Level{2} is null", level, group.Key?.Replace("'", "''"), level + 1)).ToList();
                    else
                        rows = group.ToList();

                    // The rows are reversed as well, matching the descending order used for the
                    // groups.
                    rows.Reverse();

                    Navigazione childNavigation = null;
                    //currentNavigation è la navigazione appena generata, è il primo dei prodotti/sezioni di primo livello
                    //Se è null sono nel caso in cui il braching è term perchè gà esistente, quindi non ci sono da generare navigazioni
                    childNavigation = ImportNavigation(rows, existingArticles, exchange, currentNavigation, brandVersion, navigationHeader, ref errorCount);


                    if (level < 3)//Se siamo a livello di testata o primo livello (e non uguale a zero perchè stiamo generando una testata) avviò il mirroring per reperire gli articoli di secondo livello
                    {
                        DataRow[] childRows = importTable.Select(string.Format("ArticleCode_Level{0} = '{1}' and ArticleCode_Level{2} is not null", level, group.Key?.Replace("'", "''"), level + 1));//Prendo tutti i code di secondo livello
                        // CopyToDataTable throws on an empty sequence, so an empty clone with the
                        // same columns stands in when there are no child rows.
                        DataTable childTable = childRows.Length > 0 ? childRows.CopyToDataTable() : importTable.Clone();

                        // The level is raised only for the recursive call and lowered again at
                        // 204, because the remaining groups of this loop must keep using the
                        // current level.
                        level++;
                        // Child groups come from this group's rows, while the recursion searches
                        // childTable, which holds only rows that have a code at the next level.
                        var childGroups = group.GroupBy(row => row.Field<string>(string.Format("ArticleCode_Level{0}", level))).ToList()
                            .OrderBy(childGroup => childGroup.Key).ToList();//Raggruppo per articlecode_level e ordino la riga per capire se esiste la testata

                        // Rows with no code at the new level are left out before recursing.
                        childGroups.RemoveAll(childGroup => string.IsNullOrWhiteSpace(childGroup.Key));//Cancello la riga con codice Articlecode_level vuoto ( ci sono solo interruzioni di riga nel file)
                        if (childGroups.Count() > 0)
                        {
                            //Faccio la rucorsione della funzione (attraverso la variabile level) per inserire le sezioni di secondo livello
                            childGroups.Reverse();
                            // The recursion stops by itself: once the level reaches 3 the level <
                            // 3 branch no longer runs.
                            ImportGroups(childGroups, childTable, exchange, navigationHeader, context, brandVersion, existingArticles, level, currentNavigation, childNavigation, ref errorCount, logSessionId);
                        }
                        level--;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends every remaining group at this level and adds one error. Groups
                // already recorded in the exchange lists stay there.
                errorCount = errorCount + 1;
                if (logSessionId.HasValue)
                {
                    new DataExchangeWriteLog(logSessionId, null, true)
                    {
                        ProcessName = "Funzione ImportTestate",
                        ErrorID = 5166,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = "Funzione ImportTestate",
                    ErrorID = 5166,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

        private Navigazione FindOrCreateNavigation(Navigazione parentNavigation, Navigazione nextNavigation, NavigazioneTestata navigationHeader, DataRow row, int brandVersion, velsaVex.DAL.IQuoteContext context, int level, ref int errorCount)
        {
            Navigazione result = null;
            try
            {
                //Testata già presente
                if (CurrentExchange.Navigazione.Lista.Where(navigation => navigation.Parent_Id == parentNavigation?.Id && navigation.Next_Id == nextNavigation?.Id).FirstOrDefault() == null)
                {
                    Articolo article = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = velsaVex.Models.TipoArticolo.Sezione,
                        RifBrand_Id = CurrentExchange.Brand.Id,
                        LastUpdateVersion = brandVersion,
                    };

                    // The article is recorded before ImportDescription runs. If that call throws,
                    // the article stays in the list and no navigation is created for it.
                    CurrentExchange.Articolo.Lista.Add(article);
                    ImportDescription(row, article, brandVersion, level, ref errorCount);


                    Navigazione navigation = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = navigationHeader.Id,
                        Articolo_Id = article.Id,
                        Parent_Id = parentNavigation?.Id,
                        Next_Id = nextNavigation?.Id
                    };
                    result = navigation;
                }
            }
            catch (Exception ex)
            {

                errorCount = errorCount + 1;
                // Failures here are written only to the default log, not to the session log, and
                // null is returned.
                new DataExchangeWriteLog()
                {
                    ProcessName = "Funzione ImportTestate",
                    ErrorMessage = string.Format("i {0} manuf {1} namuf {2} error:{3}", row.Field<string>("ArticleCode_Level1"), row.Field<string>("Code_ManufacturerFK"), row.Field<string>("Name_Manufacturer"), ex.Message)
                }.WriteLogEntry();
                return null;
            }

            return result;
        }
    }
}
