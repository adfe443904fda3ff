/*
 * Binds BeforePrint handlers to a catalog index report, filling, hiding and styling its named
 * bands, labels, cells and rich text from report preferences and from the OffertaRiga row being
 * printed. The constructor looks each control up by name and subscribes only when it is found, and
 * Dispose repeats the same lookups to detach the handlers. The report-level handler runs the
 * styling pass, walking every band, its sub-bands and their controls to set the font, localized
 * Tag text, column visibility and colors, and recursing into panels. Row-level handlers read the
 * current row and either write a control's text or set e.Cancel so the band or control is skipped.
 * Every method catches and logs its own exceptions, so a failing handler leaves that control as it
 * was instead of stopping the report.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System;
using System.Drawing;

namespace ArticleImport
{
    /// <summary>
    /// Keeps the bound report, and reads preferences, culture and labels from the Utils passed to
    /// the base constructor, which this class uses as _reportUtils.
    /// </summary>
    internal class CatalogBeforePrintBinder : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Set first in the constructor; stays null only when a null report was passed, and Dispose
        /// then has nothing to detach.
        /// </summary>
        private RptCatalogoIndice _report;

        /// <summary>
        /// FindControl is called with ignoreCase false, so names must match exactly. An exception
        /// partway through, such as a found control of another type failing its cast, is logged and
        /// stops the remaining subscriptions, while those already made stay attached.
        /// </summary>
        public CatalogBeforePrintBinder(RptCatalogoIndice rep, Utils reportUtils)
          : base(reportUtils)
        {
            try
            {
                _report = rep;
                // The report-level event drives the styling pass in ApplyStyle and ApplyColors for
                // the whole layout.
                _report.BeforePrint += OnReportBeforePrint;
                // Each lookup is null-checked, so a layout without that control simply gets no
                // handler for it.
                DetailBand detailBand = (DetailBand)_report.FindControl(StringTable.GetParameterName(1186003), false);
                if (detailBand != null)
                    detailBand.BeforePrint += OnDetailBandBeforePrint;
                SubBand groupFooter = (SubBand)_report.FindControl(StringTable.GetParameterName(1190614), false);
                if (groupFooter != null)
                    groupFooter.BeforePrint += OnGroupFooterBeforePrint;
                XRLabel offerNumberLabel = (XRLabel)_report.FindControl(StringTable.GetParameterName(1191230), false);
                if (offerNumberLabel != null)
                    offerNumberLabel.BeforePrint += OnOfferNumberBeforePrint;
                XRLabel revisionLabel = (XRLabel)_report.FindControl(StringTable.GetParameterName(1191595), false);
                if (revisionLabel != null)
                    revisionLabel.BeforePrint += OnRevisionBeforePrint;
                XRTableCell zoneCell = (XRTableCell)_report.FindControl(StringTable.GetParameterName(1190270), false);
                if (zoneCell != null)
                    zoneCell.BeforePrint += OnZoneCellBeforePrint;
                XRTableCell descriptionCell = (XRTableCell)_report.FindControl(StringTable.GetParameterName(1190478), false);
                if (descriptionCell != null)
                    descriptionCell.BeforePrint += OnDescriptionCellBeforePrint;
                XRRichText headerRichText = (XRRichText)_report.FindControl(StringTable.GetParameterName(1190659), false);
                if (headerRichText != null)
                    headerRichText.BeforePrint += OnHeaderRichTextBeforePrint;
                XRLabel dateLabel = (XRLabel)_report.FindControl(StringTable.GetParameterName(1191424), false);
                if (dateLabel != null)
                    dateLabel.BeforePrint += OnDateLabelBeforePrint;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191851), "", ex, 1, true);
            }
        }

        public RptCatalogoIndice Report => _report;

        /// <summary>
        /// Replaces the rich text only when the preference Rtf1 has content; otherwise the designer
        /// content stays. The group footer handler tests the same value, so the footer prints
        /// exactly when this header text is supplied.
        /// </summary>
        private void OnHeaderRichTextBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRRichText xrRichText = (XRRichText)sender;
                if (string.IsNullOrEmpty(_reportUtils.ReportPreferences.Rtf1))
                    return;
                xrRichText.Rtf = _reportUtils.ReportPreferences.Rtf1;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191718), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Writes the offer's description; with no current row the label keeps its designer text.
        /// </summary>
        private void OnOfferNumberBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel xrLabel = (XRLabel)sender;
                OffertaRiga currentRow = (OffertaRiga)xrLabel.Report.GetCurrentRow();
                if (currentRow == null)
                    return;
                xrLabel.Text = currentRow.RifIdOfferta.Descrizione;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191729), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Cancels the footer when Rtf1 is null or empty, so it is printed only alongside a custom
        /// rich-text header.
        /// </summary>
        private void OnGroupFooterBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                SubBand subBand = (SubBand)sender;
                if (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.Rtf1))
                    return;
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191740), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Builds the label as offer code, a separator from the string table and the revision,
        /// choosing the code source from the catalog's OfferCodeField setting.
        /// </summary>
        private void OnRevisionBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel xrLabel = (XRLabel)sender;
                OffertaRiga currentRow = (OffertaRiga)xrLabel.Report.GetCurrentRow();
                // RevSequenza of 10 or more prints as is; a lower value, including zero, gets a
                // string-table prefix, so 3 becomes that prefix followed by "3"; a null revision
                // uses a fixed string-table text instead.
                string revision = currentRow.RifIdOfferta.RevSequenza.HasValue ? currentRow.RifIdOfferta.RevSequenza.Value >= 10 ? currentRow.RifIdOfferta.RevSequenza.ToString() : StringTable.GetParameterName(27727) + currentRow.RifIdOfferta.RevSequenza.ToString() : StringTable.GetParameterName(1191751);
                // CodiceECrmId prints Codice, separator and revision, then appends a separator and
                // the CrmId only when the CrmId is non-empty, so an offer without CRM id shows no
                // trailing separator.
                if (_reportUtils.ReportPreferences.SettingsCatalogo.OfferCodeField == Utils.CodeFieldName.CodiceECrmId)
                {
                    string crmId = currentRow.RifIdOfferta.CrmId;
                    xrLabel.Text = currentRow.RifIdOfferta.Codice + StringTable.GetParameterName(927094) + revision + (!string.IsNullOrEmpty(crmId) ? StringTable.GetParameterName(1191756) + crmId : "");
                }
                else
                {
                    // CrmId mode puts the CRM id in place of Codice; every other setting value
                    // falls back to Codice.
                    string offerCode = _reportUtils.ReportPreferences.SettingsCatalogo.OfferCodeField == Utils.CodeFieldName.CrmId ? currentRow.RifIdOfferta.CrmId : currentRow.RifIdOfferta.Codice;
                    xrLabel.Text = offerCode + StringTable.GetParameterName(927094) + revision;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191763), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Decides per row whether the detail band prints; cancelling hides the whole row.
        /// </summary>
        private void OnDetailBandBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                OffertaRiga currentRow = (OffertaRiga)((DetailBand)sender).Report.GetCurrentRow();
                if (currentRow == null)
                    return;
                // path stays null when the row has no temporary technics file; File.Exists(null)
                // returns false, so such an accessory counts as having no file.
                string path = null;
                if (!string.IsNullOrEmpty(currentRow.FiletechnicsTemporary))
                    path = currentRow.FiletechnicsTemporary;
                // Because && binds tighter than ||, three cases cancel the row: any zone or
                // configuration row; an accessory whose technics file is missing and which is not
                // set to generate one; an existing item when the catalog excludes existing items.
                // For example an accessory with an empty FiletechnicsTemporary and
                // GenerateFileTechnics false is hidden.
                if (currentRow.IsZonaOrConfigurazione || currentRow.IsAccessorio && !System.IO.File.Exists(path) && !currentRow.GenerateFileTechnics || currentRow.IsEsistente && !_reportUtils.ReportPreferences.SettingsCatalogo.HasExistingItems)
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191774), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Shows the row's position-and-zone text from GetPosizioneZona; with no current row the
        /// cell keeps its text.
        /// </summary>
        private void OnZoneCellBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell xrTableCell = (XRTableCell)sender;
                OffertaRiga currentRow = (OffertaRiga)xrTableCell.Report.GetCurrentRow();
                if (currentRow == null)
                    return;
                xrTableCell.Text = currentRow.GetPosizioneZona();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191785), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Upper-cases whatever text the cell already holds when UseUpperCaseDesc is set; ToUpper
        /// follows the current culture, and a null text stays null.
        /// </summary>
        private void OnDescriptionCellBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell xrTableCell = (XRTableCell)sender;
                if (!_reportUtils.ReportPreferences.SettingsCatalogo.UseUpperCaseDesc)
                    return;
                xrTableCell.Text = xrTableCell.Text?.ToUpper();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191785), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Parses the line and title background colors from hex strings with
        /// ColorTranslator.FromHtml; a string it cannot parse throws before any control is touched,
        /// so the whole styling pass is skipped and logged.
        /// </summary>
        private void OnReportBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Color color1 = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsCatalogo.ColoreLineaHex);
                Color color2 = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsCatalogo.ColoreSfondoTitoliHex);
                // For each band the sub-band controls are styled before the band's own controls;
                // deeper nesting is handled by ApplyStyle's table and panel handling.
                foreach (Band band in ((RptCatalogoIndice)sender).Bands)
                {
                    foreach (SubBand subBand in band.SubBands)
                    {
                        foreach (XRControl control in subBand.Controls)
                            ApplyStyle(control, color1, color2);
                    }
                    foreach (XRControl control in band)
                        ApplyStyle(control, color1, color2);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191796), "", ex, 1, true);
            }
        }

        private void OnDateLabelBeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel xrLabel = (XRLabel)sender;
                OffertaRiga currentRow = (OffertaRiga)xrLabel.Report.GetCurrentRow();
                DateTime dateTime;
                // A date chosen in the utils wins. Otherwise the date comes from the offer of the
                // report's current row, the same OffertaRiga the label reads. A missing
                // modification date becomes DateTime.MinValue.
                if (!_reportUtils.OffertaReportChoosenDateTime.HasValue)
                {
                    dateTime = currentRow.RifIdOfferta.DataModifica.GetValueOrDefault();
                }
                else
                    dateTime = _reportUtils.OffertaReportChoosenDateTime.GetValueOrDefault();
                // The label is written in one of two ways below; when neither applies it keeps its
                // designer text.
                DateTime time = dateTime;
                // With HasForceDDMMYYYYDateFormat the date goes through a fixed format string from
                // the string table, whichever source it came from.
                if (_reportUtils.ReportPreferences.SettingsCatalogo.HasForceDDMMYYYYDateFormat)
                    xrLabel.Text = string.Format(StringTable.GetParameterName(929396), time);
                else if (currentRow.RifIdOfferta.DataModifica.HasValue)
                {
                    System.Globalization.CultureInfo cultureInfo = null;
                    try
                    {
                        // GetCultureInfo throws for an LCID it does not know, which is what sends
                        // control to the fallback.
                        cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(_reportUtils.Culture.LCID);
                    }
                    catch
                    {
                        // 1033 is the en-US culture, used when the report culture's LCID cannot be
                        // resolved.
                        cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(1033);
                    }
                    // Each null check guards the next step; if any part is missing the label is
                    // left unchanged.
                    if (cultureInfo != null)
                    {
                        if (cultureInfo.DateTimeFormat != null)
                        {
                            if (cultureInfo.DateTimeFormat.ShortDatePattern != null)
                                xrLabel.Text = time.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191807), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Applies the catalog font, then replaces text with localized labels: a non-empty Tag is a
        /// label key translated by GetEtichetta in the report culture. Tables are checked cell by
        /// cell, including the cells' own child controls, while other controls use their own Tag.
        /// Colors follow, then XRPanel children are styled recursively with the same colors. The
        /// type checks compare exact types, so subclasses of XRTable or XRPanel take the
        /// plain-control path.
        /// </summary>
        private void ApplyStyle(XRControl control, Color lineColor, Color titleBackColor)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsCatalogo.Font);
                if (control.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow xrTableRow in (XRTable)control)
                    {
                        foreach (XRTableCell c in xrTableRow)
                        {
                            if (!string.IsNullOrEmpty(c.Tag.ToString()))
                                c.Text = _reportUtils.GetEtichetta(c.Tag.ToString(), _reportUtils.Culture);
                            // Each check shows or hides two named cells together from one HasX
                            // flag; the zone and description pairs include the cells bound in the
                            // constructor, so hiding a flag hides that column's cells together.
                            if (c.Name == StringTable.GetParameterName(1190874) || c.Name == StringTable.GetParameterName(1190270))
                                c.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasZona;
                            if (c.Name == StringTable.GetParameterName(1190920) || c.Name == StringTable.GetParameterName(1190299))
                                c.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasPosizione;
                            if (c.Name == StringTable.GetParameterName(1190993) || c.Name == StringTable.GetParameterName(1190373))
                                c.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasCodice;
                            if (c.Name == StringTable.GetParameterName(1191026) || c.Name == StringTable.GetParameterName(1190443))
                                c.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasModello;
                            if (c.Name == StringTable.GetParameterName(1191080) || c.Name == StringTable.GetParameterName(1190478))
                                c.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasDescrizBreve;
                            foreach (XRControl child in c)
                            {
                                if (!string.IsNullOrEmpty(child.Tag.ToString()))
                                    child.Text = _reportUtils.GetEtichetta(child.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(control.Tag.ToString()))
                    control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                ApplyColors(control, lineColor, titleBackColor);
                if (control.GetType() != typeof(XRPanel))
                    return;
                foreach (XRControl child in ((XRPanel)control).Controls)
                    ApplyStyle(child, lineColor, titleBackColor);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191818), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Matches the control's name against fixed lists: five names get the line color as text
        /// color and two get it as border color. A separate check gives three names the title
        /// background, so one control can receive both a border and a background color.
        /// </summary>
        private void ApplyColors(XRControl control, Color lineColor, Color titleBackColor)
        {
            try
            {
                string name = control.Name;
                if (name != null)
                {
                    if (name == StringTable.GetParameterName(1191302) || name == StringTable.GetParameterName(1191352)
                        || name == StringTable.GetParameterName(1191277) || name == StringTable.GetParameterName(1191327)
                        || name == StringTable.GetParameterName(1191681))
                        control.ForeColor = lineColor;
                    else if (name == StringTable.GetParameterName(1190778) || name == StringTable.GetParameterName(1190173))
                        control.BorderColor = lineColor;
                }
                string str = control.Name;
                // Only the offer number label and two other named controls get the title
                // background; every other control returns here unchanged.
                if (!(str == StringTable.GetParameterName(1191230)) && !(str == StringTable.GetParameterName(1191377)) && !(str == StringTable.GetParameterName(1190778)))
                    return;
                control.BackColor = titleBackColor;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191829), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Mirrors the constructor's lookups to detach each handler from the same named controls;
        /// an exception stops the remaining removals and is logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_report == null)
                    return;
                _report.BeforePrint -= OnReportBeforePrint;
                DetailBand detailBand = (DetailBand)_report.FindControl(StringTable.GetParameterName(1186003), false);
                if (detailBand != null)
                    detailBand.BeforePrint -= OnDetailBandBeforePrint;
                SubBand groupFooter = (SubBand)_report.FindControl(StringTable.GetParameterName(1190614), false);
                if (groupFooter != null)
                    groupFooter.BeforePrint -= OnGroupFooterBeforePrint;
                XRLabel offerNumberLabel = (XRLabel)_report.FindControl(StringTable.GetParameterName(1191230), false);
                if (offerNumberLabel != null)
                    offerNumberLabel.BeforePrint -= OnOfferNumberBeforePrint;
                XRLabel revisionLabel = (XRLabel)_report.FindControl(StringTable.GetParameterName(1191595), false);
                if (revisionLabel != null)
                    revisionLabel.BeforePrint -= OnRevisionBeforePrint;
                XRLabel zoneCell = (XRLabel)_report.FindControl(StringTable.GetParameterName(1190270), false);
                if (zoneCell != null)
                    zoneCell.BeforePrint -= OnZoneCellBeforePrint;
                XRTableCell descriptionCell = (XRTableCell)_report.FindControl(StringTable.GetParameterName(1190478), false);
                if (descriptionCell != null)
                    descriptionCell.BeforePrint -= OnDescriptionCellBeforePrint;
                XRRichText headerRichText = (XRRichText)_report.FindControl(StringTable.GetParameterName(1190659), false);
                if (headerRichText != null)
                    headerRichText.BeforePrint -= OnHeaderRichTextBeforePrint;
                XRLabel dateLabel = (XRLabel)_report.FindControl(StringTable.GetParameterName(1191424), false);
                if (dateLabel != null)
                    dateLabel.BeforePrint -= OnDateLabelBeforePrint;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1191840), "", ex, 1, true);
            }
        }
    }
}
