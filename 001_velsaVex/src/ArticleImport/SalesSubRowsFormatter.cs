/*
 * Formats a nested sales-rows report at print time by attaching BeforePrint handlers to the
 * report, its bands, its subreport and named table cells and labels, with every data row read as
 * an OffertaRiga. Each handler fetches the row being printed through GetCurrentRow, then writes
 * formatted amounts, margins, dimensions or a row-type label into its control, hides or cancels
 * parts by row kind and by the sales settings, and fits long text by shrinking the font or turning
 * off word wrap. The subreport handler builds a fresh report from the current row's children and
 * attaches a new formatter to it, so nesting repeats for as many levels as the row tree has. A
 * report-level handler applies the global font, translated captions and line colors before
 * printing, and Dispose detaches handlers and disposes the report. Each handler catches and logs
 * its own exceptions, so a failure leaves that element as the layout defined it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports.UI;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using iQuoteResources;

namespace ArticleImport
{
    /// <summary>
    /// Binds one RptVenditaSubRighe instance to print-time logic; all settings, label lookups,
    /// number formatting and culture come from the inherited _reportUtils, which every handler
    /// reads at print time rather than caching.
    /// </summary>
    class SalesSubRowsFormatter : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report whose events this instance handles; it is owned here, disposed and set to
        /// null by Dispose, after which Report returns null.
        /// </summary>
        private RptVenditaSubRighe _report;

        /// <summary>
        /// Each control is looked up by name with the second FindControl argument false, so names
        /// must match the layout's case exactly; a name missing from the layout is skipped and that
        /// handler is simply not attached. A control found under a name but of another type makes
        /// its cast throw, the catch logs it, and every handler after that point stays unattached.
        /// </summary>
        public SalesSubRowsFormatter(RptVenditaSubRighe report, Utils reportUtils) : base(reportUtils)
        {
            _report = report;
            try
            {

                // Report-level styling runs before any band prints, so fonts, captions and line
                // colors are in place before the cell handlers below write their values.
                report.BeforePrint += Report_BeforePrint;


                // The top margin is cancelled for rows without children.
                Band topMargin = (Band)report.FindControl("TopMargin", false); if (topMargin != null)
                {
                    topMargin.BeforePrint += TopMargin_BeforePrint;
                }

                // The detail band is cancelled unless the row is a zone or configuration row.
                Band detailBand = (Band)report.FindControl("Detail", false); if (detailBand != null)
                { detailBand.BeforePrint += Detail_BeforePrint; }

                Band reportHeader = (Band)report.FindControl("ReportHeader", false); if (reportHeader != null)
                {
                    reportHeader.BeforePrint += ReportHeader_BeforePrint;
                }

                // The nested subreport receives a freshly built child report for each row that has
                // children.
                XRSubreport subRighe = (XRSubreport)report.FindControl("SubrigheRighe", false);
                if (subRighe != null)
                {
                    subRighe.BeforePrint += SubRows_BeforePrint;
                }



                // Subtotal tables toggle their first table row by row kind: one for Area rows, one
                // for every row except zones and configurations.
                XRTable area = (XRTable)report.FindControl("Subtot_Area", false);
                if (area != null)
                {

                    area.BeforePrint += SubtotalArea_BeforePrint;
                }

                XRTable itemPadre = (XRTable)report.FindControl("Subtot_ItemPadre", false);
                if (itemPadre != null)
                {

                    itemPadre.BeforePrint += SubtotalParentItem_BeforePrint;
                }

                // The handler attached to each cell decides what that cell shows, whatever the
                // cell or variable name suggests, so follow this mapping rather than the names
                // when changing a column.
                XRTableCell txtTitCodice = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitCodice", false); if (txtTitCodice != null)
                {
                    txtTitCodice.BeforePrint += TotalSales_BeforePrint;
                }

                XRTableCell titMarginVendIt = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitMarginVend_It", false); if (titMarginVendIt != null)
                {
                    titMarginVendIt.BeforePrint += TotalMargin_BeforePrint;
                }

                XRTableCell titMarginAcqIt = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitMarginAcq_It", false); if (titMarginAcqIt != null)
                {
                    titMarginAcqIt.BeforePrint += ParentTotalSales_BeforePrint;
                }

                XRTableCell titMarginAcqItZonaConfigurazione = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitMarginAcq_It_ZonaConfigurazione", false); if (titMarginAcqItZonaConfigurazione != null)
                {
                    titMarginAcqItZonaConfigurazione.BeforePrint += ParentTotalMargin_BeforePrint;
                }

                // Free-text cells only receive upper-casing and fitting; their text itself comes
                // from the layout's binding.
                XRTableCell txtLibero = (XRTableCell)report.FindControl("Subrighe_Detail_txt_Libero", false); if (txtLibero != null)
                {
                    txtLibero.BeforePrint += FreeText_BeforePrint;
                }


                XRTableCell txtTitLibero = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitLibero", false); if (txtTitLibero != null)
                {
                    txtTitLibero.BeforePrint += FreeTextTitle_BeforePrint;
                }

                XRTableCell txtTitImportoUtente = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitImporto_Utente", false); if (txtTitImportoUtente != null)
                {
                    txtTitImportoUtente.BeforePrint += UserAmount_BeforePrint;
                }

                XRTableCell txtTitModelloPnC = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitModello", false); if (txtTitModelloPnC != null)
                {
                    txtTitModelloPnC.BeforePrint += Model_BeforePrint;
                }


                XRTableCell txtTitModelloPnC2 = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitModello2", false); if (txtTitModelloPnC2 != null)
                {
                    txtTitModelloPnC2.BeforePrint += Code_BeforePrint;
                }

                XRTableCell txtTitPncModelloPNC = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitPncModelloPNC", false); if (txtTitPncModelloPNC != null)
                {
                    txtTitPncModelloPNC.BeforePrint += Pnc_BeforePrint;
                }

                XRTableCell txtTitPncModelloPNC2 = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitPncModelloPNC2", false); if (txtTitPncModelloPNC2 != null)
                {
                    txtTitPncModelloPNC2.BeforePrint += Dimensions_BeforePrint;
                }

                XRTableCell txtTitSconto = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitSconto", false); if (txtTitSconto != null)
                {
                    txtTitSconto.BeforePrint += PurchaseAmount_BeforePrint;
                }


                XRTableCell txtTitSpAggiuntive = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitSpAggiunt", false); if (txtTitSpAggiuntive != null)
                {
                    txtTitSpAggiuntive.BeforePrint += ListPrice_BeforePrint;
                }

                XRTableCell txtTitImportoVendita = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitImporto", false); if (txtTitImportoVendita != null)
                {
                    txtTitImportoVendita.BeforePrint += Discount_BeforePrint;
                }

                XRTableCell txtTitImportoUnitario = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitImportoUnitario", false); if (txtTitImportoUnitario != null)
                {
                    txtTitImportoUnitario.BeforePrint += UnitAmount_BeforePrint;
                }

                XRTableCell txtTitdimensioni = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitDimensioni", false); if (txtTitdimensioni != null)
                {
                    txtTitdimensioni.BeforePrint += TotalAmount_BeforePrint;
                }

                XRTableCell txtMargin = (XRTableCell)report.FindControl("Subrighe_Detail_txt_Margin", false); if (txtMargin != null)
                {
                    txtMargin.BeforePrint += SellingMargin_BeforePrint;
                }

                XRTableCell txtMarginAcq = (XRTableCell)report.FindControl("Subrighe_Detail_txt_TitMarginAcq_It", false); if (txtMarginAcq != null)
                {
                    txtMarginAcq.BeforePrint += PurchaseMargin_BeforePrint;
                }


                // The row-type badge is an XRLabel, not a table cell, so its lookup and cast use
                // that type.
                XRLabel txtTitTipoRriga = (XRLabel)report.FindControl("Subrighe_Detail_txt_TitTipo", false); if (txtTitTipoRriga != null)
                {
                    txtTitTipoRriga.BeforePrint += RowType_BeforePrint;
                }
            }
            catch (Exception ge)
            {
                // A failure is only logged; the object still exists and any handlers attached
                // before the failure stay active on the report.
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe", "", ge);
            }
        }

        /// <summary>
        /// Gives callers the formatted report; it returns null once Dispose has run.
        /// </summary>
        public RptVenditaSubRighe Report => _report;

        /// <summary>
        /// Builds a "width x depth x height" string for the current row, choosing per dimension
        /// between fraction text, a rounded decimal, or the raw value, according to that
        /// dimension's unit settings.
        /// </summary>
        private void Dimensions_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                // Only Resize and Truncate change the cell; any other long-text setting leaves
                // font and wrapping as designed.
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }
                // The current data row must be an OffertaRiga; any other type makes the cast throw
                // and the catch leaves the cell text unchanged.
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                // loc is the value handed to ToFractions, and digitsCount is the number of
                // decimals kept when a unit asks for decimal numbers.
                var loc = 16; var digitsCount = 2;
                // A null dimension counts as 0 through GetValueOrDefault. ShowAsFraction wins over
                // UseDecimalNumber; with neither set the value prints through plain ToString.
                // Example: width 10.125 with decimals on, depth 60 and height 85 with neither
                // flag, gives "10.13 x 60 x 85", since AwayFromZero rounds the exact midpoint up.
                row.Dimensioni = string.Format("{0} x {1} x {2}",
                    row.U_Larghezza.ShowAsFraction ? row.UC_Larghezza.GetValueOrDefault().ToFractions(loc) : row.U_Larghezza.UseDecimalNumber ? Math.Round(row.UC_Larghezza.GetValueOrDefault(), digitsCount, MidpointRounding.AwayFromZero).ToString() : row.UC_Larghezza.GetValueOrDefault().ToString(),
                    row.U_Profondita.ShowAsFraction ? row.UC_Profondita.GetValueOrDefault().ToFractions(loc) : row.U_Profondita.UseDecimalNumber ? Math.Round(row.UC_Profondita.GetValueOrDefault(), digitsCount, MidpointRounding.AwayFromZero).ToString() : row.UC_Profondita.GetValueOrDefault().ToString(),
                    row.U_Altezza.ShowAsFraction ? row.UC_Altezza.GetValueOrDefault().ToFractions(loc) : row.U_Altezza.UseDecimalNumber ? Math.Round(row.UC_Altezza.GetValueOrDefault(), digitsCount, MidpointRounding.AwayFromZero).ToString() : row.UC_Altezza.GetValueOrDefault().ToString());
                // The composed text is also stored in the row's Dimensioni, so printing changes
                // the row object as a side effect.
                cell.Text = row.Dimensioni;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Dimensions", "", ex);
            }
        }

        /// <summary>
        /// Sets the text and background color of the row-type badge from the row's flags and type,
        /// using culture-specific labels from GetEtichetta.
        /// </summary>
        private void RowType_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var label = (XRLabel)sender;
                var row = (OffertaRiga)label.Report.GetCurrentRow();

                // Plain item rows and zone or configuration rows carry no badge; cancelling hides
                // the label for that row only and skips all the checks below.
                if (row.Tipo == RowType.Item ||
                    row.IsZonaOrConfigurazione)
                {
                    e.Cancel = true;
                    return;
                }

                // Accessory rows get a blue badge whose text depends on which accessory subtype
                // the row has; a subtype not listed here keeps the blue color with unchanged text.
                if (row.IsAccessorio)
                {
                    label.BackColor = Color.DodgerBlue;
                    if (row.Tipo == RowType.Accessory_Existing)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_ESISTENTE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Accessory_Alternative)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_ALTERNATIVO", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Accessory_Alternative_Special)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_ALTERNATIVO_SPECIALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Accessory_Optional)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_OPZIONALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Accessory_Optional_Special)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_OPZIONALE_SPECIALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Accessory_Special)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_SPECIALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Accessory_AddingCost)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_SPESA", _reportUtils.Culture);
                    }
                }

                // Article rows get a red badge but reuse the accessory label keys, so an existing
                // article and an existing accessory show the same word and differ only by color.
                if (row.IsArticolo)
                {
                    label.BackColor = Color.Red;
                    if (row.Tipo == RowType.Item_Existing)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_ESISTENTE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Item_Alternative)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_ALTERNATIVO", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Item_Alternative_Special)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_ALTERNATIVO_SPECIALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Item_Optional)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_OPZIONALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Item_Optional_Special)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_OPZIONALE_SPECIALE", _reportUtils.Culture);
                    }

                    if (row.Tipo == RowType.Item_Special)
                    {
                        label.Text = _reportUtils.GetEtichetta("TIPO_ACCESSORIO_SPECIALE", _reportUtils.Culture);
                    }
                }

                // The note and shelf checks use TipoRigaGenerico and come last, so for a row that
                // also matched an earlier branch they overwrite both color and text.
                if (row.TipoRigaGenerico == RowType.Note)
                {
                    label.BackColor = Color.Silver;
                    label.Text = _reportUtils.GetEtichetta("NOTA", _reportUtils.Culture);
                }

                if (row.TipoRigaGenerico == RowType.Shelf)
                {
                    label.BackColor = Color.Silver;
                    label.Text = _reportUtils.GetEtichetta("TIPO_RIPIANO", _reportUtils.Culture);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.RowType", "", ex);
            }
        }

        /// <summary>
        /// Shrinks the control's font in steps of 0.1 point until the measured text width fits the
        /// control width. Example: a 100-unit-wide cell whose text measures 112 at 9 pt is tried at
        /// 8.9, 8.8 and so on until the measurement drops to 100 or below. Name, style and the
        /// other font settings are kept on each step.
        /// </summary>
        protected override void AutoscaleControlText(XRControl control)
        {
            try
            {
                float num = control.SizeF.Width;
                // Width and measurement share the report's unit, which is why the report's
                // ReportUnit is passed in; a measurement of 0, which is what an error returns,
                // ends the loop immediately.
                while (this.MeasureTextWidthPixels(((XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > (double)num)
                    control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, control.Font.Size - 0.100000001f, control.Font.Style);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Ordini RptPrintBase", "", ex);
            }
        }

        /// <summary>
        /// Measures the string with GDI+ and returns its width in the report's unit rather than in
        /// screen pixels, despite the name.
        /// </summary>
        protected override float MeasureTextWidthPixels(ReportUnit unit, string text, Font font)
        {
            try
            {
                // A Graphics for the desktop window (handle zero) is used only to measure text and
                // is disposed right after measuring.
                Graphics hwnd = Graphics.FromHwnd(IntPtr.Zero);
                int num;
                // Hundredths of an inch are measured in inches and multiplied by 100; every other
                // unit is measured in millimetres and multiplied by 10, giving tenths of a
                // millimetre. Example: text measuring 1.25 inches returns 125.
                if (unit == ReportUnit.HundredthsOfAnInch)
                {
                    hwnd.PageUnit = GraphicsUnit.Inch;
                    num = 100;
                }
                else
                {
                    hwnd.PageUnit = GraphicsUnit.Millimeter;
                    num = 10;
                }
                SizeF sizeF = hwnd.MeasureString(text, font);
                hwnd.Dispose();
                return sizeF.Width * (float)num;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Ordini RptPrintBase", "", ex);
                // Returning 0 after a failure makes the autoscale loop stop instead of shrinking
                // the font further.
                return 0.0f;
            }
        }

        /// <summary>
        /// Shows the row's total discount including surcharges as a percentage with its sign
        /// flipped.
        /// </summary>
        private void Discount_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                // The as-cast yields null for a non-OffertaRiga row; the property access then
                // throws and the catch leaves the cell unchanged.
                var row = cell.Report.GetCurrentRow() as OffertaRiga;
                var discount = row.ScontoTotaleConMaggiorazioni;
                // A missing discount counts as 0.
                var value = discount.GetValueOrDefault();
                // NaN is replaced by 0 so the cell never prints NaN.
                if (double.IsNaN(value))
                {
                    value = 0;
                }
                // Sign flip example: a stored -15 becomes 15 and is shown as the FormatDec text of
                // 15 followed by a percent sign; a stored 0 stays 0.
                value = value * (-1);
                cell.Text =
                    string.Format("{0}%", _reportUtils.FormatDec(value, false));

                // Fitting happens after the text is written, so autoscaling measures the formatted
                // percentage.
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Discount", "", ex);
            }
        }

        /// <summary>
        /// Only applies the long-text setting; the cell keeps the text the layout bound to it.
        /// </summary>
        private void UserAmount_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.UserAmount", "", ex);
            }
        }

        /// <summary>
        /// Upper-cases the bound text when the descriptions setting asks for it, then applies the
        /// long-text setting.
        /// </summary>
        private void FreeText_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                // The null-conditional call keeps a null text as null instead of throwing.
                if (_reportUtils.ReportPreferences.SettingsVendita.UseUpperCaseDesc)
                    cell.Text = cell.Text?.ToUpper();

                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.FreeText", "", ex);
            }
        }

        /// <summary>
        /// Upper-cases the free-text title when required; unlike the body cell, no long-text
        /// fitting is applied.
        /// </summary>
        private void FreeTextTitle_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                if (_reportUtils.ReportPreferences.SettingsVendita.UseUpperCaseDesc)
                    cell.Text = cell.Text?.ToUpper();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.FreeText", "", ex);
            }
        }

        /// <summary>
        /// Writes the row's selling margin through FormatDec, then fits the text.
        /// </summary>
        private void SellingMargin_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text = _reportUtils.FormatDec(row.MargineVendita, false);
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Margin", "", ex);
            }
        }

        /// <summary>
        /// Writes the row's purchase margin through FormatDec, then fits the text.
        /// </summary>
        private void PurchaseMargin_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text = _reportUtils.FormatDec(row.MargineAcquisto, false);
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Margin", "", ex);
            }
        }

        /// <summary>
        /// Applies the long-text setting, then writes the row's total amount.
        /// </summary>
        private void TotalAmount_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }

                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text =
                    _reportUtils.FormatDec(row.ImportoTotale, false);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.TotalAmount", "", ex);
            }
        }


        /// <summary>
        /// Applies the long-text setting, then writes the row's unit amount.
        /// </summary>
        private void UnitAmount_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }

                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text =
                    _reportUtils.FormatDec(row.ImportoUnitario, false);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.UnitAmount", "", ex);
            }
        }

        /// <summary>
        /// Applies the long-text setting, then writes the list amount, passing true as FormatDec's
        /// second argument as the purchase amount does, while the other amounts here pass false.
        /// </summary>
        private void ListPrice_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }

                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text =
                    _reportUtils.FormatDec(row.ImportoListino, true);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.ListPrice", "", ex);
            }
        }

        /// <summary>
        /// Applies the long-text setting, then writes the row's purchase amount.
        /// </summary>
        private void PurchaseAmount_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }

                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text =
                    _reportUtils.FormatDec(row.ImportoAcquisto, true);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.PurchaseAmount", "", ex);
            }
        }

        /// <summary>
        /// Shows or hides the code column from the HasCodice setting, after fitting its text.
        /// </summary>
        private void Code_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }


                // Width is set to zero as well as visibility turned off, so a hidden cell occupies
                // no width.
                if (!_reportUtils.ReportPreferences.SettingsVendita.HasCodice)
                    cell.WidthF = 0;
                cell.Visible = _reportUtils.ReportPreferences.SettingsVendita.HasCodice;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Code", "", ex);
            }
        }

        /// <summary>
        /// Shows or hides the model column from the HasModello setting, zeroing its width when
        /// hidden.
        /// </summary>
        private void Model_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }


                if (!_reportUtils.ReportPreferences.SettingsVendita.HasModello)
                    cell.WidthF = 0;
                cell.Visible = _reportUtils.ReportPreferences.SettingsVendita.HasModello;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Model", "", ex);
            }
        }

        /// <summary>
        /// Shows or hides the PNC column from the HasPnc setting, zeroing its width when hidden.
        /// </summary>
        private void Pnc_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                switch (_reportUtils.ReportPreferences.SettingsVendita.GestioneTestiLunghi)
                {
                    case Utils.LongTextStyle.Resize:
                        AutoscaleControlText(cell);
                        break;
                    case Utils.LongTextStyle.Truncate:
                        cell.WordWrap = false;
                        break;
                }


                if (!_reportUtils.ReportPreferences.SettingsVendita.HasPnc)
                    cell.WidthF = 0;
                cell.Visible = _reportUtils.ReportPreferences.SettingsVendita.HasPnc;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.Pnc", "", ex);
            }
        }


        /// <summary>
        /// Computes the margin percentage over the row and all its descendants as (1 - cost /
        /// sales) * 100. Example: sales 200 and cost 150 give (1 - 0.75) * 100 = 25.
        /// </summary>
        private void TotalMargin_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                var totalSales = row.GetTotaleImportoVenditaWithChildrens();
                var totalCost = row.GetTotaleImportoCostoWithChildrens();
                // With zero sales no division is done and the cell keeps its previous text.
                if (totalSales != 0)
                {
                    cell.Text =
                        _reportUtils.FormatDec((1 - (totalCost / totalSales)) * 100, false);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.TotalMargin", "", ex);
            }
        }

        /// <summary>
        /// Same margin formula as the row total, computed over the parent row and its descendants
        /// instead of the current row.
        /// </summary>
        private void ParentTotalMargin_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                // Get the parent row
                var parentRow = row.Parent;
                // A row without a parent yields 0 sales, so the cell text is left untouched.
                var totalSales = parentRow?.GetTotaleImportoVenditaWithChildrens() ?? 0;
                var totalCost = row.Parent?.GetTotaleImportoCostoWithChildrens() ?? 0;
                if (totalSales != 0)
                {
                    cell.Text =
                        _reportUtils.FormatDec((1 - (totalCost / totalSales)) * 100, false);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.TotalMargin", "", ex);
            }
        }

        /// <summary>
        /// Averages the purchase margins of an Area row's direct children, skipping children whose
        /// margin is null or zero. Example: margins 10, 0, null and 20 give sum 30 over count 2,
        /// returning 15.
        /// </summary>
        public double GetAreaAverageMargin(OffertaRiga row)
        {
            try
            {
                double sum = 0;
                var count = 0;
                // Rows that are not areas, or areas without children, return 0.
                if (row.TipoRigaGenerico == RowType.Area)
                {
                    if (row.Childrens.Count > 0)
                    {
                        foreach (var child in row.Childrens)
                        {
                            // only non-zero MargineAcquisto are considered
                            if (child.MargineAcquisto != 0 &&
                                child.MargineAcquisto != null)
                            {
                                sum += child.MargineAcquisto ?? 0;
                                count++;
                            }
                        }

                        // If every child margin was zero or null the count stays 0 and the method
                        // returns 0 instead of dividing by zero.
                        if (count > 0)
                        {
                            return sum / count;
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint calculate Area margin acquisto.GetAreaAverageMargin", "", ex);
                // Errors, such as a null Childrens list, also produce 0 after logging.
                return 0;
            }
        }
        /// <summary>
        /// Writes the sales total of the row including all its descendants.
        /// </summary>
        private void TotalSales_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text =
                    _reportUtils.FormatDec(row.GetTotaleImportoVenditaWithChildrens(), false).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.TotalSales", "", ex);
            }
        }

        /// <summary>
        /// Writes the sales total of the parent row including its descendants, or the formatted 0
        /// when the row has no parent.
        /// </summary>
        private void ParentTotalSales_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var cell = (XRTableCell)sender;
                var row = (OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text =
                    _reportUtils.FormatDec(row.Parent?.GetTotaleImportoVenditaWithChildrens() ?? 0, false)
                        .ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.TotalSales", "", ex);
            }
        }


        /// <summary>
        /// The detail band prints only for zone or configuration rows; every other row is cancelled
        /// here.
        /// </summary>
        private void Detail_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var band = (Band)sender;
                var row = (OffertaRiga)band.Report.GetCurrentRow();
                if (!row.IsZonaOrConfigurazione)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.BandBeforePrint", "", ex);
            }
        }

        /// <summary>
        /// The report header prints only when total positions are enabled and the row is an
        /// accessory or additional cost that is the last child of its parent; every other case is
        /// cancelled.
        /// </summary>
        private void ReportHeader_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var row = (OffertaRiga)((Band)sender).Report.GetCurrentRow();
                if (_reportUtils.ReportPreferences.SettingsVendita.HasTotalPosition)
                {
                    if (row.IsAccessorio || row.IsCostoAggiuntivo)
                    {
                        // The Id of the parent's last child is compared with the current Id.
                        // Example: children with Ids 4, 7 and 9 show the header only while row 9
                        // prints. Without a parent the left side is null and the header is
                        // cancelled.
                        var lastOldest = row.Parent?.Childrens?.Last()?.Id;
                        var currentId = row.Id;
                        if ((lastOldest == currentId))
                        {
                            // visibile
                            return;
                        }
                    }
                }
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.BandBeforePrint", "", ex);
            }
        }

        /// <summary>
        /// Cancels the top margin for rows that have no children, whether the list is null or
        /// empty.
        /// </summary>
        private void TopMargin_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var row = (OffertaRiga)((Band)sender).Report.GetCurrentRow();
                if (row.Childrens == null || row.Childrens.Count == 0)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.TopMargin", "", ex);
            }
        }

        /// <summary>
        /// Shows the first row of the parent-item subtotal table for every row except zones and
        /// configurations; other table rows are not touched.
        /// </summary>
        private void SubtotalParentItem_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var table = (XRTable)sender;
                var row = (OffertaRiga)table.Report.GetCurrentRow();
                table.Rows[0].Visible = !row.IsZonaOrConfigurazione;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.SubtotalParentItem", "", ex);
            }
        }

        /// <summary>
        /// Shows the first row of the area subtotal table only for Area rows.
        /// </summary>
        private void SubtotalArea_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var table = (XRTable)sender;
                var row = (OffertaRiga)table.Report.GetCurrentRow();
                table.Rows[0].Visible = row.TipoRigaGenerico == RowType.Area;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe.SubtotalArea", "", ex);
            }
        }

        /// <summary>
        /// Builds a nested report for the current row's children, so the same layout and formatting
        /// repeat one level down for each level of the row tree.
        /// </summary>
        private void SubRows_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var subreport = (XRSubreport)sender;
                var row = (OffertaRiga)subreport.Report.GetCurrentRow();
                if (row.Childrens != null)
                {
                    if (row.Childrens.Count > 0)
                    {
                        // The children list becomes the data source, so GetCurrentRow in the
                        // nested report returns each child in turn.
                        var subRighe = new RptVenditaSubRighe
                        {
                            DataSource = row.Childrens
                        };
                        // The layout override runs before the formatter is created because its
                        // constructor finds controls by name; controls added or renamed afterwards
                        // would get no handlers.
                        _reportUtils.OverrideReportLayout("RptVenditaSubRighe", subRighe);
                        // The new formatter is not stored; its handlers stay attached to the
                        // nested report's events, which keep it reachable for as long as that
                        // report is.
                        new SalesSubRowsFormatter(subRighe, _reportUtils);
                        subreport.ReportSource = subRighe;

                        return;
                    }
                }
                // Rows with null or empty children get no source, so no nested report prints under
                // them.
                subreport.ReportSource = null;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte .SubRows", "", ex);
            }
        }

        /// <summary>
        /// Reads the line and title background colors from the sales settings as HTML color
        /// strings, then styles every control in every band.
        /// </summary>
        private void Report_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A color string that FromHtml cannot parse throws, and the catch skips the
                // styling of the whole report.
                Color lineColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsVendita.ColoreLineaHex);
                Color titleBackColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsVendita.ColoreSfondoTitoliHex);
                // The sender must be an RptVenditaSubRighe; the cast is what exposes its Bands
                // collection.
                foreach (Band band in ((RptVenditaSubRighe)sender).Bands)
                {
                    // Controls in sub-bands are visited in addition to each band's own controls.
                    foreach (SubBand subBand in band.SubBands)
                    {
                        foreach (XRControl control in subBand.Controls)
                        {
                            ApplyStyle(control, lineColor,
                                titleBackColor);
                        }
                    }

                    foreach (XRControl control in band)
                    {
                        ApplyStyle(control, lineColor,
                            titleBackColor);

                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrintBase.ReportBeforePrint", "", ex);
            }
        }

        /// <summary>
        /// Applies the global font, replaces the text of any control with a non-empty Tag by the
        /// resource string under that key in the report culture, and recurses into table cells,
        /// controls inside cells and panel contents.
        /// </summary>
        private void ApplyStyle(XRControl control, Color lineColor,
            Color titleBackColor)
        {
            try
            {
                // imposto il font globale
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsVendita.Font);

                // The exact-type comparison matches only XRTable itself, not types derived from
                // it.
                if (control.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow tableRow in ((XRTable)control))
                    {
                        foreach (XRTableCell cell in tableRow)
                        {
                            ApplyStyle(cell, lineColor, titleBackColor);
                            // The Tag's string is the resource key; an empty Tag keeps the text
                            // designed in the layout.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text =
                                    iQuoteResource.ResourceManager.GetString(cell.Tag.ToString(), _reportUtils.Culture);
                            }

                            // The cost-margin column's visibility follows HasCostMargin.
                            if (cell.Name == "Subrighe_Detail_txt_TitMarginAcq_It")
                            {
                                cell.Visible = _reportUtils.ReportPreferences.SettingsVendita.HasCostMargin;
                            }


                            // Controls placed inside a cell are translated and then styled
                            // recursively.
                            foreach (XRControl childControl in cell)
                            {
                                if (!string.IsNullOrEmpty(childControl.Tag.ToString()))
                                {
                                    childControl.Text =
                                        iQuoteResource.ResourceManager.GetString(childControl.Tag.ToString(), _reportUtils.Culture);
                                }

                                ApplyStyle(childControl, lineColor,
                                    titleBackColor);
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                    {
                        control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                    }
                }

                // Colors are applied after text and font, using the control's name to decide which
                // colors apply.
                ApplyColors(control, lineColor, titleBackColor);
                // Panels are recursed into so controls grouped inside them get the same font,
                // captions and colors.
                if (control.GetType() == typeof(XRPanel))
                {
                    foreach (XRControl panelControl in ((XRPanel)control).Controls)
                    {
                        ApplyStyle(panelControl, lineColor, titleBackColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrintBase.ApplyStyle", "", ex);
            }
        }

        /// <summary>
        /// Assigns colors by exact control name: "linea" gets the line color as both fore and back
        /// color, "linea_Left" only as border, and "BoxAnagrafica" and "linea_bottom" get the title
        /// background with a line-colored border; any other name is left as designed.
        /// </summary>
        private void ApplyColors(XRControl control, Color lineColor,
            Color titleBackColor)
        {
            try
            {
                switch (control.Name)
                {
                    case "linea":
                        control.ForeColor = lineColor;
                        control.BackColor = lineColor;
                        break;
                    case "linea_Left":
                        control.BorderColor = lineColor;
                        break;
                    case "BoxAnagrafica":
                    case "linea_bottom":
                        control.BackColor = titleBackColor;
                        control.BorderColor = lineColor;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrintBase.ApplyColors", "", ex);
            }
        }


        /// <summary>
        /// Detaches the handlers found by the same names the constructor used, then disposes the
        /// report and clears the field.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The null check makes a second Dispose call do nothing, since the field is
                // cleared at the end.
                if (_report != null)
                {


                    _report.BeforePrint -= Report_BeforePrint;

                    Band topMargin = (Band)_report.FindControl("TopMargin", false); if (topMargin != null)
                    {
                        topMargin.BeforePrint -= TopMargin_BeforePrint;
                    }

                    Band detailBand = (Band)_report.FindControl("Detail", false); if (detailBand != null)
                    { detailBand.BeforePrint -= Detail_BeforePrint; }

                    Band reportHeader = (Band)_report.FindControl("ReportHeader", false); if (reportHeader != null)
                    {
                        reportHeader.BeforePrint -= ReportHeader_BeforePrint;
                    }

                    XRSubreport subRighe = (XRSubreport)_report.FindControl("SubrigheRighe", false);
                    if (subRighe != null)
                    {
                        subRighe.BeforePrint -= SubRows_BeforePrint;
                    }

                    XRTable area = (XRTable)_report.FindControl("Subtot_Area", false);
                    if (area != null)
                    {

                        area.BeforePrint -= SubtotalArea_BeforePrint;
                    }

                    XRTable itemPadre = (XRTable)_report.FindControl("Subtot_ItemPadre", false);
                    if (itemPadre != null)
                    {

                        itemPadre.BeforePrint -= SubtotalParentItem_BeforePrint;
                    }

                    XRTableCell txtTitCodice = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitCodice", false); if (txtTitCodice != null)
                    {
                        txtTitCodice.BeforePrint -= TotalSales_BeforePrint;
                    }

                    XRTableCell titMarginVendIt = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitMarginVend_It", false); if (titMarginVendIt != null)
                    {
                        titMarginVendIt.BeforePrint -= TotalMargin_BeforePrint;
                    }

                    XRTableCell titMarginAcqIt = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitMarginAcq_It", false); if (titMarginAcqIt != null)
                    {
                        titMarginAcqIt.BeforePrint -= ParentTotalSales_BeforePrint;
                    }

                    XRTableCell titMarginAcqItZonaConfigurazione = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitMarginAcq_It_ZonaConfigurazione", false); if (titMarginAcqItZonaConfigurazione != null)
                    {
                        titMarginAcqItZonaConfigurazione.BeforePrint -= ParentTotalMargin_BeforePrint;
                    }

                    XRTableCell txtLibero = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_Libero", false); if (txtLibero != null)
                    {
                        txtLibero.BeforePrint -= FreeText_BeforePrint;
                    }



                    XRTableCell txtTitLibero = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitLibero", false); if (txtTitLibero != null)
                    {
                        txtTitLibero.BeforePrint -= FreeTextTitle_BeforePrint;
                    }

                    XRTableCell txtTitImportoUtente = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitImporto_Utente", false); if (txtTitImportoUtente != null)
                    {
                        txtTitImportoUtente.BeforePrint -= UserAmount_BeforePrint;
                    }

                    XRTableCell txtTitModelloPnC = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitModello", false); if (txtTitModelloPnC != null)
                    {
                        txtTitModelloPnC.BeforePrint -= Model_BeforePrint;
                    }


                    XRTableCell txtTitModelloPnC2 = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitModello2", false); if (txtTitModelloPnC2 != null)
                    {
                        txtTitModelloPnC2.BeforePrint -= Code_BeforePrint;
                    }

                    XRTableCell txtTitPncModelloPNC = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitPncModelloPNC", false); if (txtTitPncModelloPNC != null)
                    {
                        txtTitPncModelloPNC.BeforePrint -= Pnc_BeforePrint;
                    }

                    XRTableCell txtTitSconto = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitSconto", false); if (txtTitSconto != null)
                    {
                        txtTitSconto.BeforePrint -= PurchaseAmount_BeforePrint;
                    }


                    XRTableCell txtTitSpAggiuntive = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitSpAggiunt", false); if (txtTitSpAggiuntive != null)
                    {
                        txtTitSpAggiuntive.BeforePrint -= ListPrice_BeforePrint;
                    }

                    XRTableCell txtTitImportoVendita = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitImporto", false); if (txtTitImportoVendita != null)
                    {
                        txtTitImportoVendita.BeforePrint -= Discount_BeforePrint;
                    }

                    XRTableCell txtTitImportoUnitario = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitImportoUnitario", false); if (txtTitImportoUnitario != null)
                    {
                        txtTitImportoUnitario.BeforePrint -= UnitAmount_BeforePrint;
                    }

                    XRTableCell txtTitdimensioni = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_TitDimensioni", false); if (txtTitdimensioni != null)
                    {
                        txtTitdimensioni.BeforePrint -= TotalAmount_BeforePrint;
                    }

                    XRTableCell txtMargin = (XRTableCell)_report.FindControl("Subrighe_Detail_txt_Margin", false); if (txtMargin != null)
                    {
                        txtMargin.BeforePrint -= SellingMargin_BeforePrint;
                    }


                    XRLabel txtTitTipoRriga = (XRLabel)_report.FindControl("Subrighe_Detail_txt_TitTipo", false); if (txtTitTipoRriga != null)
                    {
                        txtTitTipoRriga.BeforePrint -= RowType_BeforePrint;
                    }


                    // The report is disposed here, so the caller must not use it after disposing
                    // the formatter.
                    _report.Dispose();
                    _report = null;

                }


            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Error in Offerte RptPrint Subrighe", "", ex);
            }
        }

    }
}
