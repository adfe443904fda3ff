/*
 * Attaches BeforePrint handlers to named controls of a RptVenditaFornitori report so each
 * control's text is computed at print time. Row labels read the current OffertaRiga or
 * CostoAggiuntivo row, and total cells aggregate the whole List<OffertaRiga> data source with LINQ
 * Sum. A report-level BeforePrint walks every band and sub-band, applying the font from
 * _reportUtils settings and replacing texts with localized resources keyed by each control's Tag.
 * The constructor subscribes and Dispose unsubscribes by the same control names and types, so the
 * two lists must stay in step. Each handler catches its own exceptions and logs them with a
 * numeric code, so one failing control does not stop the print.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Owns the event wiring for one report instance; Dispose detaches the handlers but does not
    /// dispose the report itself.
    /// </summary>
    class RptVenditaFornitoriEventi : RptBaseEventi, IDisposable
    {

        /// <summary>
        /// Report whose controls are wired; set once in the constructor and read again by Dispose
        /// to find the same controls.
        /// </summary>
        private RptVenditaFornitori rpt;
        public RptVenditaFornitori Rpt { get { return rpt ; }}

        /// <summary>
        /// Looks up each named control without descending into child controls as the second
        /// FindControl argument is false, casts it to the expected control type and hooks the
        /// matching handler. Missing controls are skipped silently.
        /// </summary>
        public RptVenditaFornitoriEventi(RptVenditaFornitori report, Utils reportUtils) : base(reportUtils)
        {
            // A control that exists under one of these names but is of another type makes its cast
            // throw, which jumps to the catch and leaves every later control in the list
            // unsubscribed.
            try
            {
                rpt = report;
                // The report-level handler does the font and localization pass over all bands.
                rpt.BeforePrint += Rpt_BeforePrint;
                // Despite the "Cella" prefix this name is cast to XRLabel, so the designer control
                // must be a label; Dispose uses the same cast.
                XRLabel LabelNomeCosto = (XRLabel)rpt.FindControl("CellaLabelNomeCosto",false);
                if(LabelNomeCosto != null) LabelNomeCosto.BeforePrint += LabelNomeCosto_BeforePrint; 
                XRTableCell LabelValoreCosto = (XRTableCell)rpt.FindControl("CellaLabelValoreCosto", false);
                if(LabelValoreCosto != null) LabelValoreCosto.BeforePrint += CellaLabelValoreCosto_BeforePrint;
                XRTableCell LabelCostoCostoAggiuntivo = (XRTableCell)rpt.FindControl("CellaLabelCostoCostoAggiuntivo",false);
                if(LabelCostoCostoAggiuntivo != null) LabelCostoCostoAggiuntivo.BeforePrint += CellaLabelCostoCostoAggiuntivo_BeforePrint; 
                XRLabel LabelCostoTotale = (XRLabel)rpt.FindControl("LabelCostoTotale", false);
                if (LabelCostoTotale != null) LabelCostoTotale.BeforePrint += LabelCostoTotale_BeforePrint;
                XRLabel LabelListinoTotale = (XRLabel)rpt.FindControl("LabelListinoTotale", false);
                if (LabelListinoTotale != null)  LabelListinoTotale.BeforePrint += LabelListinoTotale_BeforePrint;
                XRLabel LabelSconto = (XRLabel)rpt.FindControl("LabelSconto", false);
                if (LabelSconto != null) LabelSconto.BeforePrint += LabelSconto_BeforePrint;
                XRLabel LabelImportoTotale = (XRLabel)rpt.FindControl("LabelImportoTotale", false);
                if (LabelImportoTotale != null) LabelImportoTotale.BeforePrint += LabelImportoTotale_BeforePrint;
                XRLabel LabelMargineValore = (XRLabel)rpt.FindControl("LabelMargineValore", false);
                if (LabelMargineValore != null) LabelMargineValore.BeforePrint += LabelMargineValore_BeforePrint;
                XRLabel LabelMargine = (XRLabel)rpt.FindControl("LabelMargine", false);
                if (LabelMargine != null) LabelMargine.BeforePrint += LabelMargine_BeforePrint;
                XRTableCell LabelTotaleCosto = (XRTableCell)rpt.FindControl("CellaTotaleCosto", false);
                if (LabelTotaleCosto != null) LabelTotaleCosto.BeforePrint += CellaTotaleCosto_BeforePrint;
                XRTableCell LabelTotaleListino = (XRTableCell)rpt.FindControl("CellaTotaleListino", false);
                if (LabelTotaleListino != null) LabelTotaleListino.BeforePrint += CellaTotaleListino_BeforePrint;
                XRTableCell LabelTotaleSconto = (XRTableCell)rpt.FindControl("CellaTotaleSconto", false);
                if (LabelTotaleSconto != null) LabelTotaleSconto.BeforePrint += CellaTotaleSconto_BeforePrint;
                XRTableCell LabelTotaleVendita = (XRTableCell)rpt.FindControl("CellaTotaleVendita", false);
                if (LabelTotaleVendita != null) LabelTotaleVendita.BeforePrint += CellaTotaleVendita_BeforePrint;
                XRTableCell LabelTotaleMargineValore = (XRTableCell)rpt.FindControl("CellaTotaleMargineValore", false);
                if (LabelTotaleMargineValore != null) LabelTotaleMargineValore.BeforePrint += CellaTotaleMargineValore_BeforePrint;
                XRTableCell LabelTotaleMargine = (XRTableCell)rpt.FindControl("CellaTotaleMargine", false);
                if (LabelTotaleMargine != null) LabelTotaleMargine.BeforePrint += CellaTotaleMargine_BeforePrint;
            }
            catch (Exception ex)
            {
                // Construction errors are logged instead of rethrown, so the object is still
                // created with whatever subscriptions succeeded.
                WriteLog log = new WriteLog();
                log.WriteToLog("05800", "", ex, 1, true);
            }
        }

        #region EVENT
        /// <summary>
        /// Shows the row's margin percentage as 100 × (1 − ImportoAcquisto / ImportoTotale),
        /// treating null amounts as 0. Example: acquisto 80, totale 100 gives 100 × (1 − 0.8) = 20.
        /// </summary>
        private void LabelMargine_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel LabelMargine = (XRLabel)sender;
                // The report's current row must be an OffertaRiga; any other row type makes the
                // cast throw and the outer catch logs code 05794.
                OffertaRiga rowR = (OffertaRiga)LabelMargine.Report.GetCurrentRow();
                try
                {
                    // A null or zero ImportoTotale becomes a zero divisor here; if the computation
                    // throws, the inner catch below shows a formatted zero instead of logging.
                    LabelMargine.Text = _reportUtils.FormatDec(100 * (1 - ((rowR.ImportoAcquisto ?? 0) / (rowR.ImportoTotale ?? 0))), false).ToString();
                }
                catch (Exception er) { LabelMargine.Text = _reportUtils.FormatDec(0, false).ToString(); }
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05794", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Margin percentage over the whole data source: summed purchase over summed sale, nulls
        /// counted as 0. Example: rows (acquisto 80, totale 100) and (50, 50) give 100 × (1 −
        /// 130/150) ≈ 13.33.
        /// </summary>
        private void CellaTotaleMargine_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell LabelTotaleMargine = (XRTableCell)sender;
                // The DataSource must be exactly a List<OffertaRiga>; another collection type
                // makes the cast fail and is logged with 05794.
                List<OffertaRiga> rowR = (List<OffertaRiga>)LabelTotaleMargine.Report.DataSource;
                try
                {
                    // Same formula as the row label but on sums, so it is a ratio of totals, not
                    // an average of row percentages.
                    LabelTotaleMargine.Text = _reportUtils.FormatDec(100 * (1 - (rowR.Sum(r => (r.ImportoAcquisto ?? 0)) / (rowR.Sum(r => (r.ImportoTotale ?? 0))))), false).ToString();
                }
                catch (Exception er) { LabelTotaleMargine.Text = _reportUtils.FormatDec(0, false).ToString(); }
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05794", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Shows the current row's purchase amount as formatted by FormatDec.
        /// </summary>
        private void LabelCostoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel LabelCostoTotale = (XRLabel)sender;
                OffertaRiga rowR = (OffertaRiga)LabelCostoTotale.Report.GetCurrentRow();
                LabelCostoTotale.Text = _reportUtils.FormatDec(rowR.ImportoAcquisto, false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05793", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Sums ImportoAcquisto across all rows; Enumerable.Sum over nullable values skips nulls,
        /// so rows without a purchase amount add nothing.
        /// </summary>
        private void CellaTotaleCosto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell LabelTotaleCosto = (XRTableCell)sender;
                List<OffertaRiga> list = (List<OffertaRiga>)LabelTotaleCosto.Report.DataSource;
                LabelTotaleCosto.Text = _reportUtils.FormatDec(list.Select(r => r.ImportoAcquisto).Sum(), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05793", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Shows the current row's list amount.
        /// </summary>
        private void LabelListinoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel LabelListinoTotale = (XRLabel)sender;
                OffertaRiga rowR = (OffertaRiga)LabelListinoTotale.Report.GetCurrentRow();
                LabelListinoTotale.Text = _reportUtils.FormatDec(rowR.ImportoListino, false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05792", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Sums ImportoListino across the data source list and formats the result.
        /// </summary>
        private void CellaTotaleListino_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell LabelTotaleListino = (XRTableCell)sender;
                List<OffertaRiga> list = (List<OffertaRiga>)LabelTotaleListino.Report.DataSource;
                LabelTotaleListino.Text = _reportUtils.FormatDec(list.Select(r => r.ImportoListino).Sum(), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05792", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Shows the row's discount as ((ImportoTotale / ImportoListino) − 1) × 100. Example:
        /// totale 90 on listino 100 gives −10, so discounts print as negative numbers and markups
        /// as positive.
        /// </summary>
        private void LabelSconto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel LabelSconto = (XRLabel)sender;
                OffertaRiga rowR = (OffertaRiga)LabelSconto.Report.GetCurrentRow();
                // There is no fallback here, so a failure in the division goes to the catch and is
                // logged with 05791, leaving the label's previous text.
                LabelSconto.Text = _reportUtils.FormatDec((((rowR.ImportoTotale/rowR.ImportoListino)-1)*100), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05791", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Discount over the whole list, computed from the ratio of summed ImportoTotale to summed
        /// ImportoListino rather than from the individual row discounts.
        /// </summary>
        private void CellaTotaleSconto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell LabelTotaleSconto = (XRTableCell)sender;
                List<OffertaRiga> list = (List<OffertaRiga>)LabelTotaleSconto.Report.DataSource;
                LabelTotaleSconto.Text = _reportUtils.FormatDec((((list.Select(r => r.ImportoTotale).Sum() / list.Select(r => r.ImportoListino).Sum()) - 1) * 100), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05791", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Shows the current row's sale amount.
        /// </summary>
        private void LabelImportoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel LabelImportoTotale = (XRLabel)sender;
                OffertaRiga rowR = (OffertaRiga)LabelImportoTotale.Report.GetCurrentRow();
                LabelImportoTotale.Text = _reportUtils.FormatDec(rowR.ImportoTotale, false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05790", "", ex, 1, true);
            }

        }
        /// <summary>
        /// Sums ImportoTotale over every row; nulls are skipped by Sum.
        /// </summary>
        private void CellaTotaleVendita_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell LabelTotaleVendita = (XRTableCell)sender;
                List<OffertaRiga> list = (List<OffertaRiga>)LabelTotaleVendita.Report.DataSource;
                LabelTotaleVendita.Text = _reportUtils.FormatDec(list.Select(r => r.ImportoTotale).Sum(), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05790", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the row's margin value as ImportoTotale − ImportoAcquisto. Both are nullable, so
        /// if either is null the lifted subtraction gives null, and that null goes to FormatDec.
        /// </summary>
        private void LabelMargineValore_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel LabelMargineValore = (XRLabel)sender;
                OffertaRiga rowR = (OffertaRiga)LabelMargineValore.Report.GetCurrentRow();
                LabelMargineValore.Text = _reportUtils.FormatDec((rowR.ImportoTotale - rowR.ImportoAcquisto), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05789", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Sums per-row differences; a row with either amount null yields a null difference, which
        /// Sum skips, so such rows add nothing rather than counting as a full sale or cost.
        /// </summary>
        private void CellaTotaleMargineValore_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell LabelTotaleMargineValore = (XRTableCell)sender;
                List<OffertaRiga> list = (List<OffertaRiga>)LabelTotaleMargineValore.Report.DataSource;
                LabelTotaleMargineValore.Text = _reportUtils.FormatDec((list.Select(r => (r.ImportoTotale - r.ImportoAcquisto)).Sum()), false).ToString();
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05789", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Label bound to the additional-cost rows: prefers the localized description from
        /// Descrizione_Informazione and falls back to the plain Descrizione when that object is
        /// null.
        /// </summary>
        private void LabelNomeCosto_BeforePrint(object sender, CancelEventArgs e)
        {
            try {
                XRLabel LabelNomeCosto = (XRLabel)sender;
                // The report owning this label must be iterating CostoAggiuntivo rows; otherwise
                // the cast throws and code 05799 is logged.
                CostoAggiuntivo rowCA = (CostoAggiuntivo)LabelNomeCosto.Report.GetCurrentRow();
                if (rowCA.Descrizione_Informazione != null)
                    LabelNomeCosto.Text = rowCA.Descrizione_Informazione.DescrizioneLocalizzata;
                else
                    LabelNomeCosto.Text = rowCA.Descrizione;
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05799", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the additional cost's Costo amount; FormatDec's result is assigned directly,
        /// without the ToString used by the OffertaRiga handlers.
        /// </summary>
        private void CellaLabelCostoCostoAggiuntivo_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell CellaLabelValoreCosto = (XRTableCell)sender;
                CostoAggiuntivo rowCA = (CostoAggiuntivo)CellaLabelValoreCosto.Report.GetCurrentRow();
                CellaLabelValoreCosto.Text = _reportUtils.FormatDec(rowCA.Costo, false);
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05798", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the additional cost's Vendita amount, in the cell named CellaLabelValoreCosto.
        /// </summary>
        private void CellaLabelValoreCosto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell CellaLabelValoreCosto = (XRTableCell)sender;
                CostoAggiuntivo rowCA = (CostoAggiuntivo)CellaLabelValoreCosto.Report.GetCurrentRow();
                CellaLabelValoreCosto.Text = _reportUtils.FormatDec(rowCA.Vendita, false);
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05797", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Runs once when the report starts printing: visits controls in each band's sub-bands
        /// first, then the band's own controls, passing each to AnalizeControl.
        /// </summary>
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // Colore is only passed down to SetVisibleState through AnalizeControl.
                Color Colore = ColorTranslator.FromHtml("#FF0000FF");
                Color NoColore = ColorTranslator.FromHtml("#00000001");
                // The sender is the report itself, cast back to its concrete type to reach its
                // Bands.
                RptVenditaFornitori rptReport = (RptVenditaFornitori)sender;

                foreach (Band bandid in rptReport.Bands)
                {
                    foreach (SubBand SubBandid in bandid.SubBands)
                    {
                        foreach (XRControl control in SubBandid.Controls)
                        {
                            AnalizeControl(control, Colore);
                        }
                    }
                    // Enumerating a band yields only its direct children; controls nested in
                    // panels and tables are reached through AnalizeControl's recursion.
                    foreach (XRControl control in bandid)
                    {
                        AnalizeControl(control, Colore);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05796", "", ex, 1, true);
            }
        }
        /// <summary>
        /// Applies the configured sales font to the control, then localizes texts: a control whose
        /// Tag is non-empty gets its Text replaced by the resource string with that key in
        /// _reportUtils.Culture. ResourceManager.GetString returns null for an unknown key, which
        /// would blank the text.
        /// </summary>
        private void AnalizeControl(XRControl control, Color Colore)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsVendita.Font);
                // Exact type comparison, so a class derived from XRTable falls through to the else
                // branch and its cells are not visited.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable xrTable = (XRTable)control;
                    // Iterate over the table's rows.
                    foreach (XRTableRow tableRow in xrTable)
                    {
                        // Iterate over the table cells.
                        foreach (XRTableCell tableCell in tableRow)
                        {
                            // Recursing on the cell sets its font and, through the else branch,
                            // its text from the Tag before the explicit lookup below.
                            AnalizeControl(tableCell, Colore);
                            if (!string.IsNullOrEmpty(tableCell.Tag.ToString()))
                                tableCell.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(tableCell.Tag.ToString(), _reportUtils.Culture);
                            // Child controls inside a cell get their localized text first and are
                            // then recursed into, which also reaches panels placed in cells.
                            foreach (XRControl xrControl in tableCell)
                            {
                                if (!string.IsNullOrEmpty(xrControl.Tag.ToString()))
                                    xrControl.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(xrControl.Tag.ToString(), _reportUtils.Culture);
                                AnalizeControl(xrControl, Colore);
                            }
                        }
                    }
                }
                else
                {
                    // Tag.ToString() is evaluated on every non-table control, so a control with a
                    // null Tag throws here; the catch below logs 05795 and that control's subtree
                    // is skipped while the caller's loop goes on.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                }
                // Called for every visited control, after text and font are set.
                SetVisibleState(control, Colore);

                // Panels are handled after the text step so their own Tag is processed before
                // their children are visited.
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel xrPanel = (XRPanel)control;
                    foreach (XRControl xrControl in xrPanel.Controls)
                    {
                        AnalizeControl(xrControl, Colore);
                    }
                }
            }

            
            catch (Exception ex)
            {
                // Each recursive call has its own catch, so an error stays within one control and
                // its descendants.
                WriteLog log = new WriteLog();
                log.WriteToLog("05795", "", ex, 1, true);
            }
        }


        /// <summary>
        /// Receives every visited control and the color from Rpt_BeforePrint; its body is empty, so
        /// it changes nothing.
        /// </summary>
        private void SetVisibleState(XRControl ctr, Color Colore)
        {
        }

        /// <summary>
        /// Unsubscribes every handler attached by the constructor, finding controls by the same
        /// names and casts; a name added in one place must be added in the other or the handler
        /// stays attached.
        /// </summary>
        public void Dispose()
        {
            try 
            {
            // A report whose constructor failed before rpt was set leaves it null, and then
            // nothing is detached.
            if (rpt != null)
            {
                rpt.BeforePrint -= Rpt_BeforePrint;
                // As in the constructor, a control of an unexpected type makes its cast throw and
                // stops the remaining detaches; the error is logged with 05801.
                XRLabel LabelNomeCosto = (XRLabel)rpt.FindControl("CellaLabelNomeCosto",false);
                if (LabelNomeCosto != null) LabelNomeCosto.BeforePrint -= LabelNomeCosto_BeforePrint; 
                XRTableCell LabelValoreCosto = (XRTableCell)rpt.FindControl("CellaLabelValoreCosto", false);
                if (LabelValoreCosto != null) LabelValoreCosto.BeforePrint -= CellaLabelValoreCosto_BeforePrint;
                XRTableCell LabelCostoCostoAggiuntivo = (XRTableCell)rpt.FindControl("CellaLabelCostoCostoAggiuntivo",false);
                if (LabelCostoCostoAggiuntivo != null) LabelCostoCostoAggiuntivo.BeforePrint -= CellaLabelCostoCostoAggiuntivo_BeforePrint; 
                XRLabel LabelCostoTotale = (XRLabel)rpt.FindControl("LabelCostoTotale", false);
                if (LabelCostoTotale != null) LabelCostoTotale.BeforePrint -= LabelCostoTotale_BeforePrint;
                XRLabel LabelListinoTotale = (XRLabel)rpt.FindControl("LabelListinoTotale", false);
                if (LabelListinoTotale != null)  LabelListinoTotale.BeforePrint -= LabelListinoTotale_BeforePrint;
                XRLabel LabelSconto = (XRLabel)rpt.FindControl("LabelSconto", false);
                if (LabelSconto != null) LabelSconto.BeforePrint -= LabelSconto_BeforePrint;
                XRLabel LabelImportoTotale = (XRLabel)rpt.FindControl("LabelImportoTotale", false);
                if (LabelImportoTotale != null) LabelImportoTotale.BeforePrint -= LabelImportoTotale_BeforePrint;
                XRLabel LabelMargineValore = (XRLabel)rpt.FindControl("LabelMargineValore", false);
                if (LabelMargineValore != null) LabelMargineValore.BeforePrint -= LabelMargineValore_BeforePrint;
                XRLabel LabelMargine = (XRLabel)rpt.FindControl("LabelMargine", false);
                if (LabelMargine != null) LabelMargine.BeforePrint -= LabelMargine_BeforePrint;
                XRTableCell LabelTotaleCosto = (XRTableCell)rpt.FindControl("CellaTotaleCosto", false);
                if (LabelTotaleCosto != null) LabelTotaleCosto.BeforePrint -= CellaTotaleCosto_BeforePrint;
                XRTableCell LabelTotaleListino = (XRTableCell)rpt.FindControl("CellaTotaleListino", false);
                if (LabelTotaleListino != null) LabelTotaleListino.BeforePrint -= CellaTotaleListino_BeforePrint;
                XRTableCell LabelTotaleSconto = (XRTableCell)rpt.FindControl("CellaTotaleSconto", false);
                if (LabelTotaleSconto != null) LabelTotaleSconto.BeforePrint -= CellaTotaleSconto_BeforePrint;
                XRTableCell LabelTotaleVendita = (XRTableCell)rpt.FindControl("CellaTotaleVendita", false);
                if (LabelTotaleVendita != null) LabelTotaleVendita.BeforePrint -= CellaTotaleVendita_BeforePrint;
                XRTableCell LabelTotaleMargineValore = (XRTableCell)rpt.FindControl("CellaTotaleMargineValore", false);
                if (LabelTotaleMargineValore != null) LabelTotaleMargineValore.BeforePrint -= CellaTotaleMargineValore_BeforePrint;
                XRTableCell LabelTotaleMargine = (XRTableCell)rpt.FindControl("CellaTotaleMargine", false);
                if (LabelTotaleMargine != null) LabelTotaleMargine.BeforePrint -= CellaTotaleMargine_BeforePrint;
            }}
            catch (Exception ex)
            {
                WriteLog log = new WriteLog();
                log.WriteToLog("05801", "", ex, 1, true);
            }
        }
        #endregion
    }
}
