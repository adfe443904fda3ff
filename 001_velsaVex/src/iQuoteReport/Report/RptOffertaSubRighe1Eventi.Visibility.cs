/*
 * Controls how the offer-row subreport looks when printed. A report-level pass first styles every
 * control and shows or hides it from the offer settings. Per-control BeforePrint handlers then
 * decide, row by row, what each control prints. The per-row handlers read the current OffertaRiga
 * through Report.GetCurrentRow and the flags in _reportUtils.prt.SettingsOfferta, and hide a
 * control by setting e.Cancel or Visible. Rpt_BeforePrint walks every band and sub-band and hands
 * each control to AnalizeControl, which recurses into tables and panels and ends with
 * SetVisibleState; when _isSubReportAccessories is true the Acc variants of the settings are used
 * instead of the main ones. Each handler catches its own exceptions and logs them through WriteLog
 * with a numeric code instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Drawing;
using velsaVex.Models;
using iQuoteReport.Structure;
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable
    {

        #region Eventi Hide/Visible

        /// <summary>
        /// Per-row gate for the item's detail controls. A row is dropped when IsReportHidden says
        /// the inclusion settings exclude its kind, and Note rows print with no further changes.
        /// For other rows the handler branches on control.Name to hide the supplier and brand
        /// labels, fill in prices and discounts, and autoscale text.
        /// </summary>
        private void HideIfZoneOrNote_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl)sender;
                OffertaRiga riga = (OffertaRiga)control.Report.GetCurrentRow();
                // The five inclusion flags are passed to IsReportHidden in this order;
                // CellaBrand_BeforePrint reads the same set again.
                bool hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;
                if (riga.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote))
                {
                    // Setting Cancel stops this control from printing for the current row.
                    e.Cancel = true;
                }
                else
                {
                    // Note rows skip all of the name-based handling below, so their controls keep
                    // whatever text and visibility they already have.
                    if (riga.TipoRigaGenerico != RowType.Note)
                    {
                        // With third parties disabled, the supplier cell and its label are hidden
                        // when any link of the article-brand chain is null, when the brand has no
                        // Tipo, or when the Tipo is Custom. A brand whose Tipo has any other value
                        // keeps them.
                        if ((control.Name == "CellaSupplier" || control.Name == "CellaSupplierEtichetta") && !this._reportUtils.prt.SettingsOfferta.EnableThirdParties && (riga == null || riga.RifArticolo == null || riga.RifArticolo.RifBrand == null || !riga.RifArticolo.RifBrand.Tipo.HasValue || riga.RifArticolo.RifBrand.Tipo.Value == TipoBrand.Custom))
                        {
                            e.Cancel = true;
                        }
                        else if (control.Name == "CellaBrandEtichetta" && !this._reportUtils.prt.SettingsOfferta.EnableThirdParties && (riga == null || riga.RifArticolo == null || riga.RifArticolo.RifBrand == null || !riga.RifArticolo.RifBrand.Tipo.HasValue || riga.RifArticolo.RifBrand.Tipo.Value == TipoBrand.Custom))
                        {
                            // This rule covers only the brand label; CellaBrand itself is not
                            // matched here.
                            e.Cancel = true;
                        }
                        else
                        {
                            if (control.Name == "CellaCodice" && this._reportUtils.prt.SettingsOfferta.AutoscaleEnabled) this.AutoscaleControlText(control);
                            // The information table's last row is shown only when the discount
                            // worked out below is non-zero and HasPrezzoConScontoWithRights is
                            // set.
                            if (control.Name == "TableInformazioniProdotto" && control is DevExpress.XtraReports.UI.XRTable)
                            {
                                DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)control;
                                double valore = 0;
                                var importoListino = riga.ImportoListino;
                                // A list price of exactly zero forces the discount to zero. A null
                                // list price does not match this test and falls through to the
                                // discount lookup.
                                if (importoListino == 0 && importoListino != null) valore = 0;
                                else {
                                    // The discount is formatted with FormatDec and parsed back
                                    // with the report culture, so the zero test uses the value as
                                    // it would print: a discount that formats to zero also hides
                                    // the row. IncludeIncreaseInPriceList decides which field is
                                    // read, ScontoTotale when it is on and
                                    // ScontoTotaleConMaggiorazioni when it is off.
                                    if (this._reportUtils.prt.SettingsOfferta.IncludeIncreaseInPriceList) valore = double.Parse(this._reportUtils.FormatDec(riga.ScontoTotale, false), this._reportUtils.Culture);
                                    else valore = double.Parse(this._reportUtils.FormatDec(riga.ScontoTotaleConMaggiorazioni, false), this._reportUtils.Culture);
                                }
                                // Visible is set in both directions, so the last row's state
                                // follows the current row's discount and the right together.
                                if ( valore == 0 || !this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights)
                                    table.Rows.LastRow.Visible = false;
                                else
                                    table.Rows.LastRow.Visible = true;
                            }
                            // The list price pairs with the discount chosen above:
                            // ImportoListinoConMaggiorazioni goes with ScontoTotale, and
                            // ImportoListino goes with ScontoTotaleConMaggiorazioni.
                            if (control.Name == "CellaPriceList")
                            {
                                if (this._reportUtils.prt.SettingsOfferta.IncludeIncreaseInPriceList)
                                    control.Text = this._reportUtils.FormatDec(riga.ImportoListinoConMaggiorazioni, false);
                                else
                                    control.Text = this._reportUtils.FormatDec(riga.ImportoListino, false);
                            }
                            // A null discount counts as zero and hides the cell. A non-zero
                            // discount prints without its sign plus "%": a ScontoTotale of -5
                            // prints FormatDec(5) followed by "%". Only the caption chosen for
                            // CellaDiscountEtichetta tells discount and increase apart.
                            if (control.Name == "CellaDiscount")
                            {
                                if (this._reportUtils.prt.SettingsOfferta.IncludeIncreaseInPriceList)
                                {
                                    if ((riga.ScontoTotale ?? 0) == 0 || !this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights)
                                        control.Visible = false;
                                    else
                                    {
                                        control.Visible = true;
                                        control.Text = this._reportUtils.FormatDec(Math.Abs(riga.ScontoTotale ?? 0), false) + "%";
                                    }
                                }
                                else
                                {
                                    if ((riga.ScontoTotaleConMaggiorazioni ?? 0) == 0 || !this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights)
                                        control.Visible = false;
                                    else
                                    {
                                        control.Visible = true;
                                        control.Text = this._reportUtils.FormatDec(Math.Abs(riga.ScontoTotaleConMaggiorazioni ?? 0), false) + "%";
                                    }
                                }
                            }
                            if (control.Name == "CellaPriceListEtichetta")
                            {
                                // The caption is the localized price-list label plus the row's
                                // currency code in brackets. riga.Valuta must be set; if it is
                                // not, the exception is logged with code 04650 and the label keeps
                                // its previous text.
                                control.Text = _reportUtils.GetEtichetta("RPT_PriceListPrice", _reportUtils.Culture) + " (" + riga.Valuta.Sigla + ")";
                            }
                            // The caption reads the same discount field as the value cell, chosen
                            // by IncludeIncreaseInPriceList, so the label and the value always
                            // agree on visibility.
                            if (control.Name == "CellaDiscountEtichetta")
                            {
                                if (this._reportUtils.prt.SettingsOfferta.IncludeIncreaseInPriceList)
                                {
                                    // Like the value cell, the label also checks the discount
                                    // right, because it may be shown by this handler after
                                    // SetVisibleState has run.
                                    if ((riga.ScontoTotale ?? 0) == 0 || !this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights)
                                        control.Visible = false;
                                    else
                                    {
                                        control.Visible = true;
                                        // A positive value takes the reserved-discount caption,
                                        // and a negative one takes the increase caption. Since the
                                        // value cell shows Math.Abs, -5 prints "5%" under
                                        // RPT_Increase.
                                        if (riga.ScontoTotale > 0)
                                            control.Text = control.Text = _reportUtils.GetEtichetta("RPT_ReservedDiscount", _reportUtils.Culture);
                                        else
                                            control.Text = _reportUtils.GetEtichetta("RPT_Increase", _reportUtils.Culture);
                                    }
                                }
                                else
                                {
                                    if ((riga.ScontoTotaleConMaggiorazioni ?? 0) == 0 || !this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights)
                                        control.Visible = false;
                                    else
                                    {
                                        control.Visible = true;
                                        // The same sign test, applied to
                                        // ScontoTotaleConMaggiorazioni when increases are not
                                        // folded into the list price.
                                        if (riga.ScontoTotaleConMaggiorazioni > 0)
                                            control.Text = control.Text = _reportUtils.GetEtichetta("RPT_ReservedDiscount", _reportUtils.Culture);
                                        else
                                            control.Text = _reportUtils.GetEtichetta("RPT_Increase", _reportUtils.Culture);
                                    }
                                }
                            }
                            // Every cell of the information block, labels and values alike, is
                            // autoscaled when the setting is on. This runs after the text above
                            // has been set, so the scaling fits the final text.
                            if (control.Name == "CellaBrandEtichetta" || control.Name == "CellaBrand" ||
                                control.Name == "CellaSupplierEtichetta" || control.Name == "CellaSupplier" ||
                                control.Name == "CellaCodiceEtichetta" || control.Name == "CellaCodice" ||
                                control.Name == "CellaPncAliasEtichetta" || control.Name == "CellaPncAlias" ||
                                control.Name == "CellaPriceListEtichetta" || control.Name == "CellaPriceList" ||
                                control.Name == "CellaDiscountEtichetta" ||
                                control.Name == "CellaDiscount")
                            {
                                if (this._reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                                    this.AutoscaleControlText(control);
                            }
                            // A picture box takes the row's picture only when it has no image yet;
                            // an image already on the control is kept.
                            if (sender is XRPictureBox)
                            {
                                XRPictureBox pic = (XRPictureBox)sender;
                                if (pic.Image == null)
                                {
                                    pic.Image = riga.Picture;
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception x)
            {
                // Any failure in this handler, including a null current row, is logged under code
                // 04650 and swallowed, so the control prints with whatever state it had.
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04650", "", x, 1, true);
            }
        }

        /// <summary>
        /// Decides whether the page-break control after a zone or position fires. It never fires
        /// for rows without children or for the last row, where Next is null. Otherwise Area rows
        /// follow HasInterruzionePaginaZone and every other row follows
        /// HasInterruzionePaginaPosizione.
        /// </summary>
        private void PageBreakTotaleZone_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl)sender;
                OffertaRiga riga = (OffertaRiga)control.Report.GetCurrentRow();
                // The children check returns early so the Next and setting tests below only run
                // for rows that own children.
                if (riga.Childrens == null || riga.Childrens.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }
                if(riga.TipoRigaGenerico == RowType.Area)
                {
                    if (riga.Next == null) e.Cancel = true;
                    else e.Cancel = !this._reportUtils.prt.SettingsOfferta.HasInterruzionePaginaZone;
                }
                else
                {
                    if (riga.Next == null) e.Cancel = true;
                    else e.Cancel = !this._reportUtils.prt.SettingsOfferta.HasInterruzionePaginaPosizione;
                }
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04651", "", x, 1, true);
            }
        }

        /// <summary>
        /// Hides the control for rows without children; a null list and an empty list are treated
        /// the same.
        /// </summary>
        private void HideIfNoChildren_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl)sender;
                OffertaRiga riga = (OffertaRiga)control.Report.GetCurrentRow();
                if (riga.Childrens == null || riga.Childrens.Count == 0) e.Cancel = true;
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04652", "", x, 1, true);
            }
        }

        /// <summary>
        /// Like HideIfNoChildren_BeforePrint, but the control is also hidden for rows that
        /// IsZonaOrNotaOrConfigurazione reports as a zone, note or configuration.
        /// </summary>
        private void HideIfNoChildrenOrZona_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl)sender;
                OffertaRiga riga = (OffertaRiga)control.Report.GetCurrentRow();
                if ((riga.Childrens == null || riga.Childrens.Count == 0) || riga.IsZonaOrNotaOrConfigurazione) e.Cancel = true;
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04652", "", x, 1, true);
            }
        }

        #endregion

        #region Eventi Assegnazione

        /// <summary>
        /// Prints the sale total of a row that has children; rows without children cancel the
        /// label. Area rows and other rows both call GetTotaleImportoVenditaWithChildrens with
        /// true, and FormatDec turns the result into the label text.
        /// </summary>
        private void LabelTotalePosizione_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                double totale = 0;
                XRLabel lbl = (XRLabel)sender;
                OffertaRiga riga = (OffertaRiga)lbl.Report.GetCurrentRow();
                if (riga.Childrens == null || riga.Childrens.Count == 0)
                {
                    e.Cancel = true;
                    return;
                }
                if (riga.TipoRigaGenerico == RowType.Area)
                    totale = riga.GetTotaleImportoVenditaWithChildrens(true);
                else
                    totale = riga.GetTotaleImportoVenditaWithChildrens(true);
                lbl.Text = this._reportUtils.FormatDec(totale, false);
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04653", "", x, 1, true);
            }
        }


        /// <summary>
        /// The brand cell is hidden for zone or configuration rows and for rows excluded by the
        /// inclusion settings. Otherwise its text comes from GetBrandNameForPrint, which gets the
        /// BrandFieldStyle setting as an integer, and the cell is autoscaled when enabled.
        /// </summary>
        private void CellaBrand_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                OffertaRiga riga = (OffertaRiga)cell.Report.GetCurrentRow();
                bool hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;
                if (riga.IsZonaOrConfigurazione || riga.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote))
                {
                    e.Cancel = true;
                }
                else
                {
                    cell.Text = riga.GetBrandNameForPrint((int)_reportUtils.prt.SettingsOfferta.BrandFieldStyle);
                    if (this._reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                        this.AutoscaleControlText(cell);
                }
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04653", "", x, 1, true);
            }
        }
        /// <summary>
        /// The PDF sub-band prints only for Note rows that carry PDF bytes; every other row cancels
        /// it.
        /// </summary>
        private void SubBandFilePDF_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                SubBand subBand = (SubBand)sender;
                OffertaRiga riga = (OffertaRiga)subBand.Report.GetCurrentRow();
                if (riga.TipoRigaGenerico != RowType.Note || riga.FilePdfByte == null) e.Cancel = true;
                
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04648", "", x, 1, true);
            }
        }
        /// <summary>
        /// For a Note row with PDF bytes, builds a one-row data source: a new OffertaTestata
        /// holding only this row, wrapped in RptOffertaDataSource inside a one-item list.
        /// </summary>
        private void SubreportPdfDocument_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;
                OffertaRiga riga = (OffertaRiga)subreport.Report.GetCurrentRow();
                if (riga.TipoRigaGenerico == RowType.Note && riga.FilePdfByte != null)
                {
                    // Visible is set explicitly in both branches, so each row decides it
                    // independently.
                    subreport.Visible = true;
                    OffertaTestata testata = new OffertaTestata();
                    testata.Righe = new List<OffertaRiga>() { riga };
                    RptOffertaDataSource list = new RptOffertaDataSource(testata);
                    List<RptOffertaDataSource> listSource = new List<RptOffertaDataSource>();
                    listSource.Add(list);
                    RptOffertaPdfDocument rpt = new RptOffertaPdfDocument();
                    rpt.DataSource = listSource;
                    // The layout override is applied before the events object is built and before
                    // the report becomes the subreport's ReportSource.
                    _reportUtils.OverrideReportLayout("RPTOFFERTAPDFDOCUMENT.REPX", rpt);
                    // RptOffertaPdfDocumentEventi receives the nested report, the shared utilities
                    // and this row's PDF bytes.
                    RptOffertaPdfDocumentEventi rptEvent = new RptOffertaPdfDocumentEventi(rpt, _reportUtils, riga.FilePdfByte, false);
                    subreport.ReportSource = rpt;
                }
                else subreport.Visible = false;
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04662", "", x, 1, true);
            }
        }
        private void SubreportAccessoriInclusi_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;
                OffertaRiga riga = (OffertaRiga)subreport.Report.GetCurrentRow();
                // Through the null-conditional chain, Count > 0 is false when the article or its
                // accessory list is null. The subreport is then hidden, just as it is when
                // HasAccessoriInclusi is off or the list is empty.
                if (_reportUtils.prt.SettingsOfferta.HasAccessoriInclusi && riga.RifArticolo?.Accessori?.Count > 0)
                {
                    subreport.Visible = true;
                    RptOffertaAccessoriInclusi rpt = new RptOffertaAccessoriInclusi();
                    // The article's accessory list is bound directly as the nested report's data
                    // source.
                    rpt.DataSource = riga.RifArticolo.Accessori;
                    _reportUtils.OverrideReportLayout("RPTOFFERTAACCESSORIINCLUSI.REPX", rpt);
                    RptOffertaAccessoriInclusiEventi rptEvent = new RptOffertaAccessoriInclusiEventi(rpt, _reportUtils);
                    subreport.ReportSource = rpt;
                }
                else subreport.Visible = false;
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04662", "", x, 1, true);
            }
        }
        #endregion

        #region Metodi

        /// <summary>
        /// Report-level pass that parses the line and title-background colours from their hex
        /// settings once, then sends every control to AnalizeControl. Within each band, sub-band
        /// controls go first and the band's own controls follow. A hex string that FromHtml cannot
        /// parse throws, and the whole pass is skipped with log code 04654.
        /// </summary>
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color colore = ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                Color coloreSfondo = ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);
                RptOffertaSubRighe1 rpt = (RptOffertaSubRighe1)sender;
                foreach (Band band in rpt.Bands)
                {
                    foreach (SubBand subBand in band.SubBands)
                    {
                        switch (subBand.Name)
                        {
                            // SubBandDatiTecnici is the only sub-band whose visibility is set
                            // here, from the technical-data setting of the main or accessory
                            // variant.
                            case "SubBandDatiTecnici":
                                subBand.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasDatiTecniciAcc : _reportUtils.prt.SettingsOfferta.HasDatiTecnici;
                                break;
                        }
                        foreach (XRControl ctr in subBand.Controls)
                        {
                            AnalizeControl(ctr, colore, coloreSfondo);
                        }
                    }
                    foreach (XRControl ctr in band)
                    {
                        AnalizeControl(ctr, colore, coloreSfondo);
                    }
                }
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04654", "", x, 1, true);
            }
        }
        /// <summary>
        /// Styles one control and everything inside it. It applies the offer font, replaces the
        /// text of any control with a non-empty Tag by the localized label keyed by that Tag, and
        /// then applies SetVisibleState. In a table, each row's cells and their child controls are
        /// handled before the row itself; a panel's children are handled after the panel's own
        /// state is set.
        /// </summary>
        private void AnalizeControl(XRControl control, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);

                // GetType equality matches XRTable itself but not subclasses; the XRPanel test
                // below works the same way.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
                {
                    DevExpress.XtraReports.UI.XRTable tab = (DevExpress.XtraReports.UI.XRTable)control;
                    foreach (DevExpress.XtraReports.UI.XRTableRow row in tab)
                    {
                        foreach (DevExpress.XtraReports.UI.XRTableCell cell in row)
                        {
                            AnalizeControl(cell, Colore, ColoreSfondo);
                            // Tag must be non-null here. ToString on a null Tag throws, and the
                            // catch logs 04655 and abandons the rest of this table, including
                            // SetVisibleState.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            foreach (XRControl ctrl in cell)
                            {
                                AnalizeControl(ctrl, Colore, ColoreSfondo);
                                if (!string.IsNullOrEmpty(ctrl.Tag.ToString()))
                                    ctrl.Text = _reportUtils.GetEtichetta(ctrl.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                        AnalizeControl(row, Colore, ColoreSfondo);

                    }

                }
                else
                {
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }
                // SetVisibleState runs after the labels are set and before panel children are
                // visited, so a panel's own visibility is settled before its contents.
                SetVisibleState(control, Colore, ColoreSfondo);

                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
                {
                    DevExpress.XtraReports.UI.XRPanel pnl = (DevExpress.XtraReports.UI.XRPanel)control;
                    foreach (XRControl ctr in pnl.Controls)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }

            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04655", "", x, 1, true);
            }
        }

        /// <summary>
        /// Sets visibility from the settings by control name in the first switch and colours in the
        /// second; names not listed in either switch are left as they are.
        /// </summary>
        private void SetVisibleState(XRControl ctr, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    // Rows of TableInformazioniProdotto are looked up by name. Riga3Informazioni
                    // is only ever set to false here, so when code or PNC alias is enabled it
                    // keeps its layout visibility.
                    case "TableInformazioniProdotto":
                        ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga2BisInformazioni"].Visible = _reportUtils.prt.SettingsOfferta.BrandFieldStyle != Structure.Utils.BrandFieldStyle.Nessuno;
                        ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga4Informazioni"].Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights;
                        ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga5Informazioni"].Visible = this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights;
                        if (!_isSubReportAccessories)
                        {
                            ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga1Informazioni"].Visible = _reportUtils.prt.SettingsOfferta.HasDescrizCompleta;
                            ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga2Informazioni"].Visible = _reportUtils.prt.SettingsOfferta.HasFornitore;
                            // The code/alias row is hidden only when both of its fields are off;
                            // one enabled field keeps the row.
                            if (!_reportUtils.prt.SettingsOfferta.HasCodice && !_reportUtils.prt.SettingsOfferta.HasPncAlias)
                                ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga3Informazioni"].Visible = false;
                        }
                        else
                        {
                            ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga1Informazioni"].Visible = _reportUtils.prt.SettingsOfferta.HasDescrizCompletaAcc;
                            ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga2Informazioni"].Visible = _reportUtils.prt.SettingsOfferta.HasFornitoreAcc;
                            if (!_reportUtils.prt.SettingsOfferta.HasCodiceAcc && !_reportUtils.prt.SettingsOfferta.HasPncAliasAcc)
                                ((DevExpress.XtraReports.UI.XRTable)ctr).Rows["Riga3Informazioni"].Visible = false;
                        }

                        break;
                    case "CellaDescrizioneCompleta":
                    case "RowDesc":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasDescrizCompletaAcc : _reportUtils.prt.SettingsOfferta.HasDescrizCompleta;
                        break;
                    case "CellaSupplierEtichetta":
                    case "CellaSupplier":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasFornitoreAcc : _reportUtils.prt.SettingsOfferta.HasFornitore;
                        break;
                    case "CellaBrandEtichetta":
                    case "CellaBrand":
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.BrandFieldStyle != Structure.Utils.BrandFieldStyle.Nessuno;
                        break;
                    case "CellaPriceListEstichetta":
                    case "CellaPriceList":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights;
                        break;
                    case "CellaDiscountEtichetta":
                    case "CellaDiscount":
                        ctr.Visible = this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights;
                        break;
                    case "RowPrice1":
                        // The price row stays visible when either the price or the discount can be
                        // shown, so it disappears only when both are off.
                        ctr.Visible = (_isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : _reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights) || this._reportUtils.prt.SettingsOfferta.HasPrezzoConScontoWithRights;
                        break;
                    case "RowBrand":
                        // The brand row stays visible when either the supplier or the brand can be
                        // shown, so it disappears only when both are off.
                        ctr.Visible = (_isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasFornitoreAcc : _reportUtils.prt.SettingsOfferta.HasFornitore) || _reportUtils.prt.SettingsOfferta.BrandFieldStyle != Structure.Utils.BrandFieldStyle.Nessuno;
                        break;
                    case "RowTech1":
                    case "RowTech2":
                    case "RowTech3":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasDatiTecniciAcc : _reportUtils.prt.SettingsOfferta.HasDatiTecnici;
                        break;
                    case "CellaPncAliasEtichetta":
                    case "CellaPncAlias":
                    case "RowPncAlias":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasPncAliasAcc : _reportUtils.prt.SettingsOfferta.HasPncAlias;
                        break;
                    case "CellaCodiceEtichetta":
                    case "CellaCodice":
                    case "RowCodice":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasCodiceAcc: _reportUtils.prt.SettingsOfferta.HasCodice;
                        break;
                    case "PictureBoxImmProdotto":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasImmagineAcc : _reportUtils.prt.SettingsOfferta.HasImmagine;
                        // The product picture is sized as a square whose side is ImageSize, or
                        // ImageSizeAcc for accessories.
                        ctr.SizeF = _isSubReportAccessories ? new System.Drawing.SizeF(_reportUtils.prt.SettingsOfferta.ImageSizeAcc, _reportUtils.prt.SettingsOfferta.ImageSizeAcc) : new System.Drawing.SizeF(_reportUtils.prt.SettingsOfferta.ImageSize, _reportUtils.prt.SettingsOfferta.ImageSize);
                        break;
                    case "LabelModello":
                    case "RowModello":
                    case "CellaModello":
                    case "CellaModelloEtichetta":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasModelloAcc : _reportUtils.prt.SettingsOfferta.HasModello;
                        break;
                    case "LabelPosizione":
                        ctr.Visible = _isSubReportAccessories ? _reportUtils.prt.SettingsOfferta.HasPosizioneAcc : _reportUtils.prt.SettingsOfferta.HasPosizione;
                        break;

                }
                switch (ctr.Name)
                {
                    // These separator lines take the line colour from the settings.
                    case "xrLine7":
                    case "xrLine8":
                    case "xrLine11":
                    case "xrLineEndItem":
                    case "xrLineTotals":
                    case "xrLineEndTotals":
                        ctr.ForeColor = Colore;
                        break;
                    case "PanelInformazioniTop":
                        // The top information panel takes the title background only for Area rows,
                        // while its border colour is set for every row; nothing here resets the
                        // background for other rows.
                        OffertaRiga riga = (OffertaRiga)ctr.Report.GetCurrentRow();
                        if (riga.TipoRigaGenerico == RowType.Area)
                            ctr.BackColor = ColoreSfondo;
                        ctr.BorderColor = Colore;
                        break;
                }
            }
            catch (Exception x)
            {
                WriteLog wl = new WriteLog();
                wl.WriteToLog("04656", "", x, 1, true);
            }
        }
        #endregion

    }
}
