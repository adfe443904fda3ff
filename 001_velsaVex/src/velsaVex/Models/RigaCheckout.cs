/*
 * Stores one row that belongs to a Checkout. The Checkout is held as a nullable foreign key plus a
 * virtual navigation property. Tabella and Chiave are plain columns without any foreign key, so
 * the database never checks that the table name and Guid point at an existing row. Entities
 * derived from CheckoutEnabledTable reach rows of this type through their CurrentCheckout and
 * ArchivedCheckout links.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;
using System.Linq;


#endregion

namespace velsaVex.Models
{
    public class RigaCheckout : TabellaBase
    {

        #region fields

        /// <summary>
        /// Nullable, so a row can exist without a parent Checkout. The ForeignKey attribute on
        /// CheckoutId_Id names the CheckoutId property by string, so renaming either means updating
        /// that attribute.
        /// </summary>
        private System.Nullable<System.Guid> _CheckoutId_Id;
        private Checkout _CheckoutId;

        private string _Tabella;

        private System.Guid _Chiave;

        #endregion fields

        #region constructors

        public RigaCheckout() : base()
        {



        }
        #endregion constructors

        #region properties


        #region CheckoutId
        /// <summary>
        /// Foreign key alla tabella Checkouts
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("CheckoutId")]
        public System.Nullable<System.Guid> CheckoutId_Id
        {
            get
            {
                return this._CheckoutId_Id;
            }
            set
            {
                this._CheckoutId_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati del Checkout della RELAZIONE
        /// </summary>
        public virtual Checkout CheckoutId
        {
            get
            {
                return this._CheckoutId;
            }
            set
            {
                this._CheckoutId = value;
            }
        }
        #endregion CheckoutId

        /// <summary>
        /// MaxLength(50) caps the column at 50 characters, and a longer Tabella fails Entity
        /// Framework validation on save.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(50)]
        public string Tabella
        {
            get
            {
                return this._Tabella;
            }
            set
            {
                this._Tabella = value;
            }
        }

        /// <summary>
        /// The index is not unique, so many rows may share one Chiave while lookups by key still
        /// use the index.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Index(IsUnique = false)]
        public System.Guid Chiave
        {
            get
            {
                return this._Chiave;
            }
            set
            {
                this._Chiave = value;
            }
        }

        #endregion properties

    }
}
