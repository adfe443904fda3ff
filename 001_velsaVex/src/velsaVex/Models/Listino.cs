using velsaVex.Models;
using System;
using System.Collections.Generic;
using static velsaVex.Models.TabellaBase;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Web;

namespace velsaVex.Models
{
    public partial class Listino : TabellaBase
    {
        /// <summary>Descr</summary>
        [MaxLength(255)]
        public string Descrizione { get; set; }
        public DateTime? Dataupdate { get; set; }
        public Stato? Status { get; set; }
        [MaxLength(260)]
        public string PathLibrary { get; set; }
        /// <summary>
        /// ForeignKey on the key names the navigation property, so RifIdBrand_Id is the column
        /// behind RifIdBrand and the two must be renamed together.
        /// </summary>
        [ForeignKey("RifIdBrand")]
        public Guid? RifIdBrand_Id { get; set; }
        public virtual Brand RifIdBrand { get; set; }
        /// <summary>
        /// Points to another Listino of the same table. A null Parent_Id means this price list has
        /// no parent.
        /// </summary>
        [ForeignKey("Parent")]
        public Guid? Parent_Id { get; set; }
        public virtual Listino Parent { get; set; }
        public string Formula { get; set; }
        /// <summary>
        /// Campo opzionale con un esonimo, utile nei confronti migrazione prezzi 
        /// soprattutto quando non è possibile avere una BarCode da associare alla variante-articolo
        /// </summary>
        [MaxLength(25)]
        public string Etichetta { get; set; }
        public TipoListino TipoListino { get; set; }
        public ListinoSourceType SourceType { get; set; }
        /// <summary>
        /// Albero is optional, and so is Valuta below, so a price list can exist with neither.
        /// </summary>
        [ForeignKey("Albero")]
        public Guid? Albero_Id { get; set; }
        public virtual NavigazioneTestata Albero { get; set; }
        [ForeignKey("Valuta")]
        public Guid? Valuta_Id { get; set; }
        public virtual Valuta Valuta { get; set; }
        /// <summary>classe di listini: LITE,PRO,OMNI, ...</summary>
        [MaxLength(50)]
        public string Class { get; set; }
        public DateTime? DataValidita { get; set; }
        /// <summary>
        /// Campo tecnico utile per il monitoraggio del WApp.Offline snapshot.
        /// Rappresenta la versione (l'id) dell'ultima transazione che ha agito sull'oggetto
        /// </summary>
        public int? LastUpdateVersion { get; set; }
        /// <summary>Descrizioni gestite dall'SQLiteManager</summary>
        [InverseProperty("Listino")]
        public List<ListinoDescrizione> Descrizioni { get; set; }
        /// <summary>Caricati automaticamente al LoadApplication.Testate</summary>
        [InverseProperty("Listino")]
        public List<PrezzoListino> Prezzi { get; set; }
    }
}
