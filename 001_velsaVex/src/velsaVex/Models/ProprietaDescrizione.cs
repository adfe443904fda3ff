using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>
    /// Descrizioni delle Proprietà
    /// </summary>
    public class ProprietaDescrizione : TabellaBase
    {
        #region Proprieta

        /// <summary>
        /// Foreign Key Proprieta
        /// </summary>
        [ForeignKey("Proprieta")]
        public Guid? Proprieta_Id { get; set; }
        /// <summary>
        /// Proprieta
        /// </summary>
        public virtual Proprieta Proprieta { get; set; }

        #endregion
        #region Lingua

        /// <summary>
        /// Foreign Key Lingua
        /// </summary>
        [ForeignKey("Lingua")]
        public Guid? Lingua_Id { get; set; }
        /// <summary>
        /// Lingua associata alla descrizione
        /// </summary>
        public virtual Lingua Lingua { get; set; }

        #endregion

        #region Descrizione

        /// <summary>
        /// Descrizione
        /// </summary>
        [MaxLength(255)]
        public string Descrizione { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore della descrizione
        /// </summary>
        public ProprietaDescrizione()
        {
        }

        #endregion
    }
}
