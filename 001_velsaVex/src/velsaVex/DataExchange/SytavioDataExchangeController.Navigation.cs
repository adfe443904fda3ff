/*
 * Turns a flat set of source rows into a navigation tree for a data exchange, recursing through
 * levels that each select rows by their Gruppo2, Linea and Codice columns. BuildNavigationTree
 * filters the rows for the current level and asks CreateNavigationNode for a section node for each
 * distinct tipo1|tipo2|Gruppo1|Gruppo2 key. It then attaches detail nodes from a second table
 * under that node and recurses into matching rows one level down. CreateNavigationNode creates the
 * section Articolo and its Navigazione, linked to a parent and to the previous sibling through
 * Next_Id. Both methods share one error counter passed by ref and log each caught exception
 * instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using velsaVex.DAL;
using velsaVex.Models;
using System.Data.Entity;
using System.Collections;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Data;
using velsaVex.Controllers;
using velsaVex.DataExchange;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Each call handles one level. livelloFiglie picks the row filter and the rule for finding
        /// children, parentRowLevelFiglie is the node that new nodes hang under, and peerRow is the
        /// previous sibling that the first new node links to. errori is passed by ref through the
        /// whole recursion, so it totals errors from every level. percAvanzamento is only used for
        /// progress at level 1.
        /// </summary>
        private void BuildNavigationTree(DataExchange dataImport, System.Data.DataRow[] figlie, System.Data.DataTable dsiCi,
                                                NavigazioneTestata TestataAlbero, IDictionary<string, Articolo> articoliTrovati, int Version, IQuoteContext ctx,
                                                int livelloFiglie, Navigazione parentRowLevelFiglie, Navigazione peerRow, ref int errori, Guid? ThreadCodice = null, double? percAvanzamento = default(double?))
        {
            // Stato holds the key of the last row processed; it is used to skip repeats and to
            // name the failing group in the error log.
            string Stato = "";
            int righeElaborate = 0;
            try
            {
                System.Data.DataRow[] figlieFilter = null;
                if (figlie.Length > 0)
                {
                    switch (livelloFiglie)
                    {
                        case 1:
                            // Level 1 keeps rows with a Gruppo2, no Linea, and a Codice that is
                            // null or starts with neither "T" nor "M". An empty Codice is kept.
                            figlieFilter = figlie.Where(r => r.Field<string>("Gruppo2") != null &&
                                                            ((r.Field<string>("Codice") != null && !r.Field<string>("Codice").StartsWith("T", StringComparison.Ordinal) && !r.Field<string>("Codice").StartsWith("M", StringComparison.Ordinal)) ||
                                                             (r.Field<string>("Codice") == null)) &&
                                                             (r.Field<string>("Linea") == null)).ToArray();
                            break;
                        case 2:
                            figlieFilter = figlie.Where(r => r.Field<string>("Linea") != null &&
                                                             r.Field<string>("Linea") != "ALL").ToArray();
                            break;
                        case 3:
                            figlieFilter = figlie.Where(r => r.Field<string>("Codice") != null &&
                                                             ((r.Field<string>("Codice").StartsWith("T", StringComparison.Ordinal)) ||
                                                              (r.Field<string>("Codice").StartsWith("M", StringComparison.Ordinal)))).ToArray();
                            break;
                        case 4:
                            // Level 4 takes all rows unfiltered, and no children are searched
                            // below it, so the recursion ends at this level.
                            figlieFilter = figlie;
                            break;
                    }
                    int newLivelloFiglie = livelloFiglie + 1;
                    foreach (System.Data.DataRow arrayRw in figlieFilter)
                    {
                        RowHolder rw = new RowHolder();
                        rw.ReferenceRow = arrayRw;
                        // A row is skipped only when its key equals the previous row's key, so
                        // only adjacent duplicates are dropped; for example, keys A, A, B, A build
                        // nodes for A, B and A again.
                        if (righeElaborate > 0)
                        {
                            if (Stato.Equals(String.Format("{0}|{1}|{2}|{3}", rw.ReferenceRow.Field<string>("tipo1"), rw.ReferenceRow.Field<string>("tipo2"), rw.ReferenceRow.Field<string>("Gruppo1"), rw.ReferenceRow.Field<string>("Gruppo2")))) { continue; }
                        }

                        // At the top level each processed row advances the thread's main progress
                        // by percAvanzamento, or by 0 when none is given.
                        if (ThreadCodice.HasValue && livelloFiglie == 1)
                        {
                            bool InError = ThreadManagerController.IncrementMainProgress(ThreadCodice, percAvanzamento.GetValueOrDefault());
                        }
                        righeElaborate++;
                        //NAVIGAZIONE
                        Stato = String.Format("{0}|{1}|{2}|{3}", rw.ReferenceRow.Field<string>("tipo1"), rw.ReferenceRow.Field<string>("tipo2"), rw.ReferenceRow.Field<string>("Gruppo1"), rw.ReferenceRow.Field<string>("Gruppo2"));
                        // CreateNavigationNode returns null when CanReplaceRow allows replacing
                        // the row, when IsSameLink finds an existing node, or on error; such rows
                        // add nothing and get no children.
                        Navigazione navRow = CreateNavigationNode(parentRowLevelFiglie, peerRow, TestataAlbero, figlie, rw.ReferenceRow, Version, ctx, ref errori, ThreadCodice);
                        if (navRow != null)
                        {
                            // The new node becomes peerRow, so the next sibling created at this
                            // level gets it as Next_Id.
                            peerRow = navRow;
                            dataImport.Navigazione.Lista.Add(navRow);

                            // Detail rows are the dsiCi rows with the same four-part key, in
                            // NODOALBERO order. Single quotes are doubled to keep the DataTable
                            // filter valid, so Gruppo1 O'Neil becomes 'O''Neil'. A null column
                            // formats as an empty string and is compared with ''.
                            DataRow[] dsiTmp = dsiCi.Select(String.Format("tipo1='{0}' AND tipo2='{1}' AND Gruppo1='{2}' AND Gruppo2='{3}'",
                                rw.ReferenceRow.Field<string>("tipo1")?.Replace("'", "''"), rw.ReferenceRow.Field<string>("tipo2")?.Replace("'", "''"), rw.ReferenceRow.Field<string>("Gruppo1")?.Replace("'", "''"), rw.ReferenceRow.Field<string>("Gruppo2")?.Replace("'", "''")), "NODOALBERO ASC");

                            Navigazione naviSartoria = null;
                            Navigazione lastRow = null;
                            foreach (System.Data.DataRow rwa in dsiTmp)
                            {
                                // Each detail node is created under navRow with the previous
                                // detail node passed in, so the results form a chain. naviSartoria
                                // ends as the last node in that chain and becomes the peer for the
                                // next level.
                                naviSartoria = CreateNavigation(rwa, TestataAlbero, navRow, naviSartoria, articoliTrovati, Version, ThreadCodice);
                                // Two identical results in a row count as an error. Because
                                // lastRow starts null, a first call returning null also counts;
                                // for example, three calls that all return null add three errors.
                                if (lastRow == naviSartoria) { errori += 1; }
                                lastRow = naviSartoria;
                            }

                            System.Data.DataRow[] tmpLivelloSuccessivo2 = null;
                            // Children come from this call's full input figlie, not just the
                            // filtered rows. They are selected by a predicate on the current row
                            // and ordered descending by a key chosen for the level; level 4 leaves
                            // the array null, so nothing recurses.
                            switch (livelloFiglie)
                            {
                                case 1:
                                    tmpLivelloSuccessivo2 = figlie.Where(rw.RowHasSameCodeAndNameValue)
                                                                  .OrderByDescending(DelegateCache.Instance.GetCodeValue).ToArray();
                                    break;
                                case 2:
                                    tmpLivelloSuccessivo2 = figlie.Where(rw.RowHasSameNameAndDescriptionValue)
                                                                  .OrderByDescending(DelegateCache.Instance.GetNameValue).ToArray();
                                    break;
                                case 3:
                                    tmpLivelloSuccessivo2 = figlie.Where(rw.RowHasSameDescriptionValue)
                                                                  .OrderByDescending(DelegateCache.Instance.GetDescriptionValue).ToArray();
                                    break;
                            }
                            if (tmpLivelloSuccessivo2 != null)
                            {
                                if (tmpLivelloSuccessivo2.Count() > 0)
                                {
                                    // The child level hangs under navRow and starts its sibling
                                    // chain after the last detail node, sharing the same errori.
                                    this.BuildNavigationTree(dataImport, tmpLivelloSuccessivo2, dsiCi, TestataAlbero, articoliTrovati, Version, ctx, newLivelloFiglie, navRow, naviSartoria, ref errori, ThreadCodice, percAvanzamento);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends this level's loop, so later rows at this level and their
                // subtrees are skipped, while the caller's loop carries on.
                errori += 1;
                if (ThreadCodice.HasValue)
                {
                    // The error goes to the thread's log when a thread is given, and always to the
                    // general log.
                    new DataExchangeWriteLog((Guid)ThreadCodice, null, true)
                    {
                        ProcessName = stProcessWithType + Stato,
                        ErrorID = 4325,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = stProcessWithType + Stato,
                    ErrorID = 4325,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Builds a section node for one row, or returns null. dsiCi here is the caller's row array
        /// for the level, not the detail table, and currNode is the previous sibling that becomes
        /// Next_Id. The node is not added to any list here; the caller adds it.
        /// </summary>
        private Navigazione CreateNavigationNode(Navigazione parentRow, Navigazione currNode, NavigazioneTestata TestataAlbero, DataRow[] dsiCi, DataRow dsiRow, int Version, IQuoteContext ctx, ref int errori, Guid? ThreadCodice = null)
        {
            NavigationLinkState linkState = new NavigationLinkState();
            linkState.ParentNavigation = parentRow;
            linkState.NextNavigation = currNode;
            Navigazione returnValue = null;
            try
            {
                // The lookup reads CurrentExchange's list, while BuildNavigationTree adds nodes to
                // the DataExchange it was given.
                Navigazione existingNodeBrand = CurrentExchange.Navigazione.Lista.FirstOrDefault(linkState.IsSameLink);
                // A node is created only when CanReplaceRow, checked against the sibling rows with
                // the sartoria article type, returns false and no existing node has the same
                // links.
                if (!CanReplaceRow(dsiRow, dsiCi, 1, DataExchangeConstants.TipoArticoloSartoria))
                {
                    if (existingNodeBrand == null)
                    {
                        Articolo newNodeDsiBrand_info = new Articolo()
                        {
                            Id = Guid.NewGuid(),
                            Type = TipoArticolo.Sezione,
                            RifBrand_Id = CurrentExchange.Brand == null ? null : CurrentExchange.Brand.Id,
                            LastUpdateVersion = Version,
                        };
                        Articolo newNodeDsiBrand = newNodeDsiBrand_info;
                        // The section Articolo is added to the exchange before its descriptions
                        // load, so it stays there even if LoadDescription fails.
                        CurrentExchange.Articolo.Lista.Add(newNodeDsiBrand);

                        //DESCRIZIONI
                        if (!LoadDescription(newNodeDsiBrand, dsiRow, dsiCi, Version, ctx))
                        {
                            // A description failure is counted and logged with error 4343, but the
                            // navigation node is still created.
                            errori += 1;
                            if (ThreadCodice.HasValue)
                            {
                                DataExchangeWriteLog wrThread = new DataExchangeWriteLog((Guid)ThreadCodice, null, true);
                                wrThread.ProcessName = (stProcessWithType + DataExchangeConstants.Brand);
                                wrThread.ErrorID = 4343;
                                wrThread.ErrorMessage = String.Format(DataExchangeConstants.ErroreRowPartenza, dsiRow.Field<string>("tipo1"), dsiRow.Field<string>("tipo2"), dsiRow.Field<string>("Gruppo1"), dsiRow.Field<string>("Gruppo2"), dsiRow.Field<string>("Linea"));
                                wrThread.WriteLogEntry();
                            }
                            DataExchangeWriteLog wr = new DataExchangeWriteLog();
                            wr.ProcessName = (stProcessWithType + DataExchangeConstants.Brand);
                            wr.ErrorID = 4343;
                            wr.ErrorMessage = String.Format(DataExchangeConstants.ErroreRowPartenza, dsiRow.Field<string>("tipo1"), dsiRow.Field<string>("tipo2"), dsiRow.Field<string>("Gruppo1"), dsiRow.Field<string>("Gruppo2"), dsiRow.Field<string>("Linea"));
                            wr.WriteLogEntry();
                        }

                        //NAVIGAZIONE
                        Navigazione newNodeDsiBrandNav = new Navigazione()
                        {
                            Id = Guid.NewGuid(),
                            RadiceNavigazione_Id = TestataAlbero == null ? null : TestataAlbero.Id,
                            Articolo_Id = newNodeDsiBrand == null ? null : newNodeDsiBrand.Id,
                            Parent_Id = parentRow == null ? null : parentRow.Id,
                            Next_Id = currNode == null ? null : currNode.Id,
                        };
                        returnValue = newNodeDsiBrandNav;
                        // IdSupplier keeps the row's Gruppo2.
                        returnValue.IdSupplier = dsiRow.Field<string>("Gruppo2");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are counted and logged with 4344. Returning null makes the caller
                // skip the row and its subtree.
                errori += 1;
                if (ThreadCodice.HasValue)
                {
                    new DataExchangeWriteLog((Guid)ThreadCodice, null, true)
                    {
                        ProcessName = (stProcessWithType + DataExchangeConstants.Brand),
                        ErrorID = 4344,
                        ErrorMessage = String.Format(DataExchangeConstants.ErroreInsertBrand, dsiRow.Field<string>("tipo1"), dsiRow.Field<string>("tipo2"), dsiRow.Field<string>("Gruppo1"), dsiRow.Field<string>("Gruppo2"), ex.Message)
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = (stProcessWithType + DataExchangeConstants.Brand),
                    ErrorID = 4344,
                    ErrorMessage = String.Format(DataExchangeConstants.ErroreInsertBrand, dsiRow.Field<string>("tipo1"), dsiRow.Field<string>("tipo2"), dsiRow.Field<string>("Gruppo1"), dsiRow.Field<string>("Gruppo2"), ex.Message)
                }.WriteLogEntry();
                return null;
            }
            return returnValue;
        }

    }
}
