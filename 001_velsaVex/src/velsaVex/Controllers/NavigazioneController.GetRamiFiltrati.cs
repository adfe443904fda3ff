/*
 * Searches articles inside the price lists of an offer and returns them as navigation entries with
 * prices. It first resolves the ListinoOfferta and its offer. It then loads either every
 * ListinoOfferta of that offer (MultiBrand) or just this one. From markers in filtro.Query and the
 * ids of those lists or their trees it builds one raw SQL batch, runs it three times and merges
 * the article sets. Each loaded ListinoOfferta is then passed with the merged articles to
 * LoadNavigazioniWithPrices, and the outputs are concatenated. A missing offer or any exception
 * yields null.
 */
using velsaVex.DAL;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Entity;
using System.Diagnostics.Contracts;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Models.Navigazione>
    {
        /// <summary>
        /// All four path segments bind to the method parameters, and the filter object comes from
        /// the request body.
        /// </summary>
        [System.Web.Http.Route("api/Navigazione/GetRamiFiltrati/{idLingua}/{idListinoOfferta}/{idRadice}/{MultiBrand}")]
        [System.Web.Http.HttpPost]
        /// <summary>
        /// Recupero rami filtrati (e articoli filtrati)
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="idLingua"></param>
        /// <param name="idListinoOfferta"></param>
        /// <param name="idRadice"></param>
        /// <param name="MultiBrand"></param>
        /// <returns></returns>
        public List<Models.Navigazione> GetRamiFiltrati([System.Web.Http.FromBody] Models.ObjQuery filtro, Guid idLingua, Guid idListinoOfferta, Guid idRadice, bool MultiBrand)
        {
            try
            {
                new DataExchange.DataExchangeWriteLog
                {
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh,
                    ProcessName = "NavigazioneController.GetRamiFiltrati",
                    ErrorMessage = "",
                }.AddLog();

                // This flag decides how the batch is built: tblArticoloListino with a temp table
                // keyed by article, or tblArticoloSearchIn with a table variable.
                var SearchInListino = db.SearchInListino;

                // Offerta is included so the next check can read it; an unknown id or a list
                // without an offer returns null.
                var lo = db.ListiniOfferte.AsNoTracking().Include(x => x.Offerta).FirstOrDefault(x => x.Id == idListinoOfferta);

                if (lo?.Offerta == null)
                {
                    return null;
                }

                List<Models.ListinoOfferta> firstListino = new List<Models.ListinoOfferta>();

                // MultiBrand widens the set to every ListinoOfferta sharing lo's offer. Both
                // branches eagerly load the same graph because the loops below read Listino,
                // ListinoCosto, their Albero and their prices from untracked entities.
                if (MultiBrand)
                {
                    firstListino = db.ListiniOfferte.AsNoTracking().
                        Include(x => x.Listino.Prezzi)
                        .Include(x => x.Listino.RifIdBrand.Parent)
                        .Include(x => x.ListinoCosto.Prezzi)
                        .Include(x => x.ListinoCosto.RifIdBrand.Parent)
                        .Include(x => x.Listino.Albero)
                        .Include(x => x.ListinoCosto.Albero)
                        .Where(x => x.Offerta.Id == lo.Offerta.Id).ToList();
                }
                else
                {
                    firstListino = db.ListiniOfferte.AsNoTracking().
                        Include(x => x.Listino.Prezzi)
                        .Include(x => x.Listino.RifIdBrand.Parent)
                        .Include(x => x.ListinoCosto.Prezzi)
                        .Include(x => x.ListinoCosto.RifIdBrand.Parent)
                        .Include(x => x.Listino.Albero)
                        .Include(x => x.ListinoCosto.Albero)
                        .Where(x => x.Id == lo.Id).ToList();
                }

                string query = "";
                bool SearchInTag = false;

                List<string> SearchInDescription = new List<string>();

                // Marker checks ignore case through ToUpper, and each marker adds
                // tblArticoloSearchIn_ table suffixes. [TAG] also sets SearchInTag, so the final
                // select requires a non-empty Tag. A null Query throws here and ends in the catch,
                // returning null.
                if (filtro.Query.ToUpper().Contains("[TAG]"))
                {
                    SearchInDescription.Add("Cod");
                    SearchInTag = true;
                }

                if (filtro.Query.ToUpper().Contains("[DES]"))
                {
                    SearchInDescription.Add("AmbitoUso"); //Articolo.Des
                }

                // [PLUS] adds everything [DES+] adds plus ProdCorrelatiOpz; e.g. "[des][plus]"
                // yields AmbitoUso plus six more tables.
                if (filtro.Query.ToUpper().Contains("[DES+]") || filtro.Query.ToUpper().Contains("[PLUS]"))
                {
                    SearchInDescription.Add("TecnologieImpiegate");
                    SearchInDescription.Add("CaratteristicheTecniche");
                    SearchInDescription.Add("NoteCommerciali");
                    SearchInDescription.Add("PuntiForzaCompetitor");
                    SearchInDescription.Add("AccessoriProposti"); //ProdcorrelatiProponi

                    if (filtro.Query.ToUpper().Contains("[PLUS]"))
                    {
                        SearchInDescription.Add("ProdCorrelatiOpz"); //ProdccorrelatiOpzionali
                    }
                }

                if (SearchInListino)
                {
                    query = @"
                    DROP TABLE IF EXISTS #ArticoloGestioneFiltro;
                    CREATE TABLE #ArticoloGestioneFiltro (
                            RifArticoloGestione INT NOT NULL,
                            PRIMARY KEY (RifArticoloGestione))
                     WITH (DATA_COMPRESSION=PAGE);
                     INSERT INTO #ArticoloGestioneFiltro (RifArticoloGestione) ";
                }
                else
                {
                    query = "DECLARE @tblArticoloFiltro TABLE ([Id] [INT]); INSERT INTO @tblArticoloFiltro (Id) ";
                }

                using (var list = SearchInDescription.GetEnumerator())
                {
                    bool firstSearch = true;
                    while (list.MoveNext())
                    {
                        var l = list.Current;
                        // firstSearch keeps UNION off the first select. E.g. Cod then AmbitoUso
                        // gives "... SELECT Id FROM tblArticoloSearchIn_Cod WITH (NOLOCK) UNION
                        // SELECT Id FROM tblArticoloSearchIn_AmbitoUso WITH (NOLOCK)".
                        query = string.Format("{0} {2}SELECT Id FROM tblArticoloSearchIn_{1} WITH (NOLOCK) ", query, l, firstSearch ? "" : "UNION ");
                        firstSearch = false;
                    }
                }

                if (SearchInListino)
                {
                    string idListinos = "";
                    foreach (var listino in firstListino)
                    {
                        // Both the sale list id and the cost list id of every loaded
                        // ListinoOfferta go into the IN list; e.g. two ids give "'id1','id2'" once
                        // the trailing comma is trimmed.
                        if (listino.Listino != null)
                        {
                            idListinos += "'" + listino.Listino.Id.ToString() + "',";
                        }
                        if (listino.ListinoCosto != null)
                        {
                            idListinos += "'" + listino.ListinoCosto.Id.ToString() + "',";
                        }
                    }
                    idListinos = idListinos.TrimEnd(',').TrimStart(' ');
                    // When filtro.Query is non-empty, its text, markers included, is appended as
                    // it stands after AND.
                    query = string.Format("{0} SELECT RifIdArticoloGestione FROM tblArticoloListino WITH (NOLOCK) WHERE RifIdListino IN ({1}) {2} {3}", query, idListinos, SearchInTag ? " AND Tag != '' " : "", string.IsNullOrEmpty(filtro.Query) ? "" : " AND " + filtro.Query);
                }
                else
                {
                    string idAlberos = "";
                    foreach (var listino in firstListino)
                    {
                        // Only one tree per ListinoOfferta is taken here: the cost list's tree is
                        // used only when there is no sale list.
                        if (listino.Listino != null)
                        {
                            idAlberos += "'" + listino.Listino.Albero.Id.ToString() + "',";
                        }
                        else if (listino.ListinoCosto != null)
                        {
                            idAlberos += "'" + listino.ListinoCosto.Albero.Id.ToString() + "',";
                        }
                    }
                    idAlberos = idAlberos.TrimEnd(',').TrimStart(' ');

                    // HasListino=1 keeps only articles flagged as having a list, within the
                    // collected trees.
                    query = string.Format("{0} SELECT Id FROM tblArticoloSearchIn WITH (NOLOCK) WHERE HasListino=1 AND RifIdAlbero IN ({1}) {2} {3}", query, idAlberos, SearchInTag ? " AND Tag != '' " : "", string.IsNullOrEmpty(filtro.Query) ? "" : " AND " + filtro.Query);
                }

                //Recupero Articoli
                //Getto Sempre la query in inglese
                var ArticoliFiltered = db.Articoli.SqlQuery(query, idLingua).AsNoTracking();
                // The same batch runs once with idLingua and once with the default language id as
                // its parameter. Neither query executes until the ToList below.
                var ArticoliFilteredFinal = db.Articoli.SqlQuery(query, IQuoteContext.LangDefault.Id).AsNoTracking();

                // Union keeps the first occurrence and drops later articles that ArticoloComparer
                // treats as equal.
                var ArticoliUnion = ArticoliFiltered.Union(ArticoliFilteredFinal, new ArticoloComparer());

                query = query.Replace(" /*AND Tag = 0*/ ", "");

                // A third run of the batch passes no parameter, and its rows are merged the same
                // way.
                var ArticoliFiltered3 = db.Articoli.SqlQuery(query).AsNoTracking();

                var AllArticoli = ArticoliUnion.Union(ArticoliFiltered3, new ArticoloComparer());

                // Enumerating here executes all three queries; each article is wrapped in a
                // Navigazione with only Articolo set.
                var ArticoliSelected = AllArticoli.Select(x => new Models.Navigazione { Articolo = x }).ToList();

                //Ciclo lo smartMenu per ogni listino Offerta

                List<Models.Navigazione> tmpNav = new List<Models.Navigazione>();
                foreach (var smartMenu in firstListino)
                {
                    // Every ListinoOfferta receives the full article list. Null results are
                    // skipped, and entries repeated across lists are not removed here.
                    var t = LoadNavigazioniWithPrices(ArticoliSelected, smartMenu, idLingua, Models.TipoArticolo.Articolo, filtro.FilterOnTag, filtro.TagList, MultiBrand);
                    if (t != null)
                    {
                        tmpNav.AddRange(t);
                    }
                }

                // This exit log pairs with the entry log at the same level and process name, so
                // the two bracket the call.
                new DataExchange.DataExchangeWriteLog
                {
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh,
                    ProcessName = "NavigazioneController.GetRamiFiltrati",
                    ErrorMessage = "",
                }.AddLog();

                return tmpNav;
            }
            catch (Exception ee)
            {
                // Every failure is logged with code 3305 and its message, and then returns null.
                // Callers get the same result as for a missing offer.
                new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 3305,
                    ErrorMessage = ee.Message
                }.AddLog();

                return null;
            }
        }
    }
}
