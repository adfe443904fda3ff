/*
 * Builds a DevExpress report for a single Articolo and exports it as PDF. LoadDataSource stores
 * preferences, culture and a format string on the shared Utils, wraps the article in a one-item
 * data source, and hands it to OpenWatchList. OpenWatchList creates the RptArticolo, applies the
 * layout override and preview defaults, and attaches ArticleReportEvents. The SavePDF overloads
 * render the report and write it to a byte array or a file. LoadDataSource must run before
 * SavePDF, and every method logs exceptions instead of rethrowing them.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Report;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Data.Entity;
using System.Linq.Expressions;
using DevExpress.XtraPrinting;
using ArticleImport;

namespace iQuoteReport.Structure
{
    public class ArticoloReport : IDisposable
    {
        RptArticolo _report;
        public RptArticolo Report
        {
            get { return _report; }
            set { _report = value; }
        }

        /// <summary>
        /// This Utils instance is shared: LoadDataSource writes preferences, culture and format
        /// onto it, and the same object is passed to the layout override and to
        /// ArticleReportEvents.
        /// </summary>
        private Utils _urtils;

        public ArticoloReport(Utils reportUtils)
        {
            _urtils = reportUtils;
        }
        /// <summary>
        /// Creates the report from the prepared list. If any step throws, the error is only logged,
        /// and _report keeps whatever value it had reached.
        /// </summary>
        private void OpenWatchList(List<RptArticoloDataSource> dsArticolo, PreferenzeReportTemp prt)
        {
            try
            {
                _report = new RptArticolo { DataSource = dsArticolo };

                _urtils.OverrideReportLayout(StringTable.GetParameterName(1184495), _report);

                // The preview file name is set only when the first item has an Articolo. For
                // example, an article whose Codice is "A100" gets "A100" as the suggested name,
                // saved by default in the user's Personal folder.
                if (dsArticolo != null)
                {
                    if (dsArticolo.Count > 0)
                    {
                        if (dsArticolo[0]?.Articolo != null)
                        {
                            _report.ExportOptions.PrintPreview.DefaultFileName = dsArticolo[0].Articolo.Codice;
                            _report.ExportOptions.PrintPreview.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        }
                    }
                }


                _report.DataSource = dsArticolo;

                // The events object is built from the report and the shared Utils, and no
                // reference to it is kept in this class.
                new ArticleReportEvents(_report, _urtils);

            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184528), "", e);
            }
        }

        /// <summary>
        /// Cult defaults to "en-US".
        /// </summary>
        public void LoadDataSource(Articolo articolo, String Note, velsaVex.Models.PreferenzeReport PreferenzeReport, string Cult = "en-US")
        {
            try
            {
                PreferenzeReportTemp prt = new PreferenzeReportTemp(PreferenzeReport, TipoReport.Articolo);
                _urtils.ReportPreferences = prt;

                prt.TenantName = PreferenzeReport.Tenant?.Descrizione;

                try
                {
                    // An unknown culture name makes GetCultureInfo throw CultureNotFoundException.
                    // In that case the installed UI culture is used instead.
                    _urtils.Culture = CultureInfo.GetCultureInfo(Cult);
                }
                catch 
                {
                    _urtils.Culture = CultureInfo.InstalledUICulture;
                }


                string szFormat = StringTable.GetParameterName(917828);
                _urtils.FormatString = szFormat;

                // The report always gets a single-row data source that carries the article and the
                // free-text note.
                RptArticoloDataSource Ds = new RptArticoloDataSource(articolo) { Note = Note  };

                List<RptArticoloDataSource> reportDS = new List<RptArticoloDataSource>();
                reportDS.Add(Ds);

                OpenWatchList(reportDS, prt);

            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184539), "", e);
            }

        }

        /// <summary>
        /// Returns the PDF bytes, or null if anything fails, including a Report that is still null
        /// because LoadDataSource has not run.
        /// </summary>
        public byte[] SavePDF(PdfExportOptions pdfExportOptions = null)
        {
            try
            {
                // The document is built before export, so layout and event handlers have run by
                // the time the PDF is written.
                this.Report.CreateDocument(true);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    if (pdfExportOptions == null)
                        this.Report.ExportToPdf(memoryStream);
                    else
                        this.Report.ExportToPdf(memoryStream, pdfExportOptions);

                    return memoryStream.ToArray();
                }
            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184550), "", e);
            }

            return null;
        }

        /// <summary>
        /// Returns true once the file is written and false after a logged failure. A partly written
        /// file may remain on disk.
        /// </summary>
        public bool SavePDF(string fileName, PdfExportOptions pdfExportOptions = null)
        {
            try
            {
                this.Report.CreateDocument(true);

                if (pdfExportOptions == null)
                    this.Report.ExportToPdf(fileName);
                else
                    this.Report.ExportToPdf(fileName, pdfExportOptions);

                return true;
            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184561), "", e);
            }

            return false;
        }
        public void Dispose()
        {
            try
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184572), "", e);
            }
        }
        ~ArticoloReport()
        {
            try
            {
                this.Dispose(false);
            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184583), "", e);
            }
        }

        /// <summary>
        /// The report is disposed only on an explicit Dispose and not from the finalizer. It is
        /// then set to null, so a second Dispose call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this._report != null)
                {
                    this._report.Dispose();
                    this._report = null;
                }
            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1184594), "", e);
            }
        }
    }
}
