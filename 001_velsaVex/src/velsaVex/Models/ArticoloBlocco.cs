/*
 * Records, for one article, the names of a DWG file and an RFA file, together with a nullable
 * status and a last-update version number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;

namespace velsaVex.Models
{
    public class ArticoloBlocco : TabellaBase
    {
        #region Proprietà lib

        #endregion

        #region Proprietà generiche

        [ForeignKey("Articolo")]
        public Nullable<Guid> Articolo_Id { get; set; } // Nullable
        public virtual Articolo Articolo { get; set; }
        /// <summary>The name callers use for Articolo_Id, as the Guid key they group by (empty when unset).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid RifArticolo_Id => Articolo_Id ?? Guid.Empty;

        [MaxLength(255)]
        public string Filedwg { get; set; }

        [MaxLength(255)]
        public string FileRfa { get; set; }

        public Nullable<Stato> Status { get; set; }


        public Nullable<int> LastUpdateVersion { get; set; }

        #endregion

        #region Collection

        #endregion

        /// <summary>
        /// Shallow copy with a new Id. Articolo_Id, both file names, Status and LastUpdateVersion
        /// carry over unchanged, and the Articolo reference is shared with the source.
        /// </summary>
        public ArticoloBlocco Clone()
        {
            ArticoloBlocco articoloBlocco = (ArticoloBlocco)this.MemberwiseClone();
            articoloBlocco.Id = Guid.NewGuid();
            
            return articoloBlocco;
        }
    }
}
