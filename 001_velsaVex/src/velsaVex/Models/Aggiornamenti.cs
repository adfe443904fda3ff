using velsaVex.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>Classe modello per aggiornamenti ai dati</summary>
    public class Aggiornamenti : TabellaBase
    {
        /// <summary>Identificativo versione ( i.e. 9.1.0.22246 )</summary>
        [MaxLength(15)]
        public string Versione { get; set; }
        /// <summary>Data aggiornamento</summary>
        public DateTime? DataAggiornamento { get; set; }
        /// <summary>Tipo aggiornamento</summary>
        public TipoAggiornamento? TipoAggiornamento { get; set; }
    }
}
