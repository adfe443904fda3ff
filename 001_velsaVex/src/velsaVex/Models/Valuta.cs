/*
 * Maps a record with a Sigla of at most three characters and a Descrizione of at most 50. Only
 * these two and the inherited Id are stored. DataModifica and RapportoUnita are marked NotMapped,
 * so they live only on the object in memory. Whenever a Valuta is loaded from the database they
 * start out as null and 0.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;


#endregion

namespace velsaVex.Models
{
    public class Valuta : TabellaBase
    {

        #region fields
        private string _Sigla;

        private string _Descrizione;

        private System.Nullable<System.DateTime> _DataModifica;

        private double _Rapporto;


        #endregion fields

        #region constructors
        public Valuta() : base()
        {

        }
        #endregion constructors

        #region properties

        /// <summary>
        /// At most 3 characters, and a longer Sigla fails Entity Framework validation on save.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        public string Sigla
        {
            get
            {
                return this._Sigla;
            }
            set
            {
                this._Sigla = value;
            }
        }

        [System.ComponentModel.DataAnnotations.MaxLength(50)]
        public string Descrizione
        {
            get
            {
                return this._Descrizione;
            }
            set
            {
                this._Descrizione = value;
            }
        }

        /// <summary>
        /// Not stored, so this value is lost when the entity is reloaded.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped()]
        public System.Nullable<System.DateTime> DataModifica
        {
            get
            {
                return this._DataModifica;
            }
            set
            {
                this._DataModifica = value;
            }
        }

        /// <summary>
        /// Backed by _Rapporto. Because it is not mapped, a value set here is never written and has
        /// to be filled again after each load.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped()]
        public double RapportoUnita
        {
            get
            {
                return this._Rapporto;
            }
            set
            {
                this._Rapporto = value;
            }
        }

        #endregion properties

    }
}
