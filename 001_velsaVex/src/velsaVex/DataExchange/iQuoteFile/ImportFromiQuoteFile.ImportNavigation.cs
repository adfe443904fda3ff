/*
 * Turns the rows of an iQuote navigation table into Navigazione records for the current brand and
 * queues them on CurrentExchange lists, together with the brand's navigation root and any section
 * articles. A first pass builds one Navigazione per row. It checks the row's supplier id and binds
 * the row either to a brand article found by code or to a new section article. A second pass runs
 * only when the first pass kept at least one row, and links each kept row to its parent and its
 * next sibling. Each problem is logged and counted, and the method returns 0 only when that count
 * stays at zero. Rows that passed stay queued even when the result is an error.
 */
#region
using velsaVex.DataExchange;
using velsaVex.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;
using velsaVex.Controllers;
using System.Net.Http.Headers;
#endregion
namespace velsaVex.DataExchange.iQuoteFile
{
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        /// <summary>
        /// QueryResult holds the file rows, read through iQuoteFileColumns names. _theBrandList
        /// only supplies the brand id given to new section articles; every lookup uses
        /// CurrentExchange.Brand instead. dbc is only queried here. The result is 0 on success or
        /// (int)eStato.Error.
        /// </summary>
        internal int ImportNavigation(DataTable QueryResult, Brand _theBrandList, IQuoteContext dbc, Guid? parentAcquisitionProcessId)
        {
            #region --- Controlli validità oggetti ---
            // Without a brand or a context nothing can be looked up, so the method logs and stops
            // before any exchange list is touched. A null QueryResult is not checked here: it
            // skips both passes and, with nothing counted, the method returns 0.
            if (CurrentExchange.Brand == null || dbc == null)
            {
                // Each message in this block is written twice, first tied to the acquisition
                // process and then through the parameterless log. In this block both copies are
                // written even when parentAcquisitionProcessId is null.
                new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                {
                    ErrorID = 2000,
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorMessage = clsWebMessages.e_WM003, // "Uscita per validita oggetti - parametri x stampa"
                    parameters = "[" + (CurrentExchange.Brand?.Descrizione == null ? "n/d" : CurrentExchange.Brand.Descrizione) + "]"
                }.writeData();
                // Records which of the two objects is missing as true/false flags, e.g. "Brand ==
                // null? False, dbc == null? True".
                new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                {
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorID = 5490 // Missing parameter[s]
                    , ErrorMessage = "Brand == null? " + (CurrentExchange.Brand == null) + ", dbc == null? " + (dbc == null)
                }.writeData();
                new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorMessage = clsWebMessages.e_WM005 // "Uscita per validita oggetti"
                }.writeData();
                // The same three messages again, through the parameterless log.
                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorMessage = clsWebMessages.e_WM003, // "Uscita per validita oggetti - parametri x stampa"
                    parameters = "[" + (CurrentExchange.Brand?.Descrizione == null ? "n/d" : CurrentExchange.Brand.Descrizione) + "]"
                }.writeData();
                new DataExchangeWriteLog()
                {
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorID = 5490 // Missing parameter[s]
                    ,
                    ErrorMessage = "Brand == null? " + (CurrentExchange.Brand == null) + ", dbc == null? " + (dbc == null)
                }.writeData();
                new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorMessage = clsWebMessages.e_WM005 // "Uscita per validita oggetti"
                }.writeData();
                // Returns before the root record and the article dictionary are built, so the
                // CurrentExchange lists stay unchanged.
                return (int)eStato.Error;
            }
            #endregion
            // Reports to the thread manager that the initial checks have been reached, before any
            // work on the rows.
            ThreadManagerController.LogThreadError(parentAcquisitionProcessId, "Iniziali controlli");
            var _outdata = ThreadManagerController.f_ThreadState(parentAcquisitionProcessId, 0d);
            new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
            {
                ProcessName = clsWebMessages.e_WM026, // "iQuote management",
                ErrorMessage = clsWebMessages.e_WM003, // "Uscita per validita oggetti - parametri x stampa"
                parameters = CurrentExchange.Brand.Label
            }.writeData();

            // From here on, the process-tied copy of a message is written only when there is a
            // process id, while the parameterless copy is always written.
            if (parentAcquisitionProcessId != null)
            {
                new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                {
                    ErrorID = 2000,
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorMessage = clsWebMessages.e_WM003, // "Uscita per validita oggetti - parametri x stampa"
                    parameters = "[" + CurrentExchange.Brand.Descrizione + "]"
                }.writeData();
            }
            new DataExchangeWriteLog()
            {
                ErrorID = 2000,
                ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                ErrorMessage = clsWebMessages.e_WM003, // "Uscita per validita oggetti - parametri x stampa"
                parameters = "[" + CurrentExchange.Brand.Descrizione + "]"
            }.writeData();

            #region --- Crea record testata se non esiste ---
            // The navigation root is one record per brand: the first stored NavigazioneTestata for
            // the brand is reused, otherwise a new one with a fresh Guid is built. AsNoTracking
            // means dbc does not track the loaded root, so changing LastUpdateVersion below does
            // not mark it as modified in the context.
            var brandID = CurrentExchange.Brand.Id;
            var radiceNavigazione =
                (from x in dbc.NavigazioniTestate
                 where x.Brand_Id == brandID
                 select x).AsNoTracking().FirstOrDefault();
            if (radiceNavigazione == null)
            {
                radiceNavigazione = new NavigazioneTestata()
                {
                    Id = Guid.NewGuid(),
                    Brand_Id = CurrentExchange.Brand.Id
                };
            }
            // Whether existing or new, the root takes the brand's current LastUpdateVersion and is
            // queued, and every Navigazione built below points to its Id.
            radiceNavigazione.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
            CurrentExchange.NavigazioneTestata.Lista.Add(radiceNavigazione);
            #endregion

            #region --- Retrieve Articolo by iQuoteAricolo.IdProdotto -> Articolo.Codice ---
            // The brand's articles with Type 0 are loaded once into a dictionary keyed by Codice.
            // Key matching is exact and case-sensitive. ToDictionary throws on a duplicate or null
            // Codice, and because this call is outside the try blocks, such an exception leaves
            // the method.
            var qtaP = dbc.Articoli;
                                     // Lo carico quasi interamente in memoria sperando che sia un vantaggio rispetto
                                     // alle 80'000 query (temporanea ma lenta) da eseguire.
            var tempArtsDict = qtaP.Where(x => x.RifBrand_Id == CurrentExchange.Brand.Id && x.Type == 0).AsNoTracking().ToDictionary(x => x.Codice, x => x);
            #endregion
            // Rows that pass the first pass collect here. The second pass resolves parent and next
            // ids only against this list.
            List<Navigazione> items = new List<Navigazione>();
            #region --- Elaborazione ---
            // Counts every problem found. One row can add more than one, for example an over-long
            // id and also an unknown article code.
            int outvalue = 0;
            // In a DataTable object the first item is in position [0]
            // And in an iQuote file the first item is in position [1] too.
            if (QueryResult != null)
            {
                if (QueryResult.Rows != null)
                {
                    // Row counter for trace messages, starting at 2, so the first row is reported
                    // as "Q.ta: 2". It rises once per row and only appears in the trace when the
                    // row has no id.
                    int qtaRiga = 1 + 1;
                    string qtaTrace = string.Format("Q.ta: {0}; ", qtaRiga);

                    // An exception here ends the first pass at that row and adds one to the count.
                    // Rows already in items still go through the second pass.
                    try
                    {
                        foreach (DataRow a in QueryResult.Rows)
                        {
                            Navigazione nav = new Navigazione();
                            // A fresh Guid marks the row as kept. Each check below that fails sets
                            // Id to Guid.Empty, and that is what keeps the row out of items.
                            nav.Id = Guid.NewGuid();
                            var temp = a.Field<string>(iQuoteFileColumns.ID);
                            // The trace names the row by its id when it has one and by its counter
                            // otherwise, e.g. "idCategory: A12" or "Q.ta: 5; ".
                            qtaTrace = string.IsNullOrEmpty(temp) ? string.Format("Q.ta: {0}; ", qtaRiga) : "idCategory: " + temp;
                            // A blank id is an error because the second pass finds rows, parents
                            // and next rows by this id. The code checks below still run, so one
                            // row can report several problems.
                            if (string.IsNullOrEmpty(temp))
                            {
                                string idProdotto = "[" + TabellaBaseBizLogic.s_TableLabel[(int) tipoTabella.TabAcqNavigazione] + "]" +
                                TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + qtaTrace + "idCategory (" + iQuoteFileColumns.ID + ") blank o null";
                                // Each row error is written twice: a long message tied to the
                                // process, then a short bracketed one through the parameterless
                                // log.
                                new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                {
                                    ProcessName = clsWebMessages.e_WM026, // "iQuote management",
                                    ErrorMessage = idProdotto
                                }.writeData();
                                string temp1 = string.Format("[{0}{1}; idCategory (Il campo {2} è blank o nullo)]", TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione], qtaTrace, iQuoteFileColumns.ID);
                                new DataExchangeWriteLog()
                                {
                                    ErrorMessage = temp1
                                }.writeData();
                                nav.Id = Guid.Empty;
                                outvalue++;
                            }
                            else if (temp.Length > 64)
                            {
                                // Ids longer than 64 characters are rejected rather than cut, and
                                // the message includes the actual length.
                                string idProdotto = string.Format("[" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + "]" +
                                TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + "{0}{1} (progressivo: {2} supera il limite maximo di 64 caratteri consentiti)", qtaTrace, temp, temp.Length);
                                new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                {
                                    ProcessName = clsWebMessages.e_WM026, // "iQuote management",
                                    ErrorMessage = idProdotto
                                }.writeData();
                                string temp1 = string.Format("[{0}{1}; idCategory (Il campo {2} supera 64 caratteri)]", TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione], qtaTrace, iQuoteFileColumns.ID);
                                new DataExchangeWriteLog()
                                {
                                    ErrorMessage = temp1
                                }.writeData();
                                nav.Id = Guid.Empty;
                                outvalue++;
                            }
                            else
                            {
                                // Only a valid id is stored as IdSupplier, so rejected rows keep
                                // it null.
                                nav.IdSupplier = temp;
                            }
                            var codiceA = a.Field<string>(iQuoteFileColumns.Codice);
                            if (!string.IsNullOrEmpty(codiceA))
                            {
                                // Codes longer than 50 characters are cut to 50, then trailing
                                // spaces are dropped, so "ABC  " looks up "ABC". Leading spaces
                                // are kept. A code made only of spaces ends up empty and is
                                // treated as no code.
                                codiceA = codiceA.Length > 50 ? codiceA.Substring(0, 50) : codiceA;
                                codiceA = codiceA.TrimEnd(' ');
                            }
                            // A row without a code is a section. It gets a new Articolo of type
                            // Sezione for the brand given by _theBrandList, linked both by object
                            // and by id.
                            if (string.IsNullOrEmpty(codiceA))
                            {
                                // add new Articolo
                                var virtualArticle = new Articolo() { Id = Guid.NewGuid(), Type = TipoArticolo.Sezione, RifBrand_Id = _theBrandList.Id };
                                nav.Articolo = virtualArticle;
                                nav.Articolo_Id = virtualArticle.Id;
                            }
                            else
                            {
                                Articolo theArticle = null;
                                // Retrieve Codice!='' into a Dictionary for speed
                                tempArtsDict.TryGetValue(codiceA, out theArticle);
                                // A code that matches no article of the brand is logged and
                                // counted, and the row is dropped. No new article is made for it.
                                if (theArticle != null)
                                {
                                    nav.Articolo = theArticle;
                                    nav.Articolo_Id = theArticle.Id;
                                }
                                else
                                {
                                    new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                    {
                                        ProcessName = clsWebMessages.e_WM026, // "iQuote management",
                                        ErrorMessage = "[" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + "]" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + qtaTrace + "; Codice Articolo: '" + codiceA + "' - Non trovato in Anagrafica (sia esatto che parziale)"
                                    }.writeData();
                                    string temp1 = string.Format("[{0}{1}; Articolo ({2}): {3}] <br />", TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione], qtaTrace, iQuoteFileColumns.Codice, codiceA);
                                    new DataExchangeWriteLog()
                                    {
                                        ErrorMessage = temp1
                                    }.writeData();
                                    nav.Id = Guid.Empty;
                                    outvalue++;
                                }
                            }
                            // Set on every row, whether kept or not.
                            nav.RadiceNavigazione_Id = radiceNavigazione.Id;
                            // Only rows with a non-empty Id reach items, so a row that fails any
                            // first-pass check takes no part in parent or next resolution.
                            if (nav.Id != Guid.Empty)
                            {
                                items.Add(nav);
                            }
                            qtaRiga++;
                        }
                    }
                    catch (Exception ex2)
                    {
                        new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                        {
                            ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                            ErrorMessage = "Records count - " + qtaTrace + " AND [FILE - Exception: " + ex2.Message
                        }.writeData();
                        if (parentAcquisitionProcessId != null)
                        {
                            new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                            {
                                ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                ErrorID = 5502,
                                ErrorMessage = ex2.Message
                            }.writeData();
                        }
                        new DataExchangeWriteLog()
                        {
                            ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                            ErrorID = 5502,
                            ErrorMessage = ex2.Message
                        }.writeData();
                        outvalue++;
                    }
                    // The second pass needs at least one kept row. With none, the method ends with
                    // the count from the first pass.
                    if (items != null)
                    {
                        if (items.Count > 0)
                        {
                            // Names the row currently being linked, for the exception messages
                            // below.
                            string navigationTrace = null;
                        // An exception outside the inner try ends the second pass at that row, is
                        // logged as 5504 and counted once. Rows already queued stay queued.
                        try
                        {
                            // Walks the table again in the same row order. Rows with a blank id
                            // are skipped, and rows whose id matches no kept item do nothing.
                            foreach (DataRow a in QueryResult.Rows)
                            {

                                    var navigazioneIdSupplier = a.Field<string>(iQuoteFileColumns.ID);
                                    if (!string.IsNullOrEmpty(navigazioneIdSupplier))
                                    {
                                        navigationTrace = "idCategory: " + navigazioneIdSupplier;
                                        // Matching on IdSupplier ignores case, so "a1" and "A1"
                                        // are the same row. With duplicate ids the first kept item
                                        // wins, and a later row with the same id updates that same
                                        // item.
                                        var theNavigation = items.Where(x => navigazioneIdSupplier.Equals(x.IdSupplier, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                                        if (theNavigation != null)
                                        {
                                            var navigazioneParentSupplier = a.Field<string>(iQuoteFileColumns.IDParent);
                                            // A row without a parent id is a top-level entry, and
                                            // its Parent_Id stays null.
                                            if (!string.IsNullOrEmpty(navigazioneParentSupplier))
                                            {
                                                // Navigazione is a reference type, so setting ids on
                                                // theNavigation changes the very item held in items
                                                // and, once it is added, in
                                                // CurrentExchange.Navigazione.Lista. A parent id
                                                // that names no kept row counts as an error.
                                                theNavigation.Parent_Id = items.Where(x => navigazioneParentSupplier.Equals(x.IdSupplier, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Id;
                                                if (theNavigation.Parent_Id == null)
                                                {
                                                    string idProdotto = "[" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + "]" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + navigationTrace + ": idCategory: " + navigazioneParentSupplier + " (Parent di: " + navigazioneIdSupplier + ") non trovato";
                                                    new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                                    {
                                                        ProcessName = clsWebMessages.e_WM026,
                                                        ErrorMessage = idProdotto
                                                    }.writeData();
                                                    string temp1 = string.Format("[{0}{1}; Articolo: (iD name of Parent): {2}] <br />", TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione], navigationTrace, iQuoteFileColumns.IDParent);
                                                    new DataExchangeWriteLog()
                                                    {
                                                        ErrorMessage = temp1
                                                    }.writeData();
                                                    // The row is not queued below, but the next-id
                                                    // handling for it still runs.
                                                    theNavigation.Id = Guid.Empty;
                                                    outvalue++;
                                                }
                                            }
                                            // Only rows still kept are queued. Only an article of
                                            // type Sezione is queued with its row, and that covers
                                            // the section articles made in the first pass.
                                            if (theNavigation.Id != Guid.Empty)
                                            {
                                                CurrentExchange.Navigazione.Lista.Add(theNavigation);
                                                if (theNavigation.Articolo != null)
                                                {
                                                    if (theNavigation.Articolo.Type == TipoArticolo.Sezione)
                                                    {
                                                        CurrentExchange.Articolo.Lista.Add(theNavigation.Articolo);
                                                    }
                                                }
                                            }
                                            // A row either names its next row explicitly or gets
                                            // one derived from its siblings in the else branch.
                                            var navigazioneNextSupplier = a.Field<string>(iQuoteFileColumns.Next_ID);
                                            if (!string.IsNullOrEmpty(navigazioneNextSupplier))
                                            {
                                                // An explicit next id must name a row kept in the
                                                // first pass. If it names nothing, the failure is
                                                // counted and the row is taken back out of the
                                                // exchange, with its section article.
                                                theNavigation.Next_Id = items.Where(x => navigazioneNextSupplier.Equals(x.IdSupplier, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Id;
                                                if (theNavigation.Next_Id == null)
                                                {
                                                    string idProdotto = "[" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + "]" + TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione] + navigationTrace + " - next: idCategory: "
                                                        + navigazioneNextSupplier + " non trovato";
                                                    new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                                    {
                                                        ProcessName = clsWebMessages.e_WM026, // "iQuote management",
                                                        ErrorMessage = idProdotto
                                                    }.writeData();
                                                    string temp1 = string.Format("[{0}{1}; Articolo: (iD name of Next): {2}] <br />", TabellaBaseBizLogic.s_TableLabel[(int)tipoTabella.TabAcqNavigazione], navigationTrace, iQuoteFileColumns.Next_ID);
                                                    new DataExchangeWriteLog()
                                                    {
                                                        ErrorMessage = temp1
                                                    }.writeData();
                                                    theNavigation.Id = Guid.Empty;
                                                    // This also works when the row was never queued
                                                    // because its parent was missing; List.Remove then
                                                    // just returns false.
                                                    CurrentExchange.Navigazione.Lista.Remove(theNavigation);
                                                    CurrentExchange.Articolo.Lista.Remove(theNavigation.Articolo);
                                                    outvalue++;
                                                }
                                            }
                                            else
                                            {
                                                // Without an explicit next id, the next row is the
                                                // following sibling by the Order column. Any
                                                // exception here is logged as 5503 and counted, and
                                                // the walk moves on to the next table row.
                                                try
                                                {
                                                    // The table's last row gets no derived next. This
                                                    // position comes from table order, not from the
                                                    // Order column.
                                                    if (QueryResult.Rows.IndexOf(a) < (QueryResult.Rows.Count - 1))
                                                    {
                                                        // Siblings are the rows with the same IDParent
                                                        // value. A null parent becomes "" so that it can be
                                                        // formatted into the filter.
                                                        string parent = a.Field<string>(iQuoteFileColumns.IDParent) ?? "";
                                                        string query = "";
                                                        if (string.IsNullOrEmpty(parent))
                                                        {
                                                            // Top-level rows use a NULL comparison in the
                                                            // filter, while the others use a quoted literal.
                                                            query = "{0}=NULL";
                                                        }
                                                        else
                                                        {
                                                            query = "{0}='{1}'";
                                                        }
                                                        // Single quotes in the parent id are doubled so the
                                                        // value stays one string literal in the DataTable
                                                        // filter; for example, O'Neil becomes 'O''Neil'.
                                                        // Siblings without a code are dropped and the rest
                                                        // are sorted by Order read as int, and a null Order
                                                        // throws, which the catch below counts. A row
                                                        // without a code is never in this list, so it never
                                                        // gets a derived next.
                                                        DataRow[] siblings = QueryResult.Select(string.Format(query, iQuoteFileColumns.IDParent, parent.Replace("'", "''"))).Where(x => !string.IsNullOrEmpty(x.Field<string>(iQuoteFileColumns.Codice))).OrderBy(x => x.Field<int>(iQuoteFileColumns.Order)).ToArray();
                                                        DataRow sibling = null;
                                                        // The current row is found among its siblings by
                                                        // exact, case-sensitive id comparison, and its
                                                        // successor is the sibling right after it. For
                                                        // example, with Order values 1, 2 and 5, the row at
                                                        // 2 gets the row at 5 as its next.
                                                        var siblingIndex = siblings.IndexOf(x => x.Field<string>(iQuoteFileColumns.ID) == a.Field<string>(iQuoteFileColumns.ID));
                                                        if (siblingIndex >= 0 && siblingIndex + 1 < siblings.Length)
                                                        {
                                                            sibling = siblings.ElementAt(siblings.IndexOf(x => x.Field<string>(iQuoteFileColumns.ID) == a.Field<string>(iQuoteFileColumns.ID)) + 1);
                                                        }
                                                        // With no following sibling, continue moves straight
                                                        // to the next table row.
                                                        if (sibling == null)
                                                            continue;
                                                        var siblingParent = sibling.Field<string>(iQuoteFileColumns.IDParent);
                                                        // Checks again that the sibling shares this row's
                                                        // parent, ignoring case. A null parent on both sides
                                                        // counts as equal.
                                                        if (siblingParent == null && navigazioneParentSupplier == null
                                                            || siblingParent != null && navigazioneParentSupplier != null && siblingParent.Equals(navigazioneParentSupplier, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            var siblingIdSupplier = sibling.Field<string>(iQuoteFileColumns.ID);
                                                            // The sibling's id is looked up among kept rows. If
                                                            // the sibling was dropped in the first pass, Next_Id
                                                            // is set to null and no error is counted.
                                                            theNavigation.Next_Id = items.Where(x => siblingIdSupplier.Equals(x.IdSupplier, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Id;
                                                        }
                                                    }
                                                }
                                                catch (Exception ex1)
                                                {
                                                    new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                                    {
                                                        ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                                        ErrorMessage = "Records count - " + navigationTrace + " AND [FILE - Exception: " + ex1.Message
                                                    }.writeData();
                                                    if (parentAcquisitionProcessId != null)
                                                    {
                                                        new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                                                        {
                                                            ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                                            ErrorID = 5503,
                                                            ErrorMessage = ex1.Message
                                                        }.writeData();
                                                    }
                                                    new DataExchangeWriteLog()
                                                    {
                                                        ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                                        ErrorID = 5503,
                                                        ErrorMessage = ex1.Message
                                                    }.writeData();
                                                    outvalue++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex2)
                            {
                                // navigationTrace is still null when the exception comes before
                                // any row with an id, hence "n/a".
                                new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
                                {
                                    ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                    ErrorMessage = $"Records count - {navigationTrace ?? "n/a"} AND [FILE - Exception: {ex2.Message}"
                                }.writeData();
                                if (parentAcquisitionProcessId != null)
                                {
                                    new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                                    {
                                        ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                        ErrorID = 5504,
                                        ErrorMessage = ex2.Message
                                    }.writeData();
                                }
                                new DataExchangeWriteLog()
                                {
                                    ProcessName = clsWebMessages.e_WM030, // "iQuote services",
                                    ErrorID = 5504,
                                    ErrorMessage = ex2.Message
                                }.writeData();
                                outvalue++;
                            }
                        }
                    }
                }
            }
            #endregion

            // The closing log entries mirror the opening ones: an iQuote management line with the
            // brand label, then the end marker, tied to the process only when there is a process
            // id.
            new DataExchangeWriteLog(parentAcquisitionProcessId, null, false)
            {
                ProcessName = clsWebMessages.e_WM026, // "iQuote management",
                ErrorMessage = clsWebMessages.e_WM005, // "Uscita per validita oggetti"
                parameters = CurrentExchange.Brand.Label
            }.writeData();

            if (parentAcquisitionProcessId != null)
            {
                new DataExchangeWriteLog(parentAcquisitionProcessId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                    ErrorMessage = clsWebMessages.e_WM005 // "Uscita per validita oggetti"
                }.writeData();
            }
            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = clsWebMessages.e_WM001, // "Gestione navigazione",
                ErrorMessage = clsWebMessages.e_WM005 // "Uscita per validita oggetti"
            }.writeData();
            // Zero problems return 0. Any count returns (int)eStato.Error, however many rows were
            // queued.
            return outvalue == 0 ? outvalue : (int)eStato.Error;
        }
    }
}
