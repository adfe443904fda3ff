/*
 * Wraps one OffertaTestata header for report binding and exposes it read-only through Offerta. It
 * also carries a free-text Note that callers set separately.
 */
using velsaVex.Models;
using System;

namespace iQuoteReport.Structure
{
    public class RptOffertaDataSource
    {
        private OffertaTestata f_Offerta;
        /// <summary>
        /// Null until the Note setter is called, because the constructor does not assign it.
        /// </summary>
        private string f_Note;

        public RptOffertaDataSource(OffertaTestata Offerta)
        {
            try
            {
                this.f_Offerta = Offerta;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Errore RptOffertaDataSource() ", "", ex);
            }
        }

        //*** PROPERTIES
        /// <returns>Returns the f_Offerta.</returns>
        public OffertaTestata Offerta
        {
            get { return this.f_Offerta; }
        }
        /// <summary>Gets or sets the f_Note.</summary>
        /// <returns>Returns the f_Note.</returns>
        public string Note
        {
            get { return this.f_Note; }
            set { this.f_Note = value; }
        }
    }
}
