/*
 * Turns one offer into a DevExpress report and, on request, into PDF bytes. LoadDataSource loads
 * the offer's children and stores three things on the shared Utils: a PreferenzeReportTemp
 * carrying the caller's price, cost and margin rights, the culture and the number format. LoadRpt
 * then builds RptOffertaTestata, applies any stored layout, fills the export options and the id
 * parameters, and attaches OfferReportEvents. SavePDF renders the built report and so needs a load
 * first; Dispose releases it. LoadDataSource, LoadRpt and SavePDF log exceptions through WriteLog
 * instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ArticleImport;
using iQuoteReport.Report;

namespace iQuoteReport.Structure
{
    /// <summary>
    /// Holds one offer print. LoadDataSource builds it, SavePDF exports it and Dispose releases it.
    /// Before a load, Report is null.
    /// </summary>
    public class OffertaReport : IDisposable
    {
        RptOffertaTestata _Report;
        /// <summary>
        /// The caller passes this in and it is handed on to OfferReportEvents; LoadDataSource fills
        /// its preferences, culture and format before LoadRpt uses it.
        /// </summary>
        Utils _RUtils;

        public OffertaReport(Utils reportUtils)
        {
            _RUtils = reportUtils;
        }

        public RptOffertaTestata Report
        {
            get { return _Report; }
            set { _Report = value; }
        }

        private void LoadRpt(List<RptOffertaDataSource> Data, PreferenzeReportTemp prt)
        {
            try
            {
                _Report = new RptOffertaTestata();
                _Report.DataSource = Data;
                // The parameters are filled after this call, so they are set on whichever layout
                // is in force, stored or built-in.
                _RUtils.OverrideReportLayout("RPTOFFERTATESTATA.REPX", _Report);

                // An empty list or a null first Offerta skips file naming, image quality and
                // parameters, but the report is still built.
                if (Data.Count > 0 && Data[0]?.Offerta != null)
                {
                    // Codice "OF1" with RevSequenza 2 names the file "OF1-" + RPT_RevisionShort +
                    // "2"; with no revision the name is just "OF1".
                    string rev = "";
                    if (Data[0].Offerta.RevSequenza != null)
                        rev = string.Format("-{0}{1}", iQuoteResources.iQuoteResource.RPT_RevisionShort, Data[0].Offerta.RevSequenza.ToString());
                    _Report.ExportOptions.PrintPreview.DefaultFileName = string.Format("{0}{1}", Data[0].Offerta.Codice, rev);
                    _Report.ExportOptions.PrintPreview.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    _Report.ExportOptions.Pdf.ImageQuality = (DevExpress.XtraPrinting.PdfJpegImageQuality)prt.SettingsOfferta.PdfImageQuality;
                    _Report.Parameters["idOff"].Value = Data[0].Offerta.Id;
                    _Report.Parameters[StringTable.GetParameterName(0x1221ba)].Value = Data[0].Offerta.Id;
                }

                _Report.DataSource = Data;
                // The object is not kept in a field; only the work its constructor does on _Report
                // and _RUtils is used.
                new OfferReportEvents(_Report, _RUtils);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("OffertaReport.LoadRpt", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Carica il datasource per il report di Offerta; the three flags are the user's rights to see
        /// prices, costs and margins.
        /// </summary>
        public void LoadDataSource(velsaVex.Models.OffertaTestata Offerta, string Language, velsaVex.Models.PreferenzeReport PreferenzeReport, bool showPrices, bool showCosts, bool showMargins)
        {
            try
            {
                Offerta.LoadChildrens();

                PreferenzeReportTemp prt = new PreferenzeReportTemp(PreferenzeReport, velsaVex.Models.TipoReport.Offerta);
                prt.SettingsOfferta.ShowPrices = showPrices;
                prt.SettingsOfferta.ShowCosts = showCosts;
                prt.SettingsOfferta.ShowMargins = showMargins;
                _RUtils.ReportPreferences = prt;

                try
                {
                    // A null or unknown culture name throws, and the installed UI culture is the
                    // fallback.
                    _RUtils.Culture = System.Globalization.CultureInfo.GetCultureInfo(Language);
                }
                catch
                {
                    _RUtils.Culture = System.Globalization.CultureInfo.InstalledUICulture;
                }

                // Value 1 selects one decimal: in a culture with comma grouping, 1234.5 prints as
                // "1,234.5 €" and -1234.5 as "1,234.5-€", with the sign placed by the negative
                // section. Any other value gives two decimals.
                switch (Offerta.VisibilitaDecimali)
                {
                    case 1:
                        _RUtils.FormatString = "##,##0.0 €;##,##0.0-€";
                        break;
                    default:
                        _RUtils.FormatString = "###,##0.00 €;###,##0.00-€";
                        break;
                }

                List<RptOffertaDataSource> lstData = new List<RptOffertaDataSource>();
                lstData.Add(new RptOffertaDataSource(Offerta));
                LoadRpt(lstData, prt);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("OffertaReport.LoadDataSource", "", ex, 1, true);
            }
        }

        public byte[] SavePDF(DevExpress.XtraPrinting.PdfExportOptions pdfExportOptions = null)
        {
            try
            {
                this.Report.CreateDocument(true);
                using (MemoryStream ms = new MemoryStream())
                {
                    this.Report.ExportToPdf(ms, pdfExportOptions);
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("OffertaReport.SavePDF", "", ex, 1, true);
            }
            // This line is reached only when the try block threw, for example when Report is still
            // null; callers then get null instead of an exception.
            return null;
        }

        public void Dispose()
        {
            // Clearing the field after disposing lets Dispose run more than once without harm.
            if (_Report != null)
            {
                _Report.Dispose();
                _Report = null;
            }
        }
    }
}
