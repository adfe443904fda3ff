/*
 * Attaches BeforePrint handlers to named bands and controls of an RptOffertaTestata report, plus
 * an AfterPrint handler for the report itself. Each handler reads the print settings in
 * _reportUtils.prt.SettingsOfferta and does one of three things: cancels or hides its control,
 * fills in localised text, or builds a nested subreport from the parent's current data row. The
 * report-level BeforePrint walks every band to apply fonts, label texts and two configured colours
 * through ProcessControl and ApplyColors. After the document has been generated, AfterPrint scans
 * the pages and hides the foot_y line on every page that lacks a PageDesc label. Dispose detaches
 * the control handlers, disposes the report and clears the field, so no handler should run after
 * it.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraReports.UI;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Utils = iQuoteReport.Structure.Utils;

namespace ArticleImport
{

    /// <summary>
    /// Drives one RptOffertaTestata instance. The _reportUtils object used by every handler is not
    /// declared here; it comes from the RptBaseEventi base, which receives the Utils passed to the
    /// constructor.
    /// </summary>
    internal class OfferReportEvents : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report whose events are handled. It is set once in the constructor and set to null
        /// by Dispose after the report has been disposed, so OfferReport returns null from then on.
        /// </summary>
        private RptOffertaTestata reportOfferta;
        public RptOffertaTestata OfferReport { get { return reportOfferta; } }

        /// <summary>
        /// Stores the report, hooks its own print events, then looks up each control by name and
        /// attaches a handler only when the lookup finds something. A layout without a given
        /// control therefore just runs without that handler. Because each result is cast
        /// explicitly, a control with a matching name but a different type throws; the catch logs
        /// it, and every control after that point stays unwired.
        /// </summary>
        public OfferReportEvents(RptOffertaTestata report, Utils utils) : base(utils)
        {

            try
            {
                reportOfferta = report;

                // Report-level BeforePrint applies fonts, colours and labels to all bands before
                // any band content is produced.
                reportOfferta.BeforePrint += new BeforePrintEventHandler(RptOffertaTestata_BeforePrint);

                // AfterPrint runs after the pages exist, which is why it can inspect and hide
                // individual rendered bricks.
                reportOfferta.AfterPrint += RptOffertaTestata_AfterPrint;


                // The report footer can be cancelled as a whole by Item_BeforePrint when none of
                // its content is enabled.
                ReportFooterBand footerBand = (ReportFooterBand)reportOfferta.FindControl("ReportFooter", false);
                if (footerBand != null)
                {
                    footerBand.BeforePrint += Item_BeforePrint;
                }

                // The contract subreport is shown or hidden depending on whether an agreement file
                // is present.
                XRSubreport subReportContratto = (XRSubreport)reportOfferta.FindControl("OffertaContratto", false);
                if (subReportContratto != null)
                {
                    subReportContratto.BeforePrint += SubReportContratto_BeforePrint;
                }

                XRSubreport subReportPage1 = (XRSubreport)reportOfferta.FindControl("OffertaPage1", false);
                if (subReportPage1 != null)
                {
                    subReportPage1.BeforePrint += SubReportPage1_BeforePrint;
                }

                // The subreport's BeforePrint builds a fresh RptOffertaTOS for the current row
                // every time it prints.
                XRSubreport subReportTOS = (XRSubreport)reportOfferta.FindControl("OffertaTOS", false);
                if (subReportTOS != null)
                {
                    subReportTOS.BeforePrint += SubReportTOS_BeforePrint;
                }

                XRSubreport subReportFooter = (XRSubreport)reportOfferta.FindControl("OffertaFooter", false);
                if (subReportFooter != null)
                {
                    subReportFooter.BeforePrint += SubReportFooter_BeforePrint;
                }

                // Both rich-text tables get their own handler, because each one checks a different
                // text and image flag.
                XRTable tableRtf1 = (XRTable)reportOfferta.FindControl("tableRtf1", false);
                if (tableRtf1 != null)
                {
                    tableRtf1.BeforePrint += TableRtf1_BeforePrint;
                }

                XRTable tableRtf2 = (XRTable)reportOfferta.FindControl("tableRtf2", false);
                if (tableRtf2 != null)
                {
                    tableRtf2.BeforePrint += TableRtf2_BeforePrint;
                }

                XRRichText richTextBox1 = (XRRichText)reportOfferta.FindControl("richTextBox1", false);
                if (richTextBox1 != null)
                {
                    richTextBox1.BeforePrint += RichText1_BeforePrint;
                }

                XRRichText richTextBox2 = (XRRichText)reportOfferta.FindControl("richTextBox2", false);
                if (richTextBox2 != null)
                {
                    richTextBox2.BeforePrint += RichText2_BeforePrint;
                }

                // descNumOfferta1 and descNumOfferta2 share DescNumOff_BeforePrint, so both labels
                // always show the same number string.
                XRLabel descNumOfferta1 = (XRLabel)reportOfferta.FindControl("descNumOfferta1", false);
                if (descNumOfferta1 != null)
                {
                    descNumOfferta1.BeforePrint += DescNumOff_BeforePrint;
                }

                XRLabel descNumOfferta2 = (XRLabel)reportOfferta.FindControl("descNumOfferta2", false);
                if (descNumOfferta2 != null)
                {
                    descNumOfferta2.BeforePrint += DescNumOff_BeforePrint;
                }

                // Both date labels share DescData_BeforePrint and show the same formatted date.
                XRLabel descData1 = (XRLabel)reportOfferta.FindControl("descData1", false);
                if (descData1 != null)
                {
                    descData1.BeforePrint += DescData_BeforePrint;
                }

                XRLabel descData2 = (XRLabel)reportOfferta.FindControl("descData2", false);
                if (descData2 != null)
                {
                    descData2.BeforePrint += DescData_BeforePrint;
                }

                // Page-info controls receive a localised format string; the page numbers
                // themselves are filled in by the control.
                XRPageInfo labelPagina1 = (XRPageInfo)reportOfferta.FindControl("LabelPagina1", false);
                if (labelPagina1 != null)
                {
                    labelPagina1.BeforePrint += LabelPagina_BeforePrint;
                }

                XRPageInfo labelPagina2 = (XRPageInfo)reportOfferta.FindControl("LabelPagina2", false);
                if (labelPagina2 != null)
                {
                    labelPagina2.BeforePrint += LabelPagina_BeforePrint;
                }

                // The rows subreport is rebuilt from the filtered child rows of the current record
                // each time it prints.
                XRSubreport subReportRighe = (XRSubreport)reportOfferta.FindControl("OffertaRighe1", false);
                if (subReportRighe != null)
                {
                    subReportRighe.BeforePrint += SubReportRighe_BeforePrint;
                }

                // sbContTOS1 is governed by the inline-TOS settings.
                SubBand sbTOS1 = (SubBand)reportOfferta.FindControl("sbContTOS1", false);
                if (sbTOS1 != null)
                {
                    sbTOS1.BeforePrint += SbTOS_BeforePrint;
                }

                // Despite its name, sbContTOS2 is governed by SbContratto_BeforePrint, which
                // depends only on whether an agreement file is present.
                SubBand sbTOS2 = (SubBand)reportOfferta.FindControl("sbContTOS2", false);
                if (sbTOS2 != null)
                {
                    sbTOS2.BeforePrint += SbContratto_BeforePrint;
                }

                // The descTotCli and Panel_ImmagineAccordo panels use opposite conditions on
                // PageInformationLocation, so at most one of them prints once pages exist.
                XRPanel panel1 = (XRPanel)reportOfferta.FindControl("descTotCli", false);
                if (panel1 != null)
                {
                    panel1.BeforePrint += Panel1_BeforePrint;
                }

                XRPanel panelLogoAccordo = (XRPanel)reportOfferta.FindControl("Panel_ImmagineAccordo", false);
                if (panelLogoAccordo != null)
                {
                    panelLogoAccordo.BeforePrint += PanelLogoAccordo_BeforePrint;
                }
            }
            catch (Exception ex)
            {
                // Wiring errors are logged rather than rethrown, so the report can still print
                // with whatever handlers were attached before the failure.
                WriteLog wr = new WriteLog();
                wr.WriteToLog("RptOffertaTestata - Form1 - init ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di pagina AfterPrint
        /// </summary>
        private void RptOffertaTestata_AfterPrint(object sender, EventArgs e)
        {
            // The first pass records the zero-based indices of pages holding a label brick owned
            // by the control named PageDesc. For example, with four pages and PageDesc rendered on
            // pages 1 and 2, the list becomes {1, 2}, and the second pass then hides foot_y on
            // pages 0 and 3.
            List<int> visiblePagesNumber = new List<int> { };
            int visiblePageNo = 0;
            for (; visiblePageNo < reportOfferta.PrintingSystem.Document.Pages.Count; visiblePageNo++)
            {
                // NestedBrickIterator also descends into container bricks, so labels placed inside
                // panels or subreports are found too.
                NestedBrickIterator iterator = new NestedBrickIterator(reportOfferta.PrintingSystem.Document.Pages[visiblePageNo].InnerBricks);
                while (iterator.MoveNext())
                {
                    // This is an exact type comparison, so bricks of types derived from LabelBrick
                    // are not examined.
                    if (iterator.CurrentBrick.GetType() == typeof(LabelBrick))
                    {
                        var currentBrick = (iterator.CurrentBrick as VisualBrick);
                        if (currentBrick != null)
                        {
                            var controlName = ((currentBrick.BrickOwner as XRLabel).Name);
                            if (controlName == "PageDesc")
                            {
                                if (!visiblePagesNumber.Contains(visiblePageNo))
                                {
                                    visiblePagesNumber.Add(visiblePageNo);

                                    break;//Trovato - esco dal while
                                }
                            }
                        }
                    }
                }
            }
            // The second pass walks every brick of every page again and hides the foot_y line on
            // each page whose index was not collected above.
            for (int pageNo = 0; pageNo < reportOfferta.PrintingSystem.Document.Pages.Count; pageNo++)
            {
                NestedBrickIterator iterator = new NestedBrickIterator(reportOfferta.PrintingSystem.Document.Pages[pageNo].InnerBricks);
                while (iterator.MoveNext())
                {
                    var currentBrick = iterator.CurrentBrick as VisualBrick;
                    if (currentBrick != null)
                    {
                        var controlListaLine = currentBrick.BrickOwner as XRLine;
                        if (controlListaLine != null)
                        {
                            if (controlListaLine.Name == "foot_y")
                            {
                                if (!visiblePagesNumber.Contains(pageNo))
                                {
                                    // Only this rendered brick in the generated document is
                                    // hidden; the layout and the XRLine control itself are
                                    // unchanged.
                                    currentBrick.IsVisible = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evento handler push di pagina BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RptOffertaTestata_BeforePrint(Object sender, CancelEventArgs e)
        {
            // Both colours are parsed from HTML colour strings before any control is touched. A
            // value that ColorTranslator.FromHtml cannot parse throws, and the catch then skips
            // fonts, colours and labels for the whole report.
            try
            {
                System.Drawing.Color colLinea = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                System.Drawing.Color colTitoli = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);
                // Aggiorna il colore delle linee
                foreach (Band band in ((RptOffertaTestata)sender).Bands)
                {
                    // The controls of sub-bands are processed first, then the band's own direct
                    // children.
                    foreach (XRControl item in band.SubBands)
                    {
                        foreach (var control in item.Controls)
                        {
                            ProcessControl((XRControl)control, colLinea, colTitoli);
                        }
                    }
                    foreach (XRControl control in band)
                    {
                        ProcessControl(control, colLinea, colTitoli);
                    }

                    //cancello footer con TOS se richiesto conteggio 1 prima pagina
                    if (!_reportUtils.prt.SettingsOfferta.HasFirstPage)
                    {
                        // This runs inside the band loop but depends only on settings, so it gives
                        // the same result for every band. When there is no first page and TOS is
                        // either disabled or placed at the bottom, the FootPageReport page footer
                        // is set to NotWithReportHeader.
                        if (!_reportUtils.prt.SettingsOfferta.HasCondizioniVendita || _reportUtils.prt.SettingsOfferta.TOSPositionField == Utils.TOSPosition.Bottom)
                        {
                            var pageBandBottom = (PageFooterBand)this.reportOfferta.FindControl("FootPageReport", false);
                            pageBandBottom.PrintOn = PrintOnPages.NotWithReportHeader;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare le impostazioni di stampa - Colore riga !", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Metodo di acquisizione dei font e applicazione di colori da stampa report
        /// </summary>
        /// <param name="control"></param>
        /// <param name="colLinea"></param>
        /// <param name="colTitoli"></param>
        private void ProcessControl(XRControl control, System.Drawing.Color colLinea, System.Drawing.Color colTitoli)
        {
            // Sets the configured font, replaces the text of tagged controls with the label looked
            // up from their Tag, applies colours, and recurses into panels. The try/catch is per
            // control, so a failure on one control is logged while its siblings in the caller's
            // loop are still processed.
            try
            {
                // Acquisizione font
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);

                // The switch matches the exact runtime type, so only XRTable itself takes the
                // table path; every other control goes to the default branch.
                switch (control.GetType())
                {
                    case Type t when t == typeof(XRTable):
                        foreach (XRTableRow row in (XRTable)control)
                        {
                            foreach (XRTableCell cell in row)
                            {
                                ApplyColors(cell, colLinea, colTitoli);
                                // In a table, each cell's Tag is used as a label key, and the cell
                                // text is replaced with the localised label.
                                if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                                {
                                    cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                                }
                                // Controls placed inside a cell get colours and labels here, one
                                // level deep, without the full ProcessControl recursion that
                                // panels receive.
                                foreach (XRControl childControl in cell)
                                {

                                    ApplyColors(childControl, colLinea, colTitoli);
                                    if (!string.IsNullOrEmpty(childControl.Tag.ToString()))
                                    {
                                        childControl.Text = _reportUtils.GetEtichetta(childControl.Tag.ToString(), _reportUtils.Culture);
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        if (!string.IsNullOrEmpty(control.Tag?.ToString()))
                        {
                            // When HasTotaleTecnicoEsistenti is off, a control tagged HeaderTotal
                            // shows the HeaderTotCosti label instead of its own key.
                            if (control.Tag?.ToString() == "HeaderTotal" && !_reportUtils.prt.SettingsOfferta.HasTotaleTecnicoEsistenti)
                            {
                                control.Text = _reportUtils.GetEtichetta("HeaderTotCosti", _reportUtils.Culture);
                            }
                            else
                            {
                                control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                            }

                            // A new IQuoteContext is created for every tagged control, only to
                            // read the ForcePositionLabelInReport flag for the tenant.
                            IQuoteContext ctx = new IQuoteContext(false, 300, _reportUtils.prt.TenantName);
                            bool forcePositionText = ctx.ForcePositionLabelInReport;
                            // The short form replaces the text only when the looked-up label is
                            // exactly "Posizione:"; any other text for the LabelPosizione tag is
                            // left as it is.
                            if (control.Tag?.ToString() == "LabelPosizione" && control.Text == "Posizione:" && forcePositionText)
                                control.Text = "Pos.:";

                        }
                        break;
                }

                // Applica i colori ai tag specifici
                ApplyColors(control, colLinea, colTitoli);

                // Processa ricorsivamente i controlli figli
                if (control.GetType() == typeof(XRPanel))
                {
                    // Only controls whose exact type is XRPanel are recursed into, so panels
                    // nested at any depth get the same font, label and colour treatment.
                    foreach (XRControl childControl in ((XRPanel)control).Controls)
                    {
                        ProcessControl(childControl, colLinea, colTitoli);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare le impostazioni di stampa !", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Metodo applicazione colori
        /// </summary>
        /// <param name="control"></param>
        /// <param name="colLinea"></param>
        /// <param name="colTitoli"></param>
        private void ApplyColors(XRControl control, System.Drawing.Color colLinea, System.Drawing.Color colTitoli)
        {
            // Styling is chosen by control name alone. The first switch sets the foreground,
            // border or background colour; the second blanks column titles whose data is switched
            // off. A name such as titPage2 is handled by both switches.
            try
            {
                switch (control.Name)
                {
                    case "lblCliente":
                    case "lblArtic":
                    case "lblPrezzo":
                    case "lblTotRge":
                    case "lblSconto":
                    case "lblTotScon":
                    case "lblLeadTime":
                    case "lblIva":
                    case "lblQtaRes":
                    case "lblNote":
                    case "lblQtaRgeTit":
                    case "lblTotali":
                    case "xrPanel2":
                    case "foot_y":
                        // These names take the line colour as their foreground colour.
                        control.ForeColor = colLinea;
                        break;
                    case "TitoloPosizione":
                    case "TitoloModello":
                    case "TitoloDescrizione":
                    case "titPage2":
                    case "titPage3":
                    case "titPage4":
                    case "descNumOfferta1":
                    case "descNumOfferta2":
                    case "descData1":
                    case "descData2":
                    case "LabelPagina1":
                    case "LabelPagina2":
                        // Autoscale shrinks the font before the border colour is set, so long
                        // titles fit their original width on one line.
                        if (_reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                            AutoscaleControlText(control);
                        control.BorderColor = colLinea;
                        break;
                    case "xrPanel1":
                    case "descTotCli":
                    case "Panel_ImmagineAccordo":
                        // Panels and title areas take the title background colour.
                        control.BackColor = colTitoli;
                        break;
                    case "pageArg1":
                        control.ForeColor = colLinea;
                        // pageArg1 is coloured but always hidden, whatever the settings say.
                        control.Visible = false;
                        break;
                }

                switch (control.Name)
                {
                    case "titPage2":
                        var labelPos = control as XRLabel;
                        // The position column title is cleared only when both HasPosizione and
                        // HasPosizioneAcc are off; either one alone keeps it.
                        if (!_reportUtils.prt.SettingsOfferta.HasPosizione && !_reportUtils.prt.SettingsOfferta.HasPosizioneAcc)
                            labelPos.Text = "";
                        break;
                    case "titPage3":
                        var labelModel = control as XRLabel;
                        if (!_reportUtils.prt.SettingsOfferta.HasModello && !_reportUtils.prt.SettingsOfferta.HasModelloAcc)
                            labelModel.Text = "";
                        break;
                    case "titPage4":
                        var labelDescr = control as XRLabel;
                        // The description title is cleared only when all four description flags
                        // are off.
                        if (!_reportUtils.prt.SettingsOfferta.HasDescrizBreve && !_reportUtils.prt.SettingsOfferta.HasDescrizCompleta && !_reportUtils.prt.SettingsOfferta.HasDescrizBreveAcc && !_reportUtils.prt.SettingsOfferta.HasDescrizCompletaAcc)
                            labelDescr.Text = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare le impostazioni di stampa !", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di Subreport BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubReportContratto_BeforePrint(object sender, CancelEventArgs e)
        {
            // With no agreement file the subreport is hidden. Otherwise a single-row
            // RptOffertaPdfDocument is built from the parent's current row, given the
            // RptOffertaContratto layout override, and bound to the agreement body before being
            // assigned as the subreport source.
            try
            {
                XRSubreport subReport = (XRSubreport)sender;

                if (_reportUtils.prt.AgreementFile == null)
                {
                    subReport.Visible = false;
                }
                else
                {
                    subReport.Visible = true;
                    // GetCurrentRow returns the data object the parent report is printing, which
                    // is expected to be an RptOffertaDataSource; a different type makes the cast
                    // throw into the catch.
                    var currentRow = (RptOffertaDataSource)subReport.Report.GetCurrentRow();
                    // Wrapping the row in a one-element list makes the subreport print exactly
                    // once, for this record only.
                    var dataSource = new List<RptOffertaDataSource>
                    {
                        currentRow // Current row's data
                    };
                    var subReportDoc = new RptOffertaPdfDocument
                    {
                        DataSource = dataSource
                    };
                    // The layout override is applied before the binder is created, so the binder
                    // works on the layout that will actually print.
                    _reportUtils.OverrideReportLayout("RptOffertaContratto", subReportDoc);
                    PdfReportBinder prtSubOff1 = new PdfReportBinder(subReportDoc, _reportUtils, _reportUtils.prt.AgreementFile.Body, true);
                    // The source is assigned last, after layout and binding are complete.
                    subReport.ReportSource = subReportDoc;
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il sottoreport - Foglio Contratto ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di Subreport BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubReportPage1_BeforePrint(object sender, CancelEventArgs e)
        {
            // Same pattern as the contract subreport, without a visibility check: a one-row
            // RptOffertaPage1 gets the RptOffertaPage1 layout override and an
            // OffertaPageEventHandlers instance, then becomes the subreport's source.
            try
            {
                XRSubreport subReport = (XRSubreport)sender;
                var currentRow = (RptOffertaDataSource)subReport.Report.GetCurrentRow();
                var dataSource = new List<RptOffertaDataSource>
                {
                    currentRow // la riga corrente di dati
                };
                var subReportDoc = new RptOffertaPage1
                {
                    DataSource = dataSource
                };
                _reportUtils.OverrideReportLayout("RptOffertaPage1", subReportDoc);
                OffertaPageEventHandlers prtSubOff1 = new OffertaPageEventHandlers(subReportDoc, _reportUtils);
                subReport.ReportSource = subReportDoc;
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il sottoreport - Prima Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Builds a one-row RptOffertaTOS, gives it the subreport's parent container and the
        /// PdfPrt1_TOS layout, and attaches OffertaReportHandlers to it before assigning it as the
        /// source.
        /// </summary>
        void SubReportTOS_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subReport = (XRSubreport)sender;
                var currentRow = (RptOffertaDataSource)subReport.Report.GetCurrentRow();
                var dataSource = new List<RptOffertaDataSource>
                    {
                    currentRow // la riga corrente di dati
                    };
                var subReportDoc = new RptOffertaTOS
                {
                    DataSource = dataSource
                };

                // Contenitore must be set before the layout override and handlers are applied, so
                // they can reach the band that hosts the subreport.
                subReportDoc.Contenitore = subReport.Parent; //passo il contenitore escludendo la prima subband
                _reportUtils.OverrideReportLayout("PdfPrt1_TOS", subReportDoc);
                OffertaReportHandlers prt = new OffertaReportHandlers(subReportDoc, _reportUtils);
                subReport.ReportSource = subReportDoc;
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il sottoreport - Prima Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di BeforePrint di Subband TOS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SbTOS_BeforePrint(object sender, CancelEventArgs e)
        {
            // The sub-band is suppressed when TOS is disabled or its position is Pdf. In all other
            // cases it prints inline. Cancelling stops the band from printing this time, and
            // Visible = false hides it as well.
            if (!_reportUtils.prt.SettingsOfferta.HasCondizioniVendita || _reportUtils.prt.SettingsOfferta.TOSPositionField == Utils.TOSPosition.Pdf)
            {
                SubBand sbT = (SubBand)sender;
                sbT.Visible = false;
                e.Cancel = true; //salta la lettura righe

            }
        }

        /// <summary>
        /// Evento handler push di BeforePrint di Subband contratto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SbContratto_BeforePrint(object sender, CancelEventArgs e)
        {
            // The contract sub-band prints only when an agreement file is present; otherwise it is
            // hidden and cancelled.
            if (_reportUtils.prt.AgreementFile == null)
            {
                SubBand sbC = (SubBand)sender;
                sbC.Visible = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Evento handler push di BeforePrint footer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Item_BeforePrint(object sender, CancelEventArgs e)
        {
            // The report footer is skipped only when all of its possible contents are off: the
            // four total flags and the closing text are disabled, TOS is not printed inline, and
            // there is no agreement file. Any single one of these is enough to keep the footer.
            try
            {
                if (!_reportUtils.prt.SettingsOfferta.HasTotaleWithRights
                    && !_reportUtils.prt.SettingsOfferta.HasTotaleIvatoWithRights
                    && !_reportUtils.prt.SettingsOfferta.HasTotaleTecnico
                    && !_reportUtils.prt.SettingsOfferta.HasTotaliZoneWithRights
                    && !_reportUtils.prt.SettingsOfferta.HasTestoChiusura
                    && (!_reportUtils.prt.SettingsOfferta.HasCondizioniVendita || _reportUtils.prt.SettingsOfferta.TOSPositionField == Utils.TOSPosition.Pdf)
                    && _reportUtils.prt.AgreementFile == null)
                {
                    e.Cancel = true; //salta la lettura e visualizzazione del footer
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il footer del report", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di Subreport BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubReportFooter_BeforePrint(object sender, CancelEventArgs e)
        {
            // Builds a one-row RptOffertaFooter with the Footer layout override and a
            // FooterEventBinder, then assigns it as the subreport source.
            try
            {
                XRSubreport subReport = (XRSubreport)sender;
                var currentRow = (RptOffertaDataSource)subReport.Report.GetCurrentRow();
                var dataSource = new List<RptOffertaDataSource>
                {
                    currentRow // la riga corrente di dati
                };
                var subReportDoc = new RptOffertaFooter
                {
                    DataSource = dataSource
                };
                _reportUtils.OverrideReportLayout("Footer", subReportDoc);
                FooterEventBinder prtFoot = new FooterEventBinder(subReportDoc, _reportUtils);
                subReport.ReportSource = subReportDoc;

            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il sottoreport - Prima Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di tabella testo 1 BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableRtf1_BeforePrint(object sender, CancelEventArgs e)
        {
            // With no Rtf1 text, only the table's first row is hidden; the table itself still
            // prints. With text present and HasImg1PrimaPagina off, the table is cancelled while
            // the document still has zero pages.
            try
            {
                XRTable table = (XRTable)sender;
                if (string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                {
                    table.Rows[0].Visible = false;
                }
                else if (!_reportUtils.prt.SettingsOfferta.HasImg1PrimaPagina)
                {
                    if (this.reportOfferta.PrintingSystem.Document.PageCount == 0)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare la tabella - Prima Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di tabella testo 2 BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableRtf2_BeforePrint(object sender, CancelEventArgs e)
        {
            // Mirrors TableRtf1_BeforePrint, using Rtf2 and HasImg2PrimaPagina.
            try
            {
                XRTable table = (XRTable)sender;
                if (string.IsNullOrEmpty(_reportUtils.prt.Rtf2))
                {
                    table.Rows[0].Visible = false;
                }
                else if (!_reportUtils.prt.SettingsOfferta.HasImg2PrimaPagina)
                {
                    if (this.reportOfferta.PrintingSystem.Document.PageCount == 0)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare la tabella - Seconda Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di RichText1 BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichText1_BeforePrint(object sender, CancelEventArgs e)
        {
            // Loads the Rtf1 markup into the control and then replaces its tags using the current
            // row's Offerta. The order matters because the replacement works on the Rtf just
            // assigned. An empty Rtf1 leaves the control's designed content untouched.
            try
            {
                XRRichText richText = (XRRichText)sender;
                if (!string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                {
                    richText.Rtf = _reportUtils.prt.Rtf1; //Imposto testo rtf
                    ReplaceRtfTags(richText, ((RptOffertaDataSource)richText.Report.GetCurrentRow()).Offerta);
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il testo rtf - Prima Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di RichText2 BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RichText2_BeforePrint(object sender, CancelEventArgs e)
        {
            // Same as RichText1_BeforePrint, but with Rtf2.
            try
            {
                XRRichText richText = (XRRichText)sender;
                if (!string.IsNullOrEmpty(_reportUtils.prt.Rtf2))
                {
                    richText.Rtf = _reportUtils.prt.Rtf2; //Imposto testo rtf  
                    ReplaceRtfTags(richText, ((RptOffertaDataSource)richText.Report.GetCurrentRow()).Offerta);
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il testo rtf - Seconda Pagina ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di Desc BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DescNumOff_BeforePrint(object sender, CancelEventArgs e)
        {
            // Builds "label: number-rev" from the current row's Offerta. When Offerta is null the
            // method returns early and the label keeps its designed text.
            try
            {
                XRLabel labelPagina = (XRLabel)sender;
                var currentRow = (RptOffertaDataSource)labelPagina.Report.GetCurrentRow();
                if (currentRow.Offerta == null)
                    return;

                // ottengo l'etichetta in funzione del parametro
                var codLabelTipo = _reportUtils.prt.SettingsOfferta.OfferLabelField;
                // The label is picked by OfferLabelField. Ordine uses the DescLblOrdine label,
                // falling back to "Order". Custom uses the configured text, or empty when that is
                // null. Anything else uses the Offerta label, falling back to "Quote".
                var strLabel = codLabelTipo == Utils.CodeLabelFieldName.Ordine ? _reportUtils.GetEtichetta("DescLblOrdine", _reportUtils.Culture) ?? "Order" :
                               codLabelTipo == Utils.CodeLabelFieldName.Custom ? _reportUtils.prt.SettingsOfferta.OfferLabelCustomText ?? string.Empty :
                               _reportUtils.GetEtichetta("Offerta", _reportUtils.Culture) ?? "Quote";

                // Ensure rev is two digits
                var revText = currentRow.Offerta.RevSequenza.HasValue
                    ? (currentRow.Offerta.RevSequenza < 10 ? "0" + currentRow.Offerta.RevSequenza.ToString() : currentRow.Offerta.RevSequenza.ToString())
                    : "00";

                // The revision is padded to two digits: RevSequenza 3 gives "03", 12 gives "12",
                // and a null value gives "00".
                string sNumero;

                // In CodiceECrmId mode, Codice A100, revision 03 and CrmId X9 give "A100-03/X9";
                // an empty CrmId gives just "A100-03".
                if (_reportUtils.prt.SettingsOfferta.OfferCodeField == Utils.CodeFieldName.CodiceECrmId)
                {
                    string txt = currentRow.Offerta.CrmId;
                    sNumero = $"{currentRow.Offerta.Codice}-{revText}" + (!string.IsNullOrEmpty(txt) ? "/" + txt : "");
                }
                else
                {
                    // In other modes the number is CrmId-rev when OfferCodeField is CrmId,
                    // otherwise Codice-rev; for example, Codice A100 with revision 3 gives
                    // "A100-03".
                    sNumero = (_reportUtils.prt.SettingsOfferta.OfferCodeField == Utils.CodeFieldName.CrmId ? currentRow.Offerta.CrmId : currentRow.Offerta.Codice) + $"-{revText}";
                }

                // An empty label leaves only the number. Otherwise the result reads, for example,
                // "Quote: A100-03".
                labelPagina.Text = string.IsNullOrEmpty(strLabel) ? sNumero : strLabel + ": " + sNumero;

            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il valore giorno - Barra data ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di Data BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DescData_BeforePrint(object sender, CancelEventArgs e)
        {
            // Shows "label: date", with the label taken from DescLblDate or falling back to
            // "Date".
            try
            {
                XRLabel labelPagina = (XRLabel)sender;

                // Ottengo l'etichetta in funzione del parametro
                var etichetta = _reportUtils.GetEtichetta("DescLblDate", _reportUtils.Culture);
                if (etichetta == null)
                    etichetta = "Date";

                string sDescItem;
                // An explicitly chosen report date takes priority over the offer's DataModifica. A
                // null DataModifica becomes default(DateTime).
                DateTime effectiveDataModifica = _reportUtils.OffertaReportChoosenDateTime.HasValue
                    ? _reportUtils.OffertaReportChoosenDateTime.GetValueOrDefault()
                    : ((RptOffertaDataSource)labelPagina.Report.GetCurrentRow()).Offerta.DataModifica.GetValueOrDefault();

                // In a custom format string the "/" is a placeholder for the date separator of the
                // current thread culture, so the printed separator can differ from a slash.
                if (_reportUtils.prt.SettingsOfferta.HasForceDDMMYYYYDateFormat)
                    sDescItem = effectiveDataModifica.ToString("dd/MM/yyyy");
                else
                {
                    System.Globalization.CultureInfo culture = null;
                    try
                    {
                        // The culture comes from the offer language's LCID, and 1033 is used when
                        // the LCID is null. If the lookup throws, for an unknown LCID or a missing
                        // RifLanguage, the catch falls back to 1033.
                        culture = System.Globalization.CultureInfo.GetCultureInfo(((RptOffertaDataSource)labelPagina.Report.GetCurrentRow()).Offerta.RifLanguage.Lcid.GetValueOrDefault(1033));
                    }
                    catch
                    {
                        culture = System.Globalization.CultureInfo.GetCultureInfo(1033);
                    }
                    // The culture's short date pattern is used when one is available; a null
                    // pattern falls back to the fixed day/month/year pattern.
                    sDescItem = culture?.DateTimeFormat?.ShortDatePattern == null
                        ? effectiveDataModifica.ToString("dd/MM/yyyy") : effectiveDataModifica.ToString(culture?.DateTimeFormat.ShortDatePattern);
                }

                labelPagina.Text = etichetta + ": " + sDescItem;
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare la data", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di LabelPagina BeforePrint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LabelPagina_BeforePrint(object sender, CancelEventArgs e)
        {
            // XRPageInfo fills {0} and {1} itself according to its page-info kind, so with the
            // DescPagina label missing, the text reads like "Page 2 / 5".
            try
            {
                XRPageInfo labelPagina = (XRPageInfo)sender;
                var etichetta = _reportUtils.GetEtichetta("DescPagina", _reportUtils.Culture);
                if (etichetta == null)
                    etichetta = "Page";

                labelPagina.TextFormatString = etichetta + " {0} / {1}";
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare l etichetta di pagina", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Attaches a RptOffertaSubRighe1 built from the filtered rows of the current offer. When
        /// the offer has no children, or filtering yields nothing or null, the source is set to
        /// null and no rows print.
        /// </summary>
        void SubReportRighe_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRSubreport subReport = (XRSubreport)sender;
                var currentRow = (RptOffertaDataSource)subReport.Report.GetCurrentRow();


                if (currentRow.Offerta.Childrens != null && currentRow.Offerta.Childrens.Count > 0)
                {
                    // GetOffertaRighe returns null when it fails, and that case is handled the
                    // same way as an empty result.
                    var listaRigheArticoli = GetOffertaRighe(currentRow.Offerta); //Filtro per visibilità del corpo dell offerta

                    if (listaRigheArticoli != null && listaRigheArticoli.Count > 0)
                    {

                        var RptOffertaSubRighe1 = new RptOffertaSubRighe1
                        {
                            DataSource = listaRigheArticoli // Current row's data
                        };
                        _reportUtils.OverrideReportLayout("RptOffertaSubRighe1", RptOffertaSubRighe1);
                        // The idOff parameter is copied from the top-level report. It must exist
                        // in both reports, or the indexer lookup fails into the catch.
                        RptOffertaSubRighe1.Parameters["idOff"].Value = subReport.RootReport.Parameters["idOff"].Value;
                        // The formatter is attached after the layout override so that it works on
                        // the final layout of the rows subreport.
                        OfferLineTableFormatter prtSubOff1 = new OfferLineTableFormatter(RptOffertaSubRighe1, _reportUtils, false);
                        subReport.ReportSource = RptOffertaSubRighe1;
                    }
                    else
                        subReport.ReportSource = null; //nessun articolo da caricare
                }
                else
                {
                    subReport.ReportSource = null; //nessun articolo da caricare
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare il sottoreport righe dettaglio ", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Groups the offer's top-level rows for printing. Area rows that have children and are not
        /// hidden are kept as they are. Every other visible row is collected under one synthetic
        /// Area row, which is appended last. For example, [Area A with 2 rows, r1, empty Area B,
        /// r2] becomes [A, synthetic{r1, r2}]. Any exception is logged and null is returned.
        /// </summary>
        List<OffertaRiga> GetOffertaRighe(OffertaTestata offertaGen)
        {

            try
            {
                List<OffertaRiga> listaFinaleGen = new List<OffertaRiga>();

                // The synthetic group row is titled with the DescLblRgGenerici label, has quantity
                // 1, and is linked to the offer, so it formats like a real Area row.
                var figlioGenerico = new OffertaRiga
                {
                    DescrizBreve = _reportUtils.GetEtichetta("DescLblRgGenerici", _reportUtils.Culture),
                    Tipo = RowType.Area,
                    Childrens = new List<OffertaRiga>(),
                    RifIdOfferta = offertaGen,
                    RifIdOfferta_Id = offertaGen?.Id,
                    Quantita = 1
                };

                // Pre-calcola booleani per evitare accessi ripetuti ai properties
                bool hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                // The flags are read once before the loop and passed to IsReportHidden for every
                // row; the final argument is true for Area rows and false for the others.
                bool hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                foreach (var figlio in offertaGen.Childrens)
                {
                    // TipoRigaGenerico decides whether a row stands as its own group or goes into
                    // the synthetic one.
                    if (figlio.TipoRigaGenerico == RowType.Area)
                    {
                        if (figlio.Childrens != null && figlio.Childrens.Count > 0)
                        {
                            if (!figlio.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, true))
                            {
                                listaFinaleGen.Add(figlio);
                            }
                        }
                    }
                    else
                    {
                        if (!figlio.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                        {
                            figlioGenerico.Childrens.Add(figlio);
                        }
                    }
                }

                // The synthetic group is added only when it received at least one row, so an offer
                // made only of Areas gets no empty generic section.
                if (figlioGenerico.Childrens.Count > 0)
                {
                    listaFinaleGen.Add(figlioGenerico);
                }

                return listaFinaleGen;
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile caricare le Righe !", "", ex, 1, true);
                return null;
            }
        }

        /// <summary>
        /// Turns off word wrap, then lowers the font by 0.1 pt per step until the text, measured in
        /// the root report's unit, fits the original width. For example, a 10 pt title measuring
        /// 120 against a width of 100 is tried at 9.9, 9.8 and so on until it fits. Finally the
        /// height is set back to the value captured before shrinking.
        /// </summary>
        protected override void AutoscaleControlText(XRControl control)
        {
            try
            {
                float originalControlWidth = control.SizeF.Width;
                float originalControlHeight = control.HeightF;
                // Word wrap is turned off so the text is measured and printed as a single line.
                control.WordWrap = false;

                while (MeasureTextWidthPixels(((XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > originalControlWidth)
                    control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, control.Font.Size - 0.1f, control.Font.Style);

                control.HeightF = originalControlHeight;
            }
            catch (Exception err)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Problema autoscale !", "", err, 1, true);
            }
        }

        /// <summary>
        /// Evento handler push di BeforePrint di footer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Panel1_BeforePrint(object sender, CancelEventArgs e)
        {
            // The descTotCli panel is cancelled while no page has been generated yet, and whenever
            // page information is placed in the header.
            if (this.reportOfferta.PrintingSystem.Document.PageCount == 0 || _reportUtils.prt.SettingsOfferta.PageInformationLocation == Utils.PanelInfoPosition.Header)
            {
                e.Cancel = true; //Inutile la stampa nel footer di report 
            }
        }

        /// <summary>
        /// Evento handler push di BeforePrint di footer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PanelLogoAccordo_BeforePrint(object sender, CancelEventArgs e)
        {
            // Panel_ImmagineAccordo is cancelled while no page exists yet, and whenever page
            // information is placed in the footer, which is the opposite of descTotCli.
            if (this.reportOfferta.PrintingSystem.Document.PageCount == 0 || _reportUtils.prt.SettingsOfferta.PageInformationLocation == Utils.PanelInfoPosition.Footer)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Repeats the constructor's lookups to detach each handler, then disposes the report and
        /// clears the field. A second call does nothing because of the null check.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (reportOfferta != null)
                {
                    // Removing a newly constructed delegate works because delegates compare equal
                    // by target and method.
                    reportOfferta.BeforePrint -= new BeforePrintEventHandler(this.RptOffertaTestata_BeforePrint);
                    ReportFooterBand footerBand = (ReportFooterBand)reportOfferta.FindControl("ReportFooter", false);
                    if (footerBand != null)
                    {
                        footerBand.BeforePrint -= Item_BeforePrint;
                    }
                    XRSubreport subReportContratto = (XRSubreport)reportOfferta.FindControl("OffertaContratto", false);
                    if (subReportContratto != null)
                    {
                        subReportContratto.BeforePrint -= SubReportContratto_BeforePrint;
                    }
                    XRSubreport subReportPage1 = (XRSubreport)reportOfferta.FindControl("OffertaPage1", false);
                    if (subReportPage1 != null)
                    {
                        subReportPage1.BeforePrint -= SubReportPage1_BeforePrint;
                    }
                    XRSubreport subReportTOS = (XRSubreport)reportOfferta.FindControl("OffertaTOS", false);
                    if (subReportTOS != null)
                    {
                        subReportTOS.BeforePrint -= SubReportTOS_BeforePrint;
                    }
                    XRSubreport subReportFooter = (XRSubreport)reportOfferta.FindControl("OffertaFooter", false);
                    if (subReportFooter != null)
                    {
                        subReportFooter.BeforePrint -= SubReportFooter_BeforePrint;
                    }
                    XRTable tableRtf1 = (XRTable)reportOfferta.FindControl("tableRtf1", false);
                    if (tableRtf1 != null)
                    {
                        tableRtf1.BeforePrint -= TableRtf1_BeforePrint;
                    }
                    XRTable tableRtf2 = (XRTable)reportOfferta.FindControl("tableRtf2", false);
                    if (tableRtf2 != null)
                    {
                        tableRtf2.BeforePrint -= TableRtf2_BeforePrint;
                    }
                    XRRichText richTextBox1 = (XRRichText)reportOfferta.FindControl("richTextBox1", false);
                    if (richTextBox1 != null)
                    {
                        richTextBox1.BeforePrint -= RichText1_BeforePrint;
                    }
                    XRRichText richTextBox2 = (XRRichText)reportOfferta.FindControl("richTextBox2", false);
                    if (richTextBox2 != null)
                    {
                        richTextBox2.BeforePrint -= RichText2_BeforePrint;
                    }
                    XRLabel descNumOfferta1 = (XRLabel)reportOfferta.FindControl("descNumOfferta1", false);
                    if (descNumOfferta1 != null)
                    {
                        descNumOfferta1.BeforePrint -= DescNumOff_BeforePrint;
                    }
                    XRLabel descNumOfferta2 = (XRLabel)reportOfferta.FindControl("descNumOfferta2", false);
                    if (descNumOfferta2 != null)
                    {
                        descNumOfferta2.BeforePrint -= DescNumOff_BeforePrint;
                    }
                    XRLabel descData1 = (XRLabel)reportOfferta.FindControl("descData1", false);
                    if (descData1 != null)
                    {
                        descData1.BeforePrint -= DescData_BeforePrint;
                    }
                    XRLabel descData2 = (XRLabel)reportOfferta.FindControl("descData2", false);
                    if (descData2 != null)
                    {
                        descData2.BeforePrint -= DescData_BeforePrint;
                    }
                    XRPageInfo labelPagina1 = (XRPageInfo)reportOfferta.FindControl("LabelPagina1", false);
                    if (labelPagina1 != null)
                    {
                        labelPagina1.BeforePrint -= LabelPagina_BeforePrint;
                    }
                    XRPageInfo labelPagina2 = (XRPageInfo)reportOfferta.FindControl("LabelPagina2", false);
                    if (labelPagina2 != null)
                    {
                        labelPagina2.BeforePrint -= LabelPagina_BeforePrint;
                    }
                    XRSubreport subReportRighe = (XRSubreport)reportOfferta.FindControl("OffertaRighe1", false);
                    if (subReportRighe != null)
                    {
                        subReportRighe.BeforePrint -= SubReportRighe_BeforePrint;
                    }
                    SubBand subBand1 = (SubBand)reportOfferta.FindControl("sbContTOS1", false);
                    if (subBand1 != null)
                    {
                        subBand1.BeforePrint -= SbTOS_BeforePrint;
                    }
                    SubBand subBand2 = (SubBand)reportOfferta.FindControl("sbContTOS2", false);
                    if (subBand2 != null)
                    {
                        subBand2.BeforePrint -= SbContratto_BeforePrint;
                    }
                    XRPanel panel1 = (XRPanel)reportOfferta.FindControl("descTotCli", false);
                    if (panel1 != null)
                    {
                        panel1.BeforePrint -= Panel1_BeforePrint;
                    }
                    XRPanel panel2 = (XRPanel)reportOfferta.FindControl("Panel_ImmagineAccordo", false);
                    if (panel2 != null)
                    {
                        panel2.BeforePrint -= PanelLogoAccordo_BeforePrint;
                    }
                    // The report passed to the constructor is disposed here, so callers must not
                    // use it after disposing this object.
                    reportOfferta.Dispose();
                    reportOfferta = null;
                }
            }
            catch (Exception ex)
            {
                WriteLog wr = new WriteLog();
                wr.WriteToLog("Impossibile rilasciare il report", "", ex, 1, true);
            }
        }
    }
}
