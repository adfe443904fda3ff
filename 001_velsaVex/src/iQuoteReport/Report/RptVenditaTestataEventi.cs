/*
 * Drives the printing of a sales quote header report by hooking BeforePrint handlers onto named
 * controls in the constructor and removing them again in Dispose, so the two must stay paired.
 * Most handlers read the current RptOffertaDataSource row and the settings held in the inherited
 * _reportUtils, then set a control's text, font, visibility, width or subreport source just before
 * it prints. The report-level handler first makes one pass over every band: it translates tagged
 * texts, applies the configured font and colours, and toggles a few controls by name. Subreports
 * for price lists, sub-rows, area totals, additional costs and suppliers are built on demand, each
 * with its own layout override and events object. Every method catches its own exceptions and logs
 * them with a code, so a failure leaves that control as designed instead of stopping the report.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteReport.Structure;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
namespace iQuoteReport.Report
{
    /// <summary>
    /// Ties its lifetime to one report instance: constructing it subscribes the handlers, and
    /// Dispose unsubscribes them and also disposes that report, so the report must not be printed
    /// or reused after this object is disposed.
    /// </summary>
    class RptVenditaTestataEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report whose controls were hooked in the constructor; Dispose sets it to null, which
        /// also turns a second Dispose call into a no-op.
        /// </summary>
        private RptVenditaTestata _rpt;
        /// <summary>
        /// Exposes the hooked report; it returns null once Dispose has run.
        /// </summary>
        public RptVenditaTestata Rpt
        {
            get
            {
                return _rpt;
            }
        }
        /// <summary>
        /// The base constructor receives reportUtils, which every handler later reads through the
        /// inherited _reportUtils for settings, font, culture and number formatting. Controls are
        /// found by name and cast directly to the expected DevExpress type: a name missing from the
        /// layout returns null and just skips that hook, while a control of another type throws,
        /// and the catch then logs it and leaves every later hook in the list unsubscribed.
        /// </summary>
        public RptVenditaTestataEventi(RptVenditaTestata rpt, Utils reportUtils) : base(reportUtils)
        {
            try
            {
                _rpt = rpt;
                // The report-level handler styles and translates the whole layout in one pass; the
                // control handlers below then set per-control values when each control prints.
                rpt.BeforePrint += Rpt_BeforePrint;
                // The false argument is FindControl's ignoreCase flag, so each name must match the
                // layout's control name in exact case.
                XRSubreport subreport = (XRSubreport)rpt.FindControl("SubreportRiepilogoListini", false);
                if (subreport != null)
                    subreport.BeforePrint += SubreportRiepilogoListini_BeforePrint;
                XRSubreport subreportRighe = (XRSubreport)rpt.FindControl("SubreportSubrighe", false);
                if (subreportRighe != null)
                    subreportRighe.BeforePrint += SubreportSubrighe_BeforePrint;
                XRSubreport subreportSommarioArea = (XRSubreport)rpt.FindControl("SubreportSommarioArea", false);
                if (subreportSommarioArea != null)
                    subreportSommarioArea.BeforePrint += SubreportSommarioArea_BeforePrint;
                XRSubreport subreportCostiAggiuntivi = (XRSubreport)rpt.FindControl("SubreportCostiAggiuntivi", false);
                if (subreportCostiAggiuntivi != null)
                    subreportCostiAggiuntivi.BeforePrint += SubreportCostiAggiuntivi_BeforePrint;
                XRSubreport subreportFornitori = (XRSubreport)rpt.FindControl("SubreportFornitori", false);
                if (subreportFornitori != null)
                    subreportFornitori.BeforePrint += SubreportFornitori_BeforePrint;
                // This page break and the supplier subreport above are both driven by
                // HasSupplierSummary.
                XRPageBreak pageBreak = (XRPageBreak)rpt.FindControl("PageBreakPag2", false);
                if (pageBreak != null)
                    pageBreak.BeforePrint += PageBreakPag2_BeforePrint;
                XRTableCell cellaLabelPrezzoNettoTotale = (XRTableCell)rpt.FindControl("CellaLabelPrezzoNettoTotale", false);
                if (cellaLabelPrezzoNettoTotale != null)
                    cellaLabelPrezzoNettoTotale.BeforePrint += CellaLabelPrezzoNettoTotale_BeforePrint;
                XRTableCell cellaTestoTotaleSconto = (XRTableCell)rpt.FindControl("CellaTestoTotaleSconto", false);
                if (cellaTestoTotaleSconto != null)
                    cellaTestoTotaleSconto.BeforePrint += CellaTestoTotaleSconto_BeforePrint;
                XRTableCell cellaLabelTotaleScontoPerc = (XRTableCell)rpt.FindControl("CellaLabelTotaleScontoPerc", false);
                if (cellaLabelTotaleScontoPerc != null)
                    cellaLabelTotaleScontoPerc.BeforePrint += CellaLabelTotaleScontoPerc_BeforePrint;
                XRTableCell cellaLabelScontoAggiuntivo = (XRTableCell)rpt.FindControl("CellaLabelScontoAggiuntivo", false);
                if (cellaLabelScontoAggiuntivo != null)
                    cellaLabelScontoAggiuntivo.BeforePrint += CellaLabelScontoAggiuntivo_BeforePrint;
                XRTableCell cellaLabelTotaleMargine = (XRTableCell)rpt.FindControl("CellaLabelTotaleMargine", false);
                if (cellaLabelTotaleMargine != null)
                    cellaLabelTotaleMargine.BeforePrint += CellaLabelTotaleMargine_BeforePrint;
                XRTableCell cellaLabelTotaleCosto = (XRTableCell)rpt.FindControl("CellaLabelTotaleCosto", false);
                if (cellaLabelTotaleCosto != null)
                    cellaLabelTotaleCosto.BeforePrint += CellaLabelTotaleCosto_BeforePrint;
                XRTableCell cellaTestoModello = (XRTableCell)rpt.FindControl("CellaTestoModello", false);
                if (cellaTestoModello != null)
                    cellaTestoModello.BeforePrint += CellaTestoModello_BeforePrint;
                XRTableCell cellaTestoCodice = (XRTableCell)rpt.FindControl("CellaTestoCodice", false);
                if (cellaTestoCodice != null)
                    cellaTestoCodice.BeforePrint += CellaTestoCodice_BeforePrint;
                XRTableCell cellaTestoPnc = (XRTableCell)rpt.FindControl("CellaTestoPnc", false);
                if (cellaTestoPnc != null)
                    cellaTestoPnc.BeforePrint += CellaTestoPnc_BeforePrint;
                XRTableCell cellaTestoDimensioni = (XRTableCell)rpt.FindControl("CellaTestoDimensioni", false);
                if (cellaTestoDimensioni != null)
                    cellaTestoDimensioni.BeforePrint += CellaTestoDimensioni_BeforePrint;
                XRLabel labelTotalePrezzoNettoConAggiunte = (XRLabel)rpt.FindControl("LabelTotalePrezzoNettoConAggiunte", false);
                if (labelTotalePrezzoNettoConAggiunte != null)
                    labelTotalePrezzoNettoConAggiunte.BeforePrint += LabelTotalePrezzoNettoConAggiunte_BeforePrint;
                XRLabel labelTotalePrezzoNettoSenzaAggiunte = (XRLabel)rpt.FindControl("LabelTotalePrezzoNettoSenzaAggiunte", false);
                if (labelTotalePrezzoNettoSenzaAggiunte != null)
                    labelTotalePrezzoNettoSenzaAggiunte.BeforePrint += LabelTotalePrezzoNettoSenzaAggiunte_BeforePrint;
                XRLabel labelTotaleMargine2 = (XRLabel)rpt.FindControl("LabelTotaleMargine2", false);
                if (labelTotaleMargine2 != null)
                    labelTotaleMargine2.BeforePrint += LabelTotaleMargine2_BeforePrint;
                XRLabel labelTotaleMargineSenzaAggiunte = (XRLabel)rpt.FindControl("LabelTotaleMargineSenzaAggiunte", false);
                if (labelTotaleMargineSenzaAggiunte != null)
                    labelTotaleMargineSenzaAggiunte.BeforePrint += LabelTotaleMargineSenzaAggiunte_BeforePrint;
                XRLabel labelTotaleCostoConAggiunte = (XRLabel)rpt.FindControl("LabelTotaleCostoConAggiunte", false);
                if (labelTotaleCostoConAggiunte != null)
                    labelTotaleCostoConAggiunte.BeforePrint += LabelTotaleCostoConAggiunte_BeforePrint;
                XRLabel labelTotaleCostoSenzaAggiunte = (XRLabel)rpt.FindControl("LabelTotaleCostoSenzaAggiunte", false);
                if (labelTotaleCostoSenzaAggiunte != null)
                    labelTotaleCostoSenzaAggiunte.BeforePrint += LabelTotaleCostoSenzaAggiunte_BeforePrint;
                XRLabel labelTotaleListino = (XRLabel)rpt.FindControl("LabelTotaleListino", false);
                // LabelTotaleListino gets LabelTotalePrezzoListino_BeforePrint, while
                // TotaleFinaleListino and LabelTotaleListinoSenzaAggiunte below share
                // LabelTotaleFinaleListino_BeforePrint; all three end up printing the same
                // list-price total.
                if (labelTotaleListino != null)
                    labelTotaleListino.BeforePrint += LabelTotalePrezzoListino_BeforePrint;

                XRLabel totaleFinaleListino = (XRLabel)rpt.FindControl("TotaleFinaleListino", false);
                if (totaleFinaleListino != null)
                    totaleFinaleListino.BeforePrint += LabelTotaleFinaleListino_BeforePrint;

                XRLabel labelTotaleListinoSenzaAggiunte = (XRLabel)rpt.FindControl("LabelTotaleListinoSenzaAggiunte", false);
                if (labelTotaleListinoSenzaAggiunte != null)
                    labelTotaleListinoSenzaAggiunte.BeforePrint += LabelTotaleFinaleListino_BeforePrint;
                // Both image tables get the same rule: their first row is hidden when no RTF text
                // is configured.
                XRTable tableImmagineHeader = (XRTable)rpt.FindControl("TableImmagineHeader", false);
                if (tableImmagineHeader != null)
                    tableImmagineHeader.BeforePrint += TableImmagineHeader_BeforePrint;
                XRTable tableImmaginePage1 = (XRTable)rpt.FindControl("TableImmaginePage1", false);
                if (tableImmaginePage1 != null)
                    tableImmaginePage1.BeforePrint += TableImmaginePage1_BeforePrint;
                // The first-page rich text and the general rich text are both filled from the same
                // Rtf1 setting.
                XRRichText richText = (XRRichText)rpt.FindControl("RichTextFirstPage", false);
                if (richText != null)
                    richText.BeforePrint += RichTextFirstPage_BeforePrint;
                XRRichText richText2 = (XRRichText)rpt.FindControl("RichText", false);
                if (richText2 != null)
                    richText2.BeforePrint += RichText_BeforePrint;
                XRLabel labelCodiceFooter = (XRLabel)rpt.FindControl("LabelCodiceFooter", false);
                if (labelCodiceFooter != null)
                    labelCodiceFooter.BeforePrint += LabelCodiceFooter_BeforePrint;
                // The labels from here down to LabelTestoGrigliato all get handlers with the same
                // body, which only applies the sales font.
                XRLabel labelTestoProdotto = (XRLabel)rpt.FindControl("LabelTestoProdotto", false);
                if (labelTestoProdotto != null)
                    labelTestoProdotto.BeforePrint += LabelTestoProdotto_BeforePrint;
                XRLabel labelTestoAccessorio = (XRLabel)rpt.FindControl("LabelTestoAccessorio", false);
                if (labelTestoAccessorio != null)
                    labelTestoAccessorio.BeforePrint += LabelTestoAccessorio_BeforePrint;
                XRLabel labelTestoEsistente = (XRLabel)rpt.FindControl("LabelTestoEsistente", false);
                if (labelTestoEsistente != null)
                    labelTestoEsistente.BeforePrint += LabelTestoEsistente_BeforePrint;
                XRLabel labelTestoSpeciale = (XRLabel)rpt.FindControl("LabelTestoSpeciale", false);
                if (labelTestoSpeciale != null)
                    labelTestoSpeciale.BeforePrint += LabelTestoSpeciale_BeforePrint;
                XRLabel labelTestoAlternativo = (XRLabel)rpt.FindControl("LabelTestoAlternativo", false);
                if (labelTestoAlternativo != null)
                    labelTestoAlternativo.BeforePrint += LabelTestoAlternativo_BeforePrint;
                XRLabel labelTestoAlternativoSpeciale = (XRLabel)rpt.FindControl("LabelTestoAlternativoSpeciale", false);
                if (labelTestoAlternativoSpeciale != null)
                    labelTestoAlternativoSpeciale.BeforePrint += LabelTestoAlternativoSpeciale_BeforePrint;
                XRLabel labelTestoOpzionale = (XRLabel)rpt.FindControl("LabelTestoOpzionale", false);
                if (labelTestoOpzionale != null)
                    labelTestoOpzionale.BeforePrint += LabelTestoOpzionale_BeforePrint;
                XRLabel labelTestoOpzionaleSpeciale = (XRLabel)rpt.FindControl("LabelTestoOpzionaleSpeciale", false);
                if (labelTestoOpzionaleSpeciale != null)
                    labelTestoOpzionaleSpeciale.BeforePrint += LabelTestoOpzionaleSpeciale_BeforePrint;
                XRLabel labelTestoNote = (XRLabel)rpt.FindControl("LabelTestoNote", false);
                if (labelTestoNote != null)
                    labelTestoNote.BeforePrint += LabelTestoNote_BeforePrint;
                XRLabel labelTestoScaffale = (XRLabel)rpt.FindControl("LabelTestoScaffale", false);
                if (labelTestoScaffale != null)
                    labelTestoScaffale.BeforePrint += LabelTestoScaffale_BeforePrint;
                XRLabel labelTestoGrigliato = (XRLabel)rpt.FindControl("LabelTestoGrigliato", false);
                if (labelTestoGrigliato != null)
                    labelTestoGrigliato.BeforePrint += LabelTestoGrigliato_BeforePrint;
                // The header and footer modification dates use identical logic under separate
                // handlers and log codes.
                XRLabel labelDataModifica = (XRLabel)rpt.FindControl("LabelDataModifica", false);
                if (labelDataModifica != null)
                    labelDataModifica.BeforePrint += LabelDataModifica_BeforePrint;
                XRLabel labelDataModificaFooter = (XRLabel)rpt.FindControl("LabelDataModificaFooter", false);
                if (labelDataModificaFooter != null)
                    labelDataModificaFooter.BeforePrint += LabelDataModificaFooter_BeforePrint;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04722", "", ex); }
        }

        /// <summary>
        /// Replaces the control's RTF with Rtf1 only when Rtf1 has content; with a null or empty
        /// Rtf1 the content designed in the layout prints unchanged.
        /// </summary>
        private void RichText_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRRichText rpt = (XRRichText)sender;
                if (!string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    rpt.Rtf = _reportUtils.prt.Rtf1;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04723", "", ex); }
        }

        /// <summary>
        /// Same rule as RichText_BeforePrint, applied to the first-page box.
        /// </summary>
        private void RichTextFirstPage_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRRichText rpt = (XRRichText)sender;
                if (!string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    rpt.Rtf = _reportUtils.prt.Rtf1;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04724", "", ex); }
        }

        /// <summary>
        /// Applies SettingsVendita.Font at print time through SetFont; the sender is cast with as,
        /// so a sender that is not an XRControl reaches SetFont as null.
        /// </summary>
        private void LabelTestoGrigliato_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04725", "", ex); }
        }

        private void LabelTestoScaffale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04726", "", ex); }
        }

        private void LabelTestoNote_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04727", "", ex); }
        }
        /// <summary>
        /// Font-only handler following the same pattern as the other LabelTesto handlers, logged
        /// under its own code.
        /// </summary>
        private void LabelTestoOpzionaleSpeciale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04728", "", ex); }
        }
        private void LabelTestoOpzionale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04729", "", ex); }
        }

        private void LabelTestoAlternativoSpeciale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04730", "", ex); }
        }

        private void LabelTestoAlternativo_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04731", "", ex); }
        }

        private void LabelTestoSpeciale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04732", "", ex); }
        }

        private void LabelTestoEsistente_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04733", "", ex); }
        }

        private void LabelTestoAccessorio_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04734", "", ex); }
        }

        private void LabelTestoProdotto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsVendita.Font);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04735", "", ex); }
        }

        /// <summary>
        /// Builds the footer code as code, dash, two-digit revision. The code is Offerta.Codice, or
        /// Offerta.CrmId when OfferCodeField is CrmId. For a code "Q100": no RevSequenza gives
        /// "Q100-00", 3 gives "Q100-03", 12 gives "Q100-12". When Offerta is null the label keeps
        /// its existing text.
        /// </summary>
        private void LabelCodiceFooter_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                // GetCurrentRow returns the report's current data row, which these handlers cast
                // to RptOffertaDataSource; a row of another type throws on the cast and is logged.
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();
                if (currRow.Offerta != null)
                {

                    string Code = currRow.Offerta.Codice;
                    if (_reportUtils.prt.SettingsVendita.OfferCodeField == Utils.CodeFieldName.CrmId)
                        Code = currRow.Offerta.CrmId;
                    if (!currRow.Offerta.RevSequenza.HasValue)
                        rpt.Text = Code + "-00";
                    else
                    {
                        string revSequenzaStr = "";
                        // Values below 10 get a leading zero so single-digit revisions print as
                        // two digits; values from 10 up print as they are.
                        if (currRow.Offerta.RevSequenza < 10)
                            revSequenzaStr = "0" + currRow.Offerta.RevSequenza;
                        else
                            revSequenzaStr = currRow.Offerta.RevSequenza.ToString();
                        rpt.Text = rpt.Text = Code + "-" + revSequenzaStr;
                    }
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04736", "", ex); }
        }


        /// <summary>
        /// With HasSupplierSummary off the subreport is hidden; otherwise it is filled from
        /// Offerta.ListaFornitoriReport(), and an empty list clears ReportSource so nothing prints
        /// in that slot.
        /// </summary>
        private void SubreportFornitori_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;

                if (!_reportUtils.prt.SettingsVendita.HasSupplierSummary)
                {
                    subreport.Visible = false;
                }
                else
                {
                    RptOffertaDataSource currRow = (RptOffertaDataSource)subreport.Report.GetCurrentRow();

                    // A null Offerta or a null list returned here throws, and the catch leaves
                    // ReportSource as it was.
                    var fornitoriAggiunti = currRow.Offerta.ListaFornitoriReport();

                    if (fornitoriAggiunti.Count > 0) {
                        // A fresh subreport is built on every print of this control, in a set
                        // order: create the report, bind the data, apply the
                        // RPTVENDITAFORNITORI.REPX layout override, wire its events object, and
                        // only then hand it to the subreport control. The eventi variable is not
                        // read again; the object is created for what its constructor does.
                        RptVenditaFornitori rpt = new RptVenditaFornitori();
                        rpt.DataSource = fornitoriAggiunti;
                        _reportUtils.OverrideReportLayout("RPTVENDITAFORNITORI.REPX", rpt);
                        RptVenditaFornitoriEventi eventi = new RptVenditaFornitoriEventi(rpt, _reportUtils);
                        subreport.ReportSource = rpt;
                    }
                    else
                    {
                        subreport.ReportSource = null;
                    }
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("05788", "", ex); }
        }

        /// <summary>
        /// Setting e.Cancel keeps this page break from printing when there is no supplier summary,
        /// so no page is forced for the hidden supplier subreport.
        /// </summary>
        private void PageBreakPag2_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRPageBreak pageBreak = (XRPageBreak)sender;
                if (!_reportUtils.prt.SettingsVendita.HasSupplierSummary)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("05788", "", ex); }
        }

        /// <summary>
        /// Builds the additional-costs subreport from Offerta.CostiAggiuntivi when the list has
        /// entries and clears ReportSource when it is empty. A null CostiAggiuntivi throws at the
        /// Count check, which is logged and leaves ReportSource as it was.
        /// </summary>
        private void SubreportCostiAggiuntivi_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)subreport.Report.GetCurrentRow();


                //===========================================COSTI  AGGIUNTIVI

                List<CostoAggiuntivo> lista = new List<CostoAggiuntivo>();
                lista = currRow.Offerta.CostiAggiuntivi;


                if (currRow.Offerta.CostiAggiuntivi.Count > 0)
                {
                    // Same build order as the supplier subreport: data, layout override, events
                    // object, then assignment.
                    RptVenditaCostiAggiuntivi rpt = new RptVenditaCostiAggiuntivi();
                    rpt.DataSource = lista;
                    _reportUtils.OverrideReportLayout("RPTVENDITACOSTIAGGIUNTIVI.REPX", rpt);
                    RptVenditaCostiAggiuntiviEventi eventi = new RptVenditaCostiAggiuntiviEventi(rpt, _reportUtils);
                    subreport.ReportSource = rpt;
                }
                else
                {
                    subreport.ReportSource = null;
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04737", "", ex); }
        }

        /// <summary>
        /// Shows the margin percentage after discounts and including additional costs; a NaN
        /// result, as from zero sale and zero cost, leaves the label text as designed.
        /// </summary>
        private void LabelTotaleMargine2_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;

                double imp = GetTotaleMargine(rpt, true, true);
                if (!double.IsNaN(imp))
                    rpt.Text = _reportUtils.FormatDec(imp, false);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04738", "", ex); }
        }
        /// <summary>
        /// Margin after discounts but without additional costs, with the same NaN handling as
        /// LabelTotaleMargine2.
        /// </summary>
        private void LabelTotaleMargineSenzaAggiunte_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;

                double imp = GetTotaleMargine(rpt, true, false);
                if (!double.IsNaN(imp))
                    rpt.Text = _reportUtils.FormatDec(imp, false);
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04738", "", ex); }
        }

        /// <summary>
        /// Total cost plus the summed Costo of every additional cost. Example: item cost 600 and
        /// additional costs 30 and 20 print FormatDec(650).
        /// </summary>
        private void LabelTotaleCostoConAggiunte_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();

                rpt.Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleImportoCosto() + SommaCostoCostiAggiuntivi(currRow)).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04739", "", ex); }
        }
        /// <summary>
        /// Item cost total alone, with no additional costs added.
        /// </summary>
        private void LabelTotaleCostoSenzaAggiunte_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();
                rpt.Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleImportoCosto()).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04739", "", ex); }
        }

        /// <summary>
        /// Shared by TotaleFinaleListino and LabelTotaleListinoSenzaAggiunte; both print the
        /// offer's list-price total with no additional costs added.
        /// </summary>
        private void LabelTotaleFinaleListino_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();

                rpt.Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleImportoListino()).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04739", "", ex); }
        }

        /// <summary>
        /// Same value as LabelTotaleFinaleListino_BeforePrint, hooked only on LabelTotaleListino.
        /// </summary>
        private void LabelTotalePrezzoListino_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();

                rpt.Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleImportoListino()).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04739", "", ex); }
        }
        /// <summary>
        /// Sets the dimensions header to the RPT_Dimensions resource followed by the unit
        /// abbreviation in brackets, so a sigla "cm" gives RPT_Dimensions + " (cm)". The unit comes
        /// from the default unit configuration entry keyed "#Altezza". A null or empty
        /// configuration skips the update and keeps the designed text.
        /// </summary>
        private void CellaTestoDimensioni_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                // A ReportUtilities helper wrapping the shared utils is built anew on each print
                // of this cell.
                ReportUtilities reportUtils = new ReportUtilities(_reportUtils,null);

                var umConfig = reportUtils.RetrieveUnitaMisuraDefault();

                if (umConfig != null && umConfig.Count > 0)
                {
                    // With no "#Altezza" entry FirstOrDefault returns null and reading Valore
                    // throws, so the catch logs it and the text stays as designed; an id that
                    // resolves to no unit gives empty brackets " ()".
                    var unitaMisura = reportUtils.GetUnitaMisuraFromId(umConfig.FirstOrDefault(um => um.Chiave == "#Altezza").Valore,_reportUtils.prt?.TenantName);
                    string siglaUnitaMisura = unitaMisura != null ? unitaMisura.Sigla : "";

                    cell.Text = iQuoteResource.RPT_Dimensions + string.Format(" ({0})", siglaUnitaMisura);
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04746", "", ex); }
        }

        /// <summary>
        /// PNC column header: with HasPnc off the cell gets zero width and is hidden. Visible
        /// follows the flag in both directions, while this handler only ever sets the width to
        /// zero.
        /// </summary>
        private void CellaTestoPnc_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell ris = (XRTableCell)sender;
                if (!_reportUtils.prt.SettingsVendita.HasPnc)
                    ris.WidthF = 0;

                ris.Visible = _reportUtils.prt.SettingsVendita.HasPnc;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04750", "", ex); }
        }

        /// <summary>
        /// Same width and visibility rule as the PNC cell, driven by HasCodice.
        /// </summary>
        private void CellaTestoCodice_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell ris = (XRTableCell)sender;
                if (!_reportUtils.prt.SettingsVendita.HasCodice)
                    ris.WidthF = 0;

                ris.Visible = _reportUtils.prt.SettingsVendita.HasCodice;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04751", "", ex); }
        }

        /// <summary>
        /// Same width and visibility rule as the PNC cell, driven by HasModello.
        /// </summary>
        private void CellaTestoModello_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell ris = (XRTableCell)sender;
                if (!_reportUtils.prt.SettingsVendita.HasModello)
                    ris.WidthF = 0;

                ris.Visible = _reportUtils.prt.SettingsVendita.HasModello;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04752", "", ex); }
        }
        /// <summary>
        /// Hides the table's first row when Rtf1 is null or empty, matching the rich-text handlers,
        /// which only load content when Rtf1 is present. A table with no rows throws on Rows[0] and
        /// the error is logged.
        /// </summary>
        private void TableImmaginePage1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTable table = (XRTable)sender;
                if (string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    table.Rows[0].Visible = false;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04753", "", ex); }
        }

        /// <summary>
        /// Header counterpart of TableImmaginePage1_BeforePrint with the same rule.
        /// </summary>
        private void TableImmagineHeader_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTable table = (XRTable)sender;
                if (string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    table.Rows[0].Visible = false;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04754", "", ex); }
        }

        /// <summary>
        /// Prints the offer's total cost without additional costs.
        /// </summary>
        private void CellaLabelTotaleCosto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;

                RptOffertaDataSource rpt = (RptOffertaDataSource)cell.Report.GetCurrentRow();
                cell.Text = _reportUtils.FormatDec(rpt.Offerta.GetTotaleImportoCosto()).ToString();

            }
            catch (Exception ex) { new WriteLog().WriteToLog("04755", "", ex); }
        }

        /// <summary>
        /// Margin on the undiscounted sale value without additional costs, since both
        /// GetTotaleMargine flags default to false; GetTotaleMargine reads the current row itself.
        /// </summary>
        private void CellaLabelTotaleMargine_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)cell.Report.GetCurrentRow();

                double imp = GetTotaleMargine(cell);
                if (!double.IsNaN(imp))
                    cell.Text = _reportUtils.FormatDec(imp).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04756", "", ex); }
        }
        /// <summary>
        /// Returns the margin as a percentage of the sale: (1 − cost / sale) × 100. The sale side
        /// is the discounted total when includeSconti is set, otherwise the plain sale total.
        /// Example: cost 600 and sale 1000 give 40. A zero sale with zero cost gives NaN, which the
        /// label handlers skip; any exception is logged and returns 0.
        /// </summary>
        public double GetTotaleMargine(XRControl ctr, bool includeSconti = false, bool includeCostiAggiuntivi = false)
        {
            try
            {
                RptOffertaDataSource rpt = (RptOffertaDataSource)ctr.Report.GetCurrentRow();

                double margine;

                double importoCosto = rpt.Offerta.GetTotaleImportoCosto();
                double importoVendita = 0;
                if (includeSconti)
                    importoVendita = rpt.Offerta.GetTotaleScontato();
                else
                    importoVendita = rpt.Offerta.GetTotaleImportoVendita();

                // Adds the offer's own additional-cost sums to both sides: with 200 extra sale and
                // 50 extra cost, the example becomes (1 − 650/1200) × 100 ≈ 45.83. These sums come
                // from Offerta methods, not from SommaVenditaCostiAggiuntivi and
                // SommaCostoCostiAggiuntivi in this class.
                if (includeCostiAggiuntivi)
                {
                    importoVendita += rpt.Offerta.GetSommaVenditaCostiAggiuntivi();
                    importoCosto += rpt.Offerta.GetSommaCostoCostiAggiuntivi();
                }

                // Cost equal to sale gives 0, and cost above sale gives a negative margin.
                margine = (1 - importoCosto / importoVendita) * 100;

                return margine;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04757", "", ex); return 0; }
        }

        /// <summary>
        /// Net price including additional-cost sales, after the percentage discount and the cash
        /// discount.
        /// </summary>
        private void LabelTotalePrezzoNettoConAggiunte_BeforePrint(object sender,CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();

                // The percentage discount is taken on the sale total only, not on the additions,
                // and a null ScontoCassa counts as 0. Example: sale 1000, additions 200, discount
                // 10 %, ScontoCassa 50 give 1000 + 200 − 100 − 50 = 1050.
                double TotaleImportoVenditaCostiAggiuntivi = SommaVenditaCostiAggiuntivi(currRow);

                //====================== PENULTIMA RIGA DOPO SCONTO
                double TotaleImportoVenditaScontato = currRow.Offerta.GetTotaleImportoVendita() + TotaleImportoVenditaCostiAggiuntivi - ((currRow.Offerta.GetTotaleImportoVendita() / 100) * currRow.Offerta.GetScontoTotale()) - (currRow.Offerta.ScontoCassa ?? 0);


                rpt.Text = _reportUtils.FormatDec(TotaleImportoVenditaScontato).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04758", "", ex); }
        }

        /// <summary>
        /// Same net-price formula without the additional-cost sales: sale 1000, discount 10 % and
        /// ScontoCassa 50 give 1000 − 100 − 50 = 850.
        /// </summary>
        private void LabelTotalePrezzoNettoSenzaAggiunte_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();
                //====================== PENULTIMA RIGA DOPO SCONTO
                double TotaleImportoVenditaScontato = currRow.Offerta.GetTotaleImportoVendita() - ((currRow.Offerta.GetTotaleImportoVendita() / 100) * currRow.Offerta.GetScontoTotale()) - (currRow.Offerta.ScontoCassa ?? 0);

                rpt.Text = _reportUtils.FormatDec(TotaleImportoVenditaScontato).ToString();
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04758", "", ex); }
        }

        /// <summary>
        /// Sums Vendita over the offer's additional costs, counting null as 0: values 100, null and
        /// 50 give 150, and an empty list gives 0. Any exception, such as a null list, is logged
        /// and also returns 0, so callers see the same result as for no costs.
        /// </summary>
        public double SommaVenditaCostiAggiuntivi(RptOffertaDataSource Off)
        {
            try
            {
                double val = 0;
                foreach (CostoAggiuntivo ca in Off.Offerta.CostiAggiuntivi)
                {
                    val += (ca.Vendita ?? 0);
                }

                return val;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04759", "", ex); return 0; }
        }
        /// <summary>
        /// Same summation over Costo; LabelTotaleCostoConAggiunte adds it to the item cost.
        /// </summary>
        public double SommaCostoCostiAggiuntivi(RptOffertaDataSource Off)
        {
            try
            {
                double val = 0;
                foreach (CostoAggiuntivo ca in Off.Offerta.CostiAggiuntivi)
                {
                    val += (ca.Costo ?? 0);
                }

                return val;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04760", "", ex); return 0; }
        }

        /// <summary>
        /// Prints the cash discount prefixed with "- ", so ScontoCassa 50 prints "- " followed by
        /// FormatDec of 50.
        /// </summary>
        private void CellaLabelScontoAggiuntivo_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)cell.Report.GetCurrentRow();

                cell.Text = string.Format("- {0}", (_reportUtils.FormatDec(rpt.Offerta.ScontoCassa)));
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04761", "", ex); }
        }

        /// <summary>
        /// Prints the discount amount as a negative: sale total / 100 × GetScontoTotale(), so 1000
        /// and 10 print "- " followed by FormatDec of 100. It is the same amount subtracted in the
        /// net-price labels.
        /// </summary>
        private void CellaLabelTotaleScontoPerc_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)cell.Report.GetCurrentRow();

                cell.Text = string.Format("- " + _reportUtils.FormatDec((rpt.Offerta.GetTotaleImportoVendita() / 100) * rpt.Offerta.GetScontoTotale()));
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04762", "", ex); }
        }

        /// <summary>
        /// Appends the discount percentage in brackets to the cell's current text, which can come
        /// from the Tag translation in AnalizeControl; 10 gives " (10 %)". The number is formatted
        /// by string.Format with the current culture, not by FormatDec.
        /// </summary>
        private void CellaTestoTotaleSconto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)cell.Report.GetCurrentRow();

                cell.Text += string.Format(" ({0} %)", rpt.Offerta.GetScontoTotale());
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04763", "", ex); }
        }

        /// <summary>
        /// Prints the undiscounted sale total.
        /// </summary>
        private void CellaLabelPrezzoNettoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)cell.Report.GetCurrentRow();

                cell.Text = _reportUtils.FormatDec(rpt.Offerta.GetTotaleImportoVendita());

            }
            catch (Exception ex){new WriteLog().WriteToLog("04764", "", ex);}
        }

        /// <summary>
        /// Builds the price-list subreport from Offerta.Listini on every print; unlike the other
        /// subreports it has no empty-list branch, so a subreport is assigned even when Listini has
        /// no items.
        /// </summary>
        private void SubreportRiepilogoListini_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)subreport.Report.GetCurrentRow();

                RptVenditaListini report = new RptVenditaListini();
                report.DataSource = rpt.Offerta.Listini;
                _reportUtils.OverrideReportLayout("RPTVENDITALISTINI.REPX", report);
                RptVenditaListiniEventi eventi = new RptVenditaListiniEventi(report, _reportUtils);
                subreport.ReportSource = report;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04765", "", ex); }
        }
        /// <summary>
        /// Builds the sub-rows subreport when the offer has child rows, bound to the top-level
        /// areas from GetOnlyZoneFirstLevel; with null or empty children ReportSource is cleared.
        /// </summary>
        private void SubreportSubrighe_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)subreport.Report.GetCurrentRow();

                if (rpt.Offerta.Childrens != null && rpt.Offerta.Childrens.Count > 0)
                {
                    RptVenditaSubRighe report = new RptVenditaSubRighe();
                    report.DataSource = GetOnlyZoneFirstLevel(rpt.Offerta);
                    _reportUtils.OverrideReportLayout("RPTVENDITASUBRIGHE.REPX", report);
                    RptVenditaSubRigheEventi eventi = new RptVenditaSubRigheEventi(report, _reportUtils);
                    subreport.ReportSource = report;
                }
                else
                    subreport.ReportSource = null;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04766", "", ex); }
        }

        /// <summary>
        /// Builds the area-totals subreport from the same GetOnlyZoneFirstLevel list. This handler
        /// has no child check: if GetOnlyZoneFirstLevel throws internally it returns null, and the
        /// subreport is bound to a null data source.
        /// </summary>
        private void SubreportSommarioArea_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subreport = (XRSubreport)sender;
                RptOffertaDataSource rpt = (RptOffertaDataSource)subreport.Report.GetCurrentRow();
                RptVenditaTotaliZone report = new RptVenditaTotaliZone();
                report.DataSource = GetOnlyZoneFirstLevel(rpt.Offerta);
                _reportUtils.OverrideReportLayout("RPTVENDITATOTALIZONE.REPX", report);
                RptVenditaTotaliZoneEventi eventi = new RptVenditaTotaliZoneEventi(report, _reportUtils);
                subreport.ReportSource = report;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04767", "", ex); }
        }

        /// <summary>
        /// Groups the offer's top-level rows by area. Rows whose TipoRigaGenerico is Area are kept
        /// as they are; all other rows go under one synthetic area titled WIN_EmptyZone, which is
        /// added last and only when it collected something. Example: children [Area A, item x, Area
        /// B, item y] give [A, B, EmptyZone{x, y}]. Only first-level children are looked at. On any
        /// exception, such as null Childrens, it logs and returns null.
        /// </summary>
        private List<OffertaRiga> GetOnlyZoneFirstLevel(OffertaTestata Off)
        {
            try
            {
                List<OffertaRiga> ListaArea = new List<OffertaRiga>();
                // The synthetic area points back to the offer through RifIdOfferta and
                // RifIdOfferta_Id, as a real area row would, and starts with an empty Childrens
                // list so rows can be added to it.
                OffertaRiga ZonaVuota = new OffertaRiga()
                {
                    DescrizBreve = iQuoteResource.WIN_EmptyZone,
                    Tipo = RowType.Area,
                    Childrens = new List<OffertaRiga>(),
                    RifIdOfferta = Off,
                    RifIdOfferta_Id = Off?.Id
                };
                foreach (OffertaRiga riga in Off.Childrens)
                {
                    if (riga.TipoRigaGenerico == RowType.Area)
                    {
                        ListaArea.Add(riga);
                    }
                    else
                    {
                        ZonaVuota.Childrens.Add(riga);
                    }
                }
                // Without this check an offer whose top-level rows are all areas would get an
                // extra empty area in both subreports.
                if (ZonaVuota.Childrens.Count != 0)
                    ListaArea.Add(ZonaVuota);

                return ListaArea;
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04768", "", ex); return null; }
        }


        /// <summary>
        /// Runs before the report prints. It parses the line colour and the title-background colour
        /// from hex settings, then hands every control in each band, including those in its
        /// sub-bands, to AnalizeControl. An invalid hex string makes ColorTranslator.FromHtml
        /// throw, and the catch then skips the whole pass, leaving fonts, translations and colours
        /// as designed.
        /// </summary>
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color CurrentColoreContornoTabelle = ColorTranslator.FromHtml(_reportUtils.prt.SettingsVendita.ColoreLineaHex);
                Color CurrentColoreSfondoTabelle = ColorTranslator.FromHtml(_reportUtils.prt.SettingsVendita.ColoreSfondoTitoliHex);
                RptVenditaTestata rptTestata = (RptVenditaTestata)sender;
                foreach (Band band in rptTestata.Bands)
                {
                    foreach (SubBand subband in band.SubBands)
                    {
                        foreach (XRControl ctr in subband.Controls)
                        {
                            AnalizeControl(ctr, CurrentColoreContornoTabelle, CurrentColoreSfondoTabelle);
                        }
                    }
                    // Enumerating a band yields its own controls, which get the same treatment as
                    // the sub-band controls above.
                    foreach (XRControl ct in band)
                    {
                        AnalizeControl(ct, CurrentColoreContornoTabelle, CurrentColoreSfondoTabelle);
                    }
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04769", "", ex); }
        }

        /// <summary>
        /// Prepares one control. It applies the sales font, replaces the text of tagged controls
        /// with the resource string named by the Tag in _reportUtils.Culture, calls
        /// SetVisibleState, and recurses into panels. The type checks use exact GetType equality,
        /// so a subclass of XRTable or XRPanel is handled as an ordinary control. A null Tag makes
        /// Tag.ToString() throw, and the catch then skips the rest of this control, including its
        /// colours and panel children.
        /// </summary>
        private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsVendita.Font);
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable table = (XRTable)control;
                    foreach (XRTableRow row in table) //riga 
                    {
                        foreach (XRTableCell cellh in row) //cella
                        {
                            // For tables, the Tag of every cell and of every control inside a cell
                            // is translated, but the table's own Tag is not. A Tag that names no
                            // resource makes GetString return null, which clears the text.
                            if (!string.IsNullOrEmpty(cellh.Tag.ToString()))
                                cellh.Text = iQuoteResource.ResourceManager.GetString(cellh.Tag.ToString(), _reportUtils.Culture);
                            // The purchase-margin header cell is shown only when HasCostMargin is
                            // set.
                            if (cellh.Name == "CellaTestoMargineAcquisto")
                                cellh.Visible = _reportUtils.prt.SettingsVendita.HasCostMargin;
                            foreach (XRControl ctcell in cellh)
                            {
                                if (!string.IsNullOrEmpty(ctcell.Tag.ToString()))
                                    ctcell.Text = iQuoteResource.ResourceManager.GetString(ctcell.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {//tutti gli altri oggetti sul report
                    // Any control that is not a table and has a non-empty Tag gets its text
                    // translated the same way.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                }

                //===================== SPECIFICA PER ALCUN OGGETTI
                SetVisibleState(control, Colore, ColoreSfondo);

                //===================== CONTROLLO ANCHE FIGLI DEI PANNELLS
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel pnl = (XRPanel)control;
                    // Panel children are processed recursively with the same colours, so nested
                    // panels are reached at any depth.
                    foreach (XRControl ct in pnl.Controls)
                    {
                        AnalizeControl(ct, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04770", "", ex); }
        }
        /// <summary>
        /// Applies settings to specific controls by name. The first switch ties the area-total page
        /// break's visibility to SettingsOfferta.HasInterruzionePaginaZone. The second colours
        /// decorative elements: LineaBluPageHeader gets the line colour as both fore and back
        /// colour, the two info panels get the title background colour, and LineaBlu, LineaBlu2 and
        /// LineaBlu3 get the line colour as fore colour. Controls with any other name are left
        /// unchanged.
        /// </summary>
        private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    case "PageBreakTotaleZona":
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.HasInterruzionePaginaZone;
                        break;
                }
                //per le strisciole e i relativi sfondi
                switch (ctr.Name)
                {
                    case "LineaBluPageHeader":
                        ctr.ForeColor = Colore;
                        ctr.BackColor = Colore;
                        break;
                    case "PanelInfoOffertaFooter":
                    case "PanelInfoOffertaHeader":
                        ctr.BackColor = ColoreSfondo;
                        break;
                    case "LineaBlu":
                    case "LineaBlu2":
                    case "LineaBlu3":
                        ctr.ForeColor = Colore;
                        break;
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04771", "", ex); }
        }
        /// <summary>
        /// Prints the offer's modification date. With HasForceDDMMYYYYDateFormat it uses the custom
        /// format dd/MM/yyyy, and a null date sets the text to null. Otherwise it uses the short
        /// date pattern of the culture for the offer's language, falling back to LCID 1033 when the
        /// Lcid is null; in that branch a null date leaves the label unchanged.
        /// </summary>
        private void LabelDataModifica_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();
                // In a custom format "/" is replaced by the date separator of the formatting
                // culture, here the current culture, so the forced output can show a separator
                // other than a slash.
                if (_reportUtils.prt.SettingsVendita.HasForceDDMMYYYYDateFormat)
                    rpt.Text = currRow.Offerta.DataModifica == null ? null : string.Format("{0:dd/MM/yyyy}", currRow.Offerta.DataModifica);
                else
                {
                    if (currRow.Offerta.DataModifica != null)
                    {
                        DateTime date = currRow.Offerta.DataModifica ?? DateTime.Now;
                        System.Globalization.CultureInfo ci = null;
                        try
                        {
                            // The catch-all also covers a null RifLanguage and an LCID that
                            // GetCultureInfo rejects, both of which fall back to 1033, whose short
                            // date pattern is M/d/yyyy.
                            ci = System.Globalization.CultureInfo.GetCultureInfo(currRow.Offerta.RifLanguage.Lcid ?? 1033);
                        }
                        catch
                        {
                            ci = System.Globalization.CultureInfo.GetCultureInfo(1033);
                        }
                        // Only the pattern comes from ci; ToString without a provider applies it
                        // with the current culture, so the separators follow the current culture
                        // rather than ci.
                        if (ci != null && ci.DateTimeFormat != null && ci.DateTimeFormat.ShortDatePattern != null)
                            rpt.Text = date.ToString(ci.DateTimeFormat.ShortDatePattern);
                        else
                            rpt.Text = currRow.Offerta.DataModifica == null ? null : string.Format("{0:dd/MM/yyyy}", currRow.Offerta.DataModifica);
                    }
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04772", "", ex); }
        }

        /// <summary>
        /// Footer copy of LabelDataModifica_BeforePrint with identical logic and its own log code.
        /// </summary>
        private void LabelDataModificaFooter_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel rpt = (XRLabel)sender;
                RptOffertaDataSource currRow = (RptOffertaDataSource)rpt.Report.GetCurrentRow();
                if (_reportUtils.prt.SettingsVendita.HasForceDDMMYYYYDateFormat)
                    rpt.Text = currRow.Offerta.DataModifica == null ? null : string.Format("{0:dd/MM/yyyy}", currRow.Offerta.DataModifica);
                else
                {
                    if (currRow.Offerta.DataModifica != null)
                    {
                        DateTime date = currRow.Offerta.DataModifica ?? DateTime.Now;
                        System.Globalization.CultureInfo ci = null;
                        try
                        {
                            ci = System.Globalization.CultureInfo.GetCultureInfo(currRow.Offerta.RifLanguage.Lcid ?? 1033);
                        }
                        catch
                        {
                            ci = System.Globalization.CultureInfo.GetCultureInfo(1033);
                        }
                        if (ci != null && ci.DateTimeFormat != null && ci.DateTimeFormat.ShortDatePattern != null)
                            rpt.Text = date.ToString(ci.DateTimeFormat.ShortDatePattern);
                        else
                            rpt.Text = currRow.Offerta.DataModifica == null ? null : string.Format("{0:dd/MM/yyyy}", currRow.Offerta.DataModifica);
                    }
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04773", "", ex); }
        }

        /// <summary>
        /// Undoes the constructor: it looks each control up again by the same name and removes the
        /// same handler, then disposes the report and clears _rpt. Removing a handler that was
        /// never added has no effect, so controls the constructor skipped cause no trouble here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_rpt != null)
                {
                    _rpt.BeforePrint -= Rpt_BeforePrint;
                    // A cast failure in any of these lookups throws into the catch, which leaves
                    // the remaining handlers attached and _rpt neither disposed nor cleared.
                    XRSubreport subreport = (XRSubreport)_rpt.FindControl("SubreportRiepilogoListini", false);
                    if (subreport != null)
                        subreport.BeforePrint -= SubreportRiepilogoListini_BeforePrint;
                    XRSubreport subreportRighe = (XRSubreport)_rpt.FindControl("SubreportSubrighe", false);
                    if (subreportRighe != null)
                        subreportRighe.BeforePrint -= SubreportSubrighe_BeforePrint;
                    XRSubreport subreportSommarioArea = (XRSubreport)_rpt.FindControl("SubreportSommarioArea", false);
                    if (subreportSommarioArea != null)
                        subreportSommarioArea.BeforePrint -= SubreportSommarioArea_BeforePrint;
                    XRSubreport subreportCostiAggiuntivi = (XRSubreport)_rpt.FindControl("SubreportCostiAggiuntivi", false);
                    if (subreportCostiAggiuntivi != null)
                        subreportCostiAggiuntivi.BeforePrint -= SubreportCostiAggiuntivi_BeforePrint;
                    XRSubreport subreportFornitori = (XRSubreport)_rpt.FindControl("SubreportFornitori", false);
                    if (subreportFornitori != null)
                        subreportFornitori.BeforePrint -= SubreportFornitori_BeforePrint;
                    XRPageBreak pageBreak = (XRPageBreak)_rpt.FindControl("PageBreakPag2", false);
                    if (pageBreak != null)
                        pageBreak.BeforePrint -= PageBreakPag2_BeforePrint;
                    XRTableCell cellaLabelPrezzoNettoTotale = (XRTableCell)_rpt.FindControl("CellaLabelPrezzoNettoTotale", false);
                    if (cellaLabelPrezzoNettoTotale != null)
                        cellaLabelPrezzoNettoTotale.BeforePrint -= CellaLabelPrezzoNettoTotale_BeforePrint;
                    XRTableCell cellaTestoTotaleSconto = (XRTableCell)_rpt.FindControl("CellaTestoTotaleSconto", false);
                    if (cellaTestoTotaleSconto != null)
                        cellaTestoTotaleSconto.BeforePrint -= CellaTestoTotaleSconto_BeforePrint;
                    XRTableCell cellaLabelTotaleScontoPerc = (XRTableCell)_rpt.FindControl("CellaLabelTotaleScontoPerc", false);
                    if (cellaLabelTotaleScontoPerc != null)
                        cellaLabelTotaleScontoPerc.BeforePrint -= CellaLabelTotaleScontoPerc_BeforePrint;
                    XRTableCell cellaLabelScontoAggiuntivo = (XRTableCell)_rpt.FindControl("CellaLabelScontoAggiuntivo", false);
                    if (cellaLabelScontoAggiuntivo != null)
                        cellaLabelScontoAggiuntivo.BeforePrint -= CellaLabelScontoAggiuntivo_BeforePrint;
                    XRTableCell cellaLabelTotaleMargine = (XRTableCell)_rpt.FindControl("CellaLabelTotaleMargine", false);
                    if (cellaLabelTotaleMargine != null)
                        cellaLabelTotaleMargine.BeforePrint -= CellaLabelTotaleMargine_BeforePrint;
                    XRTableCell cellaLabelTotaleCosto = (XRTableCell)_rpt.FindControl("CellaLabelTotaleCosto", false);
                    if (cellaLabelTotaleCosto != null)
                        cellaLabelTotaleCosto.BeforePrint -= CellaLabelTotaleCosto_BeforePrint;
                    XRTableCell cellaTestoModello = (XRTableCell)_rpt.FindControl("CellaTestoModello", false);
                    if (cellaTestoModello != null)
                        cellaTestoModello.BeforePrint -= CellaTestoModello_BeforePrint;
                    XRTableCell cellaTestoCodice = (XRTableCell)_rpt.FindControl("CellaTestoCodice", false);
                    if (cellaTestoCodice != null)
                        cellaTestoCodice.BeforePrint -= CellaTestoCodice_BeforePrint;
                    XRTableCell cellaTestoPnc = (XRTableCell)_rpt.FindControl("CellaTestoPnc", false);
                    if (cellaTestoPnc != null)
                        cellaTestoPnc.BeforePrint -= CellaTestoPnc_BeforePrint;
                    XRTableCell cellaTestoDimensioni = (XRTableCell)_rpt.FindControl("CellaTestoDimensioni", false);
                    if (cellaTestoDimensioni != null)
                        cellaTestoDimensioni.BeforePrint -= CellaTestoDimensioni_BeforePrint;
                    XRLabel labelTotalePrezzoNettoConAggiunte = (XRLabel)_rpt.FindControl("LabelTotalePrezzoNettoConAggiunte", false);
                    if (labelTotalePrezzoNettoConAggiunte != null)
                        labelTotalePrezzoNettoConAggiunte.BeforePrint -= LabelTotalePrezzoNettoConAggiunte_BeforePrint;
                    XRLabel labelTotalePrezzoNettoSenzaAggiunte = (XRLabel)_rpt.FindControl("LabelTotalePrezzoNettoSenzaAggiunte", false);
                    if (labelTotalePrezzoNettoSenzaAggiunte != null)
                        labelTotalePrezzoNettoSenzaAggiunte.BeforePrint -= LabelTotalePrezzoNettoSenzaAggiunte_BeforePrint;
                    XRLabel labelTotaleMargine2 = (XRLabel)_rpt.FindControl("LabelTotaleMargine2", false);
                    if (labelTotaleMargine2 != null)
                        labelTotaleMargine2.BeforePrint -= LabelTotaleMargine2_BeforePrint;
                    XRLabel labelTotaleMargineSenzaAggiunte = (XRLabel)_rpt.FindControl("LabelTotaleMargineSenzaAggiunte", false);
                    if (labelTotaleMargineSenzaAggiunte != null)
                        labelTotaleMargineSenzaAggiunte.BeforePrint -= LabelTotaleMargineSenzaAggiunte_BeforePrint;
                    XRLabel labelTotaleCostoConAggiunte = (XRLabel)_rpt.FindControl("LabelTotaleCostoConAggiunte", false);
                    if (labelTotaleCostoConAggiunte != null)
                        labelTotaleCostoConAggiunte.BeforePrint -= LabelTotaleCostoConAggiunte_BeforePrint;
                    XRLabel labelTotaleCostoSenzaAggiunte = (XRLabel)_rpt.FindControl("LabelTotaleCostoSenzaAggiunte", false);
                    if (labelTotaleCostoSenzaAggiunte != null)
                        labelTotaleCostoSenzaAggiunte.BeforePrint -= LabelTotaleCostoSenzaAggiunte_BeforePrint;
                    XRLabel labelTotaleListino = (XRLabel)_rpt.FindControl("LabelTotaleListino", false);
                    if (labelTotaleListino != null)
                        labelTotaleListino.BeforePrint -= LabelTotalePrezzoListino_BeforePrint;

                    XRLabel totaleFinaleListino = (XRLabel)_rpt.FindControl("TotaleFinaleListino", false);
                    if (totaleFinaleListino != null)
                        totaleFinaleListino.BeforePrint -= LabelTotaleFinaleListino_BeforePrint;

                    XRLabel labelTotaleListinoSenzaAggiunte = (XRLabel)_rpt.FindControl("LabelTotaleListinoSenzaAggiunte", false);
                    if (labelTotaleListinoSenzaAggiunte != null)
                        labelTotaleListinoSenzaAggiunte.BeforePrint -= LabelTotaleFinaleListino_BeforePrint;
                    XRTable tableImmagineHeader = (XRTable)_rpt.FindControl("TableImmagineHeader", false);
                    if (tableImmagineHeader != null)
                        tableImmagineHeader.BeforePrint -= TableImmagineHeader_BeforePrint;
                    XRTable tableImmaginePage1 = (XRTable)_rpt.FindControl("TableImmaginePage1", false);
                    if (tableImmaginePage1 != null)
                        tableImmaginePage1.BeforePrint -= TableImmaginePage1_BeforePrint;
                    XRRichText richText = (XRRichText)_rpt.FindControl("RichTextFirstPage", false);
                    if (richText != null)
                        richText.BeforePrint -= RichTextFirstPage_BeforePrint;
                    XRRichText richText2 = (XRRichText)_rpt.FindControl("RichText", false);
                    if (richText2 != null)
                        richText2.BeforePrint -= RichText_BeforePrint;
                    XRLabel labelCodiceFooter = (XRLabel)_rpt.FindControl("LabelCodiceFooter", false);
                    if (labelCodiceFooter != null)
                        labelCodiceFooter.BeforePrint -= LabelCodiceFooter_BeforePrint;
                    XRLabel labelTestoProdotto = (XRLabel)_rpt.FindControl("LabelTestoProdotto", false);
                    if (labelTestoProdotto != null)
                        labelTestoProdotto.BeforePrint -= LabelTestoProdotto_BeforePrint;
                    XRLabel labelTestoAccessorio = (XRLabel)_rpt.FindControl("LabelTestoAccessorio", false);
                    if (labelTestoAccessorio != null)
                        labelTestoAccessorio.BeforePrint -= LabelTestoAccessorio_BeforePrint;
                    XRLabel labelTestoEsistente = (XRLabel)_rpt.FindControl("LabelTestoEsistente", false);
                    if (labelTestoEsistente != null)
                        labelTestoEsistente.BeforePrint -= LabelTestoEsistente_BeforePrint;
                    XRLabel labelTestoSpeciale = (XRLabel)_rpt.FindControl("LabelTestoSpeciale", false);
                    if (labelTestoSpeciale != null)
                        labelTestoSpeciale.BeforePrint -= LabelTestoSpeciale_BeforePrint;
                    XRLabel labelTestoAlternativo = (XRLabel)_rpt.FindControl("LabelTestoAlternativo", false);
                    if (labelTestoAlternativo != null)
                        labelTestoAlternativo.BeforePrint -= LabelTestoAlternativo_BeforePrint;
                    XRLabel labelTestoAlternativoSpeciale = (XRLabel)_rpt.FindControl("LabelTestoAlternativoSpeciale", false);
                    if (labelTestoAlternativoSpeciale != null)
                        labelTestoAlternativoSpeciale.BeforePrint -= LabelTestoAlternativoSpeciale_BeforePrint;
                    XRLabel labelTestoOpzionale = (XRLabel)_rpt.FindControl("LabelTestoOpzionale", false);
                    if (labelTestoOpzionale != null)
                        labelTestoOpzionale.BeforePrint -= LabelTestoOpzionale_BeforePrint;
                    XRLabel labelTestoOpzionaleSpeciale = (XRLabel)_rpt.FindControl("LabelTestoOpzionaleSpeciale", false);
                    if (labelTestoOpzionaleSpeciale != null)
                        labelTestoOpzionaleSpeciale.BeforePrint -= LabelTestoOpzionaleSpeciale_BeforePrint;
                    XRLabel labelTestoNote = (XRLabel)_rpt.FindControl("LabelTestoNote", false);
                    if (labelTestoNote != null)
                        labelTestoNote.BeforePrint -= LabelTestoNote_BeforePrint;
                    XRLabel labelTestoScaffale = (XRLabel)_rpt.FindControl("LabelTestoScaffale", false);
                    if (labelTestoScaffale != null)
                        labelTestoScaffale.BeforePrint -= LabelTestoScaffale_BeforePrint;
                    XRLabel labelTestoGrigliato = (XRLabel)_rpt.FindControl("LabelTestoGrigliato", false);
                    if (labelTestoGrigliato != null)
                        labelTestoGrigliato.BeforePrint -= LabelTestoGrigliato_BeforePrint;
                    XRLabel labelDataModifica = (XRLabel)_rpt.FindControl("LabelDataModifica", false);
                    if (labelDataModifica != null)
                        labelDataModifica.BeforePrint -= LabelDataModifica_BeforePrint;
                    XRLabel labelDataModificaFooter = (XRLabel)_rpt.FindControl("LabelDataModificaFooter", false);
                    if (labelDataModificaFooter != null)
                        labelDataModificaFooter.BeforePrint -= LabelDataModificaFooter_BeforePrint;
                    // The report is disposed here, so this object owns it. Afterwards Rpt returns
                    // null, and a repeated Dispose skips the whole block.
                    _rpt.Dispose();
                    _rpt = null;
                }
            }
            catch (Exception ex) { new WriteLog().WriteToLog("04774", "", ex); }
        }
    }
}
