/*
 * Decides, for each printed offer row, which controls of this report appear and what text some of
 * them carry, through DevExpress BeforePrint handlers. Each handler casts its sender to the
 * expected control type, reads the current OffertaRiga through Report.GetCurrentRow, and then sets
 * e.Cancel to suppress that control for this row or sets its Text. The flags come from
 * _reportUtils.prt.SettingsOfferta, and the state shared by all handlers is _reportUtils, the rpt
 * report and _isSubReportAccessories. XrSubreport1_BeforePrint nests a new RptOffertaSubRighe1 for
 * each row's children, so the same logic runs again one level down. Every handler catches its
 * exceptions and logs them under its own code, and the control then prints in whatever state it
 * had reached.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Structure;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace iQuoteReport.Report
{
    internal partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable
    {
        #region Eventi

        /// <summary>
        /// Hides the unit price for existing rows or when price rights are off. Otherwise it prints
        /// either the row's own unit price or its price with accessories, plus the added-cost
        /// children when HasCostiAggiuntivi is off. Example: unit price 100 with cost children 10 x
        /// 2 and 5 x 1 gives additionalCost 25, so 125 prints.
        /// </summary>
        private void ImportoUnitario_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl xrPrxVnd;
                OffertaRiga currItem;

                xrPrxVnd = (XRControl)sender;
                currItem = ((OffertaRiga)xrPrxVnd.Report.GetCurrentRow());

                // Check if it's an existing item or doesn't have item price rights
                if (currItem.IsEsistente || !_reportUtils.prt.SettingsOfferta.HasPrezziArticoloWithRights)
                {
                    // Cancel suppresses only this control for the current row, not the whole band.
                    e.Cancel = true;
                    return;
                }

                double additionalCost = 0;

                // Calculate additional cost for articles with starter/maintenance costs if HasCostiAggiuntivi = false
                if (currItem.Childrens?.Count > 0 && !_reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi)
                {
                    // Only children flagged IsCostoAggiuntivo count, each as ImportoUnitario times
                    // Quantita, and no matching child gives 0.
                    additionalCost = currItem.Childrens
                        .Where(c => c.IsCostoAggiuntivo)
                        .Sum(c => c.ImportoUnitario * c.Quantita) ?? 0;
                }

                // Show net unit price if HasImportiPropriWithRights is checked
                if (_reportUtils.prt.SettingsOfferta.HasImportiPropriWithRights)
                {
                    // In this branch accessory rows also print, because the accessory check comes
                    // after it. additionalCost is already 0 when HasCostiAggiuntivi is on, so the
                    // plain unit price prints then.
                    xrPrxVnd.Text = _reportUtils.FormatDec(
                        currItem.ImportoUnitario + (_reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi ? 0 : additionalCost), false);
                    return;
                }

                // Hide if it's an accessory
                if (currItem.IsAccessorio)
                {
                    // Accessory rows are hidden only in the price-with-accessories mode reached
                    // below.
                    e.Cancel = true;
                    return;
                }

                // Show net unit price with accessories
                xrPrxVnd.Text = _reportUtils.FormatDec(
                    currItem.ImportoUnitarioConAccessori + (_reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi ? 0 : additionalCost), false);
            }
            catch (Exception ex)
            {
                // On failure, for example a current row that is not an OffertaRiga, the error is
                // logged and the control keeps its layout text.
                new WriteLog().WriteToLog("04637", "", ex, 1);
            }
        }

        /// <summary>
        /// Label for the unit price. It repeats the hiding rules of ImportoUnitario_BeforePrint but
        /// sets no text, so the label and the value show or hide together.
        /// </summary>
        private void CellImportoUnitarioTotaleEtichetta_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl xrPrxVnd;
                OffertaRiga currItem;

                xrPrxVnd = (XRControl)sender;
                currItem = ((OffertaRiga)xrPrxVnd.Report.GetCurrentRow());

                // Check if it's an existing item or doesn't have item price rights
                if (currItem.IsEsistente || !_reportUtils.prt.SettingsOfferta.HasPrezziArticoloWithRights)
                {
                    e.Cancel = true;
                    return;
                }

                // Hide " Accessories price" if it's an accessory
                if (!_reportUtils.prt.SettingsOfferta.HasImportiPropriWithRights)
                {
                    if (currItem.IsAccessorio)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04636", "", ex, 1);
            }
        }

        /// <summary>
        /// Prints the area discount amount as list price divided by 100 times the percentage.
        /// Example: ImportoListino 2000 and ScontoTotaleConMaggiorazioni 15 give 300, printed as "-
        /// " followed by FormatDec of 300.
        /// </summary>
        private void LabelScontoZona_BeforePrint(object sender, CancelEventArgs e)
        {
            OffertaRiga currItem;
            XRLabel lblScontoZona;

            try
            {
                lblScontoZona = (XRLabel)sender;
                currItem = ((OffertaRiga)lblScontoZona.Report.GetCurrentRow());

                // Hides the label unless this is an Area row, area discounts are enabled and it
                // has at least one child. The right side of || is evaluated only when the grouped
                // test passed, so Childrens is non-null there.
                if (!(currItem.TipoRigaGenerico == RowType.Area && _reportUtils.prt.SettingsOfferta.HasAreaDiscount && currItem.Childrens != null) || currItem.Childrens.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }

                // Check if the current group has some Zone discount to show
                if (currItem.TipoRigaGenerico == RowType.Area)
                {
                    // If the "down payment" is 0, hide the "discount" detail
                    if (currItem.ScontoTotaleConMaggiorazioni.GetValueOrDefault() == 0)
                    {
                        e.Cancel = true;
                        return;
                    }

                    lblScontoZona.Text = string.Format("- " + _reportUtils.FormatDec(currItem.ImportoListino / 100 * currItem.ScontoTotaleConMaggiorazioni), new object[] { });
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04638", "", ex, 1);
            }
        }

        /// <summary>
        /// Text label beside LabelScontoZona with the same guards. It prints the localized
        /// RPT_AreaDiscount caption and the percentage without its sign. Example: -15 prints the
        /// caption followed by FormatDec of 15 in parentheses with a percent sign.
        /// </summary>
        private void LabelTestoScontoArea_BeforePrint(object sender, CancelEventArgs e)
        {
            OffertaRiga currItem;
            XRLabel lblScontoZona;

            try
            {
                lblScontoZona = (XRLabel)sender;
                currItem = ((OffertaRiga)lblScontoZona.Report.GetCurrentRow());

                if (!(currItem.TipoRigaGenerico == RowType.Area && _reportUtils.prt.SettingsOfferta.HasAreaDiscount && currItem.Childrens != null) || currItem.Childrens.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }

                // Check if the current group has some Zone discount to show
                if (currItem.TipoRigaGenerico == RowType.Area)
                {
                    // If the "down payment" is 0, hide the "discount" detail
                    if (currItem.ScontoTotaleConMaggiorazioni.GetValueOrDefault() == 0)
                    {
                        e.Cancel = true;
                        return;
                    }

                    lblScontoZona.Text = string.Format("{0} ({1}%)", _reportUtils.GetEtichetta("RPT_AreaDiscount", _reportUtils.Culture), _reportUtils.FormatDec(Math.Abs(currItem.ScontoTotaleConMaggiorazioni.GetValueOrDefault())));
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04638", "", ex, 1);
            }
        }

        /// <summary>
        /// The total caption appears only for rows with children. Area rows get the localized
        /// zone-total caption, and other rows keep the text from the layout.
        /// </summary>
        private void TestoTotalePosizione_BeforePrint(object sender, CancelEventArgs e)
        {
            OffertaRiga currItem;
            XRLabel lblTotaleCalcolato;

            try
            {
                lblTotaleCalcolato = (XRLabel)sender;
                currItem = ((OffertaRiga)lblTotaleCalcolato.Report.GetCurrentRow());

                if (currItem.Childrens == null || currItem.Childrens.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }

                if (currItem.TipoRigaGenerico == RowType.Area) lblTotaleCalcolato.Text = _reportUtils.GetEtichetta("RPT_ZoneTotal", _reportUtils.Culture);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04638", "", ex, 1);
            }
        }

        /// <summary>
        /// Same visibility as TestoTotalePosizione_BeforePrint. The caption adds the area's short
        /// description for Area rows and the Posizione value for any other row type.
        /// </summary>
        private void TestoTotalePosizione2_BeforePrint(object sender, CancelEventArgs e)
        {
            OffertaRiga currItem;
            XRLabel lblTotaleCalcolato;

            try
            {
                lblTotaleCalcolato = (XRLabel)sender;
                currItem = ((OffertaRiga)lblTotaleCalcolato.Report.GetCurrentRow());

                if (currItem.Childrens == null || currItem.Childrens.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }

                if (currItem.TipoRigaGenerico == RowType.Area) lblTotaleCalcolato.Text = _reportUtils.GetEtichetta("RPT_ZoneTotal", _reportUtils.Culture) + " " + currItem.DescrizBreve;
                else lblTotaleCalcolato.Text = _reportUtils.GetEtichetta("RPT_PositionTotal", _reportUtils.Culture) + " " + currItem.Posizione;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04638", "", ex, 1);
            }
        }

        /// <summary>
        /// Nests the children of the current row as a subreport of the same layout, so each level
        /// of the row tree prints through another instance of this class. How deep the nesting goes
        /// depends only on the data.
        /// </summary>
        private void XrSubreport1_BeforePrint(object sender, CancelEventArgs e)
        {
            XRSubreport xrRptAccessori;
            OffertaRiga currItem;

            try
            {
                xrRptAccessori = (XRSubreport)sender;
                currItem = ((OffertaRiga)xrRptAccessori.Report.GetCurrentRow());

                // Check report visibility using the new method
                bool hasEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasAlternative = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAgg = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // Same five flags and visibility rule as Detail_BeforePrint, so a hidden row
                // prints neither itself nor its children.
                if (currItem.IsReportHidden(hasEsistenti, hasOpzionali, hasAlternative, hasCostiAgg, hasNote))
                {
                    // The subreport control is reused for every detail row, so ReportSource must
                    // be cleared here or the previous row's children would print again.
                    xrRptAccessori.ReportSource = null;
                    return;
                }

                // Create subreport if there are children
                if (currItem.Childrens != null && currItem.Childrens.Count > 0)
                {
                    RptOffertaSubRighe1 rptSub = new RptOffertaSubRighe1();
                    rptSub.DataSource = currItem.Childrens;
                    // The layout override runs after the data source is set and before the event
                    // object is built for rptSub with the same _reportUtils.
                    _reportUtils.OverrideReportLayout("RPTOFFERTASUBRIGHE1.REPX", rptSub);
                    RptOffertaSubRighe1Eventi evt = new RptOffertaSubRighe1Eventi(rptSub, _reportUtils, currItem.IsArticoloOrScaffale);
                    // Copies ImageFolder from the root report, so every nesting level reads images
                    // from the same folder.
                    rptSub.Parameters["ImageFolder"].Value = xrRptAccessori.RootReport.Parameters["ImageFolder"].Value;
                    xrRptAccessori.ReportSource = rptSub;
                }
                else
                {
                    // A row without children clears the source for the same reuse reason as above.
                    xrRptAccessori.ReportSource = null;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04639", "", ex, 1);
            }
        }

        /// <summary>
        /// Area rows depend on the zone-total right and every other row type on the position-total
        /// right.
        /// </summary>
        private void PanelTotalePosizione_BeforePrint(object sender, CancelEventArgs e)
        {
            XRPanel xrPanelTotPos;
            OffertaRiga currItem;

            try
            {
                xrPanelTotPos = (XRPanel)sender;
                currItem = ((OffertaRiga)xrPanelTotPos.Report.GetCurrentRow());

                // Set visibility based on the row type
                if (currItem.TipoRigaGenerico == RowType.Area)
                    SetPanelVisibilityAndLocation(xrPanelTotPos, _reportUtils.prt.SettingsOfferta.HasTotalePrezzoZoneWithRights);
                else
                    SetPanelVisibilityAndLocation(xrPanelTotPos, _reportUtils.prt.SettingsOfferta.HasTotalePrezzoPosizioneWithRights);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04640", "", ex, 1);
            }
        }

        /// <summary>
        /// Shows the panel or collapses it to zero height at the origin. When it is collapsed, the
        /// zone page break is moved to just under the subreport. Example: subreport at Y 40 with
        /// height 60 puts the break at Y 100. In both cases SubBandTotalePosizione gets height 0.
        /// </summary>
        private void SetPanelVisibilityAndLocation(XRPanel panel, bool isVisible)
        {
            if (isVisible)
            {
                panel.Visible = true;
            }
            else
            {
                panel.Visible = false;
                panel.LocationF = new PointF(0, 0);
                panel.SizeF = new SizeF(panel.WidthF, 0);

                // A missing control of either name makes these casts or the later member access
                // throw, and the calling handler's catch logs it.
                XRSubreport xrRptAccessori = (XRSubreport)rpt.FindControl("xrSubreport1", false);
                XRPageBreak pageBreakTotZona = (XRPageBreak)rpt.FindControl("PageBreakTotaleZona", false);
                pageBreakTotZona.LocationF = new PointF(0, xrRptAccessori.LocationF.Y + xrRptAccessori.HeightF);
            }

            // This runs whether or not the panel is visible.
            SubBand pageBreakTotPos = (SubBand)rpt.FindControl("SubBandTotalePosizione", false);
            pageBreakTotPos.HeightF = 0;
        }

        /// <summary>
        /// Applies the keep-together setting to the main sub band and sets its height to 0 on every
        /// row.
        /// </summary>
        private void SubBandMain_BeforePrint(object sender, CancelEventArgs e)
        {
            SubBand oBand;

            try
            {
                oBand = (SubBand)sender;
                oBand.KeepTogether = _reportUtils.prt.SettingsOfferta.HasKeepTogether;
                oBand.HeightF = 0;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04641", "", ex, 1);
            }
        }

        /// <summary>
        /// Cancels the whole detail band for rows that IsReportHidden rejects under the offer's
        /// five content flags. XrSubreport1_BeforePrint and SubBandTotalePosizione_BeforePrint pass
        /// the same flags.
        /// </summary>
        private void Detail_BeforePrint(object sender, CancelEventArgs e)
        {
            DetailBand oBand;
            OffertaRiga currItem;

            try
            {
                oBand = (DetailBand)sender;
                currItem = ((OffertaRiga)oBand.Report.GetCurrentRow());

                // Check report visibility using the new method
                bool hasEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasAlternative = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAgg = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // Hide if current row is hidden according to expanded rules:
                if (currItem.IsReportHidden(hasEsistenti, hasOpzionali, hasAlternative, hasCostiAgg, hasNote))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04641", "", ex, 1);
            }
        }

        /// <summary>
        /// Shared handler that hides any control for existing-item rows. It assigns Cancel in both
        /// directions, so the result never depends on an earlier handler.
        /// </summary>
        private void CancelIfEsistente(object sender, CancelEventArgs e)
        {
            XRControl oControl;
            OffertaRiga currItem;

            try
            {
                oControl = (XRControl)sender;
                currItem = ((OffertaRiga)oControl.Report.GetCurrentRow());
                e.Cancel = currItem.IsEsistente;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04642", "", ex, 1);
            }
        }

        /// <summary>
        /// The offer font and the style rules are applied before the visibility check, so a label
        /// that is later cancelled has still had its font changed. Area rows always print their
        /// short description at size 12. Other rows print it only when the matching flag is on,
        /// using the accessory flag when _isSubReportAccessories is set.
        /// </summary>
        private void LabelDescrizioneBreve_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OffertaRiga currItem;

            try
            {
                XRLabel currLabel = (XRLabel)sender;
                currItem = (OffertaRiga)currLabel.Report.GetCurrentRow();

                // Apply customer font for short description
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);

                // Apply report specific bold and font size
                float appliedSize = currLabel.Font.Size;
                // Bold is read after SetFont, so the weight that SetFont leaves on the label
                // carries into the new font, and italic or underline do not.
                System.Drawing.FontStyle appliedFontStyle = System.Drawing.FontStyle.Regular;
                if (currLabel.Font.Bold) appliedFontStyle = System.Drawing.FontStyle.Bold;
                if (currItem.Tipo.GetValueOrDefault() == RowType.Area) appliedSize = 12;
                // A new Font is built for each row from the settings font family name with the
                // size and style chosen above.
                Font olbFont = new Font(_reportUtils.prt.SettingsOfferta.Font, appliedSize, appliedFontStyle);
                currLabel.Font = olbFont;

                if (currItem.Tipo.GetValueOrDefault() != RowType.Area && (_isSubReportAccessories ? !_reportUtils.prt.SettingsOfferta.HasDescrizBreveAcc : !_reportUtils.prt.SettingsOfferta.HasDescrizBreve))
                {
                    e.Cancel = true;
                    return;
                }

                // Upper case is applied to the text already bound to the label, and a null text
                // stays null.
                if (_reportUtils.prt.SettingsOfferta.UseUpperCaseForShortDesc) currLabel.Text = currLabel.Text?.ToUpper();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04643", "", ex, 1);
            }
        }

        /// <summary>
        /// Shows the full description only for rows that are neither zone nor configuration and
        /// whose text is non-empty. Note rows are also hidden when notes are disabled, so a Note
        /// row with text and HasNote off stays hidden.
        /// </summary>
        private void CellaDescrizioneCompleta_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableCell cellDescrCompleta;
            OffertaRiga currItem;

            try
            {
                cellDescrCompleta = (XRTableCell)sender;
                currItem = ((OffertaRiga)cellDescrCompleta.Report.GetCurrentRow());
                if (!(!(currItem.IsZonaOrConfigurazione) && !string.IsNullOrEmpty(currItem.DescrizCompleta)) || (!_reportUtils.prt.SettingsOfferta.HasNote && currItem.TipoRigaGenerico == RowType.Note)) e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04645", "", ex, 1);
            }
        }

        /// <summary>
        /// The supplier row is hidden when Fornitore is null or empty.
        /// </summary>
        private void Riga2Informazioni_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowStock;
            OffertaRiga currItem;

            try
            {
                rowStock = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowStock.Report.GetCurrentRow());
                e.Cancel = string.IsNullOrEmpty(currItem.Fornitore);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// The brand row is hidden when the brand text built with the configured BrandFieldStyle,
        /// cast to int, is empty.
        /// </summary>
        private void Riga2BisInformazioni_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowStock;
            OffertaRiga currItem;

            try
            {
                rowStock = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowStock.Report.GetCurrentRow());
                e.Cancel = string.IsNullOrEmpty(currItem.GetBrandNameForPrint((int)_reportUtils.prt.SettingsOfferta.BrandFieldStyle));
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// Uses the same condition as CellaDescrizioneCompleta_BeforePrint, so the row and its cell
        /// hide together.
        /// </summary>
        private void RowDesc_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowDesc;
            OffertaRiga currItem;

            try
            {
                rowDesc = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowDesc.Report.GetCurrentRow());
                e.Cancel = !(!(currItem.IsZonaOrConfigurazione) && !string.IsNullOrEmpty(currItem.DescrizCompleta)) || (!_reportUtils.prt.SettingsOfferta.HasNote && currItem.TipoRigaGenerico == RowType.Note);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// The container row is hidden only when both the supplier and the brand are empty, so it
        /// shows whenever either inner row would.
        /// </summary>
        private void RowBrand_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowBrand;
            OffertaRiga currItem;

            try
            {
                rowBrand = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowBrand.Report.GetCurrentRow());
                e.Cancel = (string.IsNullOrEmpty(currItem.Fornitore) && string.IsNullOrEmpty(currItem.GetBrandNameForPrint((int)_reportUtils.prt.SettingsOfferta.BrandFieldStyle)));
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// Technical data is hidden for zone, note and configuration rows. Otherwise it depends on
        /// HasDatiTecnici, or on HasDatiTecniciAcc inside an accessories subreport.
        /// </summary>
        private void RowTech_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowTech;
            OffertaRiga currItem;

            try
            {
                rowTech = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowTech.Report.GetCurrentRow());
                if (!_isSubReportAccessories) e.Cancel = (!_reportUtils.prt.SettingsOfferta.HasDatiTecnici || currItem.IsZonaOrNotaOrConfigurazione);
                else e.Cancel = (!_reportUtils.prt.SettingsOfferta.HasDatiTecniciAcc || currItem.IsZonaOrNotaOrConfigurazione);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// Hides the first price row for zone, note, configuration and existing-item rows.
        /// Otherwise IncludeIncreaseInPriceList chooses ScontoTotale or
        /// ScontoTotaleConMaggiorazioni, and the row hides only when that discount is 0 and the
        /// selling-price right for this level is off. Example: a discount of 10 shows the row
        /// whatever the rights, and a discount of 0 with the right on also shows it.
        /// </summary>
        private void RowPrice1_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowTech;
            OffertaRiga currItem;

            try
            {
                rowTech = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowTech.Report.GetCurrentRow());
                if (currItem.IsZonaOrNotaOrConfigurazione || currItem.Tipo.GetValueOrDefault() == RowType.Item_Existing) e.Cancel = true;
                else if (_reportUtils.prt.SettingsOfferta.IncludeIncreaseInPriceList)
                {
                    if (currItem.ScontoTotale.GetValueOrDefault() == 0 && (_isSubReportAccessories ? !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights)) e.Cancel = true;
                    else e.Cancel = false;
                }
                else
                {
                    if (currItem.ScontoTotaleConMaggiorazioni.GetValueOrDefault() == 0 && (_isSubReportAccessories ? !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights)) e.Cancel = true;
                    else e.Cancel = false;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// The second price row hides only for zone, note and configuration rows.
        /// </summary>
        private void RowPrice2_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTableRow rowTech;
            OffertaRiga currItem;

            try
            {
                rowTech = (XRTableRow)sender;
                currItem = ((OffertaRiga)rowTech.Report.GetCurrentRow());
                if (currItem.IsZonaOrNotaOrConfigurazione) e.Cancel = true;
                else e.Cancel = false;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04646", "", ex, 1);
            }
        }

        /// <summary>
        /// The position-total band is hidden for rows without children, for configuration rows, and
        /// for rows that IsReportHidden rejects. Area rows are also checked with the six-argument
        /// overload, which receives true as its last argument.
        /// </summary>
        private void SubBandTotalePosizione_BeforePrint(object sender, CancelEventArgs e)
        {
            SubBand oBand;
            OffertaRiga currItem;

            try
            {
                oBand = (SubBand)sender;
                currItem = ((OffertaRiga)oBand.Report.GetCurrentRow());

                // Check report visibility using the new method
                bool hasEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasAlternative = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAgg = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // Hide if current row or any child is hidden according to expanded rules:
                if (currItem.Childrens == null || currItem.Childrens.Count == 0 ||
                    currItem.TipoRigaGenerico == RowType.Configuration ||
                    (currItem.TipoRigaGenerico == RowType.Area && currItem.IsReportHidden(hasEsistenti, hasOpzionali, hasAlternative, hasCostiAgg, hasNote, true)) ||
                    currItem.IsReportHidden(hasEsistenti, hasOpzionali, hasAlternative, hasCostiAgg, hasNote)) e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04648", "", ex, 1);
            }
        }

        #endregion
    }
}
