/*
 * Builds a navigation tree of sections and articles from grouped import rows, and runs a brand's
 * price-list import. ImportGroups walks grouped DataRows level by level. For each group it uses
 * GetOrCreateSection to reuse or create a section article and its node, with AddDescriptions
 * attaching per-language short descriptions. At level 2, CreateArticleNavigation chains the
 * article nodes under that section. Sibling nodes are linked through Next_Id and children through
 * Parent_Id. Each method catches its own exceptions, logs them and bumps a shared ref error
 * counter instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lapis;
using velsaVex.Models;
using System.Data.Entity;
using System.Transactions;
using System.Net.Http;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Recursively turns grouped rows into sections. nav is the parent node for this level and
        /// prev is the node that the first created section should point to as Next. The level
        /// number picks which column groups the next level, and level 2 is the deepest one that
        /// gets article nodes.
        /// </summary>
        private void ImportGroups(IEnumerable<IGrouping<string, System.Data.DataRow>> strutture, int livello, DataExchange de, NavigazioneTestata nt, IDictionary<string, Articolo> articoliDic, Navigazione nav, Navigazione prev, ref int righeInErrore, Guid? id)
        {
            try
            {
                // Groups are walked in reverse so each new section can point Next_Id at the one
                // built just before it. With groups A, B and C, C is built first (Next = incoming
                // prev), then B (Next = C), then A (Next = B), giving the chain A→B→C in the
                // original order.
                foreach (var str in strutture.Reverse())
                {
                    Navigazione n = null;
                    // prev is reassigned here and carries over to the next iteration, which is
                    // what links the siblings. A grouping always has at least one row, so
                    // FirstOrDefault supplies the row whose columns hold the section's
                    // descriptions.
                    prev = GetOrCreateSection(nav, prev, nt, str.FirstOrDefault(), ref righeInErrore, livello);
                    // GetOrCreateSection does not add new nodes to any list, so they are added
                    // here. The Contains check stops a reused node from being added twice.
                    if (prev != null && !de.Navigazione.Lista.Contains(prev))
                    {
                        #region Navigazioni
                        de.Navigazione.Lista.Add(prev);
                        #endregion
                    }

                    // Only rows with a non-null article code become article nodes. n receives the
                    // head of the chain that CreateArticleNavigation builds.
                    if (livello == 2)
                        n = CreateArticleNavigation(str.Where(x => x.Field<string>("CODICE_ARTICOLO") != null).ToList(), articoliDic, de, prev, nt, ref righeInErrore);

                    // n is only assigned at level 2 and recursion only happens below level 2, so
                    // children always start with no following sibling. The section just created
                    // becomes their parent.
                    if (livello < 2)
                    {
                        string colonna = GetLevelLabel(livello + 1);
                        var gr = str.ToList().GroupBy(f => f.Field<string>(colonna));
                        ImportGroups(gr, livello + 1, de, nt, articoliDic, prev, n, ref righeInErrore, id);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception abandons the remaining groups at this level but not the caller's
                // loop. It counts as one error row and is logged once more under the import id
                // when one is given.
                righeInErrore++;
                if (id != null)
                {
                    new DataExchangeWriteLog(id, null, true)
                    {
                        ProcessName = "DataExchangeImport.A,5",
                        ErrorID = 5965,
                        ErrorMessage = e.Message
                    }.WriteLogEntry();
                }

                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeImport.A,5",
                    ErrorID = 5965,
                    ErrorMessage = e.Message,
                }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Maps a level to the DataRow column that names its groups: 0→DESC_GDE, 1→DESC_GDA,
        /// 2→DESC_GDA1, 3→TIPO_RIG. Any other level yields an empty string.
        /// </summary>
        private string GetLevelLabel(int livello)
        {
            string t = "";
            switch (livello)
            {
                case 0:
                    t = "DESC_GDE";
                    break;
                case 1:
                    t = "DESC_GDA";
                    break;
                case 2:
                    t = "DESC_GDA1";
                    break;
                case 3:
                    t = "TIPO_RIG";
                    break;
            }
            return t;
        }

        private Navigazione GetOrCreateSection(Navigazione parent, Navigazione next, NavigazioneTestata nt, DataRow row, ref int righeInErrore, int livello)
        {
            Navigazione nReturn = null;
            try
            {
                // A node with the same parent and next ids is reused. Null ids compare equal, so a
                // top-level last sibling matches another node with both ids null.
                var exist = CurrentExchange.Navigazione.Lista.Where(n => n.Parent_Id == parent?.Id && n.Next_Id == next?.Id).FirstOrDefault();
                if (exist == null)
                {
                    // A new section is stored as an Articolo of type Sezione belonging to the
                    // exchange's brand. It carries the header's update version so it is saved
                    // alongside the other imported data.
                    Articolo art = new Articolo
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand_Id = CurrentExchange.Brand.Id,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    CurrentExchange.Articolo.Lista.Add(art);
                    // Descriptions are read from the group's first row using the column chosen by
                    // the level.
                    AddDescriptions(row, art, ref righeInErrore, livello);
                    var currNav = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = nt.Id,
                        Articolo_Id = art.Id,
                        Parent_Id = parent?.Id,
                        Next_Id = next?.Id,
                    };
                    nReturn = currNav;
                }
                else
                    nReturn = exist;
            }
            catch (Exception e)
            {
                righeInErrore++;
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeImport.A,1",
                    ErrorMessage = e.Message,
                    ErrorID = 5966
                }.WriteLogEntry();
                // On failure the caller gets null. ImportGroups then skips adding a node, and the
                // next sibling is built with Next_Id null.
                return null;
            }
            return nReturn;

        }

        /// <summary>
        /// Builds one node per row with a non-blank code, each pointing Next_Id at the node made
        /// just before it. Rows r1, r2 and r3 give r3→r2→r1, so the chain runs in reverse row
        /// order. The last node created is returned as the head, or null when no row qualifies.
        /// </summary>
        private Navigazione CreateArticleNavigation(List<DataRow> rows, IDictionary<string, Articolo> articoliDic, DataExchange de, Navigazione prev, NavigazioneTestata nt, ref int righeInErrore)
        {
            Navigazione nReturn = null;
            try
            {
                foreach (var r in rows)
                {
                    var cod = r.Field<string>("CODICE_ARTICOLO");
                    if (!String.IsNullOrWhiteSpace(cod))
                    {
                        // Codes are matched after trimming trailing spaces. When no article has
                        // the code, the node is still created with a null Articolo_Id.
                        cod = cod.TrimEnd();
                        Articolo art = null;
                        articoliDic.TryGetValue(cod, out art);
                        var nav = new Navigazione()
                        {
                            Id = Guid.NewGuid(),
                            RadiceNavigazione_Id = nt.Id,
                            Articolo_Id = art?.Id,
                            Parent_Id = prev?.Id,
                            Next_Id = nReturn?.Id,
                            LastUpdateVersion = nt.LastUpdateVersion
                        };
                        nReturn = nav;

                        // Each node is added at once, so after an exception the nodes built so far
                        // stay in the list and the partial head is returned.
                        de.Navigazione.Lista.Add(nReturn);
                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeImport.A,2",
                    RowNumber = -1,
                    ErrorMessage = e.Message,
                    ErrorID = 5970
                }.WriteLogEntry();
                righeInErrore++;
            }

            return nReturn;
        }

        /// <summary>
        /// The level selects the same column names as GetLevelLabel. Each entry of
        /// descriptionColumns pairs a key passed to ReadDescription with the language codes that
        /// share it.
        /// </summary>
        private void AddDescriptions(DataRow r, Articolo art, ref int righeInErrore, int livello)
        {
            try
            {
                string tipoDesc = "";
                switch (livello)
                {
                    case 0:
                        tipoDesc = "DESC_GDE";
                        break;
                    case 1:
                        tipoDesc = "DESC_GDA";
                        break;
                    case 2:
                        tipoDesc = "DESC_GDA1";
                        break;
                    case 3:
                        tipoDesc = "TIPO_RIG";
                        break;
                }

                foreach (var lang in descriptionColumns)
                {
                    foreach (var codice in lang.Value)
                    {
                        // When no language has this CodLapis code, the description is still stored
                        // with a null language id.
                        var language = CurrentExchange.Lingua.Lista.Where(l => l.CodLapis == codice).FirstOrDefault();
                        var desBreve = ReadDescription(TipoDescrizione.Navigazione, r, lang.Key, tipoDesc);
                        // Empty descriptions are skipped, so a section can end up with
                        // descriptions for only some languages.
                        if (!String.IsNullOrEmpty(desBreve))
                        {
                            ArticoloDescrizione descr = new ArticoloDescrizione()
                            {
                                DescrizBreve = desBreve,
                                Status = art.Status,
                                Dataupdate = DateTime.UtcNow,
                                RifLanguage_Id = language?.Id,
                                RifArticolo_Id = art?.Id,
                                Id = Guid.NewGuid(),
                                LastUpdateVersion = art.LastUpdateVersion,

                            };
                            CurrentExchange.ArticoloDescrizione.Lista.Add(descr);
                        }
                    }

                }

            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeImport.A,3",
                    ErrorMessage = e.Message,
                    ErrorID = 5968
                }.WriteLogEntry();
                righeInErrore++;
            }
        }

        /// <summary>
        /// Errors meant for the caller are returned through errors. The righeInErrore counter here
        /// is local and is not returned.
        /// </summary>
        internal void ImportBrand(DataTable t, IQuoteContext ctx, Brand b, Guid? id, ref List<string> errors)
        {
            int righeInErrore = 0;
            try
            {
                if (b.Parent != null)
                {
                    string ld = b.Parent.Descrizione;
                }

                if (b == null)
                {
                    //non c'è il brand quindi avviso
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "DataExchangeImport.A,4",
                        RowNumber = -1,
                        ErrorMessage = $"Impossibile trovare il brand {b.Descrizione}",
                    }.WriteLogEntry();
                    new DataExchangeWriteLog().WriteMessage($"Operazione terminata: {DateTime.UtcNow}");
                }

                // Only the first navigation header found for the brand is used. It is read without
                // change tracking.
                var lastNavTestatabyBrand = ctx.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == b.Id).FirstOrDefault();
                // When no header exists, the warning is logged but the import still goes on, and
                // null is passed to ImportPriceList.
                if (lastNavTestatabyBrand == null)
                {
                    //non ci sono navigazioni quindi avviso
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "DataExchangeImport.A,5",
                        RowNumber = -1,
                        ErrorMessage = $"Non sono state trovate navigazioni per il brand {b.Id}"
                    }.WriteLogEntry();
                    new DataExchangeWriteLog().WriteMessage($"Operazione terminata: {DateTime.UtcNow}");
                }

                var lingue = new List<string>();
                // Price lists are imported for Italian only.
                lingue = new List<string>()
                {
                    "IT"
                };

                // Only articles of type Wib that belong to this brand are loaded, with their brand
                // included and no tracking, and they are shared across every language pass.
                var articoliWib = ctx.Articoli.Include(a => a.RifBrand).AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == b.Id && a.Type == TipoArticolo.Wib).ToList();
                foreach (var lang in lingue)
                {
                    ImportPriceList(t, articoliWib, b, ref errors, lang, lastNavTestatabyBrand, ctx);
                }

                CurrentExchange = new DataExchange(DataExchangeType.PriceList); //viene ricreata apposta per riutilizzare il metodo per salvare i dati di conferma
                ExchangeFileWriter cs = new ExchangeFileWriter();
                // CreateBrandListino returns an error text. A non-empty one is added to the
                // caller's error list rather than thrown.
                var err = cs.CreateBrandListino(b, false, CurrentExchange, ctx, "PriceList");
                if (!String.IsNullOrEmpty(err))
                {
                    errors.Add(err);
                }
                new DataExchangeWriteLog().WriteMessage($"Operazione terminata: {DateTime.UtcNow}");
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "DataExchangeImport.A,6",
                    ErrorID = 5971,
                    ErrorMessage = e.Message
                }.WriteLogEntry();

                righeInErrore++;
            }
        }
    }
}
