/*
 * Stores one user preference row that links a user to a property under an archive code, with an
 * order number; the static strings name archive codes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    public class PreferenzeProprietaUtente: TabellaBase
    {
        [ForeignKey("Utente")]
        public Guid? Utente_Id { get; set; }
        public virtual LoginUser Utente { get; set; }

        /// <summary>
        /// Capped at 50 characters and indexed non-uniquely, so many rows may share one archive
        /// code.
        /// </summary>
        [MaxLength(50)]
        [Index(IsUnique = false)]
        public string CodiceArchivio { get; set; }

        [Index(IsUnique = false)]
        public int ordine { get; set; }



        [ForeignKey("Proprieta")]
        public Guid? Proprieta_Id { get; set; }
        public virtual Proprieta Proprieta { get; set; }


        public static string archivioTestata = "TESTATA";
        public static string archivioRiga = "RIGA";
        public static string archivioArticolo = "ARTICOLO";
    }




}
