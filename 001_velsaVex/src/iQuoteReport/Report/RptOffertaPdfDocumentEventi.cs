/*
 * Sizes and fills a report page that holds an embedded PDF, and applies the configured font and
 * localized labels to its controls just before it prints. The constructor hooks a handler on the
 * report and one on the PDF content control, and Dispose unhooks both. The report handler picks a
 * height from the agreement or detail limits, shrinks it for any header or footer, and gives that
 * height to the PDF control and the detail band. It then walks every band, sub-band and nested
 * panel to set fonts and label text. The control handler hands the stored PDF bytes to the control
 * as its source.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using velsaVex;
using iQuoteReport.Structure;
using System;
using System.ComponentModel;
using System.Drawing;

namespace iQuoteReport.Report
{
    internal class RptOffertaPdfDocumentEventi : RptBaseEventi, IDisposable
    {
        RptOffertaPdfDocument rpt;
        /// <summary>
        /// Raw PDF bytes given to the PDF control when it prints; when null, the control's existing
        /// source is left as it is.
        /// </summary>
        private byte[] PdfDocument;
        /// <summary>
        /// Selects the agreement height limit and the agreement layout setting instead of the
        /// detail ones.
        /// </summary>
        bool IsAgreement;

        public RptOffertaPdfDocument Rpt
        {
            get { return rpt; }
        }

        /// <summary>
        /// Any exception while wiring handlers is logged under a code and swallowed, so the object
        /// can exist with only the report handler attached.
        /// </summary>
        public RptOffertaPdfDocumentEventi(RptOffertaPdfDocument report, Structure.Utils reportUtils, byte[] pdfDocument, bool isAgreement) : base(reportUtils)
        {
            try
            {
                rpt = report;
                PdfDocument = pdfDocument;
                IsAgreement = isAgreement;
                rpt.BeforePrint += Rpt_BeforePrint;
                // The lookup searches all levels, so the control is found inside the detail band.
                // Dispose removes this handler using the same lookup.
                if ((XRPdfContent)rpt.FindControl("xrpdfContent1", false) != null) ((XRPdfContent)rpt.FindControl("xrpdfContent1", false)).BeforePrint += XRPdfContentAgreement_BeforePrint;
            }
            catch (Exception exc)
            {
                new WriteLog().WriteToLog("04570", "", exc, 1, true);
            }
        }
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // Example: with MaxDetailHeight 900, Rtf1 set and HeaderHeight 100, and Rtf2
                // empty, the height becomes 900 - 100 = 800.
                float ReportHeight = IsAgreement ? _reportUtils.prt.ReportExtendedData.MaxAgreementHeight : _reportUtils.prt.ReportExtendedData.MaxDetailHeight;
                if (!String.IsNullOrEmpty(_reportUtils.prt.Rtf1)) ReportHeight = ReportHeight - _reportUtils.prt.ReportExtendedData.HeaderHeight;
                if (!String.IsNullOrEmpty(_reportUtils.prt.Rtf2)) ReportHeight = ReportHeight - _reportUtils.prt.ReportExtendedData.FooterHeight;
                XRPdfContent PdfControl = (XRPdfContent)rpt.FindControl("xrpdfContent1", false);
                if (PdfControl != null)
                {
                    PdfControl.HeightF = ReportHeight;
                    // When the PDF is meant to sit on the report layout, GenerateOwnPages is
                    // false, so the PDF is drawn inside the control's height rather than on pages
                    // of its own.
                    PdfControl.GenerateOwnPages = IsAgreement ? !_reportUtils.prt.SettingsOfferta.AgreementOnReportLayout : !_reportUtils.prt.SettingsOfferta.PdfOnReportLayout;
                }
                DetailBand DetailControl = (DetailBand)rpt.FindControl("Detail", false);
                // Gives the detail band the same height as the PDF control so the band holds the
                // control at full size.
                if (DetailControl != null) DetailControl.HeightF = ReportHeight;
                // Both colours are parsed once per print run and passed down to every control
                // visited below.
                Color Colore = ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                Color ColoreSfondo = ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);
                RptOffertaPdfDocument report = (RptOffertaPdfDocument)sender;
                // Only the direct controls of each band and sub-band are listed here; nested
                // panels are reached through AnalizeControl.
                foreach (Band band in report.Bands)
                {
                    foreach (SubBand sb in band.SubBands)
                    {
                        foreach (XRControl subControl in sb.Controls)
                        {
                            AnalizeControl(subControl, Colore, ColoreSfondo);
                        }
                    }
                    foreach (XRControl xrControl in band.Controls)
                    {
                        AnalizeControl(xrControl, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception exc)
            {
                new WriteLog().WriteToLog("04610", "", exc, 1, true);
            }
        }
        private void XRPdfContentAgreement_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRPdfContent PdfControl;
                PdfControl = (XRPdfContent)sender;
                if (PdfDocument != null) PdfControl.Source = PdfDocument;
            }
            catch (Exception exc)
            {
                new WriteLog().WriteToLog("05817", "", exc, 1, true);
            }
        }

        /// <summary>
        /// Sets the font, swaps in the localized label for any non-empty Tag, and recurses into
        /// panels so nested controls get the same treatment. An error on one control is logged, and
        /// the walk carries on with the next one.
        /// </summary>
        private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);
                // The check is on the exact type, so a subclass of XRTable falls through to the
                // plain-control branch.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable table = (XRTable)control;
                    foreach (XRTableRow tableRow in table)
                    {
                        foreach (XRTableCell tableCell in tableRow)
                        {
                            // A cell's Tag is used as the key passed to GetEtichetta with the
                            // current culture, and the result replaces the cell text.
                            if (!String.IsNullOrEmpty(tableCell.Tag.ToString()))
                            {
                                tableCell.Text = _reportUtils.GetEtichetta(tableCell.Tag.ToString(), _reportUtils.Culture);
                            }
                            // Controls placed inside a cell are labelled separately from the cell
                            // itself.
                            foreach (XRControl cellCTrl in tableCell)
                            {
                                if (!String.IsNullOrEmpty(cellCTrl.Tag.ToString())) cellCTrl.Text = _reportUtils.GetEtichetta(cellCTrl.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(control.Tag.ToString())) control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }
                SetVisibleState(control, Colore, ColoreSfondo);
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel panel = (XRPanel)control;
                    foreach (XRControl subControl in panel.Controls)
                    {
                        AnalizeControl(subControl, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception exc)
            {
                new WriteLog().WriteToLog("04611", "", exc, 1, true);
            }
        }

        private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                }
            }
            catch (Exception exc)
            {
                new WriteLog().WriteToLog("04612", "", exc, 1, true);
            }
        }

        /// <summary>
        /// Removes both handlers so the report no longer calls into this object. The same lookup as
        /// the constructor finds the PDF control again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;
                    if ((XRPdfContent)rpt.FindControl("xrpdfContent1", false) != null) ((XRPdfContent)rpt.FindControl("xrpdfContent1", false)).BeforePrint -= XRPdfContentAgreement_BeforePrint;
                }
            }
            catch (Exception exc)
            {
                new WriteLog().WriteToLog("04613", "", exc, 1, true);
            }
        }

    }
}
