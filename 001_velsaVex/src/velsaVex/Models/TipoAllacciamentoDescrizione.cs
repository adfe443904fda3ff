/*
 * Entity storing a per-language description, up to 255 characters, of a TipoAllacciamento, linked
 * through nullable foreign keys to that type and to a Lingua.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class TipoAllacciamentoDescrizione : TabellaBase
    {

        [ForeignKey("RifTipoAllacciamento")]
        public Guid? RifTipoAllacciamento_Id { get; set; }
        public virtual TipoAllacciamento RifTipoAllacciamento {  get; set; }

        [ForeignKey("RifLanguage")]
        public Guid? RifLanguage_Id { get; set; }
        public virtual Lingua RifLanguage { get; set; }

        [MaxLength(255)]
        public string Descrizione { get; set; }
    }
}
