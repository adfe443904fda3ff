/*
 * Builds a brand's navigation tree from an imported DataSet. Each table listed in RootTable
 * becomes a section node, optionally nested under a replacement-menu node, with one sub-node per
 * distinct Affiliazione value and one leaf per row whose CarticoloWinline matches one of the
 * brand's type-0 articles. ImportDataSet drives the walk. GetOrCreateNavigation reuses or creates
 * section nodes, adding a section Articolo and its per-language descriptions through
 * AddArticleDescriptions, and CreateArticleNavigation adds article leaves. New objects are
 * appended to the lists held by the exchange, while the context is only read; helpers log
 * exceptions, increment the shared counter passed by ref and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;

using iQuoteResources;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;
using System.Data.Entity;

namespace ArticleImport
{
    partial class AllacciamentoArticoloImporter : DataExchangeBaseController
    {
        //------------------------------------------------------------------------------------------------
        // Importazione ProductCatalog ( Cataloghi con MenuSostitutivo )
        //------------------------------------------------------------------------------------------------
        internal int ImportDataSet(DataSet ds, IQuoteContext ctx)
        {
            // Shared by ref with every helper; any nonzero count makes the method return 2,
            // otherwise it returns 0.
            int errori = 0;
            try
            {
                NavigazioneTestata radice = ctx.NavigazioniTestate.Where(x => x.Brand_Id == CurrentExchange.Brand.Id).AsNoTracking().FirstOrDefault();
                if (radice == null)
                {
                    radice = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand_Id = CurrentExchange.Brand.Id, LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion };
                }
                // The root header, whether loaded untracked or newly built, is stamped with the
                // brand's current version and always added to the exchange list.
                radice.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                CurrentExchange.NavigazioneTestata.Lista.Add(radice);

                // ToDictionary throws on a null or duplicate code among these articles; the outer
                // catch then logs one error and ends the import before any table is read.
                Dictionary<string, Articolo> dictShortCode = ctx.Articoli.Where(x => x.RifBrand_Id == CurrentExchange.Brand.Id && x.Type == 0).ToDictionary(x => x.CarticoloWinline);

                foreach (DataRow dr in ds.Tables["RootTable"].Rows)
                {
                    // Each RootTable row names the table to import; a name with no matching table
                    // in the DataSet is skipped.
                    DataTable dt = ds.Tables[dr.Field<string>("RelationToMainTable")];
                    if (dt != null)
                    {
                        string menuSostitutivo = "";
                        if (dt.Columns.Contains("MenuSostitutivo"))
                        {
                            // The first row with a non-blank MenuSostitutivo decides the menu for
                            // the whole table, and later values are ignored.
                            foreach (DataRow mr in dt.Rows)
                            {
                                if (!string.IsNullOrWhiteSpace(mr.Field<string>("MenuSostitutivo")))
                                {
                                    menuSostitutivo = mr.Field<string>("MenuSostitutivo");
                                    break;
                                }
                            }
                        }
                        menuSostitutivo = menuSostitutivo.Length > 255 ? menuSostitutivo.Substring(0, 255) : menuSostitutivo;

                        Navigazione menu = null;
                        // A menu level is added only when it differs from the table name, so table
                        // "Valvole" with MenuSostitutivo "Valvole" gets no extra node. If the
                        // helper returns null, the next assignment throws and the outer catch
                        // stops the import.
                        if (menuSostitutivo != "" && !menuSostitutivo.Equals(dt.TableName))
                        {
                            menu = GetOrCreateNavigation(menuSostitutivo, CurrentExchange, null, ref errori);
                            menu.Next_Id = null;
                            menu.RadiceNavigazione_Id = radice.Id;
                        }

                        // Lookup is by description and parent, so the same table name under the
                        // same menu resolves to one shared node across RootTable rows.
                        Navigazione tabella = GetOrCreateNavigation(dt.TableName, CurrentExchange, menu, ref errori);
                        tabella.Next_Id = null;
                        tabella.RadiceNavigazione_Id = radice.Id;

                        ////Estrazione Singoli rami di affiliazione dalle tabelle
                        List<DataRow> Righe = new List<DataRow>();
                        foreach (var item in dt.Rows)
                        {
                            DataRow row = (DataRow)item;
                            Righe.Add(row);
                        }

                        // Example: keys "b", "A", null, "C" sort as A, b, C, null ("zzzz") and
                        // reverse to null, C, b, A. Keys "", "A", "B" reverse to B, A, "", and
                        // then the blank group moves to the front, giving "", B, A.
                        var g = Righe.GroupBy(x => x.Field<string>("Affiliazione")).OrderBy(x => (x.Key == null ? "zzzz" : x.Key.ToUpper())).ToList();
                        g.Reverse();
                        var v = g.FirstOrDefault(x => x.Key == null || x.Key.ToUpper().Trim() == "");
                        if (v != null)
                        {
                            g.Remove(v);
                            g.Insert(0, v);
                        }

                        // Primo carries the chain head across groups. The blank group leaves it at
                        // its lowest-code leaf, and each named branch then points Next at the
                        // previous Primo. With branches processed C, B, A, the chain reads
                        // A→B→C→unbranched leaves.
                        Navigazione Primo = null;
                        foreach (var ramo in g)
                        {
                            Navigazione cNavigazione = tabella;
                            Navigazione chain = null;
                            // Rows with a null or empty Affiliazione hang directly under the table
                            // node; any other key gets its own branch node under the table.
                            if (!string.IsNullOrEmpty(ramo.Key))
                            {
                                string descrizRamo = ramo.Key.Length > 255 ? ramo.Key.Substring(0, 255) : ramo.Key;
                                cNavigazione = GetOrCreateNavigation(descrizRamo, CurrentExchange, tabella, ref errori);
                                cNavigazione.Next = Primo;
                                cNavigazione.RadiceNavigazione = radice;
                                Primo = cNavigazione;
                            }
                            //riordino i programmi per nome del programma sottostante per gestire il riordino sidebar alfabetico
                            foreach (DataRow RP in ramo.ToList().OrderBy(x => x.Field<string>("CarticoloWinline")).Reverse())
                            {
                                DataRow row = (DataRow)RP;
                                Articolo A;
                                // Rows with a null code or a code not among the brand's type-0
                                // articles are skipped without counting an error.
                                if (row.Field<string>("CarticoloWinline") != null && dictShortCode.TryGetValue(row.Field<string>("CarticoloWinline"), out A))
                                {
                                    chain = CreateArticleNavigation(A, cNavigazione, chain, CurrentExchange, radice, ref errori);
                                    // Only unbranched leaves join the table-level chain through
                                    // Primo; leaves inside a named branch form their own chain
                                    // under the branch node.
                                    if (string.IsNullOrEmpty(ramo.Key)) // a salvare in testa al ramo sarà il primo della lista in ordine alfabetico
                                    {
                                        Primo = chain;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Whatever was already added to the exchange lists stays there, and the remaining
                // tables are not processed.
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = "ImportVisual41", RowNumber = 0, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                errori++;
            }

            if (errori > 0)
            {
                return 2;
            }
            else
            {
                return errori;
            }
        }

        //-----------------------------------------------------------
        // Recupero dall'archivio o creo un nuova Navigazione
        //-----------------------------------------------------------
        private Navigazione GetOrCreateNavigation(string DescrizNavigation, DataExchange de, Navigazione Parent, ref int errori)
        {
            try
            {
                Navigazione navigazione = null;
                // Matches DescrizBreve across every description in the exchange, in any language.
                // The query is deferred, so it is re-run inside the search below, and .Value
                // throws if a matching description has no article id.
                IEnumerable<Guid> articoliIds = de.ArticoloDescrizione.Lista.Where(x => x.DescrizBreve == DescrizNavigation).Select(x => x.RifArticolo_Id.Value);
                if (articoliIds != null)
                {
                    // A node is reused only when its article carries this description and it has
                    // the same parent; a null Parent matches top-level nodes only.
                    navigazione = de.Navigazione.Lista.FirstOrDefault(x => x.Articolo_Id.HasValue && articoliIds.Contains(x.Articolo_Id.Value) && x.Parent_Id == (Parent == null ? default(Guid?) : Parent.Id));
                }
                if (navigazione == null)
                {
                    Articolo articolo = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand_Id = de.Brand.Id,
                        LastUpdateVersion = de.Brand.LastUpdateVersion
                    };
                    de.Articolo.Lista.Add(articolo);

                    // One call per languageColumns entry, and each call adds one description per
                    // language code in that entry's list.
                    foreach (KeyValuePair<string, List<string>> lingua in languageColumns)
                    {
                        AddArticleDescriptions(DescrizNavigation, lingua, articolo, de, ref errori);
                    }

                    // Next and RadiceNavigazione are left for the caller to set.
                    navigazione = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        Articolo_Id = articolo.Id,
                        Parent_Id = Parent == null ? default(Guid?) : Parent.Id
                    };
                    de.Navigazione.Lista.Add(navigazione);
                }
                return navigazione;
            }
            catch (Exception ex)
            {
                // The description is added to the process name to show which node failed; the
                // method then returns null.
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = "ReadNavigazione" + DescrizNavigation, RowNumber = 0, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                errori++;
            }
            return null;
        }

        //-----------------------------------------------------------
        // Creo le descrizioni dell'articolo per ogni lingua
        //-----------------------------------------------------------
        private void AddArticleDescriptions(string DescrizNavigation, KeyValuePair<string, List<string>> lingua, Articolo Articolo, DataExchange de, ref int errori)
        {
            try
            {
                foreach (string codice in lingua.Value)
                {
                    // For a code not in the exchange's language list, reading .Id throws. The
                    // remaining codes of this entry are skipped, while descriptions already added
                    // stay.
                    Lingua linguaArchivio = de.Lingua.Lista.FirstOrDefault(x => x.Codice == codice);
                    ArticoloDescrizione descrizione = new ArticoloDescrizione()
                    {
                        Id = Guid.NewGuid(),
                        DescrizBreve = DescrizNavigation,
                        RifArticolo_Id = Articolo.Id,
                        RifLanguage_Id = linguaArchivio.Id,
                        Dataupdate = DateTime.UtcNow,
                        LastUpdateVersion = de.Brand.LastUpdateVersion
                    };
                    de.ArticoloDescrizione.Lista.Add(descrizione);
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = "AddArticoloDescrizione", RowNumber = 0, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                errori++;
            }
        }

        //-----------------------------------------------------------
        // Creo una nuova Navigazione per l'articolo
        //-----------------------------------------------------------
        private Navigazione CreateArticleNavigation(Articolo Articolo, Navigazione Ramo, Navigazione Next, DataExchange de, NavigazioneTestata radice, ref int errori)
        {
            try
            {
                // A new leaf is always created with no lookup, so each matching row yields its own
                // node; a null Ramo gives a top-level leaf.
                Navigazione Navigazione = new Navigazione()
                {
                    Id = Guid.NewGuid(),
                    Articolo_Id = Articolo.Id,
                    Parent_Id = Ramo == null ? default(Guid?) : Ramo.Id,
                    Next_Id = Next == null ? default(Guid?) : Next.Id,
                    RadiceNavigazione_Id = radice.Id,
                };
                de.Navigazione.Lista.Add(Navigazione);
                return Navigazione;
            }
            catch (Exception ex)
            {
                // After a null return, the caller chains the next leaf with no Next.
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = "ReadAddProgrammaNavigazione", RowNumber = 0, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                errori++;
            }
            return null;
        }
    }
}
