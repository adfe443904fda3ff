/*
 * Records a checkout operation with its date, a description of up to 50 characters, a
 * two-character operation code, an optional user, a status and a free-text statistics history.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    public class Checkout : TabellaBase
    {
        public DateTime Data { get; set; }
        [MaxLength(50)]
        public string Descrizione { get; set; }
        [MaxLength(2)]
        public string Operazione { get; set; }

        [ForeignKey("Utente")]
        public Guid? Utente_Id { get; set; }
        public virtual LoginUser Utente { get; set; }

        public Stato? Stato { get; set; }

        public string HistoryStatistics { get; set; }
    }
}
