/*
 * Defines a language entity with a name, a short code of up to five characters, a default flag and
 * an optional numeric Lcid. The short code is also exposed through read-only aliases that are
 * excluded from both mapping and JSON. Descrizioni starts as an empty list, so a new instance
 * never has a null collection.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Security.Policy;

namespace velsaVex.Models
{
    public class Lingua : TabellaBase
    {
        public Lingua() { }

        private string _Descrizione;

        [MaxLength(255)]
        public string Descrizione
        {
            get
            {
                return _Descrizione;
            }
            set
            {
                this._Descrizione = value;
            }
        }

        private string _DescrizioneBreve;

        /// <summary>
        /// MaxLength(5) limits both the stored short code and every alias that returns it.
        /// </summary>
        [MaxLength(5)]
        public string DescrizioneBreve
        {
            get
            {
                return _DescrizioneBreve;
            }
            set
            {
                this._DescrizioneBreve = value;
            }
        }

        /// <summary>
        /// Marks the default language; nothing in this class stops more than one language from
        /// setting it.
        /// </summary>
        private bool _ValoreDefault;

        public bool ValoreDefault
        {
            get
            {
                return _ValoreDefault;
            }
            set
            {
                this._ValoreDefault = value;
            }
        }

        /// <summary>Names callers use for the language's short code (DescrizioneBreve).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Sigla => DescrizioneBreve;
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Codice => DescrizioneBreve;
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Lgcod => DescrizioneBreve;
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string UniqueID => DescrizioneBreve;

        /// <summary>The article descriptions written in this language, the inverse of ArticoloDescrizione.RifLanguage.</summary>
        [InverseProperty("RifLanguage")]
        public List<ArticoloDescrizione> Descrizioni { get; set; } = new List<ArticoloDescrizione>();

        private int? _Lcid;

        public int? Lcid
        {
            get
            {
                return _Lcid;
            }
            set
            {
                this._Lcid = value;
            }
        }

    }
}
