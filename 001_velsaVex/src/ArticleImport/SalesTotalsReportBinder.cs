/*
 * Attaches print-time handlers to a sales-totals report, so that each named cell or label is
 * filled or restyled as the report prints. The constructor finds each control by a name taken from
 * StringTable and subscribes one BeforePrint handler to it. Dispose looks up the same names,
 * unsubscribes the same handlers and then disposes the report. While printing, the report-level
 * handler walks every band and sub-band and applies font, localized text and border settings
 * recursively. The cell handlers read the current row as an OffertaRiga and write amounts, a
 * margin percent, or a caption followed by the offer's currency code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;
using iQuoteReport.Structure;
using iQuoteResources;
using velsaVex.Models;
using DevExpress.Drawing;

namespace ArticleImport {
    /// <summary>
    /// Gets its _reportUtils (culture, preferences, formatting, labels) from the base class through
    /// base(utils). Owns _report from construction until Dispose.
    /// </summary>
    internal class SalesTotalsReportBinder : iQuoteReport.Report.RptBaseEventi, System.IDisposable {
        /// <summary>
        /// The report whose controls carry the handlers. Dispose uses it again to find the same
        /// controls, then sets it to null.
        /// </summary>
        private iQuoteReport.Report.RptVenditaTotaliZone _report;
        /// <summary>
        /// Caption of the margin total cell, captured on that cell's first print. It stays null
        /// until then and is kept for the binder's lifetime.
        /// </summary>
        private string _marginTotalCaption;

        /// <summary>
        /// Returns null once Dispose has run.
        /// </summary>
        public iQuoteReport.Report.RptVenditaTotaliZone Report {
            get { return this._report; }
        }

        /// <summary>
        /// Each lookup calls FindControl with false as its second argument; a null result skips
        /// that subscription. The casts are direct, so a control of another type under a looked-up
        /// name throws. That exception is logged, and every subscription after it in this block is
        /// left unattached.
        /// </summary>
        public SalesTotalsReportBinder(iQuoteReport.Report.RptVenditaTotaliZone report, iQuoteReport.Structure.Utils utils)
            : base(utils) {
            this._report = report;
            try {
                // The report-level handler restyles the whole control tree each time the report
                // prints, before any band or cell handler runs.
                report.BeforePrint += this.Report_BeforePrint; // BeforePrint Report
                DevExpress.XtraReports.UI.DetailBand detailBand;
                detailBand = (DevExpress.XtraReports.UI.DetailBand)report.FindControl(StringTable.GetParameterName(1186003), false);
                if (!(detailBand is null)) {
                detailBand.BeforePrint += DetailBand_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell saleAmountCell;
                saleAmountCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1214065), false);
                if (!(saleAmountCell is null)) {
                    saleAmountCell.BeforePrint += this.SaleAmountCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell marginCell;
                marginCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1214141), false);
                if (!(marginCell is null)) {
                    marginCell.BeforePrint += this.MarginCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell purchaseAmountCell;
                purchaseAmountCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1213514), false);
                if (!(purchaseAmountCell is null)) {
                    purchaseAmountCell.BeforePrint += this.PurchaseAmountCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell listPriceAmountCell;
                listPriceAmountCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1213705), false);
                if (!(listPriceAmountCell is null)) {
                    listPriceAmountCell.BeforePrint += this.ListPriceAmountCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell listPriceTotalCell;
                listPriceTotalCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1210692), false);
                if (!(listPriceTotalCell is null)) {
                    listPriceTotalCell.BeforePrint += this.ListPriceTotalCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell saleTotalCell;
                saleTotalCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1210805), false);
                if (!(saleTotalCell is null)) {
                    saleTotalCell.BeforePrint += this.SaleTotalCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRTableCell marginTotalCell;
                marginTotalCell = (DevExpress.XtraReports.UI.XRTableCell)report.FindControl(StringTable.GetParameterName(1211055), false);
                if (!(marginTotalCell is null)) {
                    marginTotalCell.BeforePrint += this.MarginTotalCell_BeforePrint;
                }
                DevExpress.XtraReports.UI.XRLabel areaDescriptionLabel;
                areaDescriptionLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1213421), false);
                if (!(areaDescriptionLabel is null)) {
                    areaDescriptionLabel.BeforePrint += this.AreaDescription_BeforePrint;
                }
            } catch (System.Exception ex) {
                // Errors are logged instead of rethrown, so the constructor always returns a
                // binder, possibly with only some handlers attached.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1222076), "", ex, 1, true);
            }
        }

        #region Events

        /// <summary>
        /// Builds the text as a localized label from GetEtichetta, then a separator from
        /// StringTable, then the currency code of the row's offer. The null-conditional chain means
        /// a missing row, offer or currency appends null, which string concatenation treats as
        /// empty, leaving label plus separator.
        /// </summary>
        private void ListPriceTotalCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                // A current row that is not an OffertaRiga makes this cast throw; the catch logs
                // it and the cell keeps its previous text.
                velsaVex.Models.OffertaRiga r = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text = this._reportUtils.GetEtichetta(StringTable.GetParameterName(1221888), this._reportUtils.Culture) + StringTable.GetParameterName(941332) + r?.RifIdOfferta?.Valuta?.Sigla;
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221905), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Same construction as the list-price total caption, with a different label key, so both
        /// captions carry the same currency code.
        /// </summary>
        private void SaleTotalCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga r = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text = this._reportUtils.GetEtichetta(StringTable.GetParameterName(1221916), this._reportUtils.Culture) + StringTable.GetParameterName(941332) + r?.RifIdOfferta?.Valuta?.Sigla;
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221933), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Unlike the other two total captions, this one keeps the cell's own designed text as its
        /// label and forces the font to 6 point regular in the cell's current font family.
        /// </summary>
        private void MarginTotalCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga r = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                DXFont fontRow = new DevExpress.Drawing.DXFont(cell.Font.Name, 6, DXFontStyle.Regular);
                cell.Font = fontRow;
                // Appends the separator and currency code to the text the cell held at its first print.
                if (this._marginTotalCaption == null)
                    this._marginTotalCaption = cell.Text;
                // The cached caption is what keeps this from growing. If the cell's current text
                // were used instead, a caption "C" with currency "EUR" would print as C+sep+EUR
                // and then C+sep+EUR+sep+EUR on the next pass.
                cell.Text = this._marginTotalCaption + StringTable.GetParameterName(941332) + r?.RifIdOfferta?.Valuta?.Sigla;
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221944), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Uppercases the label only when the sales setting UseUpperCaseDesc is on. A null text
        /// stays null through ?., and the parameterless ToUpper uses the current culture.
        /// </summary>
        private void AreaDescription_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRLabel l = (XRLabel)sender;
                if (this._reportUtils.ReportPreferences.SettingsVendita.UseUpperCaseDesc)
                    l.Text = l.Text?.ToUpper();
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221944), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Shows the row's list-price total including children, formatted by FormatDec with false.
        /// When there is no current row, the text is left as it was.
        /// </summary>
        private void ListPriceAmountCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                if (row != null)
                    cell.Text = this._reportUtils.FormatDec(row.GetTotaleImportoListinoWithChildrens(), false);
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221955), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Shows the row's cost total including children; with no current row the text is left
        /// unchanged, as in the list-price cell.
        /// </summary>
        private void PurchaseAmountCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga r = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                if (r != null)
                    cell.Text = this._reportUtils.FormatDec(r.GetTotaleImportoCostoWithChildrens(), false);
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221966), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sums the ImportoListino of the direct children of an Area row, counting null as 0;
        /// grandchildren are not visited. Children 100, null and 50 give 150. A null row, a
        /// non-Area row or an Area row with no children returns 0, and so does any exception, which
        /// is logged first.
        /// </summary>
        public double SumAreaListPrice(velsaVex.Models.OffertaRiga row) {
            try {
                if (row != null) {
                    if (row.TipoRigaGenerico == velsaVex.Models.RowType.Area) {
                        if (row.Childrens.Count > 0) {
                            double total = 0;
                            foreach (velsaVex.Models.OffertaRiga child in row.Childrens) {
                                total += child.ImportoListino ?? 0;
                            }
                            return total;
                            }
                    }
                }
                    return 0;
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221977), "", ex, 1, true);
                return 0;
            }
        }

        /// <summary>
        /// Same rules as SumAreaListPrice but sums ImportoAcquisto. Children 40 and null give 40;
        /// anything other than an Area row with children gives 0.
        /// </summary>
        public double SumAreaPurchase(velsaVex.Models.OffertaRiga row) {
            try {
                if (row != null) {
                    if (row.TipoRigaGenerico == velsaVex.Models.RowType.Area) {
                        if (row.Childrens.Count > 0) {
                            double total = 0;
                            foreach (velsaVex.Models.OffertaRiga child in row.Childrens) {
                                total += child.ImportoAcquisto ?? 0;
                            }
                            return total;
                            }
                    }
                }
                    return 0;
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221988), "", ex, 1, true);
                return 0;
            }
        }

        /// <summary>
        /// Every row is formatted through CalculateMarginPercent, so rows that are not Area rows,
        /// or have no children, show a formatted 0 rather than being left blank.
        /// </summary>
        private void MarginCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga r = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                cell.Text = this._reportUtils.FormatDec(this.CalculateMarginPercent(r), false).ToString();
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1221999), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Computes margin as (1 - cost / sale) * 100, with both totals including children. Sale
        /// 200 and cost 150 give (1 - 0.75) * 100 = 25; sale 100 and cost 120 give -20. Only Area
        /// rows with children are computed, and anything else returns 0.
        /// </summary>
        public double CalculateMarginPercent(velsaVex.Models.OffertaRiga row) {
            double margin = 0;
            try {
                if (row != null) {
                    if (row.TipoRigaGenerico == velsaVex.Models.RowType.Area) {
                        if (row.Childrens.Count > 0) {
                            // Uses the same arguments (true, false) as the sale amount cell, so
                            // the margin is based on the same sale figure that the row shows.
                            double totalSale = row.GetTotaleImportoVenditaWithChildrens(true, false);
                            // A zero sale leaves margin at 0; without this check the double
                            // division would give infinity or NaN instead of throwing.
                            if (totalSale != 0)
                                margin = (1 - (row.GetTotaleImportoCostoWithChildrens() / totalSale)) * 100;
                            }
                    }
                }
                    return margin;
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1222010), "", ex, 1, true);
                return 0;
            }
        }

        /// <summary>
        /// Shows the sale total including children, with the same arguments as the margin
        /// calculation; with no current row the text is left unchanged.
        /// </summary>
        private void SaleAmountCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                XRTableCell cell = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga r = (velsaVex.Models.OffertaRiga)cell.Report.GetCurrentRow();
                if (r != null)
                    cell.Text = this._reportUtils.FormatDec(r.GetTotaleImportoVenditaWithChildrens(true, false), false).ToString();
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1222021), "", ex, 1, true);
            }
        }

        private void DetailBand_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
        }

        /// <summary>
        /// Both colours come from hex strings in the sales settings. If either fails to parse,
        /// FromHtml throws before the loop and nothing is restyled on that print.
        /// </summary>
        private void Report_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                Color borderColor = ColorTranslator.FromHtml(this._reportUtils.ReportPreferences.SettingsVendita.ColoreLineaHex);
                Color fillColor = ColorTranslator.FromHtml(this._reportUtils.ReportPreferences.SettingsVendita.ColoreSfondoTitoliHex);
                iQuoteReport.Report.RptVenditaTotaliZone report = (iQuoteReport.Report.RptVenditaTotaliZone)sender;
                // Controls inside each band's sub-bands are handled first, then the band's own
                // controls, which foreach over the band enumerates.
                foreach (Band b in report.Bands) {
                    foreach (SubBand sb in b.SubBands) {
                        foreach (XRControl c in sb.Controls) {
                            ApplyControlSettings(c, borderColor, fillColor);
                        }
                    }
                    foreach (XRControl c in b) {
                        this.ApplyControlSettings(c, borderColor, fillColor);
                    }
                }
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1222032), "", ex, 1, true);
            }
        }

        #endregion Events

        #region Private Methods

        /// <summary>
        /// Recursive styling pass that applies the sales font and replaces text with the resource
        /// string named by a control's Tag, in the report culture. A Tag with no matching resource
        /// sets the text to null, since ResourceManager.GetString returns null for a missing key.
        /// </summary>
        private void ApplyControlSettings(XRControl control, Color borderColor, Color fillColor) {
            try {
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsVendita.Font);
                // This is an exact type match, so subclasses of XRTable take the else branch and
                // are not descended into row by row.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable)) {
                    foreach (XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control) {
                        foreach (XRTableCell td in row) {
                            if (!string.IsNullOrEmpty(td.Tag.ToString())) {
                                td.Text = iQuoteResource.ResourceManager.GetString(td.Tag.ToString(), this._reportUtils.Culture);
                            }
                            // The recursive call enters the else branch for the cell, applying the
                            // font, the Tag lookup and the visibility/border rules to the cell
                            // itself.
                            ApplyControlSettings(td, borderColor, fillColor);
                            // Controls nested in a cell are styled before their own Tag text is
                            // applied, so the Tag lookup here runs after that recursion.
                            foreach (XRControl c in td) {
                                this.ApplyControlSettings(c, borderColor, fillColor);
                                if (!string.IsNullOrEmpty(c.Tag.ToString())) {
                                    c.Text = iQuoteResource.ResourceManager.GetString(c.Tag.ToString(), this._reportUtils.Culture);
                                }
                            }
                        }
                    }
                }
                else {
                    if (!string.IsNullOrEmpty(control.Tag.ToString())) {
                        control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), this._reportUtils.Culture);
                    }
                }
                // Runs for every control the recursion reaches, including table cells and panel
                // children.
                ApplyControlVisibility(control, borderColor, fillColor);
                // Panels are descended with the same exact-type test, so their children get font,
                // text and border settings too.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel)) {
                    foreach (XRControl c in ((DevExpress.XtraReports.UI.XRPanel)control).Controls) {
                        this.ApplyControlSettings(c, borderColor, fillColor);
                    }
                }
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1222043), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Matches controls by name. Visibility of one named control follows the offer setting
        /// HasInterruzionePaginaZone rather than the sales settings, and another named control gets
        /// the line colour as its border.
        /// </summary>
        private void ApplyControlVisibility(XRControl control, Color borderColor, Color fillColor) {
            try {
                if (control.Name == StringTable.GetParameterName(1199942)) {
                    control.Visible = this._reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaZone;
                }
                if (control.Name == StringTable.GetParameterName(1199942)) {
                    control.Visible = this._reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaZone;
                }
                if (control.Name == StringTable.GetParameterName(1211239)) {
                    control.BorderColor =  borderColor;
                }
            }
            catch (System.Exception ex) {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1222054), "", ex, 1, true);
            }
        }
        #endregion Private Methods

        #region IDisposable

        /// <summary>
        /// Collect resources for GC
        /// </summary>
        public void Dispose() {
            // Looks up the same names as the constructor so that each handler it attached is
            // detached again. A control that was not found then is not found now either, and is
            // skipped.
            try {
                if (this._report != null) {
                    this._report.BeforePrint -= this.Report_BeforePrint; // BeforePrint Report
                    DevExpress.XtraReports.UI.DetailBand detailBand;
                    detailBand = (DevExpress.XtraReports.UI.DetailBand)this._report.FindControl(StringTable.GetParameterName(1186003), false);
                    if (detailBand != null) {
                    detailBand.BeforePrint -= DetailBand_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell saleAmountCell;
                    saleAmountCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1214065), false);
                    if (saleAmountCell != null) {
                        saleAmountCell.BeforePrint -= this.SaleAmountCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell marginCell;
                    marginCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1214141), false);
                    if (marginCell != null) {
                        marginCell.BeforePrint -= this.MarginCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell purchaseAmountCell;
                    purchaseAmountCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1213514), false);
                    if (purchaseAmountCell != null) {
                        purchaseAmountCell.BeforePrint -= this.PurchaseAmountCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell listPriceAmountCell;
                    listPriceAmountCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1213705), false);
                    if (listPriceAmountCell != null) {
                        listPriceAmountCell.BeforePrint -= this.ListPriceAmountCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell listPriceTotalCell;
                    listPriceTotalCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1210692), false);
                    if (listPriceTotalCell != null) {
                        listPriceTotalCell.BeforePrint -= this.ListPriceTotalCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell saleTotalCell;
                    saleTotalCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1210805), false);
                    if (saleTotalCell != null) {
                        saleTotalCell.BeforePrint -= this.SaleTotalCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRTableCell marginTotalCell;
                    marginTotalCell = (DevExpress.XtraReports.UI.XRTableCell)this._report.FindControl(StringTable.GetParameterName(1211055), false);
                    if (marginTotalCell != null) {
                        marginTotalCell.BeforePrint -= this.MarginTotalCell_BeforePrint;
                    }
                    DevExpress.XtraReports.UI.XRLabel areaDescriptionLabel;
                    areaDescriptionLabel = (DevExpress.XtraReports.UI.XRLabel)this._report.FindControl(StringTable.GetParameterName(1213421), false);
                    if (areaDescriptionLabel != null) {
                        areaDescriptionLabel.BeforePrint -= this.AreaDescription_BeforePrint;
                    }
                    // The binder owns the report, so callers must not use the report, or Report,
                    // after Dispose.
                    this._report.Dispose();
                    // Clearing the field makes any later call to Dispose skip the whole block.
                    this._report = null;
                }
            } catch (System.Exception ex) {
                // If an exception occurs before _report is cleared, the field stays set, so a
                // later Dispose call runs the block again.
                new WriteLog().WriteToLog(StringTable.GetParameterName(1222065), "", ex, 1, true);
            }
        }
        #endregion IDisposable
    }
}
