using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace velsaVex.Models
{
    public class Allacciamento : TabellaBase
    {
        [ForeignKey("Type")]
        public Guid? Type_Id { get; set; }
        public virtual TipoAllacciamento Type { get; set; }
        /// <summary>The name callers use for Type_Id.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? TipoAllacciamento_Id => Type_Id;
        [MaxLength(5)]
        public string Codice { get; set; }
        /// <summary>Names callers use for Codice.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string CodiceAllacciamento => Codice;
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string CodAllacciamento => Codice;
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Nome => Codice;
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string BricsCAD_Assets => Codice;
        [MaxLength(50)]
        public string Filelegenda { get; set; }
        [MaxLength(50)]
        public string Filemarcatura { get; set; }
        [MaxLength(25)]
        public string Layer { get; set; }
        [MaxLength(50)]
        public string Bitmap { get; set; }
        [InverseProperty("RifId")]
        public List<AllacciamentoDescrizione> Descrizioni { get; set; }
        [InverseProperty("RifId")]
        public List<AllacciamentoSimbolo> Simboli { get; set; }
        public RevitPropertyGroup? GroupType { get; set; }
        /// <summary>Whether the connection is online; only online ones get a catalogue description.</summary>
        public bool? OnLine { get; set; }
        /// <summary>Hidden connections are left out of an offer's article connections.</summary>
        public bool Nascosto { get; set; }
        /// <summary>How the offer export matches a ProQuote connection code to this connection.</summary>
        [NotMapped]
        public int? ProQuoteIdTipologia { get; set; }
        [NotMapped]
        public bool? ConnessioneConCodiceArticolo { get; set; }
        [NotMapped]
        public int? idTipoLegame { get; set; }

        [NotMapped()]
        public string Descrizione { get; set; }

        /// <summary>
        /// Carica le descrizioni in blocco con un'unica query, evitando il caricamento dei singoli dati
        /// per ogni oggetto, e le assegna agli allacciamenti dell'elenco.
        /// </summary>
        /// <param name="AN_elenco">List di oggetti da cui caricare i dati</param>
        /// <param name="ao_options">Elenco dei dati da caricare</param>
        /// <param name="db">Contesto da utilizzare per le query</param>
        /// <returns>La lista passata come parametro di input con i dati richiesti, oppure null in caso di errore</returns>
        internal static List<Allacciamento> AttachDescrizioni(List<Allacciamento> AN_elenco, LoadOptions ao_options, IQuoteContext db, bool ab_create_connection = true)
        {
            try
            {
                // Distinct makes each id sent to the query only once, even when the list holds
                // duplicates.
                List<Guid> ln_lista_id = AN_elenco.Select(gg => gg.Id).Distinct().ToList();

                // Without this flag, Descrizioni is left untouched and only a copy of the list is
                // returned.
                if (ao_options.HasFlag(LoadOptions.AllacciamentoDescrizione))
                {
                    var list_descrizioni = AllacciamentoDescrizione
                                        .GroupByRifId(ln_lista_id, ao_options, db, ab_create_connection);

                    foreach (Allacciamento cs_row in AN_elenco)
                    {
                        // A row with no matching group gets null, replacing any descriptions it
                        // already had. The lookup scans all groups for every row.
                        cs_row.Descrizioni = list_descrizioni.FirstOrDefault(gg => cs_row.Id == gg.Key)?.ToList();
                        // Points each description back at the row object in this list.
                        cs_row.Descrizioni?.ForEach(r => r.RifId = cs_row);
                    }
                }

                // The new list holds the same objects as the input, not copies of them.
                return AN_elenco.ToList();
            }
            catch (Exception ex)
            {
                // Any error, including a null input list, is logged and turned into a null result,
                // so callers must check for null.
                DataExchangeWriteLog ls_log_row = new DataExchangeWriteLog();
                ls_log_row.ErrorID = 5279;
                ls_log_row.ErrorMessage = ex.Message;
                ls_log_row.WriteLogEntry();
                return null;
            }
        }

    }
}
