/*
 * Entity derived from TabellaBase holding only a description capped at 50 characters; UnitaMisura
 * references it through Grandezza_Id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace velsaVex.Models
{
    public class Grandezza : TabellaBase
    {
        #region Costruttori
        public Grandezza()
        {
        }
        #endregion

        /// <summary>
        /// Descrizione
        /// </summary>
        [MaxLength(50)]
        public String Descrizione { get; set; }
    }
}
