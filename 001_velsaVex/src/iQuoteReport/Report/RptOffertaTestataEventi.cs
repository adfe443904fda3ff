/*
 * Wires print-time behavior onto an offer header report: the constructor looks up named controls
 * on the report and attaches BeforePrint handlers to them, plus report-level BeforePrint and
 * AfterPrint handlers. While the report prints, those handlers read the shared settings in
 * _reportUtils.prt to cancel or hide sections, fill code and date labels, load RTF text, and build
 * child subreports bound to the master's current row. The report's BeforePrint restyles every
 * control with the configured font, line and background colors and localized captions. AfterPrint
 * then edits the finished pages. The object must be built before printing starts, and Dispose
 * detaches the handlers and disposes the report.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using System.Collections.Concurrent;
using static iQuoteReport.Structure.Utils;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Classe eventi di controllo del report di Offerta
    /// </summary>
    internal class RptOffertaTestataEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report this object serves. It is set once by the constructor, read by several
        /// handlers for page counts and control lookups, and set to null by Dispose.
        /// </summary>
        private RptOffertaTestata rpt;

        /// <summary>
        /// Report
        /// </summary>
        public RptOffertaTestata Rpt
        {
            // Read-only access; returns null once Dispose has run.
            get { return rpt; }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="rpt"></param>
        /// <param name="reportUtils"></param>
        public RptOffertaTestataEventi(RptOffertaTestata rpt, iQuoteReport.Structure.Utils reportUtils) : base(reportUtils)
        {
            // Each lookup is by exact, case-sensitive name, since the second argument of
            // FindControl is false. A control absent from the layout is skipped, so a layout
            // without it still prints. A control found under a name but of another type makes its
            // cast throw; the catch logs it, and every subscription after that point stays
            // unattached.
            try
            {
                this.rpt = rpt;
                // The report-level BeforePrint restyles all controls before the bands print, and
                // AfterPrint edits the pages the print produced.
                this.rpt.BeforePrint += Rpt_BeforePrint;
                this.rpt.AfterPrint += Rpt_AfterPrint;

                DevExpress.XtraReports.UI.ReportFooterBand reportFooter = (DevExpress.XtraReports.UI.ReportFooterBand)(object)this.rpt.FindControl("ReportFooter", false);
                if(reportFooter != null)
                    reportFooter.BeforePrint += ReportFooter_BeforePrint;

                DevExpress.XtraReports.UI.XRSubreport subreportSubRighe = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportSubRighe1", false);
                if (subreportSubRighe != null)
                    subreportSubRighe.BeforePrint += SubreportSubRighe1_BeforePrint;

                DevExpress.XtraReports.UI.XRSubreport subreportPage1 = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportPage1", false);
                if (subreportPage1 != null)
                    subreportPage1.BeforePrint += SubreportPage1_BeforePrint;

                DevExpress.XtraReports.UI.XRSubreport subreportOffertaFooter = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportOffertaFooter", false);
                if (subreportOffertaFooter != null)
                    subreportOffertaFooter.BeforePrint += SubreportOffertaFooter_BeforePrint;

                DevExpress.XtraReports.UI.XRSubreport subreportPdfDocument = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportPdfDocument", false);
                if (subreportPdfDocument != null)
                    subreportPdfDocument.BeforePrint += SubreportPdfDocument_BeforePrint;

                DevExpress.XtraReports.UI.XRTable tableConImmagine1 = (DevExpress.XtraReports.UI.XRTable)(object)this.rpt.FindControl("TableConImmagine1", false);
                if (tableConImmagine1 != null)
                    tableConImmagine1.BeforePrint += TableConImmagine1_BeforePrint;

                DevExpress.XtraReports.UI.XRTable tableConImmagine2 = (DevExpress.XtraReports.UI.XRTable)(object)this.rpt.FindControl("TableConImmagine2", false);
                if (tableConImmagine2 != null)
                    tableConImmagine2.BeforePrint += TableConImmagine2_BeforePrint;

                DevExpress.XtraReports.UI.XRLabel labelCodiceFooter = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelCodiceFooter", false);
                // LabelCodiceHeader and LabelCodiceFooter share one handler, as do the two
                // modification-date labels, so header and footer always show the same value.
                if (labelCodiceFooter != null)
                    labelCodiceFooter.BeforePrint += LabelCodice_BeforePrint;

                DevExpress.XtraReports.UI.XRLabel labelOffertaFooter = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("TestoOffertaFooter", false);
                if (labelOffertaFooter != null)
                    labelOffertaFooter.BeforePrint += TestoOffertaFooter_BeforePrint;

                DevExpress.XtraReports.UI.XRLabel labelCodiceHeader = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelCodiceHeader", false);
                if (labelCodiceHeader != null)
                    labelCodiceHeader.BeforePrint += LabelCodice_BeforePrint;

                DevExpress.XtraReports.UI.XRLabel labelDataModificaFooter = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelDataModificaFooter", false);
                if (labelDataModificaFooter != null)
                    labelDataModificaFooter.BeforePrint += LabelDataModifica_BeforePrint;

                DevExpress.XtraReports.UI.XRLabel labelDataModificaHeader = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelDataModificaHeader", false);
                if (labelDataModificaHeader != null)
                    labelDataModificaHeader.BeforePrint += LabelDataModifica_BeforePrint;

                DevExpress.XtraReports.UI.XRRichText richText1 = (DevExpress.XtraReports.UI.XRRichText)(object)this.rpt.FindControl("RichText1", false);
                if (richText1 != null)
                    richText1.BeforePrint += RichText1_BeforePrint;

                DevExpress.XtraReports.UI.XRRichText richText2 = (DevExpress.XtraReports.UI.XRRichText)(object)this.rpt.FindControl("RichText2", false);
                if (richText2 != null)
                    richText2.BeforePrint += RichText2_BeforePrint;

                DevExpress.XtraReports.UI.XRSubreport subreportTOS = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubReportTOSCl", false);
                if (subreportTOS != null)
                    subreportTOS.BeforePrint += SubreportTOS_BeforePrint;

                DevExpress.XtraReports.UI.SubBand subBandTOSClosing = (DevExpress.XtraReports.UI.SubBand)(object)this.rpt.FindControl("SubBandReportTOSClosing", false);
                if (subBandTOSClosing != null)
                    subBandTOSClosing.BeforePrint += SubBandTOSClosing_BeforePrint;

                DevExpress.XtraReports.UI.SubBand subBandAgreement = (DevExpress.XtraReports.UI.SubBand)(object)this.rpt.FindControl("SubBandReportAgreement", false);
                if (subBandAgreement != null)
                    subBandAgreement.BeforePrint += SubBandAgreement_BeforePrint;

                DevExpress.XtraReports.UI.XRPanel panelFooterInformazioni = (DevExpress.XtraReports.UI.XRPanel)(object)this.rpt.FindControl("PanelFooterInformazioni", false);
                if (panelFooterInformazioni != null)
                    panelFooterInformazioni.BeforePrint += PanelFooterInformazioni_BeforePrint;

                DevExpress.XtraReports.UI.XRPanel panelHeaderInformazioni = (DevExpress.XtraReports.UI.XRPanel)(object)this.rpt.FindControl("PanelHeaderInformazioni", false);
                if (panelHeaderInformazioni != null)
                    panelHeaderInformazioni.BeforePrint += PanelHeaderInformazioni_BeforePrint;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a wiring failure does not stop the report
                // from being created.
                new iQuoteReport.Structure.WriteLog().WriteToLog("04658", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Runs once the document is complete and works in two passes over its pages. The first
        /// pass records the index of every page that carries a brick of exact type LabelBrick owned
        /// by the label named LabelDescrizioneBreve. The second pass hides each brick drawn by the
        /// line xrLineOpenPage on any page not recorded. With three pages where that label appears
        /// on pages 0 and 2, only page 1 loses the line.
        /// </summary>
        private void Rpt_AfterPrint(object sender, EventArgs e)
        {
            List<int> mantainPageNumber = new List<int>();

            for (int i = 0; i < this.rpt.PrintingSystem.Document.Pages.Count; i++)
            {
                Page page = this.rpt.PrintingSystem.Document.Pages[i];
                NestedBrickIterator nbi = new NestedBrickIterator(page.InnerBricks);
                while (nbi.MoveNext())
                {
                    // Exact type comparison: bricks of a type derived from LabelBrick are not
                    // examined.
                    if (nbi.CurrentBrick.GetType() == typeof(LabelBrick))
                    {
                        VisualBrick visualBrick = (VisualBrick)(nbi.CurrentBrick as VisualBrick);
                        if (visualBrick != null)
                        {
                            XRLabel labelControl = (XRLabel)(visualBrick.BrickOwner as XRLabel);

                            if (labelControl.Name == "LabelDescrizioneBreve" && !mantainPageNumber.Contains(i))
                            {
                                mantainPageNumber.Add(i);
                                // One match is enough to keep this page's line, so the rest of the
                                // page's bricks are skipped.
                                break;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < this.rpt.PrintingSystem.Document.Pages.Count; i++)
            {
                Page page = this.rpt.PrintingSystem.Document.Pages[i];
                NestedBrickIterator nbi = new NestedBrickIterator(page.InnerBricks);
                while (nbi.MoveNext())
                {
                    VisualBrick visualBrick = (VisualBrick)(nbi.CurrentBrick as VisualBrick);
                    if (visualBrick != null)
                    {
                        XRLine lineControl = (XRLine)(visualBrick.BrickOwner as XRLine);
                        // The null-conditional lets bricks not owned by an XRLine match no case
                        // and stay untouched.
                        switch (lineControl?.Name)
                        {
                            case "xrLineOpenPage":
                                if (!mantainPageNumber.Contains(i))
                                    visualBrick.IsVisible = false;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows this subreport only when an agreement file is present. It binds a new PDF-document
        /// subreport to a one-item list holding the master's current row and applies any layout
        /// override for the named REPX file. It then builds the events object with the agreement
        /// body and true, and only after that assigns the subreport as ReportSource.
        /// </summary>
        private void SubreportPdfDocument_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRSubreport controlSubreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
                if (this._reportUtils.prt.AgreementFile == null)
                {
                    controlSubreport.Visible = false;
                    return;
                }

                // Visible has to be set back explicitly, because an earlier call for another row
                // may have hidden this same control.
                controlSubreport.Visible = true;
                // GetCurrentRow gives the master's current record; the cast requires the master's
                // data items to be RptOffertaDataSource.
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)controlSubreport.Report.GetCurrentRow();
                List<iQuoteReport.Structure.RptOffertaDataSource> ds = new List<iQuoteReport.Structure.RptOffertaDataSource>();
                // Wrapping the single current row makes the master's current record the
                // subreport's whole data source.
                ds.Add(currentRow);
                RptOffertaPdfDocument subReport = new RptOffertaPdfDocument { DataSource = ds };
                this._reportUtils.OverrideReportLayout("RPTOFFERTAPDFDOCUMENT.REPX", subReport);

                // The events object is kept only in a local. It is created after the layout call,
                // so it sees the controls that call leaves on the subreport.
                RptOffertaPdfDocumentEventi subReportPdfDocument = new RptOffertaPdfDocumentEventi(subReport, this._reportUtils, _reportUtils.prt.AgreementFile.Body, true);

                controlSubreport.ReportSource = subReport;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04662", "", ex, 1, true);
            }
        }

        /// <summary>
        /// The panel prints only when the document already has at least one page and the
        /// information position is not Header. While the document still has zero pages, as while
        /// the first page is being laid out, the panel is suppressed. Any position value other than
        /// Header or Footer leaves both information panels eligible.
        /// </summary>
        private void PanelFooterInformazioni_BeforePrint(object sender, CancelEventArgs e)
        {
            if (this.rpt.PrintingSystem.Document.PageCount == 0)
                e.Cancel = true;

            if (_reportUtils.prt.SettingsOfferta.PageInformationLocation == PanelInfoPosition.Header)
                e.Cancel = true;
        }

        /// <summary>
        /// Mirror of the footer panel: suppressed while the document has no pages, and also when
        /// the position is Footer.
        /// </summary>
        private void PanelHeaderInformazioni_BeforePrint(object sender, CancelEventArgs e)
        {
            if (this.rpt.PrintingSystem.Document.PageCount == 0)
                e.Cancel = true;

            if (_reportUtils.prt.SettingsOfferta.PageInformationLocation == PanelInfoPosition.Footer)
                e.Cancel = true;
        }

        /// <summary>
        /// Hides and cancels the agreement sub-band when no agreement file is set; otherwise the
        /// band prints as designed. The same null check decides SubreportPdfDocument's visibility
        /// and is one of the conditions in ReportFooter's test.
        /// </summary>
        private void SubBandAgreement_BeforePrint(object sender, CancelEventArgs e)
        {
            if (this._reportUtils.prt.AgreementFile == null)
            {
                DevExpress.XtraReports.UI.SubBand control = (DevExpress.XtraReports.UI.SubBand)sender;
                control.Visible = false;
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Prints the closing terms band only when terms of sale are enabled and their position is
        /// not Top. For example, HasCondizioniVendita true with position Bottom prints it, while
        /// HasCondizioniVendita false hides it whatever the position.
        /// </summary>
        private void SubBandTOSClosing_BeforePrint(object sender, CancelEventArgs e)
        {
            if (!this._reportUtils.prt.SettingsOfferta.HasCondizioniVendita || this._reportUtils.prt.SettingsOfferta.TOSPositionField == TOSPosition.Top)
            {
                DevExpress.XtraReports.UI.SubBand control = (DevExpress.XtraReports.UI.SubBand)sender;
                control.Visible = false;
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Counterpart of the closing band: hidden when terms are off or placed at Bottom. With
        /// terms on and a position of Top or Bottom, exactly one of the two band tests passes.
        /// </summary>
        private void SubBandTOSOpening_BeforePrint(object sender, CancelEventArgs e)
        {
            if (!this._reportUtils.prt.SettingsOfferta.HasCondizioniVendita || this._reportUtils.prt.SettingsOfferta.TOSPositionField == TOSPosition.Bottom)
            {
                DevExpress.XtraReports.UI.SubBand control = (DevExpress.XtraReports.UI.SubBand)sender;
                control.Visible = false;
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Builds the terms-of-sale subreport in the same way as the other subreports, bound to a
        /// one-item list with the master's current row. It also hands the subreport the parent of
        /// the subreport control through Contenitore, before the layout override and the events
        /// object are applied.
        /// </summary>
        private void SubreportTOS_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRSubreport controlSubreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)controlSubreport.Report.GetCurrentRow();
                List<iQuoteReport.Structure.RptOffertaDataSource> ds = new List<iQuoteReport.Structure.RptOffertaDataSource>();
                ds.Add(currentRow);
                RptOffertaTOS subReport = new RptOffertaTOS { DataSource = ds };
                subReport.Contenitore = controlSubreport.Parent;
                this._reportUtils.OverrideReportLayout("RPTOFFERTATOS.REPX", subReport);

                RptOffertaTOSEventi subReportTOS = new RptOffertaTOSEventi(subReport, this._reportUtils);

                controlSubreport.ReportSource = subReport;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04662", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Replaces the control's RTF with prt.Rtf1 and then lets ReplaceRtfTags fill it from the
        /// current offer. If Rtf1 is null or empty, the designer's content is left as it is.
        /// TableConImmagine1 checks the same value to decide whether to hide its first row.
        /// </summary>
        private void RichText1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRRichText RichText1 = (XRRichText)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)RichText1.Report.GetCurrentRow();
                if (!String.IsNullOrEmpty(this._reportUtils.prt.Rtf1))
                {
                    RichText1.Rtf = this._reportUtils.prt.Rtf1;
                    ReplaceRtfTags(RichText1, currentRow.Offerta);
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04659", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Same steps as RichText1_BeforePrint, driven by prt.Rtf2 and paired with
        /// TableConImmagine2.
        /// </summary>
        private void RichText2_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRRichText RichText2 = (XRRichText)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)RichText2.Report.GetCurrentRow();
                if (!String.IsNullOrEmpty(this._reportUtils.prt.Rtf2))
                {
                    RichText2.Rtf = this._reportUtils.prt.Rtf2;
                    ReplaceRtfTags(RichText2, currentRow.Offerta);
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04660", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Swaps the footer caption for the localized "RPT_Order" label when the offer label
        /// setting is Ordine. For any other setting, the text left by the designer or by the
        /// styling pass stays.
        /// </summary>
        private void TestoOffertaFooter_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel labelOffertaFooter = (DevExpress.XtraReports.UI.XRLabel)sender;
                if (this._reportUtils.prt.SettingsOfferta.OfferLabelField == iQuoteReport.Structure.Utils.CodeLabelFieldName.Ordine)
                    labelOffertaFooter.Text = this._reportUtils.GetEtichetta("RPT_Order", this._reportUtils.Culture);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04661", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Builds the code shown as "&lt;code&gt;-&lt;revision&gt;", with the revision padded to at
        /// least two digits. For example, code Q1 with no revision gives Q1-00, revision 7 gives
        /// Q1-07, revision 12 gives Q1-12 and revision 105 gives Q1-105. When the row has no
        /// Offerta, the label keeps its existing text.
        /// </summary>
        private void LabelCodice_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel LabelOfferta = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)LabelOfferta.Report.GetCurrentRow();
                if (currentRow.Offerta != null)
                {
                    string strCodice = currentRow.Offerta.Codice;
                    // The code comes from Offerta.Codice unless the code-field setting is CrmId,
                    // in which case CrmId is shown instead.
                    if (this._reportUtils.prt.SettingsOfferta.OfferCodeField == iQuoteReport.Structure.Utils.CodeFieldName.CrmId)
                        strCodice = currentRow.Offerta.CrmId;

                    if (currentRow.Offerta.RevSequenza == null)
                        LabelOfferta.Text = strCodice + "-00";
                    else
                    {
                        string revSeq = "";
                        // Manual padding: only values under 10 get a leading zero, and wider
                        // numbers are printed in full.
                        if (currentRow.Offerta.RevSequenza < 10)
                            revSeq = "0" + currentRow.Offerta.RevSequenza;
                        else
                            revSeq = currentRow.Offerta.RevSequenza.ToString();

                        LabelOfferta.Text = LabelOfferta.Text = strCodice + "-" + revSeq;
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04661", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Binds the offer footer subreport to the current row, applies any REPX override and
        /// attaches its events object before making it the ReportSource, in the same order as the
        /// other subreports.
        /// </summary>
        private void SubreportOffertaFooter_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRSubreport controlSubreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)controlSubreport.Report.GetCurrentRow();
                List<iQuoteReport.Structure.RptOffertaDataSource> ds = new List<iQuoteReport.Structure.RptOffertaDataSource>();
                ds.Add(currentRow);
                RptOffertaFooter subReport = new RptOffertaFooter { DataSource = ds };
                this._reportUtils.OverrideReportLayout("RPTOFFERTAFOOTER.REPX", subReport);

                RptOffertaFooterEventi subReportOffertaFooter = new RptOffertaFooterEventi(subReport, this._reportUtils);

                controlSubreport.ReportSource = subReport;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04662", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Effettua la Dispose di tutte le variabili e dei dati
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached by looking the controls up by name again, so this has to run
            // while rpt is still alive. The report is disposed and the field cleared last. A
            // second call finds rpt null and does nothing.
            try
            {
                if (this.rpt != null)
                {
                    this.rpt.BeforePrint -= Rpt_BeforePrint;

                    DevExpress.XtraReports.UI.ReportFooterBand reportFooter = (DevExpress.XtraReports.UI.ReportFooterBand)(object)this.rpt.FindControl("ReportFooter", false);
                    if (reportFooter != null)
                        reportFooter.BeforePrint -= ReportFooter_BeforePrint;

                    DevExpress.XtraReports.UI.XRSubreport subreportSubRighe = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportSubRighe1", false);
                    if (subreportSubRighe != null)
                        subreportSubRighe.BeforePrint -= SubreportSubRighe1_BeforePrint;

                    DevExpress.XtraReports.UI.XRSubreport subreportPage1 = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportPage1", false);
                    if (subreportPage1 != null)
                        subreportPage1.BeforePrint -= SubreportPage1_BeforePrint;

                    DevExpress.XtraReports.UI.XRSubreport subreportOffertaFooter = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportOffertaFooter", false);
                    if (subreportOffertaFooter != null)
                        subreportOffertaFooter.BeforePrint -= SubreportOffertaFooter_BeforePrint;

                    DevExpress.XtraReports.UI.XRSubreport subreportPdfDocument = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubreportPdfDocument", false);
                    if (subreportPdfDocument != null)
                        subreportPdfDocument.BeforePrint -= SubreportPdfDocument_BeforePrint;

                    DevExpress.XtraReports.UI.XRTable tableConImmagine1 = (DevExpress.XtraReports.UI.XRTable)(object)this.rpt.FindControl("TableConImmagine1", false);
                    if (tableConImmagine1 != null)
                        tableConImmagine1.BeforePrint -= TableConImmagine1_BeforePrint;

                    DevExpress.XtraReports.UI.XRTable tableConImmagine2 = (DevExpress.XtraReports.UI.XRTable)(object)this.rpt.FindControl("TableConImmagine2", false);
                    if (tableConImmagine2 != null)
                        tableConImmagine2.BeforePrint -= TableConImmagine2_BeforePrint;

                    DevExpress.XtraReports.UI.XRLabel labelCodiceFooter = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelCodiceFooter", false);
                    if (labelCodiceFooter != null)
                        labelCodiceFooter.BeforePrint -= LabelCodice_BeforePrint;

                    DevExpress.XtraReports.UI.XRLabel labelCodiceHeader = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelCodiceHeader", false);
                    if (labelCodiceHeader != null)
                        labelCodiceHeader.BeforePrint -= LabelCodice_BeforePrint;

                    DevExpress.XtraReports.UI.XRLabel labelDataModificaFooter = (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelDataModificaFooter", false);
                    if (labelDataModificaFooter != null)
                        labelDataModificaFooter.BeforePrint -= LabelDataModifica_BeforePrint;

                    DevExpress.XtraReports.UI.XRLabel labelDataModificaHeader =  (DevExpress.XtraReports.UI.XRLabel)(object)this.rpt.FindControl("LabelDataModificaHeader", false);
                    if (labelDataModificaHeader != null)
                        labelDataModificaHeader.BeforePrint -= LabelDataModifica_BeforePrint;

                    DevExpress.XtraReports.UI.XRRichText richText1 = (DevExpress.XtraReports.UI.XRRichText)(object)this.rpt.FindControl("RichText1", false);
                    if (richText1 != null)
                        richText1.BeforePrint -= RichText1_BeforePrint;

                    DevExpress.XtraReports.UI.XRRichText richText2 = (DevExpress.XtraReports.UI.XRRichText)(object)this.rpt.FindControl("RichText2", false);
                    if (richText2 != null)
                        richText2.BeforePrint -= RichText2_BeforePrint;

                    DevExpress.XtraReports.UI.XRSubreport subreportTOS = (DevExpress.XtraReports.UI.XRSubreport)(object)this.rpt.FindControl("SubReportTOSCl", false);
                    if (subreportTOS != null)
                        subreportTOS.BeforePrint -= SubreportTOS_BeforePrint;

                    DevExpress.XtraReports.UI.SubBand subBandTOSClosing = (DevExpress.XtraReports.UI.SubBand)(object)this.rpt.FindControl("SubBandReportTOSClosing", false);
                    if (subBandTOSClosing != null)
                        subBandTOSClosing.BeforePrint -= SubBandTOSClosing_BeforePrint;

                    DevExpress.XtraReports.UI.SubBand subBandAgreement = (DevExpress.XtraReports.UI.SubBand)(object)this.rpt.FindControl("SubBandReportAgreement", false);
                    if (subBandAgreement != null)
                        subBandAgreement.BeforePrint -= SubBandAgreement_BeforePrint;

                    DevExpress.XtraReports.UI.XRPanel panelFooterInformazioni = (DevExpress.XtraReports.UI.XRPanel)(object)this.rpt.FindControl("PanelFooterInformazioni", false);
                    if (panelFooterInformazioni != null)
                        panelFooterInformazioni.BeforePrint -= PanelFooterInformazioni_BeforePrint;

                    DevExpress.XtraReports.UI.XRPanel panelHeaderInformazioni = (DevExpress.XtraReports.UI.XRPanel)(object)this.rpt.FindControl("PanelHeaderInformazioni", false);
                    if (panelHeaderInformazioni != null)
                        panelHeaderInformazioni.BeforePrint -= PanelHeaderInformazioni_BeforePrint;

                    // After this the report is disposed, so callers must not use Rpt afterwards.
                    this.rpt.Dispose();
                    this.rpt = null;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04663", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Cancels the report footer when it would have nothing to show. That is the case when no
        /// total of any kind is enabled, there is no closing text, terms of sale are either off or
        /// placed at Top, and there is no agreement file. If any one of these conditions fails, the
        /// footer prints. For example, every flag false with no agreement file cancels it, and
        /// adding an agreement file brings it back.
        /// </summary>
        private void ReportFooter_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                if (!this._reportUtils.prt.SettingsOfferta.HasTotaleWithRights && !this._reportUtils.prt.SettingsOfferta.HasTotaleIvatoWithRights && !this._reportUtils.prt.SettingsOfferta.HasTotaleTecnico && !this._reportUtils.prt.SettingsOfferta.HasTotaliZoneWithRights && !this._reportUtils.prt.SettingsOfferta.HasTestoChiusura && (!this._reportUtils.prt.SettingsOfferta.HasCondizioniVendita || this._reportUtils.prt.SettingsOfferta.TOSPositionField == TOSPosition.Top) && this._reportUtils.prt.AgreementFile == null)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04664", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Same subreport pattern for the first-page subreport: a one-item list with the current
        /// row, the REPX override, the events object, and then ReportSource.
        /// </summary>
        private void SubreportPage1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRSubreport controlSubreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)controlSubreport.Report.GetCurrentRow();
                List<iQuoteReport.Structure.RptOffertaDataSource> ds = new List<iQuoteReport.Structure.RptOffertaDataSource>();
                ds.Add(currentRow);
                RptOffertaPage1 subReport = new RptOffertaPage1 { DataSource = ds };
                this._reportUtils.OverrideReportLayout("RPTOFFERTAPAGE1.REPX", subReport);

                RptOffertaPage1Eventi subReportPage1 = new RptOffertaPage1Eventi(subReport, this._reportUtils);

                controlSubreport.ReportSource = subReport;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04665", "", ex, 1, true);
            }
        }

        /// <summary>
        /// With no Rtf2, the table's first row is hidden. With Rtf2 present and the image not meant
        /// for the first page, the whole table is cancelled while the document still has zero
        /// pages.
        /// </summary>
        private void TableConImmagine2_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable TableConImmagine2 = (DevExpress.XtraReports.UI.XRTable)sender;
                if (string.IsNullOrEmpty(this._reportUtils.prt.Rtf2))
                    TableConImmagine2.Rows[0].Visible = false;
                else
                {
                    if (!this._reportUtils.prt.SettingsOfferta.HasImg2PrimaPagina)
                    {
                        if (this.rpt.PrintingSystem.Document.PageCount == 0)
                            e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04666", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Same rule as TableConImmagine2_BeforePrint, driven by Rtf1 and HasImg1PrimaPagina.
        /// </summary>
        private void TableConImmagine1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable TableConImmagine1 = (DevExpress.XtraReports.UI.XRTable)sender;
                if (string.IsNullOrEmpty(this._reportUtils.prt.Rtf1))
                    TableConImmagine1.Rows[0].Visible = false;
                else
                {
                    if (!this._reportUtils.prt.SettingsOfferta.HasImg1PrimaPagina)
                    {
                        if (this.rpt.PrintingSystem.Document.PageCount == 0)
                            e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04667", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Runs before any band prints and walks every band, first the controls of its sub-bands
        /// and then its own controls. Each control goes to AnalizeControl with the two colors.
        /// ColorTranslator.FromHtml accepts HTML color strings such as "#RRGGBB"; a string it
        /// cannot parse throws, the catch logs it, and no control is restyled.
        /// </summary>
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color Colore = ColorTranslator.FromHtml(this._reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                Color ColoreSfondo = ColorTranslator.FromHtml(this._reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);

                RptOffertaTestata rptOfferta = (RptOffertaTestata)sender;
                foreach (DevExpress.XtraReports.UI.Band b in rptOfferta.Bands)
                {
                    foreach (DevExpress.XtraReports.UI.SubBand sb in b.SubBands)
                    {
                        foreach (DevExpress.XtraReports.UI.XRControl ctr in sb.Controls)
                        {
                            AnalizeControl(ctr, Colore, ColoreSfondo);
                        }
                    }

                    // Enumerating a band yields its direct controls; nested ones are reached
                    // through AnalizeControl's own recursion.
                    foreach (DevExpress.XtraReports.UI.XRControl ctr in b)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }

                    // When there is no first page and the terms of sale are not placed at Top, the
                    // page footer is kept off pages that carry the report header. The test does
                    // not depend on the band, so it gives the same result on every pass of the
                    // loop.
                    if (!this._reportUtils.prt.SettingsOfferta.HasFirstPage && (!this._reportUtils.prt.SettingsOfferta.HasCondizioniVendita || this._reportUtils.prt.SettingsOfferta.TOSPositionField == TOSPosition.Bottom))
                    {
                        DevExpress.XtraReports.UI.PageFooterBand PageFooter = (DevExpress.XtraReports.UI.PageFooterBand)(object)this.rpt.FindControl("PageFooter", false);
                        PageFooter.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportHeader;
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04670", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Applies the configured font, then localizes captions: a control whose Tag is not empty
        /// gets its Text from GetEtichetta, using that Tag as the key. Tables are handled cell by
        /// cell, and the direct child controls of each cell are styled and localized too. Panels
        /// are walked recursively so nested controls get the same treatment. Types are compared
        /// exactly, so subclasses of XRTable or XRPanel take the plain-control path.
        /// </summary>
        private void AnalizeControl(DevExpress.XtraReports.UI.XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {
                this._reportUtils.SetFont(control, this._reportUtils.prt.SettingsOfferta.Font);
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
                {
                    DevExpress.XtraReports.UI.XRTable Tab = (DevExpress.XtraReports.UI.XRTable)(object)control;
                    foreach (DevExpress.XtraReports.UI.XRTableRow tr in Tab)
                    {
                        foreach (DevExpress.XtraReports.UI.XRTableCell tc in tr)
                        {
                            SetVisibleState(tc, Colore, ColoreSfondo);

                            // The Tag is used as a label key, and cells with an empty Tag keep
                            // their designer text.
                            if (!(String.IsNullOrEmpty(tc.Tag.ToString())))
                                tc.Text = this._reportUtils.GetEtichetta(tc.Tag.ToString(), this._reportUtils.Culture);

                            foreach (DevExpress.XtraReports.UI.XRControl ctr in tc)
                            {
                                SetVisibleState(ctr, Colore, ColoreSfondo);

                                if (!(String.IsNullOrEmpty(ctr.Tag.ToString())))
                                    ctr.Text = this._reportUtils.GetEtichetta(ctr.Tag.ToString(), this._reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    if (!(String.IsNullOrEmpty(control.Tag?.ToString())))
                    {
                        control.Text = this._reportUtils.GetEtichetta(control.Tag.ToString(), this._reportUtils.Culture);

                        // For each tagged control, a new IQuoteContext is built for the tenant in
                        // prt.TenantName, only to read ForcePositionLabelInReport.
                        velsaVex.DAL.IQuoteContext context = new velsaVex.DAL.IQuoteContext(false, 300, this._reportUtils.prt.TenantName);
                        bool forceIntoPositionLabel = context.ForcePositionLabelInReport;
                        // The caption is shortened to "Pos." only when the localized position
                        // caption comes out as exactly "Item" and the tenant flag is set; any
                        // other translation is kept.
                        if (control.Tag?.ToString() == "RPT_Position" && control.Text == "Item" && forceIntoPositionLabel)
                            control.Text = "Pos.";
                    }

                }

                // Outside tables, the text is set first and SetVisibleState second, so the
                // column-heading blanking there applies after localization.
                SetVisibleState(control, Colore, ColoreSfondo);

                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
                {
                    DevExpress.XtraReports.UI.XRPanel Panel = (DevExpress.XtraReports.UI.XRPanel)(object)control;
                    foreach (DevExpress.XtraReports.UI.XRControl ctr in Panel.Controls)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04671", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Styles each control by its name, using two switches. The first colors lines with the
        /// line color and gives header and footer text controls that color as their border,
        /// shrinking their text first when autoscale is on. It also fills the header and
        /// information panels with the background color, and colors and hides xrLine1. The second
        /// switch blanks a column heading when every setting that would show that column is off.
        /// Names are matched exactly and case-sensitively, so renaming a control in the designer
        /// drops it from this styling.
        /// </summary>
        private void SetVisibleState(DevExpress.XtraReports.UI.XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    // "XrLine2" starts with a capital letter, unlike the other line names, and
                    // must match the control's name as it stands.
                    case "XrLine2":
                    case "xrLine3":
                    case "xrLine4":
                    case "xrLine5":
                    case "xrLine6":
                    case "xrLine7":
                    case "xrLine8":
                    case "xrLine9":
                    case "xrLine10":
                    case "xrLine11":
                    case "LineaHeader1":
                    case "LineaHeader2":
                    case "xrLineEndItem":
                    case "xrLineOpenPage":
                        ctr.ForeColor = Colore;
                        break;

                    case "TestoItem":
                    case "TestoModel":
                    case "TestoDescription":
                    case "TestoQuantity":
                    case "TestoUnitPrice":
                    case "TestoTotal":
                    case "TestoOffertaHeader":
                    case "TestoOffertaFooter":
                    case "LabelCodiceOfferta":
                    case "LabelCodiceHeader":
                    case "LabelCodiceFooter":
                    case "TestoDataFooter":
                    case "TestoDataHeader":
                    case "LabelDataModificaFooter":
                    case "LabelDataModificaHeader":
                    case "TestoPaginaFooter":
                    case "TestoPaginaHeader":
                    case "PageInfoPagineFooter":
                    case "PageInfoPagineHeader":
                        if (this._reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                        {
                            // Autoscale runs before the border color is set and changes only the
                            // font size, never the text.
                            AutoscaleControlText(ctr);
                        }
                        ctr.BorderColor = Colore;
                        break;

                    case "PanelHeaderInformazioni":
                    case "PanelFooterInformazioni":
                    case "PanelHeader":
                        ctr.BackColor = ColoreSfondo;
                        break;

                    case "xrLine1":
                        ctr.ForeColor = Colore;
                        ctr.Visible = false;
                        break;
                }

                switch (ctr.Name)
                {
                    case "TestoItem":
                        DevExpress.XtraReports.UI.XRLabel TestoItem = ctr as DevExpress.XtraReports.UI.XRLabel;
                        // For example, with neither position setting on, the Item heading prints
                        // empty while the label itself stays in place.
                        if (!this._reportUtils.prt.SettingsOfferta.HasPosizione && !this._reportUtils.prt.SettingsOfferta.HasPosizioneAcc)
                            TestoItem.Text = "";
                        break;

                    case "TestoModel":
                        DevExpress.XtraReports.UI.XRLabel TestoModel = ctr as DevExpress.XtraReports.UI.XRLabel;
                        if (!this._reportUtils.prt.SettingsOfferta.HasModello && !this._reportUtils.prt.SettingsOfferta.HasModelloAcc)
                            TestoModel.Text = "";
                        break;

                    case "TestoDescription":
                        DevExpress.XtraReports.UI.XRLabel TestoDescription = ctr as DevExpress.XtraReports.UI.XRLabel;
                        // The description heading is blanked only when all four settings are off:
                        // HasDescrizBreve, HasDescrizCompleta and their Acc variants.
                        if (!this._reportUtils.prt.SettingsOfferta.HasDescrizBreve && !this._reportUtils.prt.SettingsOfferta.HasDescrizCompleta && !this._reportUtils.prt.SettingsOfferta.HasDescrizBreveAcc && !this._reportUtils.prt.SettingsOfferta.HasDescrizCompletaAcc)
                            TestoDescription.Text = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04672", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Fills the row subreport only when the offer has child rows and GetOnlyZoneFirstLevel
        /// returns at least one top-level entry. Otherwise ReportSource is set to null, so nothing
        /// prints there. That includes a null result, which GetOnlyZoneFirstLevel returns after
        /// logging a failure.
        /// </summary>
        private void SubreportSubRighe1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRSubreport controlSubreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
                iQuoteReport.Structure.RptOffertaDataSource currentRow = (iQuoteReport.Structure.RptOffertaDataSource)controlSubreport.Report.GetCurrentRow();
                if (currentRow.Offerta.Childrens != null && currentRow.Offerta.Childrens.Count > 0)
                {
                    List<velsaVex.Models.OffertaRiga> rigaTop = GetOnlyZoneFirstLevel(currentRow.Offerta);
                    if (rigaTop != null && rigaTop.Count > 0)
                    {
                        RptOffertaSubRighe1 subReport = new RptOffertaSubRighe1 { DataSource = rigaTop };
                        this._reportUtils.OverrideReportLayout("RPTOFFERTASUBRIGHE1.REPX", subReport);
                        // The subreport takes the root report's ImageFolder value. Both reports
                        // must define a parameter of that name, or the lookup fails into the
                        // catch.
                        subReport.Parameters["ImageFolder"].Value = controlSubreport.RootReport.Parameters["ImageFolder"].Value;
                        RptOffertaSubRighe1Eventi subReportSubRighe1 = new RptOffertaSubRighe1Eventi(subReport, this._reportUtils, false);

                        controlSubreport.ReportSource = subReport;
                    }
                    else
                        controlSubreport.ReportSource = null;
                }
                else
                    controlSubreport.ReportSource = null;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04673", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Picks the date to show: the date chosen on _reportUtils when one is set, otherwise the
        /// offer's DataModifica, which falls back to DateTime's default value when null. The date
        /// is then written as dd/MM/yyyy when that format is forced, or else with the short date
        /// pattern of the offer language's culture.
        /// </summary>
        private void LabelDataModifica_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel labelDataModifica = (DevExpress.XtraReports.UI.XRLabel)sender;
                DateTime time = (this._reportUtils.OffertaReportChoosenDateTime.HasValue) ? this._reportUtils.OffertaReportChoosenDateTime.GetValueOrDefault() : ((iQuoteReport.Structure.RptOffertaDataSource)labelDataModifica.Report.GetCurrentRow()).Offerta.DataModifica.GetValueOrDefault();
                if (this._reportUtils.prt.SettingsOfferta.HasForceDDMMYYYYDateFormat)
                    labelDataModifica.Text = time.ToString("dd/MM/yyyy");
                else
                {
                    // Se non si vuole la data nel formato predefinito, si cerca di applicare il formato della lingua dell'offerta
                    CultureInfo cultureInfo = null;
                    try
                    {
                        // Any failure in this lookup, including a missing language on the offer,
                        // falls to the catch below. A null Lcid becomes 1033 without raising an
                        // exception.
                        cultureInfo = CultureInfo.GetCultureInfo(((iQuoteReport.Structure.RptOffertaDataSource)labelDataModifica.Report.GetCurrentRow()).Offerta.RifLanguage.Lcid.GetValueOrDefault(1033));
                    }
                    catch
                    {
                        // Se la CultureInfo non esiste, si usa il formato en-US
                        cultureInfo = CultureInfo.GetCultureInfo(1033);
                    }

                    // Se la CultureInfo è valida, si applica il relativo ShortDatePattern, altrimenti DD/MM/YYYY
                    if (cultureInfo != null && cultureInfo.DateTimeFormat != null && cultureInfo.DateTimeFormat.ShortDatePattern != null)
                        labelDataModifica.Text = time.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
                    else
                        labelDataModifica.Text = time.ToString("dd/MM/yyyy");
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04674", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Builds the list shown as the top level of the row subreport. Area rows are kept, in
        /// order, only when they have children and IsReportHidden returns false for them. Every
        /// other row that is not hidden goes under one synthetic area labeled with the localized
        /// "WIN_EmptyZone" text. That area is appended last, and only if it received at least one
        /// row. For example, children [area A with two rows, row X, area B with none, row Y] give
        /// [A, empty zone holding X and Y] when nothing is hidden.
        /// </summary>
        private List<velsaVex.Models.OffertaRiga> GetOnlyZoneFirstLevel(velsaVex.Models.OffertaTestata Off)
        {
            try
            {
                List<velsaVex.Models.OffertaRiga> rigaTop = new List<velsaVex.Models.OffertaRiga>();
                // The synthetic area links back to the offer through RifIdOfferta and its Id.
                // Off?.Id tolerates a null offer, but the loop below then throws into the catch.
                velsaVex.Models.OffertaRiga rigaEmptyZone = new velsaVex.Models.OffertaRiga()
                {
                    DescrizBreve = _reportUtils.GetEtichetta("WIN_EmptyZone", this._reportUtils.Culture),
                    Tipo = velsaVex.Models.RowType.Area,
                    Childrens = new List<velsaVex.Models.OffertaRiga>(),
                    RifIdOfferta = Off,
                    RifIdOfferta_Id = Off?.Id,
                };
                // The five display settings are read once and passed to IsReportHidden for every
                // row.
                bool hasArtEsistenti = this._reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArtOpzionali = this._reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArtAlternativi = this._reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = this._reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = this._reportUtils.prt.SettingsOfferta.HasNote;
                foreach (velsaVex.Models.OffertaRiga item in Off.Childrens)
                {
                    if (item.TipoRigaGenerico == velsaVex.Models.RowType.Area)
                    {
                        // The last IsReportHidden argument is true for area rows and false for all
                        // other rows.
                        if (item.Childrens != null && item.Childrens.Count > 0 && !item.IsReportHidden(hasArtEsistenti, hasArtOpzionali, hasArtAlternativi, hasCostiAggiuntivi, hasNote, true))
                            rigaTop.Add(item);
                    }
                    else
                    {
                        if (!item.IsReportHidden(hasArtEsistenti, hasArtOpzionali, hasArtAlternativi, hasCostiAggiuntivi, hasNote, false))
                            rigaEmptyZone.Childrens.Add(item);
                    }
                }
                if (rigaEmptyZone.Childrens.Count > 0)
                    rigaTop.Add(rigaEmptyZone);

                return rigaTop;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04675", "", ex, 1, true);
                // On any failure the method logs and returns null, which the caller handles like
                // an empty list by clearing ReportSource.
                return null;
            }
        }

        /// <summary>
        /// Shrinks the control's font in steps of 0.1 until MeasureTextWidthPixels, measured in the
        /// root report's unit, reports that the text fits the control's width. For example, text
        /// too wide for a 100-unit label at size 10 is tried at 9.9, 9.8 and so on, stopping at the
        /// first size whose measure is 100 or less. Word wrap is turned off first so the text is
        /// measured on a single line.
        /// </summary>
        protected override void AutoscaleControlText(DevExpress.XtraReports.UI.XRControl control)
        {
            try
            {
                float controlWdith = control.SizeF.Width;
                float controlHeight = control.HeightF;
                control.WordWrap = false;
                while (MeasureTextWidthPixels(((DevExpress.XtraReports.UI.XtraReport)(object)control.Report.Report).ReportUnit, control.Text, (System.Drawing.Font)control.Font) > controlWdith)
                {
                    control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, (control.Font.Size - (float)0.1), control.Font.Style);
                }
                // The height read before the loop is written back, so the control keeps its layout
                // height after the font changes.
                control.HeightF = controlHeight;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("04697", "", ex, 1, true);
            }
        }
    }
}
