/*
 * Hooks print-time handlers onto a totals-zone report so that its detail band prints only area
 * rows, each with a short description, position, sale total and an optional area-discount line.
 * The report's own BeforePrint pass sets fonts and localized captions on every control before
 * layout. The constructor finds the detail band and four labels by name and subscribes a handler
 * to each one it finds. Dispose repeats the same lookups and unsubscribes, so the two lists must
 * stay in step. Each row handler reads the report's current row as an OffertaRiga and uses only
 * the injected report utilities and their offer settings.
 */
namespace ArticleImport
{
    /// <summary>
    /// Owns the event subscriptions added in its constructor; disposing removes them again, so the
    /// report no longer holds delegates to this instance.
    /// </summary>
    internal class OfferTotalsZoneHandlers : iQuoteReport.Report.RptBaseEventi, System.IDisposable
    {
        /// <summary>
        /// Kept so Dispose can look up the same controls again; it stays null when the constructor
        /// fails before assigning it, and Dispose checks for that.
        /// </summary>
        private iQuoteReport.Report.RptOffertaTotaliZone totalsZone;

        /// <summary>
        /// A control missing from the layout is skipped, so that part of the zone keeps its
        /// designed content. A control found under a name but of another type throws on the cast;
        /// the catch logs it, the remaining controls are not wired, and earlier subscriptions stay
        /// in place.
        /// </summary>
        public OfferTotalsZoneHandlers(iQuoteReport.Report.RptOffertaTotaliZone report, iQuoteReport.Structure.Utils reportUtils) : base(reportUtils)
        {
            try
            {
                this.totalsZone = report;
                // This handler runs once for the whole report, before any band prints, and styles
                // every control in one pass.
                this.totalsZone.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.Report_BeforePrint);
                DevExpress.XtraReports.UI.DetailBand detailBand = (DevExpress.XtraReports.UI.DetailBand)this.totalsZone.FindControl(StringTable.GetParameterName(1186003), false);
                if (detailBand != null) {
                    detailBand.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DetailBand_BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel xrLabel = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1209544), false);
                if (xrLabel != null) {
                    xrLabel.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.ShortDescriptionLabel_BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel xrLabel2 = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1209498), false);
                if (xrLabel2 != null) {
                    xrLabel2.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.TotalLabel_BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel xrLabel3 = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1209588), false);
                if (xrLabel3 != null) {
                    xrLabel3.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.PositionLabel_BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel xrLabel4 = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1199629), false);
                if (xrLabel4 != null) {
                    xrLabel4.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.AreaDiscountLabel_BeforePrint);
                }
            }
            catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209781), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Exposes the wired report so the caller can print or embed it.
        /// </summary>
        public iQuoteReport.Report.RptOffertaTotaliZone TotalsZone => this.totalsZone;

        /// <summary>
        /// When the offer settings turn area discounts off, the label is cancelled for every row.
        /// Otherwise only area rows get new text, and for any other row the label is left as it is.
        /// </summary>
        private void AreaDiscountLabel_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                DevExpress.XtraReports.UI.XRLabel xrLabel = (DevExpress.XtraReports.UI.XRLabel)sender;
                velsaVex.Models.OffertaRiga offertaRiga = (velsaVex.Models.OffertaRiga)xrLabel.Report.GetCurrentRow();
                if (!_reportUtils.ReportPreferences.SettingsOfferta.HasAreaDiscount) {
                    e.Cancel = true;
                } else if (offertaRiga.TipoRigaGenerico == velsaVex.Models.RowType.Area) {
                    double? scontoTotaleConMaggiorazioni = offertaRiga.ScontoTotaleConMaggiorazioni;
                    // GetValueOrDefault turns null into 0, so both a missing discount and a zero
                    // discount hide the label.
                    if (scontoTotaleConMaggiorazioni.GetValueOrDefault() == 0) {
                        e.Cancel = true;
                        return;
                    }
                    string format = StringTable.GetParameterName(1209644);
                    string etichetta = _reportUtils.GetEtichetta(StringTable.GetParameterName(1199730), _reportUtils.Culture);
                    // The percentage is printed as an absolute value, so -5 and 5 both print as 5.
                    // The amount computed below keeps its sign.
                    string sconto = _reportUtils.FormatDec(new double?(System.Math.Abs(offertaRiga.ScontoTotaleConMaggiorazioni.GetValueOrDefault())), false);
                    string text = StringTable.GetParameterName(1196888);
                    double? importoListino = offertaRiga.ImportoListino;
                    double num = 100;
                    // The amount is the list amount divided by 100 and then multiplied by the
                    // percentage. For example, a list amount of 2000 with a discount of 10 gives
                    // 20 × 10 = 200. If either value is null, the result is null and FormatDec
                    // receives null.
                    double? num2 = importoListino.HasValue ? new double?(importoListino.GetValueOrDefault() / num) : new double?();
                    scontoTotaleConMaggiorazioni = offertaRiga.ScontoTotaleConMaggiorazioni;
                    double? num3 = (num2.HasValue & scontoTotaleConMaggiorazioni.HasValue) ? new double?(num2.GetValueOrDefault() * scontoTotaleConMaggiorazioni.GetValueOrDefault()) : new double?();
                    // The three format slots take, in order, the localized caption, the percentage
                    // and the amount. The amount comes after a fixed prefix string.
                    xrLabel.Text = string.Format(format, etichetta, sconto, string.Format(text + _reportUtils.FormatDec(num3, false)));
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1202981), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Cancelling the detail band for every row whose generic type is not Area is what limits
        /// this zone to area rows.
        /// </summary>
        private void DetailBand_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                if (((velsaVex.Models.OffertaRiga)((DevExpress.XtraReports.UI.DetailBand)sender).Report.GetCurrentRow()).TipoRigaGenerico != velsaVex.Models.RowType.Area) {
                    e.Cancel = true;
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209673), "", ex, 1, true);
            }
        }

        /// <summary>
        /// The steps run in this order: base text, the optional alternative-zone suffix, the font,
        /// and then upper-casing. Because upper-casing is last, it also covers the appended
        /// caption. When DescrizBreve is null, the ?. leaves the text null instead of throwing.
        /// </summary>
        private void ShortDescriptionLabel_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                DevExpress.XtraReports.UI.XRLabel xrLabel = (DevExpress.XtraReports.UI.XRLabel)sender;
                velsaVex.Models.OffertaRiga offertaRiga = (velsaVex.Models.OffertaRiga)xrLabel.Report.GetCurrentRow();
                xrLabel.Text = offertaRiga.DescrizBreve;
                // The suffix is added only when the row is an alternative zone and the settings
                // ask for alternative-area totals to be shown. This is the same condition
                // TotalLabel_BeforePrint uses for its second flag.
                if (offertaRiga.IsZonaAlternativa && _reportUtils.ReportPreferences.SettingsOfferta.ShowAlternativeAreaTotal) {
                    xrLabel.Text = xrLabel.Text + StringTable.GetParameterName(941332) + _reportUtils.GetEtichetta(StringTable.GetParameterName(1209684), _reportUtils.Culture) + StringTable.GetParameterName(938048);
                }
                // Child rows, meaning rows with a Parent, print at 8.75 pt bold italic and
                // top-level rows at 9.75 pt bold. TotalLabel_BeforePrint and
                // PositionLabel_BeforePrint repeat this rule, so keep all three in step.
                if (offertaRiga.Parent != null) {
                    xrLabel.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, 8.75f, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                }
                else {
                    xrLabel.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                }
                if (_reportUtils.ReportPreferences.SettingsOfferta.UseUpperCaseForShortDesc) {
                    xrLabel.Text = xrLabel.Text?.ToUpper();
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209715), "", ex, 1, true);
            }
        }

        /// <summary>
        /// The total comes from the row's own method for summing its children. The first flag is
        /// always true. The second flag is true only for alternative-zone rows when the settings
        /// show alternative-area totals, and false for every other row.
        /// </summary>
        private void TotalLabel_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                DevExpress.XtraReports.UI.XRLabel xrLabel = (DevExpress.XtraReports.UI.XRLabel)sender;
                velsaVex.Models.OffertaRiga offertaRiga = (velsaVex.Models.OffertaRiga)xrLabel.Report.GetCurrentRow();
                bool importoListinoConOptionals = true;
                bool includeAlternativeChildren;
                if (offertaRiga.IsZonaAlternativa) {
                    includeAlternativeChildren = _reportUtils.ReportPreferences.SettingsOfferta.ShowAlternativeAreaTotal;
                } else {
                    includeAlternativeChildren = false;
                }
                double totaleImportoVenditaWithChildrens = offertaRiga.GetTotaleImportoVenditaWithChildrens(importoListinoConOptionals, includeAlternativeChildren);
                // The double is wrapped as a non-null nullable, so FormatDec always receives a
                // value here, even when the total is 0.
                xrLabel.Text = _reportUtils.FormatDec(new double?(totaleImportoVenditaWithChildrens), false);
                if (offertaRiga.Parent != null) {
                    xrLabel.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, 8.75f, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                }
                else {
                    xrLabel.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209726), "", ex, 1, true);
            }
        }

        /// <summary>
        /// The position text is copied unchanged from the row, and the font follows the same
        /// parent/top-level rule as the other labels.
        /// </summary>
        private void PositionLabel_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                DevExpress.XtraReports.UI.XRLabel xrLabel = (DevExpress.XtraReports.UI.XRLabel)sender;
                velsaVex.Models.OffertaRiga offertaRiga = (velsaVex.Models.OffertaRiga)xrLabel.Report.GetCurrentRow();
                xrLabel.Text = offertaRiga.Posizione;
                if (offertaRiga.Parent != null) {
                    xrLabel.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, 8.75f, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                }
                else {
                    xrLabel.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209737), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Both colours are parsed from hex strings in the settings before any control is touched.
        /// If ColorTranslator.FromHtml rejects either string, the catch logs it and no control in
        /// the report is styled.
        /// </summary>
        private void Report_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try {
                System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
                System.Drawing.Color titleBackgroundColor = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);
                // For each band, the controls of its sub-bands are styled first and then the
                // band's own controls. Nested panels are reached through the recursion in
                // ApplyStyle.
                foreach (DevExpress.XtraReports.UI.Band band in ((iQuoteReport.Report.RptOffertaTotaliZone)sender).Bands) {
                    foreach (DevExpress.XtraReports.UI.SubBand subBand in band.SubBands) {
                        foreach (DevExpress.XtraReports.UI.XRControl control in subBand.Controls) {
                            ApplyStyle(control, color);
                        }
                    }
                    // The band is enumerated directly to reach its top-level controls.
                    foreach (DevExpress.XtraReports.UI.XRControl control in (System.Collections.IEnumerable)band) {
                        ApplyStyle(control, color);
                    }
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209748), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Every control first gets the offer font. A non-empty Tag is then treated as a caption
        /// key and replaced with the localized text for the report culture. Because this method has
        /// its own try/catch, a failure on one control is logged and skips only that control's
        /// remaining steps. The caller's loop, and a parent panel's recursion, go on with the next
        /// control.
        /// </summary>
        private void ApplyStyle(DevExpress.XtraReports.UI.XRControl control, System.Drawing.Color color)
        {
            try {
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                // The type check is an exact match, so a subclass of XRTable or XRPanel is handled
                // like a plain control. That means no per-cell captions and no recursion into
                // children. Controls placed inside table cells are not visited either.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable)) {
                    foreach (DevExpress.XtraReports.UI.XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control) {
                        foreach (DevExpress.XtraReports.UI.XRTableCell cell in row) {
                            if (!string.IsNullOrEmpty(cell.Tag.ToString())) {
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(control.Tag.ToString())) {
                    control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }
                ApplyColors(control, color);
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel)) {
                    foreach (DevExpress.XtraReports.UI.XRControl child in ((DevExpress.XtraReports.UI.XRPanel)control).Controls) {
                        ApplyStyle(child, color);
                    }
                }
            }
            catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209759), "", ex, 1, true);
            }
        }

        private void ApplyColors(DevExpress.XtraReports.UI.XRControl control, System.Drawing.Color color) {
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal when they have
        /// the same target and method. The controls are found again by the same names. If a control
        /// was renamed or removed after construction, its handler stays attached. Calling this more
        /// than once is harmless, because removing a delegate that is not subscribed does nothing.
        /// </summary>
        public void Dispose()
        {
            try {
                if (this.totalsZone != null) {
                    this.totalsZone.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.Report_BeforePrint);
                    DevExpress.XtraReports.UI.DetailBand detailBand = (DevExpress.XtraReports.UI.DetailBand)this.totalsZone.FindControl(StringTable.GetParameterName(1186003), false);
                    if (detailBand != null) {
                        detailBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DetailBand_BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel xrLabel = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1209544), false);
                    if (xrLabel != null) {
                        xrLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.ShortDescriptionLabel_BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel xrLabel2 = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1209498), false);
                    if (xrLabel2 != null) {
                        xrLabel2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.TotalLabel_BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel xrLabel3 = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1209588), false);
                    if (xrLabel3 != null) {
                        xrLabel3.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.PositionLabel_BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel xrLabel4 = (DevExpress.XtraReports.UI.XRLabel)this.totalsZone.FindControl(StringTable.GetParameterName(1199629), false);
                    if (xrLabel4 != null) {
                        xrLabel4.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.AreaDiscountLabel_BeforePrint);
                    }
                }
            } catch (System.Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209770), "", ex, 1, true);
            }
        }
    }
}
