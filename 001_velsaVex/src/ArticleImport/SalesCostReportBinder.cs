/*
 * Binds the additional-cost sales report to CostoAggiuntivo rows: the constructor hooks print-time
 * handlers onto the report and three named controls, and Dispose unhooks the same ones. At print
 * time the report handler walks every band, sub-band, table and panel, applying the sales font and
 * replacing tagged texts with resource strings in the report culture. Per-row handlers then fill
 * the description label and two amount cells from the current row. Every handler logs its own
 * exceptions, so a failure leaves the report printing without that step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using DevExpress.XtraReports.UI;
using iQuoteReport.Report;
using Structure = iQuoteReport.Structure;
using Models = velsaVex.Models;

namespace ArticleImport
{
    /// <summary>
    /// Holds the report it binds; the inherited _reportUtils supplies fonts, culture and number
    /// formatting.
    /// </summary>
    internal class SalesCostReportBinder : RptBaseEventi, IDisposable
    {
        RptVenditaCostiAggiuntivi _rptReport;

        #region Costruttore/Distruttore

        /// <summary>
        /// Handlers attach only to controls that FindControl returns; a missing control is skipped.
        /// An exception here is logged, and the attachments after it are not made.
        /// </summary>
        public SalesCostReportBinder(RptVenditaCostiAggiuntivi rpt, Structure.Utils utils) : base(utils)
        {
            try
            {
                _rptReport = rpt;
                _rptReport.BeforePrint += report_BeforePrint;

                XRLabel c = (XRLabel)_rptReport.FindControl("xrcDescrizione", false);
                if (c != null)
                {
                    // Runs before each printed row, so the label shows that row's description.
                    c.BeforePrint += declareCostoAggiuntivo;
                }

                XRTableCell d = (XRTableCell)_rptReport.FindControl("xrcTdPremioNetto", false);
                if (d != null)
                {
                    // The cell xrcTdPremioNetto is filled by tdVenditaDec2, which shows the row's
                    // Vendita.
                    d.BeforePrint += tdVenditaDec2;
                }

                XRTableCell item = (XRTableCell)_rptReport.FindControl("xrcTdVendita", false);
                if (item != null)
                {
                    // The cell xrcTdVendita is filled by tdVenditaDec1, which shows the row's
                    // Costo.
                    item.BeforePrint += tdVenditaDec1;
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }

        /// <summary>
        /// Exposes the bound report so the caller can print or show it.
        /// </summary>
        public RptVenditaCostiAggiuntivi Report => _rptReport;
        #endregion Distruttore

        #region Eventi Report

        /// <summary>
        /// Sistema i campi di testo a seconda dei parametri inseriti sul DB
        /// </summary>
        private void declareCostoAggiuntivo(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                // The report's data rows are expected to be CostoAggiuntivo; a row of another type
                // makes this cast throw, which is logged and leaves the label text unchanged.
                Models.CostoAggiuntivo costoAggiuntivo = (Models.CostoAggiuntivo)label.Report.GetCurrentRow();

                // The localized description wins when the row has a Descrizione_Informazione; when
                // it is null, the plain Descrizione is printed instead.
                if (costoAggiuntivo.Descrizione_Informazione != null)
                {
                    label.Text = costoAggiuntivo.Descrizione_Informazione.DescrizioneLocalizzata;
                }
                else
                {
                    label.Text = costoAggiuntivo.Descrizione;
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }

        private void tdVenditaDec1(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell item = (XRTableCell)sender;
                Models.CostoAggiuntivo costoAggiuntivo = (Models.CostoAggiuntivo)item.Report.GetCurrentRow();
                // Formats Costo through the shared report utilities so that it matches the
                // report's other decimals.
                item.Text = _reportUtils.FormatDec(costoAggiuntivo.Costo);
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }

        private void tdVenditaDec2(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell item = (XRTableCell)sender;
                Models.CostoAggiuntivo costoAggiuntivo = (Models.CostoAggiuntivo)item.Report.GetCurrentRow();
                // Formats Vendita the same way as tdVenditaDec1 formats Costo.
                item.Text = _reportUtils.FormatDec(costoAggiuntivo.Vendita);
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }
        /// <summary>
        /// il metodo si occupa di settare lo stile al report nel precaricamento del report
        /// </summary>
        /// <param name="sender">oggetto che scatena l'evento</param>
        /// <param name="e">campi dell'evento</param>
        private void report_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color color = ColorTranslator.FromHtml("#69C4F9");
                Color colorBackgroundBarTD = ColorTranslator.FromHtml("#D3E0EA");

                // The sender is the report itself, so the walk covers every band it contains.
                foreach (var band in ((RptVenditaCostiAggiuntivi)sender).Bands)
                {
                    // Sub-band controls are processed before the band's own controls, and both go
                    // through the same recursive styling.
                    foreach (SubBand sb in ((Band)band).SubBands)
                    {
                        foreach (XRControl c in sb.Controls)
                        {
                            // Each top-level control gets its own call, so an exception in one
                            // control is logged inside that call and the loop goes on with the
                            // next.
                            stampaControlli(c, color, colorBackgroundBarTD);
                        }
                    }

                    foreach (XRControl item in (Band)band)
                    {
                        stampaControlli(item, color, colorBackgroundBarTD);
                    }
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }

        /// <summary>
        /// scorre i controlli passati e ne imposta il font e i testi localizzati
        /// </summary>
        /// <param name="c">controlli di cui impostare gli stili</param>
        private void stampaControlli(XRControl c, Color color, Color colorBackgroundBarTD)
        {
            try
            {
                // Every visited control gets the sales font, including cells and the controls
                // inside them.
                _reportUtils.SetFont(c, _reportUtils.ReportPreferences.SettingsVendita.Font);

                // The type test is an exact match, so a subclass of XRTable does not take this
                // branch.
                if (c.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow row in (XRTable)c)
                    {
                        foreach (XRTableCell cell in row)
                        {
                            // The recursive call has already translated the cell from its Tag; the
                            // check below translates it again.
                            stampaControlli(cell, color, colorBackgroundBarTD);
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                // A resource name with no entry makes GetString return null, so
                                // the cell loses its design-time text.
                                cell.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(cell.Tag.ToString(), _reportUtils.Culture);
                            }

                            // Child controls are translated before they are recursed into, and the
                            // recursion sets their text a second time from the same Tag.
                            foreach (XRControl xrControl in cell)
                            {
                                if (!string.IsNullOrEmpty(xrControl.Tag.ToString()))
                                {
                                    xrControl.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(xrControl.Tag.ToString(), _reportUtils.Culture);
                                }
                                stampaControlli(xrControl, color, colorBackgroundBarTD);
                            }
                        }
                    }
                }
                else
                {
                    // Non-table controls, cells included, are translated from their Tag here.
                    if (!string.IsNullOrEmpty(c.Tag.ToString()))
                    {
                        c.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(c.Tag.ToString(), _reportUtils.Culture);
                    }
                }

                setImages(c, color);

                // Panels are entered after their own styling. Controls nested in other kinds of
                // container are not visited.
                if (c.GetType() == typeof(XRPanel))
                {
                    foreach (XRControl control in ((XRPanel)c).Controls)
                    {
                        stampaControlli(control, color, colorBackgroundBarTD);
                    }
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }

        private void setImages(XRControl c, Color color)
        {
        }
        #endregion Eventi Report

        #region Dispose

        /// <summary>
        /// Looks the controls up again by the same names, so it removes exactly the handlers the
        /// constructor attached. Until this runs, the report's events keep references to this
        /// binder.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_rptReport != null)
                {
                    _rptReport.BeforePrint -= report_BeforePrint;

                    XRLabel c = (XRLabel)_rptReport.FindControl("xrcDescrizione", false);
                    if (c != null)
                    {
                        c.BeforePrint -= declareCostoAggiuntivo;
                    }

                    XRTableCell d = (XRTableCell)_rptReport.FindControl("xrcTdPremioNetto", false);
                    if (d != null)
                    {
                        d.BeforePrint -= tdVenditaDec2;
                    }

                    XRTableCell item = (XRTableCell)_rptReport.FindControl("xrcTdVendita", false);
                    if (item != null)
                    {
                        item.BeforePrint -= tdVenditaDec1;
                    }
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog(MethodInfo.GetCurrentMethod().Name, "", ex, 1);
            }
        }
        #endregion Dispose
    }
}
