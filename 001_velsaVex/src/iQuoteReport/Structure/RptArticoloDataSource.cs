/*
 * Wraps one article model for use as a report data source and pairs it with a free-text note.
 */
using System;

namespace iQuoteReport.Structure
{
    public class RptArticoloDataSource
    {
        private velsaVex.Models.Articolo _Articolo;
        //----------------------------------------------
        public RptArticoloDataSource(velsaVex.Models.Articolo Articolo)
        {
            // The article is fixed at construction and exposed read-only; a null argument is
            // stored as it is.
            try
            {
                _Articolo = Articolo;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Exception -", "", ex, 1, true);
            }
        }

        //----------------------------------------------
        public velsaVex.Models.Articolo Articolo
        {
            get
            {
                return _Articolo;
            }
        }

        //----------------------------------------------
        private string _Note;
        /// <summary>
        /// Unlike the article, the note can be changed at any time and stays null until assigned.
        /// </summary>
        public string Note
        {
            get
            {
                return _Note;
            }
            set
            {
                _Note = value;
            }
        }
        //----------------------------------------------

    }
}
