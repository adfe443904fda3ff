/*
 * Wraps a user-list report: LoadDataSource builds a new RptUsers bound to the given users and
 * presets the file name and folder that the print preview offers when saving. The report is kept
 * in a field and exposed through Report, and Dispose releases it. Exceptions in loading and
 * disposing are logged with a numeric id and not rethrown, so callers cannot see a failure except
 * through the state of Report.
 */
using System;
using System.Collections.Generic;
using iQuoteReport;
using iQuoteReport.Report;

namespace iQuoteReport.Structure
{
    /// <summary>
    /// Report lista degli utenti
    /// </summary>
    public class UsersReport : IDisposable
    {
        #region Field

        /// <summary>
        /// Null until LoadDataSource or the Report setter assigns it, and reset to null by
        /// Dispose(true).
        /// </summary>
        RptUsers _Report;

        #endregion // Field

        #region Constructors

        public UsersReport()
        {
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Whatever report is assigned here is the one Dispose(true) will dispose.
        /// </summary>
        public RptUsers Report
        {
            get { return _Report; }
            set { _Report = value; }
        }

        #endregion // Properties

        #region Method

        /// <summary>
        /// Carica il datasource per il report 
        /// </summary>
        public void LoadDataSource(List<velsaVex.Models.LoginUser> users)
        {
            try
            {
                // A new instance on every call, so each load starts from the report's default
                // layout.
                _Report = new RptUsers();
                _Report.DataSource = users;

                // compongo il nome del pdf da salvare
                string nomeFilePdf = "ListaUtenti";

                // These defaults are what the print preview proposes when saving, giving
                // ListaUtenti in the user's Personal folder.
                _Report.ExportOptions.PrintPreview.DefaultFileName = nomeFilePdf;
                _Report.ExportOptions.PrintPreview.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                // The exception is swallowed; if construction failed, Report keeps its previous
                // value.
                wLog.WriteToLog("1151301", "", ex, 1, true);
            }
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
                wLog.WriteToLog("1151321", "", ex, 1, true);
            }
        }

        ~UsersReport()
        {
            try
            {
                // With false, Dispose leaves the report alone, since only the explicit Dispose
                // path touches managed objects.
                Dispose(false);
            }
            catch (Exception ex)
            {
                WriteLog wLog = new WriteLog();
                wLog.WriteToLog("1151341", "", ex, 1, true);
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
                wLog.WriteToLog("1151361", "", ex, 1, true);
            }
        }

        #endregion // IDisposable Members
    }
}
