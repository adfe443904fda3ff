/*
 * Holds an extra cost attached to an offer header: cost and sale amounts, the formula text for
 * each, and a description. The description is either free text in Descrizione or a link to a
 * multilingual Informazione. GetDescrizioneInLingua chooses between them and falls back across
 * languages. Clone copies the row with a new Id.
 */
using velsaVex.DAL;
using System;
using System.Linq;

namespace velsaVex.Models
{
    public class CostoAggiuntivo:TabellaBase
    {
        public CostoAggiuntivo() : base() { }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Offerta")]
        public Guid? Offerta_Id { get; set; }

        public virtual OffertaTestata Offerta { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength]
        public string Descrizione { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Descrizione_Informazione")]
        public Guid? Descrizione_Informazione_Id { get; set; }

        public virtual Informazione Descrizione_Informazione { get; set; }

        public double? Costo { get; set; }

        public double? Vendita { get; set; }

        public string FormulaCosto { get; set; }

        public string FormulaVendita { get; set; }

        /// <summary>
        /// Not stored, and GetDescrizioneInLingua does not set it, so it holds whatever a caller
        /// assigns.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DescrizioneInLingua { get; set; }

        public CostoAggiuntivo Clone()
        {
            // The copy is shallow: Offerta and Descrizione_Informazione stay the same shared
            // objects, and only Id changes.
            var clone= MemberwiseClone() as CostoAggiuntivo;
            clone.Id = Guid.NewGuid();
            return clone;
        }

        /// <summary>
        /// restituisce la giusta descrizione a seconda della lingua
        /// </summary>
        public string GetDescrizioneInLingua(Guid idLingua)
        {
            // When a linked Informazione is present, the plain Descrizione is never used, even if
            // every lookup below finds nothing. The code reads
            // Descrizione_Informazione.Descrizione.Descrizioni without null checks, so those
            // objects must be loaded.
            if (this.Descrizione_Informazione != null)
            {                
                // The fallback order is the requested language, then IQuoteContext.LangDefault,
                // then the first entry in any language, then DescrizioneBase. For example, if the
                // requested language's text is empty and the default language has "Trasporto", the
                // result is "Trasporto".
                string desc = Descrizione_Informazione.Descrizione.Descrizioni.FirstOrDefault(x => x.Lingua_Id == idLingua)?.Descrizione;
                if (string.IsNullOrEmpty(desc))
                {
                    desc = Descrizione_Informazione.Descrizione.Descrizioni.FirstOrDefault(x => x.Lingua_Id == IQuoteContext.LangDefault.Id)?.Descrizione;
                }
                if (string.IsNullOrEmpty(desc))
                {
                    desc = Descrizione_Informazione.Descrizione.Descrizioni.FirstOrDefault()?.Descrizione;
                }
                if (string.IsNullOrEmpty(desc))
                {
                    desc = Descrizione_Informazione.Descrizione.DescrizioneBase;
                }
                return desc;
            }
            return Descrizione;
        }

    }
}
