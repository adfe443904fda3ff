/*
 * Fills in the text of DevExpress report controls at print time. The constructor looks up named
 * controls in the wrapped report and attaches a BeforePrint handler to each one it finds, plus one
 * on the report itself. Row handlers read the report's current OffertaRiga or CostoAggiuntivo row
 * and format one amount, difference or percentage. Total handlers cast the report's DataSource to
 * a List<OffertaRiga> and aggregate over it. The report-level handler walks bands, sub-bands,
 * tables and panels to apply the font from ReportPreferences.SettingsVendita and to replace text
 * with resource strings keyed by each control's Tag. Dispose looks up the same names and detaches
 * the same handlers, so the two lookup lists must stay in step.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System.Data;
using System.Linq;
using velsaVex.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.XPath;
using static System.Net.Mime.MediaTypeNames;
using iQuoteResources;

namespace ArticleImport
{
    /// <summary>
    /// Binds print-time logic to an existing RptVenditaFornitori instance. It uses _reportUtils
    /// from the base class for number formatting, fonts and culture. Disposing it only unhooks the
    /// event handlers; the report object itself stays with the caller.
    /// </summary>
    class SalesSupplierReportBinder : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Gives callers the same report instance that was passed to the constructor, after the
        /// handlers have been attached.
        /// </summary>
        public RptVenditaFornitori Report { get { return RptVenditaFornitori; } }
        /// <summary>
        /// Set once in the constructor and read again in Dispose to find the controls whose
        /// handlers must be removed.
        /// </summary>
        RptVenditaFornitori RptVenditaFornitori;
        /// <summary>
        /// Subscribes in a fixed order inside a single try. If a cast or lookup throws partway
        /// through, the catch logs it and every control after that point is left without its
        /// handler.
        /// </summary>
        public SalesSupplierReportBinder(RptVenditaFornitori rpt, iQuoteReport.Structure.Utils ReportUtils) : base(ReportUtils)
        {
            try
            {
                RptVenditaFornitori = rpt;
                RptVenditaFornitori.BeforePrint += new BeforePrintEventHandler(Report_BeforePrint);
                // FindControl searches with its ignoreCase argument set to false, so names must
                // match exactly. A missing control returns null and is skipped. A control found
                // under the name but of another type makes the cast throw, which ends the
                // constructor's subscriptions.
                XRLabel xrLabelSconto = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1209833), false);
                if (xrLabelSconto != null)
                {
                    ((XRLabel)xrLabelSconto).BeforePrint += new BeforePrintEventHandler(CostDescriptionLabel_BeforePrint);
                }

                // Unlike the OffertaRiga controls further down, this cell, the label above and the
                // next cell expect the current row of their report to be a CostoAggiuntivo.
                XRTableCell xrCellSconto = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210034), false);
                if (xrCellSconto != null)
                {
                    ((XRTableCell)xrCellSconto).BeforePrint += new BeforePrintEventHandler(CostSaleCell_BeforePrint);
                }

                XRTableCell xrCellCostoAcq = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1209950), false);
                if (xrCellCostoAcq != null)
                {
                    ((XRTableCell)xrCellCostoAcq).BeforePrint += new BeforePrintEventHandler(CostPurchaseCell_BeforePrint);
                }

                XRLabel xrCostoAcq = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210420), false);
                if (xrCostoAcq != null)
                {
                    ((XRLabel)xrCostoAcq).BeforePrint += new BeforePrintEventHandler(RowPurchaseLabel_BeforePrint);
                }

                XRLabel xrCostoList = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210352), false);
                if (xrCostoList != null)
                {
                    ((XRLabel)xrCostoList).BeforePrint += new BeforePrintEventHandler(RowListPriceLabel_BeforePrint);
                }

                XRLabel xrListino = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210329), false);
                if (xrListino != null)
                {
                    ((XRLabel)xrListino).BeforePrint += new BeforePrintEventHandler(RowListDeviationLabel_BeforePrint);
                }

                // From here on, label handlers format values from the current OffertaRiga row. The
                // table-cell handlers that follow aggregate over the whole DataSource list.
                XRLabel xrLabelTot1 = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1199235), false);
                if (xrLabelTot1 != null)
                {
                    ((XRLabel)xrLabelTot1).BeforePrint += new BeforePrintEventHandler(RowSaleLabel_BeforePrint);
                }

                XRLabel xrTotale = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210292), false);
                if (xrTotale != null)
                {
                    ((XRLabel)xrTotale).BeforePrint += new BeforePrintEventHandler(RowGrossProfitLabel_BeforePrint);
                }

                XRLabel xrTotaleMargine = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210246), false);
                if (xrTotaleMargine != null)
                {
                    ((XRLabel)xrTotaleMargine).BeforePrint += new BeforePrintEventHandler(RowMarginLabel_BeforePrint);
                }

                XRTableCell xrTotaleMargine1 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211528), false);
                if (xrTotaleMargine1 != null)
                {
                    ((XRTableCell)xrTotaleMargine1).BeforePrint += new BeforePrintEventHandler(TotalPurchaseCell_BeforePrint);
                }

                XRTableCell xrTotaleMargine2 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211561), false);
                if (xrTotaleMargine2 != null)
                {
                    ((XRTableCell)xrTotaleMargine2).BeforePrint += new BeforePrintEventHandler(TotalListPriceCell_BeforePrint);
                }

                XRTableCell xrCellSoggettoSconto = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211598), false);
                if (xrCellSoggettoSconto != null)
                {
                    ((XRTableCell)xrCellSoggettoSconto).BeforePrint += new BeforePrintEventHandler(TotalListDeviationCell_BeforePrint);
                }

                XRTableCell xrCostoAcq1 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211633), false);
                if (xrCostoAcq1 != null)
                {
                    ((XRTableCell)xrCostoAcq1).BeforePrint += new BeforePrintEventHandler(TotalSaleCell_BeforePrint);
                }

                XRTableCell xrListino1 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211670), false);
                if (xrListino1 != null)
                {
                    ((XRTableCell)xrListino1).BeforePrint += new BeforePrintEventHandler(TotalGrossProfitCell_BeforePrint);
                }

                XRTableCell xrTotaleMargine3 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211719), false);
                if (xrTotaleMargine3 != null)
                {
                    ((XRTableCell)xrTotaleMargine3).BeforePrint += new BeforePrintEventHandler(TotalMarginCell_BeforePrint);
                }

            }
            catch (Exception ex)
            {
                // Construction does not rethrow, so the binder is always returned, possibly with
                // only some handlers attached.
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211922), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Shows the row's margin as a percentage of the sale amount: (1 - purchase / total) * 100.
        /// For example, a purchase of 60 against a total of 100 gives (1 - 0.6) * 100 = 40.
        /// </summary>
        private void RowMarginLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                // GetCurrentRow returns the data object the report is positioned on. A row of
                // another type throws here and is handled only by the outer catch, which logs it.
                OffertaRiga dtRow = (OffertaRiga)label.Report.GetCurrentRow();
                try
                {
                    // GetValueOrDefault turns null amounts into zero. A null purchase with a total
                    // of 100 therefore shows 100, and a null or zero total leads to a division by
                    // zero.
                    label.Text = this._reportUtils.FormatDec((1 - dtRow.ImportoAcquisto.GetValueOrDefault() / dtRow.ImportoTotale.GetValueOrDefault()) * 100, false).ToString();
                }
                catch (Exception)
                {
                    // A computation that throws, such as a zero total with a type that throws on
                    // division, shows a formatted zero instead of leaving the label blank.
                    label.Text = this._reportUtils.FormatDec(0, false).ToString();
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211790), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Computes the report-wide margin from the summed amounts rather than averaging the row
        /// margins. Rows (60 of 100) and (10 of 100) give (1 - 70 / 200) * 100 = 65, while the row
        /// values 40 and 90 would average to 65 only because both totals are equal.
        /// </summary>
        private void TotalMarginCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                // The DataSource must be exactly a List<OffertaRiga>. Any other source fails the
                // cast, so the outer catch only logs it and the cell keeps its design-time text.
                List<OffertaRiga> lista = (List<OffertaRiga>)cell.Report.DataSource;
                try
                {
                    // Each lambda maps null to 0, and Enumerable.Sum over nullable values skips
                    // nulls anyway, so both sums are never null. An empty list gives 0 / 0, which
                    // ends up in the fallback below if it throws.
                    cell.Text = this._reportUtils.FormatDec((1 - (lista.Sum(x => x.ImportoAcquisto == null ? 0 : x.ImportoAcquisto) / lista.Sum(x => x.ImportoTotale == null ? 0 : x.ImportoTotale)) * 100), false).ToString();
                }
                catch (Exception)
                {
                    // Same zero fallback as the row margin, so an empty or zero-total data source
                    // prints 0 rather than an error.
                    cell.Text = this._reportUtils.FormatDec(0, false).ToString();
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211790), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Prints the row's purchase amount as it is, with no zero substitution. A null amount is
        /// passed straight to FormatDec.
        /// </summary>
        private void RowPurchaseLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                OffertaRiga dtRow = (OffertaRiga)label.Report.GetCurrentRow();
                // Whatever FormatDec returns is turned into text with ToString().
                label.Text = this._reportUtils.FormatDec(dtRow.ImportoAcquisto, false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211801), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sums the sale amounts of all rows. Enumerable.Sum over nullable values ignores null
        /// entries and returns 0 for an empty list.
        /// </summary>
        private void TotalSaleCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                List<OffertaRiga> lista = (List<OffertaRiga>)cell.Report.DataSource;
                // Rows with a null ImportoTotale add nothing. Totals of 100, null and 50 print
                // 150.
                cell.Text = this._reportUtils.FormatDec(lista.Sum(x => x.ImportoTotale), false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211834), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Prints the row's list-price amount, unformatted except for FormatDec. Null behaves as in
        /// the purchase label.
        /// </summary>
        private void RowListPriceLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                OffertaRiga dtRow = (OffertaRiga)label.Report.GetCurrentRow();
                label.Text = this._reportUtils.FormatDec(dtRow.ImportoListino, false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211812), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sums the list-price amounts over the whole data source, skipping nulls.
        /// </summary>
        private void TotalListPriceCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                List<OffertaRiga> lista = (List<OffertaRiga>)cell.Report.DataSource;
                cell.Text = this._reportUtils.FormatDec(lista.Sum(x => x.ImportoListino), false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211812), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Shows how far the row's sale amount sits from its list price, as a signed percentage.
        /// </summary>
        private void RowListDeviationLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                OffertaRiga dtRow = (OffertaRiga)label.Report.GetCurrentRow();
                // If either amount is null, the lifted arithmetic yields null. Deviation is (sale
                // / list - 1) * 100, so sale 90 against list 100 gives -10. There is no inner
                // fallback here: if the division throws, only the log records it and the label
                // is left empty.
                label.Text = string.Empty;
                label.Text = this._reportUtils.FormatDec((dtRow.ImportoTotale / dtRow.ImportoListino - 1) * 100, false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211823), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Report-level version of the deviation, computed from the two sums. Sales totalling 220
        /// against list prices totalling 200 give (220 / 200 - 1) * 100 = 10.
        /// </summary>
        private void TotalListDeviationCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                List<OffertaRiga> lista = (List<OffertaRiga>)cell.Report.DataSource;
                // Nulls are skipped in each sum independently. A row with a sale amount but no
                // list price therefore raises the numerator only. With no inner catch, a zero list
                // total that throws leaves the cell's earlier text and is only logged.
                cell.Text = this._reportUtils.FormatDec(((lista.Sum(x => x.ImportoTotale) / lista.Sum(x => x.ImportoListino))-1) * 100, false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211823), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Prints the row's sale amount (ImportoTotale), the same value the margin and deviation
        /// handlers divide by.
        /// </summary>
        private void RowSaleLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                OffertaRiga dtRow = (OffertaRiga)label.Report.GetCurrentRow();
                label.Text = this._reportUtils.FormatDec(dtRow.ImportoTotale, false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211834), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sums purchase amounts over the data source, skipping nulls. It is the numerator
        /// counterpart of the total margin cell.
        /// </summary>
        private void TotalPurchaseCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                List<OffertaRiga> lista = (List<OffertaRiga>)cell.Report.DataSource;
                cell.Text = this._reportUtils.FormatDec(lista.Sum(x => x.ImportoAcquisto), false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211801), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Gross profit for one row, sale minus purchase. A sale of 100 and a purchase of 60 give
        /// 40.
        /// </summary>
        private void RowGrossProfitLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                OffertaRiga dtRow = (OffertaRiga)label.Report.GetCurrentRow();
                // Lifted subtraction yields null when either amount is null, and that null is what
                // goes to FormatDec.
                label.Text = this._reportUtils.FormatDec(dtRow.ImportoTotale - dtRow.ImportoAcquisto, false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211845), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sums the per-row differences, not the difference of two sums. A row with either amount
        /// null contributes nothing at all.
        /// </summary>
        private void TotalGrossProfitCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                List<OffertaRiga> lista = (List<OffertaRiga>)cell.Report.DataSource;
                // Rows (100, 60) and (50, null) give 40. The second row's 50 of sales is dropped
                // because its difference is null.
                cell.Text = this._reportUtils.FormatDec(lista.Sum(x => x.ImportoTotale - x.ImportoAcquisto), false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211845), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sets the description text of a CostoAggiuntivo row, preferring the localized description
        /// when one is attached.
        /// </summary>
        private void CostDescriptionLabel_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var _valoreNota = (XRLabel)sender;
                CostoAggiuntivo dtRow = (CostoAggiuntivo)_valoreNota.Report.GetCurrentRow();
                // Descrizione_Informazione is only null-checked. A non-null object with an empty
                // DescrizioneLocalizzata still wins over Descrizione.
                if (dtRow.Descrizione_Informazione!=null)
                {                        
                    _valoreNota.Text = dtRow.Descrizione_Informazione.DescrizioneLocalizzata;
                }
                else
                {
                    _valoreNota.Text = dtRow.Descrizione;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211856), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Formats the CostoAggiuntivo cost into the cell. FormatDec's result is assigned directly,
        /// without the ToString() call used by the OffertaRiga handlers.
        /// </summary>
        private void CostPurchaseCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var _valorenota = (XRTableCell)sender;
                CostoAggiuntivo dtRow = (CostoAggiuntivo)_valorenota.Report.GetCurrentRow();
                _valorenota.Text = this._reportUtils.FormatDec(dtRow.Costo, false);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211867), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Formats the CostoAggiuntivo sale value into the cell. The current row must be a
        /// CostoAggiuntivo or the cast fails and is logged.
        /// </summary>
        private void CostSaleCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var _valorenota = (XRTableCell)sender;
                CostoAggiuntivo dtRow = (CostoAggiuntivo)_valorenota.Report.GetCurrentRow();
                _valorenota.Text = this._reportUtils.FormatDec(dtRow.Vendita, false);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211878), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Runs once before the report prints and restyles and relocalizes the controls that
        /// ApplyStyle reaches.
        /// </summary>
        private void Report_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // ColorTranslator.FromHtml accepts HTML-style colour strings and named colours. An
                // unparsable value throws here, and the whole restyling is skipped and logged.
                Color color = ColorTranslator.FromHtml(StringTable.GetParameterName(1184446));
                // The sender is cast to RptVenditaFornitori, so this handler only works when
                // attached to that report type.
                foreach (Band band in ((RptVenditaFornitori)sender).Bands)
                {
                    // Sub-band controls are visited before the band's own controls. Both sets go
                    // through ApplyStyle, which recurses into tables and panels.
                    foreach (SubBand subBand in band.SubBands)
                    {
                        foreach (XRControl control in subBand.Controls)
                        {
                            ApplyStyle(control, color);
                        }
                    }
                    // Enumerating the band directly yields its own top-level controls. Nested
                    // children are reached by ApplyStyle, not by this loop.
                    foreach (XRControl control in band)
                    {
                        ApplyStyle(control, color);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211889), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Recursively applies the configured font and replaces each control's text with the
        /// resource string named by its Tag, looked up in _reportUtils.Culture. The colour is
        /// handed on through each recursive call.
        /// </summary>
        private void ApplyStyle(XRControl control, Color color)
        {
            try
            {
                // The font is set first, so a control that later fails on its Tag still keeps the
                // new font.
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsVendita.Font);
                // Exact type comparison means only controls whose runtime type is exactly XRTable
                // or XRPanel are descended into. Subclasses of those types are treated as plain
                // controls.
                if (control.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow row in (XRTable)control)
                    {
                        foreach (XRTableCell cell in row)
                        {
                            ApplyStyle(cell, color);
                            // Tag.ToString() is called with no null check. A cell whose Tag is
                            // null throws, and the catch logs it and stops processing the rest of
                            // this table.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = iQuoteResource.ResourceManager.GetString(cell.Tag.ToString(), _reportUtils.Culture);
                            }
                            // Controls placed inside a cell are localized here and then styled by
                            // the recursive call, so nested tables and panels inside cells are
                            // also reached.
                            foreach (XRControl child in cell)
                            {
                                if (!string.IsNullOrEmpty(child.Tag.ToString()))
                                {
                                    child.Text = iQuoteResource.ResourceManager.GetString(child.Tag.ToString(), _reportUtils.Culture);
                                }
                                ApplyStyle(child, color);
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(control.Tag.ToString()))
                {
                    control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                }

                // Panels are checked separately from tables, so a panel's own Tag is localized by
                // the branch above before its children are processed.
                if (control.GetType() == typeof(XRPanel))
                {
                    foreach (XRControl child in ((XRPanel)control).Controls)
                    {
                        ApplyStyle(child, color);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211900), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Detaches every handler the constructor attached, so the report can be reused or rendered
        /// again without this binder's logic firing twice.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A binder whose report is null has nothing to detach.
                if (RptVenditaFornitori != null)
                {
                    // Removing a freshly created delegate works because C# delegate equality
                    // compares target and method, so it matches the one added in the constructor.
                    RptVenditaFornitori.BeforePrint -= new BeforePrintEventHandler(Report_BeforePrint);
                    // The controls are looked up again by the same names as in the constructor. A
                    // control that was renamed or removed since then keeps its handler, and a
                    // failed cast stops the remaining removals.
                    XRLabel xrLabelSconto = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1209833), false);
                    if (xrLabelSconto != null)
                    {
                        xrLabelSconto.BeforePrint -= new BeforePrintEventHandler(CostDescriptionLabel_BeforePrint);
                    }

                    XRTableCell xrCellSconto = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210034), false);
                    if (xrCellSconto != null)
                    {
                        xrCellSconto.BeforePrint -= new BeforePrintEventHandler(CostSaleCell_BeforePrint);
                    }

                    XRTableCell xrCellCostoAcq = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1209950), false);
                    if (xrCellCostoAcq != null)
                    {
                        xrCellCostoAcq.BeforePrint -= new BeforePrintEventHandler(CostPurchaseCell_BeforePrint);
                    }

                    XRLabel xrCostoAcq = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210420), false);
                    if (xrCostoAcq != null)
                    {
                        xrCostoAcq.BeforePrint -= new BeforePrintEventHandler(RowPurchaseLabel_BeforePrint);
                    }

                    XRLabel xrCostoList = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210352), false);
                    if (xrCostoList != null)
                    {
                        xrCostoList.BeforePrint -= new BeforePrintEventHandler(RowListPriceLabel_BeforePrint);
                    }

                    XRLabel xrListino = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210329), false);
                    if (xrListino != null)
                    {
                        xrListino.BeforePrint -= new BeforePrintEventHandler(RowListDeviationLabel_BeforePrint);
                    }

                    XRLabel xrLabelTot1 = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1199235), false);
                    if (xrLabelTot1 != null)
                    {
                        xrLabelTot1.BeforePrint -= new BeforePrintEventHandler(RowSaleLabel_BeforePrint);
                    }

                    XRLabel xrTotale = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210292), false);
                    if (xrTotale != null)
                    {
                        xrTotale.BeforePrint -= new BeforePrintEventHandler(RowGrossProfitLabel_BeforePrint);
                    }

                    XRLabel xrTotaleMargine = (XRLabel)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1210246), false);
                    if (xrTotaleMargine != null)
                    {
                        xrTotaleMargine.BeforePrint -= new BeforePrintEventHandler(RowMarginLabel_BeforePrint);
                    }

                    XRTableCell xrTotaleMargine1 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211528), false);
                    if (xrTotaleMargine1 != null)
                    {
                        xrTotaleMargine1.BeforePrint -= new BeforePrintEventHandler(TotalPurchaseCell_BeforePrint);
                    }

                    XRTableCell xrTotaleMargine2 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211561), false);
                    if (xrTotaleMargine2 != null)
                    {
                        xrTotaleMargine2.BeforePrint -= new BeforePrintEventHandler(TotalListPriceCell_BeforePrint);
                    }

                    XRTableCell xrCellSoggettoSconto = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211598), false);
                    if (xrCellSoggettoSconto != null)
                    {
                        xrCellSoggettoSconto.BeforePrint -= new BeforePrintEventHandler(TotalListDeviationCell_BeforePrint);
                    }

                    XRTableCell xrCostoAcq1 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211633), false);
                    if (xrCostoAcq1 != null)
                    {
                        xrCostoAcq1.BeforePrint -= new BeforePrintEventHandler(TotalSaleCell_BeforePrint);
                    }

                    XRTableCell xrListino1 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211670), false);
                    if (xrListino1 != null)
                    {
                        xrListino1.BeforePrint -= new BeforePrintEventHandler(TotalGrossProfitCell_BeforePrint);
                    }

                    XRTableCell xrTotaleMargine3 = (XRTableCell)RptVenditaFornitori.FindControl(StringTable.GetParameterName(1211719), false);
                    if (xrTotaleMargine3 != null)
                    {
                        xrTotaleMargine3.BeforePrint -= new BeforePrintEventHandler(TotalMarginCell_BeforePrint);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1211911), "", ex, 1, true);
            }
        }
    }
}
