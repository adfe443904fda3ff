/*
 * Attaches print-time handlers to an article report, so that as each row prints its controls get
 * fonts, colours, translated captions, pictures and row visibility from the current
 * RptArticoloDataSource and from the preferences held by the inherited _reportUtils. The
 * constructor looks up named controls and subscribes a handler to each one it finds, and Dispose
 * detaches the report-level and accessories handlers and disposes the report. Report_BeforePrint
 * walks every band and sub-band and passes each control through HandleControlBeforePrint, which
 * recurses into tables and panels and calls HandleControl for styling. The detail-table handler
 * shows or hides rows by fixed index and adds unit symbols to captions, while the accessories
 * handler builds a nested report with its own event object for each printed article.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using DevExpress.Drawing;

namespace ArticleImport
{
    /// <summary>
    /// Wraps one RptArticolo and relies on _reportUtils from the base class for captions, culture,
    /// fonts and preferences. The owner should call Dispose to detach the handlers and dispose the
    /// wrapped report.
    /// </summary>
    class ArticleReportEvents : iQuoteReport.Report.RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and set to null by Dispose. The null check in Dispose makes
        /// a second call do nothing, and Article returns null after disposal.
        /// </summary>
        iQuoteReport.Report.RptArticolo _report;

        public ArticleReportEvents(iQuoteReport.Report.RptArticolo report,
            iQuoteReport.Structure.Utils utils)
            : base(utils)
        {
            _report = report;
            // FindControl is called with ignoreCase false, so names must match exactly. A control
            // that the layout lacks returns null and simply gets no handler. A control with the
            // right name but another type makes the cast throw, and then the handlers after it in
            // this block are never attached.
            try
            {
                report.BeforePrint += Report_BeforePrint;

                DevExpress.XtraReports.UI.XRSubreport accessoriSubreport = (DevExpress.XtraReports.UI.XRSubreport)report.FindControl("S_AccessoriList", false);
                if (accessoriSubreport != null) accessoriSubreport.BeforePrint += AccessoriList_BeforePrint;

                DevExpress.XtraReports.UI.XRTable dettaglioTable = (DevExpress.XtraReports.UI.XRTable)report.FindControl("T_TabArticoloDettaglio", false);
                if (dettaglioTable != null) dettaglioTable.BeforePrint += TabArticoloDettaglio_BeforePrint;

                DevExpress.XtraReports.UI.SubBand barcodeSubBand = (DevExpress.XtraReports.UI.SubBand)report.FindControl("BarcodeSubreport", false);
                if (barcodeSubBand != null) barcodeSubBand.BeforePrint += BarcodeSubreport_BeforePrint;

                DevExpress.XtraReports.UI.XRPictureBox logoArticoloPicture = (DevExpress.XtraReports.UI.XRPictureBox)report.FindControl("LogoArticoloPicture", false);
                if (logoArticoloPicture != null) logoArticoloPicture.BeforePrint += LogoArticolo_BeforePrint;

                DevExpress.XtraReports.UI.XRPictureBox logoBrandPicture = (DevExpress.XtraReports.UI.XRPictureBox)report.FindControl("LogoBrandPicture", false);
                if (logoBrandPicture != null) logoBrandPicture.BeforePrint += LogoBrand_BeforePrint;

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the object is still built, with only the
                // handlers attached before the failure.
                new iQuoteReport.Structure.WriteLog().WriteToLog("Error Subscribe Events", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Gives callers the wrapped report. It returns null once Dispose has run.
        /// </summary>
        public iQuoteReport.Report.RptArticolo Article
        {
            get
            {
                return _report;
            }
        }

        /// <summary>
        /// Fills the brand logo only when the layout left the picture box empty, so an image set at
        /// design time wins. The null-conditional on RifBrand gives a null image when the article
        /// has no brand.
        /// </summary>
        void LogoBrand_BeforePrint(object sender, CancelEventArgs e)
        {
            // The current row of the sender's report must be an RptArticoloDataSource, or this
            // cast throws. There is no try block here, so the exception is not logged by this
            // class.
            iQuoteReport.Structure.RptArticoloDataSource dataSource = (iQuoteReport.Structure.RptArticoloDataSource)((DevExpress.XtraReports.UI.XRPictureBox)sender).Report.GetCurrentRow();

            if (sender is DevExpress.XtraReports.UI.XRPictureBox)
            {
                DevExpress.XtraReports.UI.XRPictureBox pictureBox = (DevExpress.XtraReports.UI.XRPictureBox)sender;
                if (pictureBox.Image == null)
                {
                    pictureBox.Image = dataSource.Articolo.RifBrand?.Picture;
                }
            }
        }

        /// <summary>
        /// Does the same as LogoBrand_BeforePrint, but uses the article's own Picture and again
        /// keeps any image that was set at design time.
        /// </summary>
        void LogoArticolo_BeforePrint(object sender, CancelEventArgs e)
        {
            iQuoteReport.Structure.RptArticoloDataSource dataSource = (iQuoteReport.Structure.RptArticoloDataSource)((DevExpress.XtraReports.UI.XRPictureBox)sender).Report.GetCurrentRow();

            if(sender is DevExpress.XtraReports.UI.XRPictureBox)
            {
                DevExpress.XtraReports.UI.XRPictureBox pictureBox = (DevExpress.XtraReports.UI.XRPictureBox)sender;
                if(pictureBox.Image == null)
                {
                    pictureBox.Image = dataSource.Articolo.Picture;
                }
            }
        }

        /// <summary>
        /// Cancelling the event suppresses the whole barcode sub-band for articles whose Accessori
        /// is null or empty. For any other article, three labels get their captions localised.
        /// </summary>
        void BarcodeSubreport_BeforePrint(object sender, CancelEventArgs e)
        {
            iQuoteReport.Structure.RptArticoloDataSource dataSource = (iQuoteReport.Structure.RptArticoloDataSource)((DevExpress.XtraReports.UI.SubBand)sender).Report.GetCurrentRow();
            if (dataSource.Articolo.Accessori == null || dataSource.Articolo.Accessori.Count == 0)
            {
                e.Cancel = true;
            }
            else
            {
                // Each label must exist in the sub-band and have a non-null Tag, which holds the
                // caption key passed to GetEtichetta with the report culture. A missing label or a
                // null Tag throws a NullReferenceException, because this handler has no try block.
                DevExpress.XtraReports.UI.XRLabel Etichetta2987 = (DevExpress.XtraReports.UI.XRLabel)((DevExpress.XtraReports.UI.SubBand)sender).FindControl("Etichetta_QRCodeMG2987Label", false);
                Etichetta2987.Text = _reportUtils.GetEtichetta(Etichetta2987.Tag.ToString(), _reportUtils.Culture);

                DevExpress.XtraReports.UI.XRLabel Etichetta1903 = (DevExpress.XtraReports.UI.XRLabel)((DevExpress.XtraReports.UI.SubBand)sender).FindControl("Etichetta_QRCodeMG1903Label", false);
                Etichetta1903.Text = _reportUtils.GetEtichetta(Etichetta1903.Tag.ToString(), _reportUtils.Culture);

                DevExpress.XtraReports.UI.XRLabel EtichettaCodiceLabel = (DevExpress.XtraReports.UI.XRLabel)((DevExpress.XtraReports.UI.SubBand)sender).FindControl("EtichettaCodiceLabel", false);
                EtichettaCodiceLabel.Text = _reportUtils.GetEtichetta(EtichettaCodiceLabel.Tag.ToString(), _reportUtils.Culture);
            }
        }

        /// <summary>
        /// Rows are addressed by position, so the table layout needs at least eight rows, and rows
        /// 0 and 1 need at least two cells. An index beyond that throws, the error is caught and
        /// logged at the end, and every row after the failing step keeps its previous state.
        /// </summary>
        void TabArticoloDettaglio_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)sender;
                iQuoteReport.Structure.RptArticoloDataSource dataSource = (iQuoteReport.Structure.RptArticoloDataSource)table.Report.GetCurrentRow();

                velsaVex.Models.Articolo articolo = dataSource.Articolo;

                if (articolo != null)
                {
                    if (table != null)
                    {
                        if ((table?.Rows != null))
                        {
                            // Row 0 is hidden only when its value cell holds exactly the
                            // placeholder text "___". Any other text, including null, makes it
                            // visible.
                            if (table?.Rows[0]?.Cells[1]?.Text == "___")
                            {
                                table.Rows[0].Visible = false;
                            }
                            else
                            {
                                table.Rows[0].Visible = true;
                            }

                            // Rows 2 and 4 to 7 follow the same rule: hidden when their nullable
                            // value is null or zero, and shown otherwise. For example, KwGas 0
                            // hides row 5, while KwGas 3.5 shows it. Row 3 is always hidden.
                            if ((articolo.VolumeImballo == null) || (articolo.VolumeImballo == 0))
                            {
                                table.Rows[2].Visible = false;
                            }
                            else
                            {
                                table.Rows[2].Visible = true;
                            }

                            table.Rows[3].Visible = false;

                            if((articolo.KwElettrico == null) || (articolo.KwElettrico == 0))
                            {
                                table.Rows[4].Visible = false;
                            }
                            else
                            {
                                table.Rows[4].Visible = true;
                            }

                            if ((articolo.KwGas == null) || (articolo.KwGas == 0))
                            {
                                table.Rows[5].Visible = false;
                            }
                            else
                            {
                                table.Rows[5].Visible = true;
                            }

                            if ((articolo.KwVapore == null) || (articolo.KwVapore == 0))
                            {
                                table.Rows[6].Visible = false;
                            }
                            else
                            {
                                table.Rows[6].Visible = true;
                            }

                            if ((articolo.KwRefrigerante == null) || (articolo.KwRefrigerante == 0))
                            {
                                table.Rows[7].Visible = false;
                            }
                            else
                            {
                                table.Rows[7].Visible = true;
                            }

                            // The second constructor argument is passed as null. The default unit
                            // configuration comes back as items with a Chiave key and a Valore id,
                            // and captions are rewritten only when that list is non-null and
                            // non-empty. Otherwise the designer captions stay, and row 1 keeps
                            // whatever visibility it had from the previous row.
                            var reportUtilities = new velsaVex.Helper.ReportUtilities(_reportUtils, null);
                            List<velsaVex.Models.ConfigurazioneUnitaMisuraItem> um = reportUtilities.RetrieveUnitaMisuraDefault();

                            if (um != null)
                            {
                                if (um.Count > 0)
                                {
                                    // Each FirstOrDefault result is dereferenced straight away, so
                                    // every key looked up here must be present in the list. One
                                    // missing key throws, the catch below logs it, and no caption
                                    // for this article is rewritten. The unit id is resolved for
                                    // the tenant named in ReportPreferences, or for null when
                                    // there are no preferences.
                                    velsaVex.Models.UnitaMisura uom_mm = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMVolume").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    velsaVex.Models.UnitaMisura uom_dm = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMPeso").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    velsaVex.Models.UnitaMisura uom_n = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMPotenza").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    // This key comes from StringTable.GetParameterName rather than
                                    // from a literal. The resulting unit supplies the symbol that
                                    // is later placed in row 2's caption.
                                    velsaVex.Models.UnitaMisura uom_v = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == StringTable.GetParameterName(4261)).Valore, _reportUtils.ReportPreferences?.TenantName);
                                    velsaVex.Models.UnitaMisura uom_c = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMCarico").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    velsaVex.Models.UnitaMisura uom_t = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMTemperatura").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    velsaVex.Models.UnitaMisura uom_p = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMPressione").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    velsaVex.Models.UnitaMisura uom_l = reportUtilities.GetUnitaMisuraFromId(um.FirstOrDefault(item => item.Chiave == "UMCapacita").Valore, _reportUtils.ReportPreferences?.TenantName);
                                    // Every caption built below has the form "<localised label>:
                                    // <symbol> " and is written only when the unit was found and
                                    // its Sigla is non-empty. For example, a label "Volume" with
                                    // Sigla "m3" gives "Volume: m3 ". If the unit or its symbol is
                                    // missing, the caption from earlier processing stays.
                                    if (uom_mm != null)
                                    {
                                        if (!string.IsNullOrEmpty(uom_mm.Sigla))
                                        {
                                            table.Rows[0].Cells[0].Text = _reportUtils.GetEtichetta("Etichetta_VolumeImballo", _reportUtils.Culture) + ": " + uom_mm.Sigla + " ";
                                        }
                                    }
                                    // When both weights are null, row 1 is hidden and its cells
                                    // are left unchanged. In every other case row 1 is shown with
                                    // text rebuilt for this article.
                                    if (articolo.PesoImballo == null && articolo.Peso == null)
                                    {
                                        table.Rows[1].Visible = false;
                                    }
                                    else
                                    {
                                        // Peso 12 with PesoImballo 14 gives the value "12 - 14"
                                        // and two captions joined by " - ". With only PesoImballo
                                        // 14 the value is just "14". Peso and PesoImballo both
                                        // take their symbol from uom_dm, which must be non-null
                                        // here.
                                        String pp_label = "";
                                        // Both strings start empty, so an empty pp_label tells the
                                        // PesoImballo branch that Peso added nothing.
                                        String pp_valore = "";
                                        if (articolo.Peso != null)
                                        {
                                            pp_label = pp_label + _reportUtils.GetEtichetta("Etichetta_Peso", _reportUtils.Culture) + ": " + uom_dm.Sigla + " ";
                                            pp_valore = pp_valore + articolo.Peso;
                                        }
                                        if (articolo.PesoImballo != null)
                                        {
                                            String app = _reportUtils.GetEtichetta("Etichetta_PesoImballoChente", _reportUtils.Culture) + ": " + uom_dm.Sigla + " ";
                                            if (string.IsNullOrEmpty(pp_label))
                                            {
                                                pp_label = app;
                                                pp_valore = (articolo.PesoImballo != null ? "" + articolo.PesoImballo : "");
                                            }
                                            else
                                            {
                                                pp_label = pp_label + " - " + app;
                                                pp_valore = pp_valore + " - " + (articolo.PesoImballo != null ? "" + articolo.PesoImballo : "");
                                            }
                                        }
                                        // Cell 0 takes the joined captions and cell 1 the joined
                                        // values, so the two parts in each cell stay in the same
                                        // order.
                                        table.Rows[1].Cells[0].Text = pp_label;
                                        table.Rows[1].Cells[1].Text = pp_valore;
                                        table.Rows[1].Visible = true;
                                    }

                                    // The remaining unit captions go to fixed rows: uom_v to row
                                    // 2, uom_c to row 4, uom_t to row 5, uom_l to row 7 and uom_p
                                    // to row 6. Each step writes a different row, so their order
                                    // has no effect on the result.
                                    if (uom_v != null)
                                    {
                                        if (!string.IsNullOrEmpty(uom_v.Sigla))
                                        {
                                            table.Rows[2].Cells[0].Text = _reportUtils.GetEtichetta("Etichetta_PesoImballoChente", _reportUtils.Culture) + ": " + uom_v.Sigla + " ";
                                        }
                                    }

                                    if (uom_c != null)
                                    {
                                        if (!string.IsNullOrEmpty(uom_c.Sigla))
                                        {
                                            table.Rows[4].Cells[0].Text = _reportUtils.GetEtichetta("Etichetta_UmCaricoFrigo", _reportUtils.Culture) + ": " + uom_c.Sigla + " ";
                                        }
                                    }

                                    if (uom_t != null)
                                    {
                                        if (!string.IsNullOrEmpty(uom_t.Sigla))
                                        {
                                            table.Rows[5].Cells[0].Text = _reportUtils.GetEtichetta("Etichetta_TemperaturaEsercizio", _reportUtils.Culture) + ": " + uom_t.Sigla + " ";
                                        }
                                    }

                                    if (uom_l != null)
                                    {
                                        if (!string.IsNullOrEmpty(uom_l.Sigla))
                                        {
                                            table.Rows[7].Cells[0].Text = _reportUtils.GetEtichetta("Etichetta_Capacita", _reportUtils.Culture) + ": " + uom_l.Sigla + " ";
                                        }
                                    }

                                    if (uom_p != null)
                                    {
                                        if (!string.IsNullOrEmpty(uom_p.Sigla))
                                        {
                                            table.Rows[6].Cells[0].Text = _reportUtils.GetEtichetta("Etichetta_PressioneMassimaEsercizio", _reportUtils.Culture) + ": " + uom_p.Sigla + " ";
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging here means a failure in this table never stops the report from printing;
                // only the table's rows are left partly updated.
                new iQuoteReport.Structure.WriteLog().WriteToLog("T_TabArticoloDettaglio - BeforePrint", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Runs for each printed article. It projects the Accessori list onto the RifAccessorio
        /// items and binds them to a new nested report. When Accessori is null nothing is assigned,
        /// so the subreport keeps the source set for an earlier row.
        /// </summary>
        void AccessoriList_BeforePrint(object sender, CancelEventArgs e)
        {
            DevExpress.XtraReports.UI.XRSubreport accessoriSubreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
            iQuoteReport.Structure.RptArticoloDataSource dataSource = (iQuoteReport.Structure.RptArticoloDataSource)accessoriSubreport.Report.GetCurrentRow();

            List<velsaVex.Models.Articolo> arr = new List<velsaVex.Models.Articolo>();

            if (dataSource.Articolo.Accessori != null)
            {
                // The projection runs before the count check. For an empty Accessori list the
                // result is an empty list that is never bound.
                arr = dataSource.Articolo.Accessori.Select(accessorio => accessorio.RifAccessorio).ToList();

                if (dataSource.Articolo.Accessori.Count > 0)
                {
                    // A new RptArticoloAccessori is created on every call, so no accessories
                    // report is shared between articles.
                    iQuoteReport.Report.RptArticoloAccessori accessoriReport = new iQuoteReport.Report.RptArticoloAccessori();
                    accessoriReport.DataSource = arr;
                    // The layout override runs after the data source is assigned and before the
                    // events object is built. That object is therefore constructed against the
                    // final layout. The returned events object is not stored in this method.
                    _reportUtils.OverrideReportLayout("RptArticoloAccessori", accessoriReport);
                    new AccessoriesArticleEvents(accessoriReport, _reportUtils);
                    accessoriSubreport.ReportSource = accessoriReport;
                }
                else
                {
                    // Clearing the source stops the previous article's accessories from printing
                    // again for an article whose list is empty.
                    accessoriSubreport.ReportSource = null;
                }
            }
        }

        /// <summary>
        /// Detaches only the report-level handler and the accessories subreport handler, then
        /// disposes the report and clears the field. Any exception is logged instead of thrown, so
        /// Dispose never throws to its caller.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_report != null)
                {
                    _report.BeforePrint -= Report_BeforePrint;

                    DevExpress.XtraReports.UI.XRSubreport accessoriSubreport = (DevExpress.XtraReports.UI.XRSubreport)_report.FindControl("S_AccessoriList", false);
                    if (accessoriSubreport != null) accessoriSubreport.BeforePrint -= AccessoriList_BeforePrint;

                    _report.Dispose();
                    _report = null;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("Error Unsubscribe Events", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Parses the border and title-background colours once per print from the hex strings in
        /// SettingsArticolo. An invalid string throws, and the catch logs it before any control is
        /// styled. Within each band, the sub-band controls are visited first and the band's own
        /// top-level controls after them.
        /// </summary>
        void Report_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color bordeColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsArticolo.ColoreLineaHex);
                Color sfondoColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsArticolo.ColoreSfondoTitoliHex);
                // The sender must be an RptArticolo. Only the direct controls of each band and
                // sub-band are visited here; anything nested is reached through the recursion in
                // HandleControlBeforePrint.
                foreach (DevExpress.XtraReports.UI.Band band in ((DevExpress.XtraReports.UI.XtraReportBase)(iQuoteReport.Report.RptArticolo)sender).Bands)
                {
                    foreach (DevExpress.XtraReports.UI.SubBand subBand in band.SubBands)
                    {
                        foreach (DevExpress.XtraReports.UI.XRControl control in subBand.Controls)
                        {
                            HandleControlBeforePrint(control, bordeColor, sfondoColor);
                        }
                    }

                    foreach (DevExpress.XtraReports.UI.XRControl control in band)
                    {
                        HandleControlBeforePrint(control, bordeColor, sfondoColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("c - BeforePrint", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Sets the article font, then localises captions. A control whose exact type is XRTable
        /// has its cells and each cell's child controls styled and captioned. Any other control has
        /// its own Text replaced when its Tag is non-empty. The control itself is then styled, and
        /// an exact XRPanel recurses into its children. The type checks use GetType equality, so
        /// subclasses of XRTable or XRPanel are not walked.
        /// </summary>
        void HandleControlBeforePrint(DevExpress.XtraReports.UI.XRControl control, Color bordeColor, Color sfondoColor)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsArticolo.Font);

                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
                {
                    foreach (DevExpress.XtraReports.UI.XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control)
                    {
                        foreach (DevExpress.XtraReports.UI.XRTableCell cell in row)
                        {
                            HandleControl(cell, bordeColor, sfondoColor);

                            // A non-empty Tag always overwrites the designed Text with the
                            // localised caption. A null Tag makes ToString throw, which ends the
                            // processing of this control only, because the catch is inside each
                            // call.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            }

                            foreach (DevExpress.XtraReports.UI.XRControl child in cell)
                            {
                                HandleControl(child, bordeColor, sfondoColor);

                                if (!string.IsNullOrEmpty(child.Tag.ToString()))
                                {
                                    child.Text = _reportUtils.GetEtichetta(child.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For a table, this non-table branch is skipped, so the table's own Tag is
                    // never used as a caption.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                    {
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);

                    }
                }
                HandleControl(control, bordeColor, sfondoColor);

                // The recursion passes each panel child back through HandleControlBeforePrint, so
                // panels nested inside panels are handled to any depth.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
                {
                    foreach (DevExpress.XtraReports.UI.XRControl child in ((DevExpress.XtraReports.UI.XRPanel)control).Controls)
                    {
                        HandleControlBeforePrint(child, bordeColor, sfondoColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("handleControlBeforePrint - handleControlBeforePrint", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Acts only on controls named exactly "T". For those, visibility follows the HasCodice
        /// preference, the text is auto-shrunk when AutoscaleEnabled is set, and the border takes
        /// the line colour. All other controls are left unchanged.
        /// </summary>
        private void HandleControl(DevExpress.XtraReports.UI.XRControl control, Color bordeColor, Color sfondoColor)
        {
            try
            {
                if (control.Name == "T")
                {
                    control.Visible = _reportUtils.ReportPreferences.SettingsArticolo.HasCodice;
                }

                if (control.Name == "T")
                {
                    if (_reportUtils.ReportPreferences.SettingsArticolo.AutoscaleEnabled)
                    {
                        AutoscaleControlText(control);
                    }
                    control.BorderColor = bordeColor;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("handleControl", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Turns off word wrap and then lowers the font by 0.1 pt at a time until the measured text
        /// width, in the report's unit, is no larger than the control width. For example, a 10 pt
        /// text that is too wide steps down to 9.9, 9.8 and so on until it fits, while a text that
        /// already fits keeps its font.
        /// </summary>
        protected override void AutoscaleControlText(DevExpress.XtraReports.UI.XRControl control)
        {
            try
            {
                float width = control.SizeF.Width;
                float height = control.HeightF;
                control.WordWrap = false;
                while (MeasureTextWidthPixels(((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > width)
                {
                    // Each pass builds a new DXFont with the same name and style and only a
                    // smaller size. The width is then measured again with that font on the next
                    // loop check.
                    control.Font = new DXFont(control.Font.Name, control.Font.Size - 0.1F, control.Font.Style);
                }

                // The height read before the loop is written back, so the control keeps the height
                // it had before the font was reduced.
                control.HeightF = height;
            }
            catch (Exception ex)
            {
                // A failure while measuring or resizing is logged and swallowed, and the control
                // keeps whatever font size it had reached.
                new iQuoteReport.Structure.WriteLog().WriteToLog("Autoscalecontroltext", "", ex, 1, true);
            }
        }
    }
}
