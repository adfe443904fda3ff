/*
 * Per-row print callbacks for an offer line table, each taking a sender control and
 * CancelEventArgs and reading the current data row from the sender's report as an OffertaRiga.
 * Every handler decides from the row kind (area, article, accessory, shelf, note), its children
 * and the flags in _reportUtils.ReportPreferences.SettingsOfferta whether to cancel the event or
 * to set the control's text, font, geometry or shrink behaviour. LoadSubreport nests a fresh
 * RptOffertaSubRighe1 bound to a row's children and builds a new OfferLineTableFormatter over it,
 * so each nesting level is formatted the same way. Each handler catches every exception and logs
 * it through WriteLog instead of rethrowing, so one bad row leaves that control as it was and the
 * report keeps rendering.
 */
namespace ArticleImport
{
    using DevExpress.XtraReports.UI;
    using velsaVex.Models;
    using iQuoteReport.Report;
    using iQuoteReport.Structure;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    internal partial class OfferLineTableFormatter : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Turns shrinking off for leaf articles (IsArticolo with null or empty Childrens) and for
        /// Shelf and Note rows, and on for every other row. For example, an article with three
        /// children and an Area row both get CanShrink true.
        /// </summary>
        private void SetLabelCanShrink(object sender, CancelEventArgs e)
        {
            try
            {
                // Both casts are direct, so a sender that is not an XRLabel or a row of another
                // type throws and lands in the catch below, leaving CanShrink unchanged.
                OffertaRiga row = (OffertaRiga) ((XRLabel) sender).Report.GetCurrentRow();
                if ((row.IsArticolo && ((row.Childrens == null) || ((row.Childrens != null) && (row.Childrens.Count == 0)))) || ((row.TipoRigaGenerico == RowType.Shelf) || (row.TipoRigaGenerico == RowType.Note)))
                {
                    ((XRLabel) sender).CanShrink = false;
                }
                else
                {
                    ((XRLabel) sender).CanShrink = true;
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125aee), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Cancels for articles with at least one child, for Shelf and Note rows, and for any row
        /// that IsReportHidden rejects under the five visibility flags. Leaf articles that are not
        /// hidden are the only articles that keep this line.
        /// </summary>
        private void HideHiddenRows(object sender, CancelEventArgs e)
        {
            try
            {
                OffertaRiga row = (OffertaRiga) ((XRLine) sender).Report.GetCurrentRow();
                // LoadSubreport passes the same five flags in the same order, with false last, so
                // this line's visibility and subreport loading agree on which rows are hidden.
                bool showArticoliEsistenti = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliEsistenti;
                bool showArticoliOpzionali = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliOpzionali;
                bool showArticoliAlternativi = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliAlternativi;
                bool showCostiAggiuntivi = _reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi;
                bool showNote = _reportUtils.ReportPreferences.SettingsOfferta.HasNote;
                if (((row.IsArticolo && (row.Childrens != null)) && (row.Childrens.Count > 0)) || (((row.TipoRigaGenerico == RowType.Shelf) || (row.TipoRigaGenerico == RowType.Note)) || row.IsReportHidden(showArticoliEsistenti, showArticoliOpzionali, showArticoliAlternativi, showCostiAggiuntivi, showNote, false)))
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125af9), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Area rows get a line from left 0 that is 725.95 wide. Other rows get a line from 450
        /// that is 275 wide, so it ends at 725. Both lines end within 0.95 units of the same right
        /// edge.
        /// </summary>
        private void SetLineWidthByRowType(object sender, CancelEventArgs e)
        {
            try
            {
                XRLine line = (XRLine) sender;
                if (((OffertaRiga) line.Report.GetCurrentRow()).TipoRigaGenerico == RowType.Area)
                {
                    line.WidthF = 725.95f;
                    line.LeftF = 0f;
                }
                else
                {
                    line.WidthF = 275f;
                    line.LeftF = 450f;
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125af9), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Does nothing unless HasTotalePrezzoPosizione is set. When it is set, the line is
        /// cancelled for accessories if HasItemSeparatorLinesAcc is off, for articles or shelves if
        /// HasItemSeparatorLines is off, and for leaf articles or accessories that are the last
        /// child of their parent.
        /// </summary>
        private void HideSeparatorLines(object sender, CancelEventArgs e)
        {
            try
            {
                OffertaRiga row = (OffertaRiga) ((XRLine) sender).Report.GetCurrentRow();
                // The last-child test compares Id values. For a parent whose children have Ids 5,
                // 7 and 9, a leaf row with Id 9 loses its separator even when both separator flags
                // are on, while Ids 5 and 7 keep it.
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasTotalePrezzoPosizione && ((((row.IsAccessorio && !_reportUtils.ReportPreferences.SettingsOfferta.HasItemSeparatorLinesAcc) || (row.IsArticoloOrScaffale && !_reportUtils.ReportPreferences.SettingsOfferta.HasItemSeparatorLines)) || (((row.IsArticolo && ((row.Childrens == null) || (row.Childrens.Count == 0))) || row.IsAccessorio) && (((row.Parent != null) && (row.Parent.Childrens.LastOrDefault<OffertaRiga>() != null)) && (row.Parent.Childrens.LastOrDefault<OffertaRiga>().Id == row.Id))))))
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125af9), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Applies the configured font through SetFont, then rebuilds the label font from
        /// SettingsOfferta.Font using the size and bold state that SetFont left on the label.
        /// Autoscaling, when enabled, runs last so it starts from the final font.
        /// </summary>
        private void ApplyLabelFont(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel) sender;
                OffertaRiga row = (OffertaRiga) label.Report.GetCurrentRow();
                _reportUtils.SetFont((XRControl) sender, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                int num = label.Font.Height;
                float size = label.Font.Size;
                // Only bold is carried over from the current font. Any other style, such as
                // italic, is dropped when the font is rebuilt.
                FontStyle regular = FontStyle.Regular;
                if (label.Font.Bold)
                {
                    regular |= FontStyle.Bold;
                }
                // This check reads Tipo rather than TipoRigaGenerico. A null Tipo is compared as
                // the enum's default value. For example, an area row at 9pt regular becomes 12pt
                // bold.
                if (row.Tipo.GetValueOrDefault() == RowType.Area)
                {
                    size = 12f;
                    regular = FontStyle.Bold;
                }
                Font font = new Font(_reportUtils.ReportPreferences.SettingsOfferta.Font, size, regular);
                label.Font = font;
                if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled)
                {
                    this.AutoscaleControlText((XRControl) sender);
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b04), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Runs autoscaling only, with no font change, when AutoscaleEnabled is set. The row cast
        /// still runs, so a row of another type is logged instead of scaled.
        /// </summary>
        private void AutoscaleLabelText(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel) sender;
                OffertaRiga row = (OffertaRiga) label.Report.GetCurrentRow();
                if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled)
                {
                    this.AutoscaleControlText((XRControl) label);
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x1225ec), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Cancels when the row is not existing and HasPrezziArticoloWithRights is off. Otherwise
        /// it adds the children's ImportoTotale values to the row's own amount and writes the
        /// formatted result into the control's text.
        /// </summary>
        private void SetTotalPriceText(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl) sender;
                OffertaRiga row = (OffertaRiga) control.Report.GetCurrentRow();
                if (!row.IsEsistente && !_reportUtils.ReportPreferences.SettingsOfferta.HasPrezziArticoloWithRights)
                {
                    e.Cancel = true;
                }
                else
                {
                    double num = 0.0;
                    double? nullable;
                    // The filter does not depend on the child, so it keeps every child when
                    // HasCostiAggiuntivi is off and none when it is on. Sum over double? skips
                    // null amounts and gives 0 for no children.
                    if (((row.Childrens == null) ? 0 : row.Childrens.Count) > 0)
                    {
                        nullable = (from child in row.Childrens
                            where !_reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi
                            select child).Sum<OffertaRiga>(item => item.ImportoTotale);
                        num = nullable.GetValueOrDefault();
                    }
                    // Without HasImportiPropriWithRights, accessories are cancelled and other rows
                    // show ImportoTotaleConAccessori plus the children's sum. With it, the row's
                    // own ImportoTotale is used.
                    if (!_reportUtils.ReportPreferences.SettingsOfferta.HasImportiPropriWithRights)
                    {
                        if (row.IsAccessorio)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            control.Text = _reportUtils.FormatDec(row.ImportoTotaleConAccessori + num, false);
                        }
                    }
                    else
                    {
                        // Example: ImportoTotale 100 and children at 20 and 30, with
                        // HasCostiAggiuntivi off, gives 150. With HasCostiAggiuntivi on it gives
                        // 100. A null ImportoTotale makes the sum null, and that null is what
                        // FormatDec receives.
                        Utils utils = _reportUtils;
                        nullable = row.ImportoTotale;
                        num = !_reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi ? num : 0.0;
                        control.Text = utils.FormatDec(nullable + num, false);
                    }
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b0f), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Mirrors SetTotalPriceText using ImportoUnitario and ImportoUnitarioConAccessori. For
        /// example, a unit amount of 10 with children at 2 and 3 shows 15 when HasCostiAggiuntivi
        /// is off.
        /// </summary>
        private void SetUnitPriceText(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl) sender;
                OffertaRiga row = (OffertaRiga) control.Report.GetCurrentRow();
                if (!row.IsEsistente && !_reportUtils.ReportPreferences.SettingsOfferta.HasPrezziArticoloWithRights)
                {
                    e.Cancel = true;
                }
                else
                {
                    double num = 0.0;
                    double? nullable;
                    if (((row.Childrens == null) ? 0 : row.Childrens.Count) > 0)
                    {
                        nullable = (from child in row.Childrens
                            where !_reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi
                            select child).Sum<OffertaRiga>(item => item.ImportoUnitario);
                        num = nullable.GetValueOrDefault();
                    }
                    if (!_reportUtils.ReportPreferences.SettingsOfferta.HasImportiPropriWithRights)
                    {
                        if (row.IsAccessorio)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            control.Text = _reportUtils.FormatDec(row.ImportoUnitarioConAccessori + num, false);
                        }
                    }
                    else
                    {
                        Utils utils = _reportUtils;
                        nullable = row.ImportoUnitario;
                        num = !_reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi ? num : 0.0;
                        control.Text = utils.FormatDec(nullable + num, false);
                    }
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b1a), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Applies the same two cancel rules as the price-text handlers without setting any text.
        /// It cancels for non-existing rows lacking HasPrezziArticoloWithRights, and for
        /// accessories when HasImportiPropriWithRights is off.
        /// </summary>
        private void HideNonAccessoryPrices(object sender, CancelEventArgs e)
        {
            try
            {
                OffertaRiga row = (OffertaRiga) ((XRControl) sender).Report.GetCurrentRow();
                if (!row.IsEsistente && !_reportUtils.ReportPreferences.SettingsOfferta.HasPrezziArticoloWithRights)
                {
                    e.Cancel = true;
                }
                else if (!_reportUtils.ReportPreferences.SettingsOfferta.HasImportiPropriWithRights && row.IsAccessorio)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b0f), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Prints only for Area rows with HasAreaDiscount set, at least one child, and a nonzero
        /// ScontoTotaleConMaggiorazioni. A null discount counts as zero and cancels.
        /// </summary>
        private void SetAreaDiscountText(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel) sender;
                OffertaRiga row = (OffertaRiga) label.Report.GetCurrentRow();
                if (((row.TipoRigaGenerico != RowType.Area) || !_reportUtils.ReportPreferences.SettingsOfferta.HasAreaDiscount) || ((row.Childrens == null) || (row.Childrens.Count == 0)))
                {
                    e.Cancel = true;
                }
                else if (row.TipoRigaGenerico == RowType.Area)
                {
                    double? nullable = row.ScontoTotaleConMaggiorazioni;
                    if (nullable.GetValueOrDefault() == 0.0)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        XRLabel label2 = label;
                        object[] args = new object[0];
                        // The string-table prefix is followed by ImportoListino / 100 × discount.
                        // For example, a list amount of 2000 with a discount of 10 gives 200. The
                        // concatenated text is itself used as the format string, with no
                        // arguments.
                        label2.Text = string.Format(StringTable.GetParameterName(0x124358) + _reportUtils.FormatDec((row.ImportoListino / 100.0) * row.ScontoTotaleConMaggiorazioni, false), args);
                    }
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b25), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Uses the same cancel rules as SetAreaDiscountText but shows the discount itself, not a
        /// money amount. It fills a string-table template with a localized label and the formatted
        /// discount.
        /// </summary>
        private void SetDiscountLabelText(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel) sender;
                OffertaRiga row = (OffertaRiga) label.Report.GetCurrentRow();
                if (((row.TipoRigaGenerico != RowType.Area) || !_reportUtils.ReportPreferences.SettingsOfferta.HasAreaDiscount) || ((row.Childrens == null) || (row.Childrens.Count == 0)))
                {
                    e.Cancel = true;
                }
                else if (row.TipoRigaGenerico == RowType.Area)
                {
                    double? nullable = row.ScontoTotaleConMaggiorazioni;
                    if (nullable.GetValueOrDefault() == 0.0)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        // Math.Abs makes a discount of -15 and one of 15 print the same magnitude,
                        // 15. The sign plays no part in the text.
                        label.Text = string.Format(StringTable.GetParameterName(0x125b30), _reportUtils.GetEtichetta(StringTable.GetParameterName(0x124e72), _reportUtils.Culture), _reportUtils.FormatDec(new double?(Math.Abs(row.ScontoTotaleConMaggiorazioni.GetValueOrDefault())), false));
                    }
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b25), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Cancels for rows without children. Area rows get a localized label through GetEtichetta.
        /// Non-area rows with children keep whatever text the label already has.
        /// </summary>
        private void SetAreaLabelText(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel) sender;
                OffertaRiga row = (OffertaRiga) label.Report.GetCurrentRow();
                if ((row.Childrens == null) || (row.Childrens.Count == 0))
                {
                    e.Cancel = true;
                }
                else if (row.TipoRigaGenerico == RowType.Area)
                {
                    label.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(0x125b45), _reportUtils.Culture);
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b25), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Cancels for rows without children. Area rows show a localized label, a string-table
        /// separator and DescrizBreve. Every other row with children shows a different label, the
        /// same separator and Posizione.
        /// </summary>
        private void SetRowTitleText(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel) sender;
                OffertaRiga row = (OffertaRiga) label.Report.GetCurrentRow();
                if ((row.Childrens == null) || (row.Childrens.Count == 0))
                {
                    e.Cancel = true;
                }
                else if (row.TipoRigaGenerico == RowType.Area)
                {
                    label.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(0x125b45), _reportUtils.Culture) + StringTable.GetParameterName(0xe678d) + row.DescrizBreve;
                }
                else
                {
                    label.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(0x124ed5), _reportUtils.Culture) + StringTable.GetParameterName(0xe678d) + row.Posizione;
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b25), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Clears ReportSource for rows that IsReportHidden rejects and for childless rows. Every
        /// other row gets a new nested report bound directly to its Childrens list.
        /// </summary>
        private void LoadSubreport(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport) sender;
                OffertaRiga row = (OffertaRiga) subreport.Report.GetCurrentRow();
                bool showArticoliEsistenti = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliEsistenti;
                bool showArticoliOpzionali = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliOpzionali;
                bool showArticoliAlternativi = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliAlternativi;
                bool showCostiAggiuntivi = _reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi;
                bool showNote = _reportUtils.ReportPreferences.SettingsOfferta.HasNote;
                if (row.IsReportHidden(showArticoliEsistenti, showArticoliOpzionali, showArticoliAlternativi, showCostiAggiuntivi, showNote, false))
                {
                    subreport.ReportSource = null;
                }
                else if ((row.Childrens != null) && (row.Childrens.Count > 0))
                {
                    RptOffertaSubRighe1 report = new RptOffertaSubRighe1 {
                        DataSource = row.Childrens
                    };
                    // The layout override runs, then a new OfferLineTableFormatter is built over
                    // the nested report with the same utilities and the row's IsArticoloOrScaffale
                    // flag. That instance is not stored, so only what its constructor does takes
                    // effect. Nested rows with their own children repeat this path one level
                    // deeper.
                    _reportUtils.OverrideReportLayout(StringTable.GetParameterName(0x125b60), report);
                    new OfferLineTableFormatter(report, _reportUtils, row.IsArticoloOrScaffale);
                    // The parameter value comes from RootReport, not from the immediate parent, so
                    // every nesting depth sees the top-level value. A missing parameter name
                    // throws before ReportSource is assigned.
                    report.Parameters[StringTable.GetParameterName(0x1221ba)].Value = subreport.RootReport.Parameters[StringTable.GetParameterName(0x1221ba)].Value;
                    subreport.ReportSource = report;
                }
                else
                {
                    subreport.ReportSource = null;
                }
            }
            catch (Exception exception1)
            {
                // When an exception is logged here, ReportSource keeps whatever it held for the
                // previous row.
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b91), "", exception1, 1, true);
            }
        }

        /// <summary>
        /// Area rows pass HasTotalePrezzoZoneWithRights to ToggleSubreportPanel, and every other
        /// row passes HasTotalePrezzoPosizioneWithRights. The choice rests only on
        /// TipoRigaGenerico.
        /// </summary>
        private void ApplyPanelTotalVisibility(object sender, CancelEventArgs e)
        {
            try
            {
                XRPanel panel = (XRPanel) sender;
                if (((OffertaRiga) panel.Report.GetCurrentRow()).TipoRigaGenerico == RowType.Area)
                {
                    this.ToggleSubreportPanel(panel, _reportUtils.ReportPreferences.SettingsOfferta.HasTotalePrezzoZoneWithRights);
                }
                else
                {
                    this.ToggleSubreportPanel(panel, _reportUtils.ReportPreferences.SettingsOfferta.HasTotalePrezzoPosizioneWithRights);
                }
            }
            catch (Exception exception1)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(0x125b9c), "", exception1, 1, true);
            }
        }
    }
}
