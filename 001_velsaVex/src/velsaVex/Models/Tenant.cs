/*
 * Stores a tenant with a description, an optional state and an optional deletion date. GetNome
 * exposes the description as the tenant's name.
 */
using DevExpress.Xpo;
using System;
using System.Data.Entity;
using System.Web;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace velsaVex.Models {
    #region Base
    public class Tenant : TabellaBase {
        #region campi
        private string _Descrizione;
        private Stato? _Stato;
        private DateTime? _DataCancellazione;
        #endregion


        #region property
        /// <summary>
        /// The index is not unique, so two tenants may share the same description.
        /// </summary>
        [Index(IsUnique = false), MaxLength(50)]
        public string Descrizione {
            get { return _Descrizione; }
            set { _Descrizione = value; }
        }
        public Stato? Stato {
            get { return _Stato; }
            set { _Stato = value; }
        }
        /// <summary>
        /// Null when no date has been recorded.
        /// </summary>
        public DateTime? DataCancellazione {
            get { return _DataCancellazione; }
            set { _DataCancellazione = value; }
        }
        #endregion

        /// <summary>
        /// Nome del tenant, che è la sua descrizione in ogni lingua.
        /// </summary>
        public string GetNome(System.Globalization.CultureInfo culture) {
            // The culture argument is not read.
            return Descrizione;
        }
        #region costruttori
        public Tenant() { 
        }
        #endregion
    }
    #endregion
}
