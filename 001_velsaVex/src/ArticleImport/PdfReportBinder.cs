/*
 * Attaches a PDF byte array and report preferences to an RptOffertaPdfDocument by hooking its
 * print events rather than by setting properties directly. The constructor subscribes to the
 * report's BeforePrint and, if the report has one, to the BeforePrint of the control named
 * "xrpdfContent1". When printing starts, the report handler sizes the Detail band and PDF control
 * from the preferences, then walks the controls of every band and sub-band to apply the preference
 * font and replace tagged text with culture-specific labels. The PDF control's handler then loads
 * the bytes as its source. Each method logs its exceptions instead of letting them propagate.
 */
using DevExpress.XtraPrinting.Drawing;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System;
using System.Drawing;
using DevExpress.XtraPrinting;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using System.Drawing.Drawing2D;

namespace ArticleImport
{
    internal class PdfReportBinder : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Report whose events are hooked; it is kept so Dispose can unsubscribe, and Report
        /// exposes it.
        /// </summary>
        RptOffertaPdfDocument _reportDocument;
        /// <summary>
        /// Bytes given to the PDF control at print time; when null, the control keeps whatever
        /// source it already has.
        /// </summary>
        private byte[] pdfContent;
        /// <summary>
        /// Chooses agreement or detail settings: MaxAgreementHeight versus MaxDetailHeight, and
        /// AgreementOnReportLayout versus PdfOnReportLayout.
        /// </summary>
        private bool isAgreemnt;

        /// <summary>
        /// Only stores the arguments and subscribes to events; nothing is printed here. A failure
        /// is logged under "ErrorCreate" and can leave the object partly wired, for example with
        /// the report handler attached but no PDF handler.
        /// </summary>
        public PdfReportBinder(RptOffertaPdfDocument report, Utils reportUtils, byte[] pdfContent, bool isAgreement) : base(reportUtils)
        {
            try
            {
                _reportDocument = report;
                this.pdfContent = pdfContent;
                isAgreemnt = isAgreement;

                ((XRControl)_reportDocument).BeforePrint += CategoriaDocument_BeforePrint;
                // If no control has this name, the report still prints, but no PDF bytes are ever
                // assigned.
                var pdfControl = (XRPdfContent)((XRControl)_reportDocument).FindControl("xrpdfContent1", false);
                if (pdfControl != null)
                    ((XRControl)pdfControl).BeforePrint += xrpdfContent1_BeforePrint;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("ErrorCreate", "", ex);
            }
        }

        /// <summary>
        /// Documento di stampa iQuote
        /// </summary>
        public RptOffertaPdfDocument Report
        {
            get { return _reportDocument; }
        }

        /// <summary>
        /// Runs when the report starts printing, before its controls print, so sizes and texts set
        /// here take effect in the output.
        /// </summary>
        private void CategoriaDocument_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // dimensione altezza areas
                var maxHeight = !isAgreemnt ? _reportUtils.ReportPreferences.ReportExtendedData.MaxDetailHeight : _reportUtils.ReportPreferences.ReportExtendedData.MaxAgreementHeight;

                // Header and footer heights are subtracted only when their RTF strings are
                // non-empty; for example, MaxDetailHeight 1000, HeaderHeight 120 and FooterHeight
                // 80 with both RTFs set give 800.
                if (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.Rtf1))
                    maxHeight -= _reportUtils.ReportPreferences.ReportExtendedData.HeaderHeight;
                if (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.Rtf2))
                    maxHeight -= _reportUtils.ReportPreferences.ReportExtendedData.FooterHeight;

                // The PDF control and the Detail band get the same height, so the control fills
                // the band.
                var pdfControl = (XRPdfContent)((XRControl)_reportDocument).FindControl("xrpdfContent1", false);
                if (pdfControl != null)
                {
                    ((XRControl)pdfControl).HeightF = maxHeight;
                    // GenerateOwnPages is the inverse of the "on report layout" setting: PDF
                    // content meant to sit inside the report's own pages must not generate
                    // separate pages.
                    pdfControl.GenerateOwnPages = isAgreemnt ? !_reportUtils.ReportPreferences.SettingsOfferta.AgreementOnReportLayout : !_reportUtils.ReportPreferences.SettingsOfferta.PdfOnReportLayout;
                }
                var Detail = (DetailBand)((XRControl)_reportDocument).FindControl("Detail", false);
                if (Detail != null)
                    Detail.HeightF = maxHeight;

                //controllo font in docuemnto
                var bkColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
                // ColorTranslator.FromHtml parses HTML colour strings; an unparsable string
                // throws, so the font and label pass below is skipped and the error is logged
                // under "ErrorFont".
                var txtColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);
                // Sub-band controls are processed before each band's own controls; enumerating a
                // band yields its direct controls.
                foreach (Band b in ((RptOffertaPdfDocument)sender).Bands)
                {
                    foreach (SubBand p in b.SubBands)
                    {
                        foreach (XRControl control in p.Controls)
                        {
                            XtraReport_BeforePrint(control, bkColor, txtColor);
                        }
                    }
                    foreach (XRControl control in b)
                    {
                        XtraReport_BeforePrint(control, bkColor, txtColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("ErrorFont", "", ex);
            }
        }

        /// <summary>
        /// Runs when the PDF control is about to print, after the constructor has attached it.
        /// </summary>
        private void xrpdfContent1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var pdfControl = (XRPdfContent)sender;
                if (pdfContent != null)
                {
                    pdfControl.Source = pdfContent;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("ErrorPDF", "", ex);
            }
        }

        /// <summary>
        /// Applies the preference font, then replaces the text of controls whose Tag is non-empty
        /// with the label GetEtichetta returns for that tag and the culture. An exception stops
        /// work on this control only: the caller's loop, or the parent panel's loop, goes on with
        /// the next control.
        /// </summary>
        private void XtraReport_BeforePrint(XRControl c, Color BackColor, Color TextColor)
        {
            try
            {
                base._reportUtils.SetFont(c, base._reportUtils.ReportPreferences.SettingsOfferta.Font);

                // The check is on the exact type, so subclasses of XRTable are handled by the else
                // branch; the table's own Tag is ignored, and each cell and each control inside a
                // cell are checked instead.
                if (c.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow row in (XRTable)c)
                    {
                        foreach (XRTableCell cell in row)
                        {
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            }

                            foreach (XRControl cell2 in cell)
                            {
                                if (!string.IsNullOrEmpty(cell2.Tag.ToString()))
                                {
                                    cell2.Text = _reportUtils.GetEtichetta(cell2.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(c.Tag.ToString()))
                    {
                        c.Text = _reportUtils.GetEtichetta(c.Tag.ToString(), _reportUtils.Culture);
                    }
                }

                SetColorReport(c, BackColor, TextColor);

                // Panels are entered recursively so nested controls get the same font and labels;
                // again, only the exact XRPanel type matches.
                if (c.GetType() == typeof(XRPanel))
                {
                    foreach (XRControl c2 in ((XRPanel)c).Controls)
                    {
                        XtraReport_BeforePrint(c2, BackColor, TextColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("ErrorFont2", "", ex);
            }
        }

        private void SetColorReport(XRControl reportControl, Color BackColor, Color TextColor)
        {
        }

        /// <summary>
        /// Unsubscribes the report-level handler; errors are logged under "ErrorDispose".
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_reportDocument != null)
                {
                    ((XRControl)_reportDocument).BeforePrint -= CategoriaDocument_BeforePrint;
                    var pdfControl = (XRPdfContent)((XRControl)_reportDocument).FindControl("xrpdfContent2", false);
                    if (pdfControl != null)
                        ((XRControl)pdfControl).BeforePrint -= xrpdfContent1_BeforePrint;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("ErrorDispose", "", ex);
            }
        }
    }
}
