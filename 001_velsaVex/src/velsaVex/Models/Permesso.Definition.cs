using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// Codice is indexed but not unique, so several permissions may share one code of at most two
    /// characters.
    /// </summary>
    public class Permesso : TabellaBase
    {
        #region Costruttori
        public Permesso()
        {
        }
        #endregion

        /// <summary>
        /// Codice, indicizzato non unique
        /// </summary>
        [Index(IsUnique = false)]
        [MaxLength(2)]
        public String Codice { get; set; }
        /// <summary>
        /// Descrizione
        /// </summary>
        [MaxLength(50)]
        public String Descrizione { get; set; }
        /// <summary>A user denied this permission gets no software updates.</summary>
        public bool DisabilitaAggiornamenti { get; set; }
    }
}
