/*
 * Builds the sales analysis report for a single offer header and exports it as PDF. LoadDataSource
 * loads the offer's children, stores preferences, culture and number format on the shared Utils,
 * wraps the offer in a one-item list and calls LoadRpt. LoadRpt then creates the report, applies
 * the layout override, sets the preview file name and PDF image quality, and hands the report to
 * the event binder. The SavePDF overloads must come after a load; otherwise Report is null and
 * they log and return null or false. Every level logs exceptions and swallows them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iQuoteReport;
using iQuoteReport.Report;


namespace iQuoteReport.Structure
{
    public class VenditaReport : IDisposable
    {
        #region Field

        RptVenditaTestata _Report;
        /// <summary>
        /// Shared with the caller; LoadDataSource writes ReportPreferences, Culture and
        /// FormatString on it, and LoadRpt reads ReportPreferences back to find the current user.
        /// </summary>
        Utils _RUtils;

        #endregion // Field
        #region Constructors

        public VenditaReport(Utils reportUtils)
        {
            _RUtils = reportUtils;
        }

        #endregion // Constructors

        #region Properties

        public RptVenditaTestata Report
        {
            get { return _Report; }
            set { _Report = value; }
        }

        #endregion // Properties

        #region Method

        /// <summary>
        /// Compila il report di Analisi Vendita
        /// </summary>
        private void LoadRpt(List<RptOffertaDataSource> Data, PreferenzeReportTemp prt)
        {
            try
            {
                // Load Report if not initialized
                _Report = new RptVenditaTestata();

                // Associate Data
                _Report.DataSource = Data;

                // Stampa
                _RUtils.OverrideReportLayout("1151681", _Report);

                // The file name and image quality are set only when the list has a first item with
                // a non-null Offerta; otherwise the report keeps its defaults.
                if (Data != null)
                {
                    if (Data.Count > 0)
                    {
                        if (Data[0]?.Offerta != null)
                        {
                            // compongo il nome del pdf da salvare
                            string rev = "";
                            // For RevSequenza 2 the suffix is "-", then RPT_RevisionShort, then
                            // "2"; with no revision the name has no suffix.
                            if (Data[0].Offerta.RevSequenza != null)
                                rev = string.Format("-{0}{1}", iQuoteResources.iQuoteResource.RPT_RevisionShort, Data[0].Offerta.RevSequenza.ToString());

                            string nomeFilePdf = string.Format("{0}{1}{2}", iQuoteResources.iQuoteResource.RPT_AnalysisPrintPrefix, Data[0].Offerta.Codice, rev);
                            bool _ClearFilenameHConto = false;
                            // The user comes from the preferences that LoadDataSource stored on
                            // Utils just before this call.
                            velsaVex.Models.LoginUser currentUser = _RUtils.ReportPreferences.LoginUser;
                            // Looks up the current user's preference stored under key 1151682,
                            // matching the key without regard to case.
                            velsaVex.Models.PreferenzeUtente preferenza = new velsaVex.DAL.IQuoteContext(false, 300, null, null).PreferenzeUtenti
                                .FirstOrDefault(p => p.Chiave.Equals("1151682", StringComparison.OrdinalIgnoreCase) && p.Utente != null && p.Utente.Id == currentUser.Id);
                            string appoCFHC = preferenza?.Valore;
                            bool PreferenzaCFHC;
                            // A missing preference or a value that bool.TryParse rejects leaves
                            // the flag false, so the name is left unchanged.
                            if (appoCFHC != null)
                                if (bool.TryParse(appoCFHC, out PreferenzaCFHC))
                                    _ClearFilenameHConto = PreferenzaCFHC;

                            // Removes every occurrence: an offer code AB-HCONTO yields the prefix
                            // followed by AB.
                            if (_ClearFilenameHConto)
                                nomeFilePdf = nomeFilePdf.Replace("-HCONTO", "");

                            _Report.ExportOptions.PrintPreview.DefaultFileName = nomeFilePdf;
                            _Report.ExportOptions.PrintPreview.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                            // Qualità delle immagini del PDF
                            _Report.ExportOptions.Pdf.ImageQuality = (DevExpress.XtraPrinting.PdfJpegImageQuality)prt.SettingsVendita.PdfImageQuality;
                        }
                    }
                }

                // Associate Data
                _Report.DataSource = Data;

                // The instance is not kept, so its work with the report and Utils happens in its
                // constructor.
                new ArticleImport.SalesReportEventBinder(_Report, _RUtils);
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151683", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Carica il datasource per il report di Analisi Vendita
        /// </summary>
        /// <param name="Offerta"></param>
        /// <param name="Note"></param>
        public void LoadDataSource(velsaVex.Models.OffertaTestata Offerta, string Note, velsaVex.Models.PreferenzeReport PreferenzeReport)
        {
            try
            {
                // Runs before any null check, so a null offer throws here and is logged, and
                // LoadRpt never runs.
                Offerta.LoadChildrens();

                // CREAZIONE OGGETTO DI STAMPA PER USO NELLO STAMPATORE
                PreferenzeReportTemp prt = new PreferenzeReportTemp(PreferenzeReport, velsaVex.Models.TipoReport.AnalisiVendita, null);
                // Stored before LoadRpt, which reads the login user from these preferences.
                _RUtils.ReportPreferences = prt;

                /// Imposta Culture in base alla lingua specificata nell'offerta
                string language = "en - US";
                if (Offerta != null && Offerta.RifLanguage != null)
                    language = Offerta.RifLanguage.DescrizioneBreve;

                // Any language name that GetCultureInfo rejects falls back to the installed UI
                // culture.
                try
                {
                    _RUtils.Culture = System.Globalization.CultureInfo.GetCultureInfo(language);
                }
                catch
                {
                    _RUtils.Culture = System.Globalization.CultureInfo.InstalledUICulture;
                }

                /// carico le opzioni di formattazione dei numeri.
                string formatString = "###,##0.00 €;###,##0.00-€";
                // 0 gives two decimals and 1 gives one decimal; any other value gives two decimals
                // with a wider group pattern. A negative value uses the second section, so -1234.5
                // under case 1 prints as 1,234.5-€, with separators from the culture used for
                // formatting.
                switch (Offerta.VisibilitaDecimali)
                {
                    case 0:
                        formatString = "##,##0.00 €;##,##0.00-€";
                        break;

                    case 1:
                        formatString = "##,##0.0 €;##,##0.0-€";
                        break;

                    default:
                        formatString = "###,##0.00 €;###,##0.00-€";
                        break;
                }

                // Kept on the shared Utils, not on the report.
                _RUtils.FormatString = formatString;

                // The list always holds exactly this one item, which LoadRpt reads as Data[0].
                RptOffertaDataSource tmpData = new RptOffertaDataSource(Offerta) { Note = Note };
                List<RptOffertaDataSource> lstData = new List<RptOffertaDataSource>();
                lstData.Add(tmpData);

                LoadRpt(lstData, prt);
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151684", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Salva il pdf 
        /// </summary>
        /// <returns></returns>
        public byte[] SavePDF(DevExpress.XtraPrinting.PdfExportOptions pdfExportOptions = null)
        {
            try
            {
                // Builds the pages before exporting them.
                this.Report.CreateDocument(true);

                // Save the document to memory.
                using (MemoryStream ms = new MemoryStream())
                {
                    if (pdfExportOptions == null)
                        this.Report.ExportToPdf(ms);
                    else
                        this.Report.ExportToPdf(ms, pdfExportOptions);

                    // ToArray copies the buffer before the using block disposes the stream.
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151685", "", ex, 1, true);
            }

            // Null means the export failed or no report was loaded.
            return null;
        }
        /// <summary>
        /// Salva il pdf 
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool SavePDF(string fileName, DevExpress.XtraPrinting.PdfExportOptions pdfExportOptions = null)
        {
            try
            {
                // Also builds the pages before exporting them.
                this.Report.CreateDocument(true);

                // Save the document to file.
                if (pdfExportOptions == null)
                    this.Report.ExportToPdf(fileName);
                else
                    this.Report.ExportToPdf(fileName, pdfExportOptions);

                return true;
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151686", "", ex, 1, true);
            }

            // False means the export failed, for example because Report is still null.
            return false;
        }

        #endregion // Method

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                Dispose(true);
                // The finalizer is not needed after managed cleanup has run.
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151687", "", ex, 1, true);
            }
        }

        ~VenditaReport()
        {
            try
            {
                // With false, Dispose leaves the report alone.
                Dispose(false);
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151688", "", ex, 1, true);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            try
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    if (_Report != null)
                    {
                        _Report.Dispose();
                        // Clearing the field makes a second Dispose call do nothing.
                        _Report = null;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151689", "", ex, 1, true);
            }
        }

        #endregion // IDisposable Members
    }
}
