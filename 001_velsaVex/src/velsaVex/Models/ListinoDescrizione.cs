/*
 * Stores one language's text, up to 80 characters, for a Listino. Each row is tied to its price
 * list through Listino_Id and to its language through Lingua_Id.
 */
using velsaVex.DAL;
using System;

namespace velsaVex.Models
{
    /// <summary>
    /// descrizione in formato lingua +  valore
    /// </summary>
    public class ListinoDescrizione : TabellaBase
    {
        public ListinoDescrizione() : base() { }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Listino")]
        public Guid? Listino_Id { get; set; }

        public virtual Listino Listino { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Lingua")]
        public Guid? Lingua_Id { get; set; }
        public virtual Lingua Lingua { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(80)]
        public string Descrizione { get; set; }
        /// <summary>
        /// Nullable, so rows may carry no update version.
        /// </summary>
        public int? LastUpdateVersion { get; set; }
    }
}
