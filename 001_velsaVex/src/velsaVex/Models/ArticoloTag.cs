/*
 * Links an article to an Informazione entry used as its tag, with a nullable status and a
 * last-update version number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;

namespace velsaVex.Models
{
    public class ArticoloTag : TabellaBase
    {
        #region Proprietà lib

        #endregion

        #region Proprietà generiche

        [ForeignKey("Articolo")]
        public Nullable<Guid> Articolo_Id { get; set; } // Nullable
        public virtual Articolo Articolo { get; set; }

        [ForeignKey("InformazioneTag")]
        public Nullable<Guid> InformazioneTag_Id { get; set; } // Nullable
        public virtual Informazione InformazioneTag { get; set; }

       

        public Nullable<Stato> Status { get; set; }


        public Nullable<int> LastUpdateVersion { get; set; }

        #endregion

        #region Collection

        #endregion

        /// <summary>
        /// Shallow copy with a new Id. Both foreign keys and both references are kept, so the copy
        /// tags the same article with the same Informazione entry.
        /// </summary>
        public ArticoloTag Clone()
        {
            ArticoloTag articoloPallet = (ArticoloTag)this.MemberwiseClone();
            articoloPallet.Id = Guid.NewGuid();
            articoloPallet.InformazioneTag = this.InformazioneTag;

            return articoloPallet;
        }
    }
}
