/*
 * Country entity from TabellaBase holding a description of up to 255 characters and a code of up
 * to three.
 */
using System.ComponentModel.DataAnnotations;

namespace velsaVex.Models
{
    public class Country : TabellaBase
    {
        [MaxLength(255)]
        public string Descrizione { get; set; }

        /// <summary>
        /// Three characters fit either the two- or three-letter ISO 3166 form.
        /// </summary>
        [MaxLength(3)]
        public string ISO3166 { get; set; }

        /// <summary>The name callers use for the ISO 3166 code.</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Codice => ISO3166;
    }
}
