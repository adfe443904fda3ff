/*
 * Drives the printing of an offer report's first page through DevExpress BeforePrint events. Each
 * handler shows, hides, moves or fills a named control according to the switches in
 * _reportUtils.prt.SettingsOfferta and the current RptOffertaDataSource row. The constructor finds
 * each control by name and subscribes its handler, and Dispose finds the same names and
 * unsubscribes them, so the two lists must be changed together. The report-level handler walks
 * every band, subband and panel to apply the configured font, localized captions taken from
 * control Tags, and the line and title-background colours. Every method catches its own exceptions
 * and logs them through WriteLog with a code, so printing goes on after a failure.
 */
using iQuoteReport.Structure;
using System;
using System.ComponentModel;
using System.Drawing;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Binds to one RptOffertaPage1 instance; the base class supplies _reportUtils, which holds the
    /// print settings, the culture and the label lookup used by every handler.
    /// </summary>
    internal class RptOffertaPage1Eventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report whose controls were subscribed; Dispose needs it to find the same controls
        /// again and detach their handlers.
        /// </summary>
        private RptOffertaPage1 rpt;
        public RptOffertaPage1 Rpt
        {
            get { return rpt; }
        }

        /// <summary>
        /// Stores the report and then subscribes one handler per named control; the report itself
        /// gets Rpt_BeforePrint, which styles all controls.
        /// </summary>
        public RptOffertaPage1Eventi(RptOffertaPage1 report, Utils reportUtils) : base(reportUtils)
        {
            try
            {
                // Assigned before any FindControl call, because every lookup below goes through
                // rpt.
                rpt = report;
                rpt.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(Rpt_BeforePrint);

                // A name that is not found returns null and is skipped. A control of a different
                // type makes the direct cast throw, and the catch then skips every subscription
                // after it.
                DevExpress.XtraReports.UI.XRRichText rtTestoApertura = (DevExpress.XtraReports.UI.XRRichText)rpt.FindControl("RTTestoApertura", false);
                if (rtTestoApertura != null) rtTestoApertura.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(RTTestoApertura_BeforePrint);
                DevExpress.XtraReports.UI.XRLabel lblTestoData = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("TestoData", false);
                if (lblTestoData != null) lblTestoData.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(TestoData_BeforePrint);
                DevExpress.XtraReports.UI.XRLabel lblDataModifica = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDataModifica", false);
                if (lblDataModifica != null) lblDataModifica.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelDataModifica_BeforePrint);
                DevExpress.XtraReports.UI.XRLabel lblOggetto = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelOggetto", false);
                if (lblOggetto != null) lblOggetto.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelOggetto_BeforePrint);
                DevExpress.XtraReports.UI.XRLabel lblDescrizione = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDescrizione", false);
                if (lblDescrizione != null) lblDescrizione.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelDescrizione_BeforePrint);
                DevExpress.XtraReports.UI.XRLabel lblRagioneSociale = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelRagioneSociale", false);
                if (lblRagioneSociale != null) lblRagioneSociale.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelRagioneSociale_BeforePrint);
                DevExpress.XtraReports.UI.XRTable tblDatiCliente = (DevExpress.XtraReports.UI.XRTable)rpt.FindControl("TableDatiCliente", false);
                if (tblDatiCliente != null) tblDatiCliente.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(TableDatiCliente_BeforePrint);

                DevExpress.XtraReports.UI.XRTableCell cellaIndirizzo2 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelIndirizzo2", false);
                if (cellaIndirizzo2 != null) cellaIndirizzo2.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(CellaLabelIndirizzo2_BeforePrint);
                DevExpress.XtraReports.UI.XRPageBreak pbAfterOpeningText = (DevExpress.XtraReports.UI.XRPageBreak)rpt.FindControl("PageBreakAfterOpeningText", false);
                if (pbAfterOpeningText != null) pbAfterOpeningText.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(PageBreakAfterOpeningText_BeforePrint);
                DevExpress.XtraReports.UI.XRSubreport srTOS = (DevExpress.XtraReports.UI.XRSubreport)rpt.FindControl("SubReportTOSOp", false);
                if (srTOS != null) srTOS.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(SubreportTOS_BeforePrint);
                DevExpress.XtraReports.UI.SubBand sbPage1 = (DevExpress.XtraReports.UI.SubBand)rpt.FindControl("SubBandPage1", false);
                if (sbPage1 != null) sbPage1.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(SubBandPage1_BeforePrint);
                DevExpress.XtraReports.UI.SubBand sbCondition = (DevExpress.XtraReports.UI.SubBand)rpt.FindControl("SubBandCondition", false);
                if (sbCondition != null) sbCondition.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(SubBandCondition_BeforePrint);

            }
            catch (Exception ex)
            {
                // Any failure here leaves the report with only the handlers attached so far.
                new WriteLog().WriteToLog("04570", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Prints the opening rich text only when it is enabled in the settings and non-empty;
        /// otherwise the control is cancelled and takes no space.
        /// </summary>
        private void RTTestoApertura_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRRichText rt = (DevExpress.XtraReports.UI.XRRichText)sender;


                if (_reportUtils.prt.SettingsOfferta.HasTestoApertura && !string.IsNullOrEmpty(_reportUtils.prt.TestoApertura))
                {

                    // Loads the stored RTF first so that ReplaceRtfTags, from the base class, can
                    // substitute placeholders with data from the current row's Offerta.
                    rt.Rtf = _reportUtils.prt.TestoApertura;
                    ReplaceRtfTags(rt, ((RptOffertaDataSource)rpt.Report.GetCurrentRow()).Offerta);

                    // The three checks run in order and each condition includes the previous one,
                    // so the last match wins. With no client the top is 190.29. With no client and
                    // no subject it is 37. With client, subject and date all off it is 0. In every
                    // case X is kept.
                    if (!_reportUtils.prt.SettingsOfferta.HasCliente)
                        rt.LocationF = new PointF(rt.LocationF.X, 190.29F);

                    if (!_reportUtils.prt.SettingsOfferta.HasCliente && !_reportUtils.prt.SettingsOfferta.HasSubject)
                        rt.LocationF = new PointF(rt.LocationF.X, 37);

                    if (!_reportUtils.prt.SettingsOfferta.HasCliente && !_reportUtils.prt.SettingsOfferta.HasSubject && !_reportUtils.prt.SettingsOfferta.HasData)
                        rt.LocationF = new PointF(rt.LocationF.X, 0);
                }
                else
                    e.Cancel = true;

            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04571", String.Empty, ex, 1, true);
            }

        }
        /// <summary>
        /// Keeps the page break after the opening text only when the setting asks for it.
        /// SetVisibleState also sets this control's Visible from the same flag, and it hides the
        /// control when subject, opening text, client and date are all off.
        /// </summary>
        private void PageBreakAfterOpeningText_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                if (!_reportUtils.prt.SettingsOfferta.HasPageBreakPrimaSecondaPagina)
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04574", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// Fills the terms-of-sale subreport at print time, but only when sale conditions are
        /// enabled and their position is not Bottom; otherwise the subreport is cancelled here.
        /// </summary>
        private void SubreportTOS_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                if (!_reportUtils.prt.SettingsOfferta.HasCondizioniVendita || (_reportUtils.prt.SettingsOfferta.TOSPositionField == Utils.TOSPosition.Bottom))
                {
                    e.Cancel = true;
                    return;
                }

                DevExpress.XtraReports.UI.XRSubreport sr = (DevExpress.XtraReports.UI.XRSubreport)sender;
                // Reads the current row of the report that contains the subreport, so the
                // subreport prints the same offer.
                RptOffertaDataSource o = (RptOffertaDataSource)sr.Report.GetCurrentRow();


                // The subreport's data source is a one-element list holding just that row, so the
                // subreport prints once for it.
                System.Collections.Generic.List<RptOffertaDataSource> lst = new System.Collections.Generic.List<RptOffertaDataSource>();
                lst.Add(o);
                RptOffertaTOS r = new RptOffertaTOS();
                r.DataSource = lst;
                // Passes the subreport's parent control to the new report as its Contenitore.
                r.Contenitore = sr.Parent;
                // Applies the layout override named RPTOFFERTATOS.REPX before the event object is
                // created, so that object looks up its controls after the override has been
                // applied.
                _reportUtils.OverrideReportLayout("RPTOFFERTATOS.REPX", r);

                RptOffertaTOSEventi eventi = new RptOffertaTOSEventi(r, _reportUtils);
                // A new RptOffertaTOS is built and assigned on every print of this control.
                sr.ReportSource = r;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04662", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// Only applies the configured offer font; the label is never hidden here.
        /// </summary>
        private void LabelRagioneSociale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRControl ctr = sender as DevExpress.XtraReports.UI.XRControl;
                _reportUtils.SetFont(ctr, _reportUtils.prt.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04575", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// The font is applied before the subject check, so it is set even when the label is then
        /// cancelled. Without a subject the label does not print.
        /// </summary>
        private void LabelDescrizione_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRControl ctr = sender as DevExpress.XtraReports.UI.XRControl;
                _reportUtils.SetFont(ctr, _reportUtils.prt.SettingsOfferta.Font);

                if (!_reportUtils.prt.SettingsOfferta.HasSubject)
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04576", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// Same rule as the description label: configured font, and suppressed when the subject is
        /// turned off.
        /// </summary>
        private void LabelOggetto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRControl ctr = sender as DevExpress.XtraReports.UI.XRControl;
                _reportUtils.SetFont(ctr, _reportUtils.prt.SettingsOfferta.Font);

                if (!_reportUtils.prt.SettingsOfferta.HasSubject)
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04577", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Builds the second address line from the current offer's customer address: postcode,
        /// place and province code, each followed by a space when non-empty, then the country
        /// description with no trailing space.
        /// </summary>
        private void CellaLabelIndirizzo2_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell ctrCella = (DevExpress.XtraReports.UI.XRTableCell)sender;
                RptOffertaDataSource o = (RptOffertaDataSource)ctrCella.Report.GetCurrentRow();
                // For example, with postcode "A", place "B", no code and country "C", the text
                // becomes "A B C". Without a country it is "A B ", with the trailing space kept.
                string indirizzo = "";

                // If the offer or its address is null, the cell keeps the text it has in the
                // layout.
                if (o.Offerta != null)
                {
                    if (o.Offerta.AnaClienteIndirizzo != null)
                    {

                        if (!string.IsNullOrEmpty(o.Offerta.AnaClienteIndirizzo.Cap))
                            indirizzo = indirizzo + o.Offerta.AnaClienteIndirizzo.Cap + " ";

                        if (!string.IsNullOrEmpty(o.Offerta.AnaClienteIndirizzo.Localita))
                            indirizzo = indirizzo + o.Offerta.AnaClienteIndirizzo.Localita + " ";

                        if (!string.IsNullOrEmpty(o.Offerta.AnaClienteIndirizzo.Sigla))
                            indirizzo = indirizzo + o.Offerta.AnaClienteIndirizzo.Sigla + " ";

                        if (o.Offerta.AnaClienteIndirizzo.RifCountry != null)
                            indirizzo += o.Offerta.AnaClienteIndirizzo.RifCountry.Descrizione;

                        ctrCella.Text = indirizzo;
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04578", String.Empty, ex, 1, true);
            }
        }

        private void TableFirstPage_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable tbl = (DevExpress.XtraReports.UI.XRTable)sender;
                tbl.Rows[0].Visible = _reportUtils.prt.SettingsOfferta.HasFirstPage;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04579", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Sets Visible instead of cancelling, so the sale-conditions subband follows
        /// HasCondizioniVendita.
        /// </summary>
        private void SubBandCondition_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.SubBand sb = (DevExpress.XtraReports.UI.SubBand)sender;
                sb.Visible = _reportUtils.prt.SettingsOfferta.HasCondizioniVendita;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04579", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Shows the first-page subband only when HasFirstPage is set.
        /// </summary>
        private void SubBandPage1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.SubBand sb = (DevExpress.XtraReports.UI.SubBand)sender;
                sb.Visible = _reportUtils.prt.SettingsOfferta.HasFirstPage;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04579", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Suppresses the date caption when the date is off. When PositionData is 0, the caption
        /// moves to the top-left corner at (0,0) with top-left alignment; other positions keep the
        /// layout's place.
        /// </summary>
        private void TestoData_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel lbl = (DevExpress.XtraReports.UI.XRLabel)sender;
                if (_reportUtils.prt.SettingsOfferta.HasData)
                {
                    if (_reportUtils.prt.SettingsOfferta.PositionData == 0)
                    {
                        lbl.LocationF = new PointF(0F,0F);
                        lbl.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04602", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Writes the offer date and then places or hides it with the same HasData and PositionData
        /// rules as TestoData. The text is set before the visibility check.
        /// </summary>
        private void LabelDataModifica_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel lblDataModifica = (DevExpress.XtraReports.UI.XRLabel)sender;
                // A date chosen for the report takes priority. Otherwise the offer's DataModifica
                // is used, and a null value becomes default(DateTime), which formats as
                // 01/01/0001.
                DateTime dataModifica = _reportUtils.OffertaReportChoosenDateTime ?? ((RptOffertaDataSource)this.rpt.Report.GetCurrentRow()).Offerta.DataModifica.GetValueOrDefault();

                // The forced format gives a fixed day/month/year string that does not depend on
                // the offer's language.
                if (_reportUtils.prt.SettingsOfferta.HasForceDDMMYYYYDateFormat == true)
                {
                    lblDataModifica.Text = dataModifica.ToString("dd/MM/yyyy");
                }
                else
                {
                    System.Globalization.CultureInfo currentCulture = null;

                    try
                    {
                        // The culture comes from the offer language's LCID, or 1033 when it has
                        // none. If RifLanguage is null or the LCID is not a valid culture, the
                        // exception falls into the bare catch, which uses 1033.
                        currentCulture = System.Globalization.CultureInfo.GetCultureInfo(
                            ((RptOffertaDataSource)this.rpt.Report.GetCurrentRow()).Offerta.RifLanguage.Lcid ?? 1033);
                    }
                    catch
                    {
                        currentCulture = System.Globalization.CultureInfo.GetCultureInfo(1033);
                    }

                    // Formats with the culture's short date pattern. The else branch writes
                    // dd/MM/yyyy from DataModifica, or null when that is empty, and it ignores the
                    // chosen date.
                    if (currentCulture != null && currentCulture.DateTimeFormat != null && currentCulture.DateTimeFormat.ShortDatePattern != null)
                        lblDataModifica.Text = dataModifica.ToString(currentCulture.DateTimeFormat.ShortDatePattern);
                    else
                        lblDataModifica.Text = ((RptOffertaDataSource)this.rpt.Report.GetCurrentRow()).Offerta.DataModifica.HasValue ? string.Format("{0:dd/MM/yyyy}", ((RptOffertaDataSource)this.rpt.Report.GetCurrentRow()).Offerta.DataModifica) : null;
                }

                // When PositionData is 0 the value goes to (38,0), the same row as TestoData,
                // which then sits at (0,0).
                if (_reportUtils.prt.SettingsOfferta.HasData)
                {
                    if (_reportUtils.prt.SettingsOfferta.PositionData == 0)
                    {
                        lblDataModifica.LocationF = new PointF(38F, 0F);
                        lblDataModifica.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04603", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// The customer data table prints only when the client block is on. When PositionCliente is
        /// 0 it moves to (100,47); other positions keep the layout's place.
        /// </summary>
        private void TableDatiCliente_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable tblDatiCliente = (DevExpress.XtraReports.UI.XRTable)sender;
                if (_reportUtils.prt.SettingsOfferta.HasCliente)
                {
                    if (_reportUtils.prt.SettingsOfferta.PositionCliente == 0)
                    {
                        tblDatiCliente.LocationF = new PointF(100F, 47F);
                    }
                }
                else
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04604", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// Styles the whole report once before printing. Both hex colours are parsed first, and if
        /// either string fails to parse the catch skips all styling.
        /// </summary>
        private void Rpt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // ColorTranslator.FromHtml accepts #RRGGBB strings and named HTML colours.
                Color Colore = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                var ColoreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);

                RptOffertaPage1 xtraReport = (RptOffertaPage1)sender;

                // For each band, the controls of its subbands are styled first, then the band's
                // own direct controls. Controls nested in panels are reached through
                // AnalizeControl's recursion.
                foreach (DevExpress.XtraReports.UI.Band b in xtraReport.Bands)
                {
                    foreach (DevExpress.XtraReports.UI.SubBand sb in b.SubBands)
                    {
                        foreach (DevExpress.XtraReports.UI.XRControl ctr in sb.Controls)
                        {
                            AnalizeControl(ctr, Colore, ColoreSfondo);
                        }
                    }
                    foreach (DevExpress.XtraReports.UI.XRControl ctr in b)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04610", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// Styles one control: configured font, caption from the label lookup keyed by its Tag,
        /// colours and visibility through SetVisibleState, then the same steps for the children of
        /// a panel.
        /// </summary>
        private void AnalizeControl(DevExpress.XtraReports.UI.XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);

                // The exact type comparison matches XRTable itself and no subclass of it. Such
                // subclasses fall into the plain-control branch.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
                {
                    DevExpress.XtraReports.UI.XRTable ctr = (DevExpress.XtraReports.UI.XRTable)control;
                    // In a table, each cell with a non-empty Tag gets its caption from
                    // GetEtichetta in the report culture, and so does each control placed inside a
                    // cell.
                    foreach (DevExpress.XtraReports.UI.XRTableRow tr in ctr)
                    {
                        foreach (DevExpress.XtraReports.UI.XRTableCell tc in tr)
                        {
                            if (!string.IsNullOrEmpty(tc.Tag.ToString()))
                            {
                                // Only the RPT_PowerSupply caption is upper-cased, and only when
                                // the lookup returned text.
                                if (tc.Tag.ToString() == "RPT_PowerSupply")
                                {
                                    tc.Text = _reportUtils.GetEtichetta(tc.Tag.ToString(), _reportUtils.Culture);
                                    if (!string.IsNullOrEmpty(tc.Text))
                                        tc.Text = tc.Text.ToUpper();
                                }
                                else
                                    tc.Text = _reportUtils.GetEtichetta(tc.Tag.ToString(), _reportUtils.Culture);
                            }

                            foreach (DevExpress.XtraReports.UI.XRControl tcctr in tc)
                            {
                                if (!string.IsNullOrEmpty(tcctr.Tag.ToString()))
                                    tcctr.Text = _reportUtils.GetEtichetta(tcctr.Tag.ToString(), _reportUtils.Culture);
                            }


                        }
                    }
                }
                else
                {
                    // Non-table controls take their caption from their own Tag in the same way. An
                    // empty Tag leaves the designed text unchanged.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }
                // Runs after captions are set and before the recursion into a panel, so a panel is
                // coloured before its children.
                SetVisibleState(control, Colore, ColoreSfondo);
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
                {
                    DevExpress.XtraReports.UI.XRPanel pnl = (DevExpress.XtraReports.UI.XRPanel)control;
                    foreach (DevExpress.XtraReports.UI.XRControl ctr in pnl.Controls)
                    {
                        // An exception in one child is logged inside that child's call, so its
                        // siblings are still processed.
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here skips the remaining steps for this control only, because the
                // callers' loops go on.
                new WriteLog().WriteToLog("04611", String.Empty, ex, 1, true);
            }
        }
        /// <summary>
        /// Acts by control name: the six listed captions and headers get the title background
        /// colour and the line colour as border. The opening page break gets its visibility. Any
        /// other name is left unchanged.
        /// </summary>
        private void SetVisibleState(DevExpress.XtraReports.UI.XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    case "TestoOfferta":
                    case "LabelCodiceOfferta":
                    case "LabelCodiceFooter":
                    case "xrLabel1":
                    case "xrLabelDataModifica2":
                    case "TestoPagina":
                        ctr.BackColor = ColoreSfondo;
                        ctr.BorderColor = Colore;
                        break;
                    // With subject, opening text, client and date all off, the break is always
                    // hidden. Otherwise it follows HasPageBreakPrimaSecondaPagina.
                    case "PageBreakAfterOpeningText":
                        if (!_reportUtils.prt.SettingsOfferta.HasSubject && !_reportUtils.prt.SettingsOfferta.HasTestoApertura && !_reportUtils.prt.SettingsOfferta.HasCliente && !_reportUtils.prt.SettingsOfferta.HasData)
                            ctr.Visible = false;
                        else
                            ctr.Visible = _reportUtils.prt.SettingsOfferta.HasPageBreakPrimaSecondaPagina;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04612", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Unsubscribes every handler the constructor attached, found through the same control
        /// names. The report is not disposed and rpt is kept.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rpt != null)
                {
                    // Removing a newly built delegate works because delegates compare equal when
                    // their target and method match. Removing one that was never added does
                    // nothing.
                    rpt.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(Rpt_BeforePrint);

                    DevExpress.XtraReports.UI.XRRichText rtTestoApertura = (DevExpress.XtraReports.UI.XRRichText)rpt.FindControl("RTTestoApertura", false);
                    if (rtTestoApertura != null) rtTestoApertura.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(RTTestoApertura_BeforePrint);
                    DevExpress.XtraReports.UI.XRLabel lblTestoData = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("TestoData", false);
                    if (lblTestoData != null) lblTestoData.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(TestoData_BeforePrint);
                    DevExpress.XtraReports.UI.XRLabel lblDataModifica = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDataModifica", false);
                    if (lblDataModifica != null) lblDataModifica.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelDataModifica_BeforePrint);
                    DevExpress.XtraReports.UI.XRLabel lblOggetto = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelOggetto", false);
                    if (lblOggetto != null) lblOggetto.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelOggetto_BeforePrint);
                    DevExpress.XtraReports.UI.XRLabel lblDescrizione = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDescrizione", false);
                    if (lblDescrizione != null) lblDescrizione.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelDescrizione_BeforePrint);
                    DevExpress.XtraReports.UI.XRLabel lblRagioneSociale = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelRagioneSociale", false);
                    if (lblRagioneSociale != null) lblRagioneSociale.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LabelRagioneSociale_BeforePrint);
                    DevExpress.XtraReports.UI.XRTable tblDatiCliente = (DevExpress.XtraReports.UI.XRTable)rpt.FindControl("TableDatiCliente", false);
                    if (tblDatiCliente != null) tblDatiCliente.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(TableDatiCliente_BeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cellaIndirizzo2 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelIndirizzo2", false);
                    if (cellaIndirizzo2 != null) cellaIndirizzo2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CellaLabelIndirizzo2_BeforePrint);
                    DevExpress.XtraReports.UI.XRPageBreak pbAfterOpeningText = (DevExpress.XtraReports.UI.XRPageBreak)rpt.FindControl("PageBreakAfterOpeningText", false);
                    if (pbAfterOpeningText != null) pbAfterOpeningText.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(PageBreakAfterOpeningText_BeforePrint);
                    DevExpress.XtraReports.UI.XRSubreport srTOS = (DevExpress.XtraReports.UI.XRSubreport)rpt.FindControl("SubReportTOSOp", false);
                    if (srTOS != null) srTOS.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SubreportTOS_BeforePrint);
                    DevExpress.XtraReports.UI.SubBand sbPage1 = (DevExpress.XtraReports.UI.SubBand)rpt.FindControl("SubBandPage1", false);
                    if (sbPage1 != null) sbPage1.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SubBandPage1_BeforePrint);
                    DevExpress.XtraReports.UI.SubBand sbCondition = (DevExpress.XtraReports.UI.SubBand)rpt.FindControl("SubBandCondition", false);
                    if (sbCondition != null) sbCondition.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SubBandCondition_BeforePrint);
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the later handlers still attached.
                new WriteLog().WriteToLog("04613", String.Empty, ex, 1, true);
            }
        }
    }
}
