using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>
    /// Does not derive from TabellaBase. It carries the CAD and Revit versions both as nullable
    /// ints and as enum values.
    /// </summary>
    public class ApplicazioniDisponibili
    {
        #region Proprietà lib

        #endregion

        #region Proprietà generiche

        public int EnumsApplicazioni { get; set; } 


        public Nullable<int> VersioneCAD { get; set; } 

        public Nullable<int> VersioneRevit { get; set; }

        public string Descrizione { get; set; }

        public Enums.VersioneCad VersioneC {  get; set; }
       
        public Enums.VersioneRevit VersioneR { get; set; }

        public bool Selected { get; set; }

        public string Language {  get; set; }

        public bool ApplicazioneWindows { get; set; }

        public string CodiceMarca { get; set; }

        public Guid IdBrand { get; set; }

        public string NomeApplicazione { get; set; }

        public string LastUpdateAvailble { get; set; }

        /// <summary>
        /// Message of a failed request, sent back in place of the list.
        /// </summary>
        public Info Info { get; set; }

        #endregion

        #region Collection

        #endregion

    }

    /// <summary>
    /// Text that goes back to the caller with a result.
    /// </summary>
    public class Info
    {
        public string Affermazione { get; set; }
    }
}
