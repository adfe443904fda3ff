/*
 * Holds a value with a base description and a list of descriptions per language.
 * DescrizioneLocalizzata picks one of these texts using the LinguaCorrente field, which callers
 * set and which is never stored. Similar compares two values by their base text and by their
 * descriptions matched per language. Clone copies a value under a new Id.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using iQuoteResources;


namespace velsaVex.Models {
    #region Base
    public class ValoreLocalizzato : TabellaBase {
        #region campi
        private string _DescrizioneBase;
        private List<ValoreLocalizzatoDescrizione> _Descrizioni;
        #endregion
        #region lingua
        /// <summary>
        /// A public field, not a property, and not stored. It must be set before reading
        /// DescrizioneLocalizzata to choose a language. When it is null, the first non-null
        /// description is used.
        /// </summary>
        [NotMapped]
        public Lingua LinguaCorrente;
        #endregion


        #region property
        [MaxLength(60)]
        public string DescrizioneBase {
            get { return _DescrizioneBase; }
            set { _DescrizioneBase = value; }
        }
        /// <summary>
        /// InverseProperty ties this list to the Valore navigation on each description row.
        /// </summary>
        [InverseProperty("Valore")]
        public List<ValoreLocalizzatoDescrizione> Descrizioni {
            get { return _Descrizioni; }
            set {  _Descrizioni = value; }
        }
        #endregion
        #region costruttori
        public ValoreLocalizzato() { 
        }
        #endregion

        public ValoreLocalizzato Clone() {
            // MemberwiseClone is shallow, so the copy shares the same Descrizioni list object and
            // LinguaCorrente as the original. Only the Id is new.
            ValoreLocalizzato newItem = (ValoreLocalizzato)MemberwiseClone();
            newItem.Id = Guid.NewGuid();
            return newItem;
        }
        /// <summary>
        /// A null argument gives false. Two null lists count as equal. If only one list is null, or
        /// the counts differ, the result is false.
        /// </summary>
        public bool Similar(ValoreLocalizzato CompareItem) {
            if (CompareItem == null) return false;
            bool ris = true;
            ris = ris && this.DescrizioneBase == CompareItem.DescrizioneBase;
            if (ris) {
                if (this.Descrizioni != null || CompareItem.Descrizioni != null) {
                    if (this.Descrizioni != null && CompareItem.Descrizioni != null) {
                        if (this.Descrizioni.Count() == CompareItem.Descrizioni.Count()) {
                            // Both lists are sorted by language Id so that descriptions in the
                            // same language are compared pair by pair. Every entry must have a
                            // non-null Lingua, or the sort throws.
                            List<ValoreLocalizzatoDescrizione> ownSorted = this.Descrizioni.OrderBy(x => x.Lingua.Id).ToList();
                            List<ValoreLocalizzatoDescrizione> otherSorted = CompareItem.Descrizioni.OrderBy(x => x.Lingua.Id).ToList();
                            if (ownSorted.Count() == otherSorted.Count()) {
                                int index = 0;
                                foreach (ValoreLocalizzatoDescrizione descrizione in ownSorted) {
                                    // The first mismatching pair stops the loop and makes the
                                    // result false.
                                    if (!descrizione.Similar(otherSorted[index])) {
                                        ris = false;
                                        break;
                                    }
                                    index++;
                                }
                            } else {
                                ris = false;
                            }
                        } else {
                            ris = false;
                        }
                    } else {
                        ris = false;
                    }
                }
            }
            return ris;
        }

        #region NotMapped
        [NotMapped]
        public string DescrizioneLocalizzata {
            // Null entries are dropped first. An empty or missing list gives DescrizioneBase. A
            // single entry is returned whatever its language.
            get {
                List<ValoreLocalizzatoDescrizione> filtra = null;
                if (Descrizioni != null) {
                    filtra = Descrizioni.Where(x => x != null).ToList();
                }
                if (filtra == null || filtra.Any() == false) return DescrizioneBase;
                if (filtra.Count() == 1) return filtra.First().Descrizione;
                // Example with Italian and English entries: if LinguaCorrente is English, the
                // English text is used. If it is French, nothing matches, so the entry whose
                // language has ValoreDefault is used. Failing that, the first entry is used, and
                // DescrizioneBase is the final fallback. A matching entry with a null Descrizione
                // counts as no match.
                string risultato = filtra.Where(x => (LinguaCorrente == null || (x.Lingua != null && x.Lingua.Id == LinguaCorrente.Id))).Select(x => x.Descrizione).FirstOrDefault();
                if(risultato == null)
                    risultato = filtra.Where(x => x.Lingua != null && x.Lingua.ValoreDefault).Select(x => x.Descrizione).FirstOrDefault();
                if(risultato == null) risultato = filtra.Select(x => x.Descrizione).FirstOrDefault();
                return risultato ?? DescrizioneBase;
            }

        }
        #endregion


    }
    #endregion
}
