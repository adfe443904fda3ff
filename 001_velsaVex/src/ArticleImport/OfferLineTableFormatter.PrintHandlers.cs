/*
 * Print-time event handlers for an offer-line report. Each handler casts the sender to a report
 * control and reads the current data row as an offer line. It then cancels printing, or changes
 * visibility, text, images or subreport sources, according to the offer settings read through the
 * shared _reportUtils. OnControlBeforePrint dispatches on the control's name, comparing it with
 * names looked up from StringTable. The group handlers cancel bands whose row has no children, and
 * the subreport loaders build a nested report for each row. Every handler catches any exception
 * and writes it to the log instead of rethrowing, so rendering continues and Cancel keeps whatever
 * value it had when the exception occurred.
 */
using System;
using System.Collections.Generic;

namespace ArticleImport {
    internal partial class OfferLineTableFormatter : iQuoteReport.Report.RptBaseEventi, System.IDisposable {

        /// <summary>
        /// Shared before-print handler for many controls. It first decides whether the row is
        /// hidden at all, then applies only the blocks whose looked-up name matches control.Name,
        /// and a control can match more than one block.
        /// </summary>
        private void OnControlBeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                DevExpress.XtraReports.UI.XRControl control = (DevExpress.XtraReports.UI.XRControl) sender;

                // The cast assumes the report is bound to offer lines. Any other row type throws
                // InvalidCastException, which the catch below logs, and the control then prints
                // unchanged.
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) control.Report.GetCurrentRow();

                // The five settings flags are read here and passed to IsReportHidden. That method
                // decides from the row and these flags whether the row's output is suppressed. The
                // last argument is false both here and in SetBrandNameText.
                bool hasExisting = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliEsistenti;
                bool hasOptional = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliOpzionali;
                bool hasAlternative = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliAlternativi;
                bool hasAdditionalCosts = _reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNotes = _reportUtils.ReportPreferences.SettingsOfferta.HasNote;

                // Cancelling suppresses just this control for a hidden row, and none of the
                // name-specific logic below runs.
                if (row.IsReportHidden(hasExisting, hasOptional, hasAlternative, hasAdditionalCosts, hasNotes, false)) {
                    e.Cancel = true;
                } else {

                    // Note rows skip every block below, including autoscaling and the picture
                    // fallback, so they print with the control's design-time content.
                    if (row.TipoRigaGenerico != velsaVex.Models.RowType.Note) {
                        // AREA in grassetto:
                        if ((control.Name == StringTable.GetParameterName(1201193) || control.Name == StringTable.GetParameterName(1201220))) {
                            // With third parties disabled, this control is cancelled when the
                            // row's article, brand or brand type is missing, or when the brand
                            // type is Custom. The return also skips the resize block further down.
                            if (!_reportUtils.ReportPreferences.SettingsOfferta.EnableThirdParties) {
                                if (row == null || row.RifArticolo == null || row.RifArticolo.RifBrand == null || row.RifArticolo.RifBrand.Tipo == null || (row.RifArticolo != null && row.RifArticolo.RifBrand != null && row.RifArticolo.RifBrand.Tipo == velsaVex.Models.TipoBrand.Custom)) {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }


                        // DESCRIZIONE:
                        if (control.Name == StringTable.GetParameterName(1201071)) {
                            if (!_reportUtils.ReportPreferences.SettingsOfferta.EnableThirdParties) {
                                // Same rule as the area block, applied to the description control.
                                if (row == null || row.RifArticolo == null || row.RifArticolo.RifBrand == null || row.RifArticolo.RifBrand.Tipo == null || (row.RifArticolo != null && row.RifArticolo.RifBrand != null && row.RifArticolo.RifBrand.Tipo == velsaVex.Models.TipoBrand.Custom)) {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }


                        // DESCRIZIONE ESTESA:
                        if (control.Name == StringTable.GetParameterName(1200915)) {
                            // Resize in base alla capienza della TextBox
                            if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled) {
                                // This control's name is also in the resize list below, so with
                                // autoscale on it can be autoscaled twice in one pass.
                                AutoscaleControlText(control);
                            }
                        }

                        // Only an XRTable with this name is handled. Its last row carries the
                        // discounted price and is shown or hidden per row.
                        if (control.Name == StringTable.GetParameterName(1201467)) {
                            // PREZZO CON SCONTO:
                            if (control is DevExpress.XtraReports.UI.XRTable) {
                                var discountedPriceTable = (DevExpress.XtraReports.UI.XRTable) control;
                                // The discount is formatted and parsed back with the same culture,
                                // so the value is compared at display precision. For example, if
                                // FormatDec shows two decimals, a discount of 0.004 becomes
                                // "0.00", parses to 0, and the row is hidden.
                                double scontoInt = 0;
                                // A zero price-list amount forces the discount to zero, which
                                // hides the discounted-price row.
                                if (row.ImportoListino == 0) {
                                    scontoInt = 0;
                                } else {
                                    // With IncludeIncreaseInPriceList on, the table, the discount
                                    // label and the discounted-price heading below all use
                                    // ScontoTotale; with it off they use
                                    // ScontoTotaleConMaggiorazioni.
                                    if (_reportUtils.ReportPreferences.SettingsOfferta.IncludeIncreaseInPriceList) {
                                        scontoInt = double.Parse(_reportUtils.FormatDec(row.ScontoTotale, false), _reportUtils.Culture);
                                    } else {
                                        scontoInt = double.Parse(_reportUtils.FormatDec(row.ScontoTotaleConMaggiorazioni, false), _reportUtils.Culture);
                                    }
                                }

                                // The last row is shown only when the discount is nonzero and the
                                // rights flag is exactly true.
                                if (scontoInt == 0 || _reportUtils.ReportPreferences.SettingsOfferta.HasPrezzoConScontoWithRights != true) {
                                    discountedPriceTable.Rows.LastRow.Visible = false;
                                } else {
                                    discountedPriceTable.Rows.LastRow.Visible = true;
                                }
                            }
                        }

                        // Prezzo a listino:
                        if (control.Name == StringTable.GetParameterName(1200607)) {
                            // The price-list amount includes the increases only when the setting
                            // asks for them, and it is written over the control's bound text on
                            // every row.
                            if (_reportUtils.ReportPreferences.SettingsOfferta.IncludeIncreaseInPriceList) {
                                control.Text = _reportUtils.FormatDec(row.ImportoListinoConMaggiorazioni, false);
                            } else {
                                control.Text = _reportUtils.FormatDec(row.ImportoListino, false);
                            }

                        }

                        // SCONTO QTA/SCONTO QTA CON MAGGIORAZIONI:
                        if (control.Name == StringTable.GetParameterName(1200422)) {
                            if (_reportUtils.ReportPreferences.SettingsOfferta.IncludeIncreaseInPriceList) {
                                // GetValueOrDefault makes a missing discount count as zero, which
                                // hides the label.
                                if (row.ScontoTotale.GetValueOrDefault() == 0) {
                                    control.Visible = false;
                                } else {
                                    control.Visible = true;
                                    // Abs drops the sign before the suffix is added. For example,
                                    // a discount of -5 prints as "5" followed by the suffix.
                                    control.Text = _reportUtils.FormatDec(System.Math.Abs(row.ScontoTotale.GetValueOrDefault()), false) + StringTable.GetParameterName(928387);//"%";
                                }
                            } else {
                                // Same handling as above, using the discount that includes
                                // increases.
                                if (row.ScontoTotaleConMaggiorazioni.GetValueOrDefault() == 0) {
                                    control.Visible = false;
                                } else {
                                    control.Visible = true;
                                    control.Text = _reportUtils.FormatDec(System.Math.Abs(row.ScontoTotaleConMaggiorazioni.GetValueOrDefault()), false) +  StringTable.GetParameterName(928387);//"%";
                                }
                            }
                        }

                        // Etichetta PREZZO NETTO RIPORTATO, Il testo diventa Qtax XXX al posto di Prezzo netto unitario:
                        if (control.Name == StringTable.GetParameterName(1200636)) {
                            // The label text is built from a localized word, a separator and the
                            // row's currency code. If Valuta is null, the exception is logged and
                            // the label keeps its previous text.
                            control.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1200683)//"Qta" 
                                                                                                 , _reportUtils.Culture) + StringTable.GetParameterName(941332)//" X "
                                                                                                 + row.Valuta.Sigla + StringTable.GetParameterName(938048);
                        }

                        // Discounted-price heading. It is visible only for a nonzero discount with
                        // rights exactly true. For example, a discount of 10 selects the first
                        // label and -3 selects the second.
                        if (control.Name == StringTable.GetParameterName(1200449)) {
                            // TESTATA PREZZO SCONTATO
                            if (_reportUtils.ReportPreferences.SettingsOfferta.IncludeIncreaseInPriceList) {
                                if (row.ScontoTotale.GetValueOrDefault() == 0 || _reportUtils.ReportPreferences.SettingsOfferta.HasPrezzoConScontoWithRights != true) {
                                    control.Visible = false;
                                } else {
                                    control.Visible = true;
                                    // The lifted comparison on the nullable discount is false for
                                    // null, but null has already been sent to the hidden branch by
                                    // the zero test above.
                                    if (row.ScontoTotale > 0) {
                                        // Questa etichetta diventa Prezzo Netto Riportore Qta :
                                        control.Text = control.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1200494)//"Netto riportato"
                                                                                                                                                      , _reportUtils.Culture);
                                    } else {
                                        control.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1203166)//"Netto unitario"
                                                                                                                 , _reportUtils.Culture);
                                    }
                                }
                            } else {
                                // Same rule as the branch above, using the discount that includes
                                // increases.
                                if (row.ScontoTotaleConMaggiorazioni.GetValueOrDefault() == 0 || _reportUtils.ReportPreferences.SettingsOfferta.HasPrezzoConScontoWithRights != true) {
                                    control.Visible = false;
                                } else {
                                    control.Visible = true;

                                    // A positive discount selects the first label, and a negative
                                    // one falls through to the second.
                                    if (row.ScontoTotaleConMaggiorazioni > 0) {
                                        // Questa etichetta diventa Prezzo Netto Riportore Qta
                                        control.Text = control.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1200494)//"Netto riportato"
                                                                                                                                                     , _reportUtils.Culture);
                                    } else {
                                        control.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1203166)//"Netto unitario"
                                                                                                                   , _reportUtils.Culture);
                                    }
                                }
                            }
                        }



                        // Resize nelle etichette e nel testo
                        if (control.Name == StringTable.GetParameterName(1201071) ||
                            control.Name == StringTable.GetParameterName(1201050) ||
                            control.Name == StringTable.GetParameterName(1201220) ||
                            control.Name == StringTable.GetParameterName(1201193) ||
                            control.Name == StringTable.GetParameterName(1200938) ||
                            control.Name == StringTable.GetParameterName(1200915) ||
                            control.Name == StringTable.GetParameterName(1200816) ||
                            control.Name == StringTable.GetParameterName(1200789) ||
                            control.Name == StringTable.GetParameterName(1200636) ||
                            control.Name == StringTable.GetParameterName(1200607) ||
                            control.Name == StringTable.GetParameterName(1200449) ||
                            control.Name == StringTable.GetParameterName(1200422)) {
                            // This runs after the blocks above have set each control's text, so
                            // autoscaling measures the final text. Cancelled controls have already
                            // returned and never reach it.
                            if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled) {
                                AutoscaleControlText(control);
                            }
                        }

                        //Assegna immagini NO PICTURE :
                        if (sender is DevExpress.XtraReports.UI.XRPictureBox) {
                            var picb = (DevExpress.XtraReports.UI.XRPictureBox) sender;
                            if (picb.Image == null) {
                                // A null row.Picture leaves the box empty.
                                picb.Image = row.Picture;
                            }
                        }

                    }
                }//fine IsReportHidden
            } catch (Exception ex) {
                // Errors are logged and not rethrown, so one bad row does not stop the report.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203191), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Decides the page break between row groups. It cancels when the row has no children or is
        /// the last row (Next is null). Otherwise Area rows follow the zone page-break setting and
        /// all other rows follow the position setting.
        /// </summary>
        private void ApplyPageBreakRule(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) sender).Report.GetCurrentRow();

                if (row.Childrens == null || row.Childrens.Count == 0) {
                    e.Cancel = true;
                    return;
                }

                if (row.TipoRigaGenerico == velsaVex.Models.RowType.Area) {
                    if (row.Next == null) {
                        e.Cancel = true;
                    } else {
                        // For example, an Area row with children and a next row breaks the page
                        // only when HasInterruzionePaginaZone is true.
                        e.Cancel = !_reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaZone;
                    }
                } else {
                    if (row.Next == null) {
                        e.Cancel = true;
                    } else {
                        e.Cancel = !_reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaPosizione;
                    }
                }
            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203202), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Cancels the sender when the current row has no children, so empty groups print nothing.
        /// </summary>
        private void HideEmptyRowGroup(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) sender).Report.GetCurrentRow();
                if (row.Childrens == null || row.Childrens.Count == 0) {
                    e.Cancel = true;
                    return;
                }
            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203213), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Same test as HideEmptyRowGroup, but it also cancels rows whose
        /// IsZonaOrNotaOrConfigurazione is true.
        /// </summary>
        private void HideEmptyRowGroupUnlessZone(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) sender).Report.GetCurrentRow();
                if (row.Childrens == null || row.Childrens.Count == 0 || row.IsZonaOrNotaOrConfigurazione == true) {
                    e.Cancel = true;
                    return;
                }
            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203213), "", ex, 1, true);
            }
        }

        /// <summary>
        /// For any row with children, the label shows the result of
        /// GetTotaleImportoVenditaWithChildrens(true, false), formatted by FormatDec. Rows with no
        /// children are cancelled.
        /// </summary>
        private void SetRowTotalText(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                double scontoInt = 0;

                // The cast requires the sender to be an XRLabel; any other control throws and is
                // logged.
                DevExpress.XtraReports.UI.XRLabel xrlbl = (DevExpress.XtraReports.UI.XRLabel) sender;
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) xrlbl).Report.GetCurrentRow();
                if (row.Childrens == null || row.Childrens.Count == 0) {
                    e.Cancel = true;
                    return;
                }

                if (row.TipoRigaGenerico == velsaVex.Models.RowType.Area) {
                    scontoInt = row.GetTotaleImportoVenditaWithChildrens(true, false);
                } else {
                    scontoInt = row.GetTotaleImportoVenditaWithChildrens(true, false);
                }

                ((DevExpress.XtraReports.UI.XRControl) xrlbl).Text = _reportUtils.FormatDec(scontoInt, false);

            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203224), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Brand cell for ordinary rows. Zone and configuration rows are cancelled, hidden rows are
        /// cancelled with the same flags as OnControlBeforePrint, and the remaining rows get the
        /// brand name in the configured style.
        /// </summary>
        private void SetBrandNameText(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                DevExpress.XtraReports.UI.XRTableCell xrtblcell = (DevExpress.XtraReports.UI.XRTableCell) sender;
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) xrtblcell).Report.GetCurrentRow();

                // Comparing with false means only an explicit false takes the print path; any
                // other value cancels.
                if (row.IsZonaOrConfigurazione == false) {

                    bool hasExisting = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliEsistenti;
                    bool hasOptional = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliOpzionali;
                    bool hasAlternative = _reportUtils.ReportPreferences.SettingsOfferta.HasArticoliAlternativi;
                    bool hasAdditionalCosts = _reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntivi;
                    bool hasNotes = _reportUtils.ReportPreferences.SettingsOfferta.HasNote;

                    if (row.IsReportHidden(hasExisting, hasOptional, hasAlternative, hasAdditionalCosts, hasNotes, false)) {
                        e.Cancel = true;
                        return;
                    }
                    // The BrandFieldStyle setting is passed to GetBrandNameForPrint as an int.
                    xrtblcell.Text = row.GetBrandNameForPrint((int) _reportUtils.ReportPreferences.SettingsOfferta.BrandFieldStyle);

                    if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled) {
                        // Autoscale runs after the text is set, so it measures the brand name just
                        // written.
                        AutoscaleControlText(xrtblcell);
                    }

                } else {
                    e.Cancel = true;
                    return;
                }

            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203224), "", ex, 1, true);
            }
        }

        /// <summary>
        /// The sub-band prints only for note rows that carry PDF bytes, which is the same test
        /// LoadNotePdfSubreport uses to make its subreport visible.
        /// </summary>
        private void HideNonPdfNoteBand(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                // The sender must be a SubBand, and the current row is read through its report.
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) (DevExpress.XtraReports.UI.SubBand) sender).Report.GetCurrentRow();
                if (row.TipoRigaGenerico == velsaVex.Models.RowType.Note && row.FilePdfByte != null) {
                } else { e.Cancel = true; }
            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1201682), "", ex, 1, true);
            }

        }

        /// <summary>
        /// For a note row with PDF bytes, this builds a nested report whose data source holds a
        /// single header wrapping only that row. A layout override is applied, a PdfReportBinder is
        /// constructed with the report and the bytes, and the result is assigned to the subreport.
        /// </summary>
        private void LoadNotePdfSubreport(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                DevExpress.XtraReports.UI.XRSubreport xrsub = (DevExpress.XtraReports.UI.XRSubreport) sender;
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) xrsub).Report.GetCurrentRow();

                if (row.TipoRigaGenerico == velsaVex.Models.RowType.Note) {
                    // Visibility is set on every path because the property persists on the control
                    // from one row to the next.
                    if (row.FilePdfByte != null) {
                        ((DevExpress.XtraReports.UI.XRControl) xrsub).Visible = true;

                        // creo la struttura per assegnare al subreport la riga nota corrente
                        iQuoteReport.Structure.RptOffertaDataSource drs = new iQuoteReport.Structure.RptOffertaDataSource(
                                  new velsaVex.Models.OffertaTestata() {
                                      Righe = new List<velsaVex.Models.OffertaRiga>() { row }
                                  }
                        );


                        // The report's data source is a list holding the one-row header source.
                        List<iQuoteReport.Structure.RptOffertaDataSource> ls = new List<iQuoteReport.Structure.RptOffertaDataSource>();

                        ls.Add(drs);

                        iQuoteReport.Report.RptOffertaPdfDocument rpt = new iQuoteReport.Report.RptOffertaPdfDocument() { DataSource = ls };

                        // The layout override is applied before the binder is created and before
                        // the report is assigned as ReportSource.
                        _reportUtils.OverrideReportLayout(StringTable.GetParameterName(1203235)//"Report_Offerta"
                                                                                                                 , rpt);
                        // The binder is constructed with the report, the shared utilities and the
                        // row's PDF bytes, and the new instance is not stored.
                        new PdfReportBinder(rpt, _reportUtils, row.FilePdfByte, false);
                        xrsub.ReportSource = rpt;

                    } else { ((DevExpress.XtraReports.UI.XRControl) xrsub).Visible = false; }
                } else { ((DevExpress.XtraReports.UI.XRControl) xrsub).Visible = false; }

            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198422), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Accessories subreport. It is shown only when HasAccessoriInclusi is exactly true and the
        /// row's article has at least one accessory; otherwise the subreport is hidden.
        /// </summary>
        private void LoadAccessoriSubreport(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                DevExpress.XtraReports.UI.XRSubreport xrsub = (DevExpress.XtraReports.UI.XRSubreport) sender;
                velsaVex.Models.OffertaRiga row = (velsaVex.Models.OffertaRiga) ((DevExpress.XtraReports.UI.XRControl) xrsub).Report.GetCurrentRow();

                if (_reportUtils.ReportPreferences.SettingsOfferta.HasAccessoriInclusi == true) {
                    // A missing article or accessory list makes the null-conditional comparison
                    // false, which is treated the same as zero accessories.
                    if (row.RifArticolo?.Accessori?.Count > 0) {
                        ((DevExpress.XtraReports.UI.XRControl) xrsub).Visible = true;

                        // The nested report is bound directly to the article's accessory list.
                        iQuoteReport.Report.RptOffertaAccessoriInclusi rpt = new iQuoteReport.Report.RptOffertaAccessoriInclusi() {
                            DataSource = row.RifArticolo.Accessori
                        };

                        _reportUtils.OverrideReportLayout(StringTable.GetParameterName(1203288)//"Report_Offerta_AccessoriInclusi"
                                                                                                                 , rpt);

                        // An AccessoriesOfferEvents instance is constructed with the nested report
                        // and the utilities before the report is assigned to the subreport.
                        new AccessoriesOfferEvents(rpt, _reportUtils);
                        xrsub.ReportSource = rpt;

                    } else { ((DevExpress.XtraReports.UI.XRControl) xrsub).Visible = false; }
                } else { ((DevExpress.XtraReports.UI.XRControl) xrsub).Visible = false; }

            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198422), "", ex, 1, true);
            }
        }

        /// <summary>
        /// Colors the sub-line report. It parses the line and title-background colors from their
        /// hex settings, then passes every control in each band and sub-band to FormatControlTree
        /// with those colors. An unparsable hex string throws here and is logged, so no control is
        /// formatted.
        /// </summary>
        private void ApplyTableColors(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                System.Drawing.Color coloreLinea = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
                System.Drawing.Color coloreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);


                // Subreport band Dati Tecnici
                foreach (DevExpress.XtraReports.UI.Band cur in ((iQuoteReport.Report.RptOffertaSubRighe1) sender).Bands) {
                    foreach (DevExpress.XtraReports.UI.SubBand xrs in cur.SubBands) {
                        // nasconde il subband dati tecnici del contenitore
                        if (xrs.Name == StringTable.GetParameterName(1186299)) {
                            // accessoryMode selects between the accessories technical-data setting
                            // and the ordinary one for the sub-band with this name.
                            xrs.Visible = accessoryMode ? _reportUtils.ReportPreferences.SettingsOfferta.HasDatiTecniciAcc : _reportUtils.ReportPreferences.SettingsOfferta.HasDatiTecnici;
                        }
                        // Controls inside each sub-band are formatted before the band's own
                        // controls.
                        foreach (DevExpress.XtraReports.UI.XRControl item in xrs.Controls) {
                            FormatControlTree(item, coloreLinea, coloreSfondo);
                        }
                    }

                    // Tutti controls prima delle sottobande
                    foreach (DevExpress.XtraReports.UI.XRControl item in cur) {
                        FormatControlTree(item, coloreLinea, coloreSfondo);
                    }
                }
            } catch (Exception ex) {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1203351), "", ex, 1, true);
            }
        }


    }
}
