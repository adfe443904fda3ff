using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public partial class OffertaRiga
    {
        /// <summary>NumeroRiga under the name the offer loading sorts by (0 when unset).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public long NumOrdine { get => NumeroRiga.GetValueOrDefault(); set => NumeroRiga = value; }

        /// <summary>OrdineInserimento under the name child rows are grouped in order by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public int Sequenza { get => OrdineInserimento; set => OrdineInserimento = value; }

        /// <summary>NumeroRiga under the name rows are cloned in order by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public long? Ordinamento_INT64 { get => NumeroRiga; set => NumeroRiga = value; }

        /// <summary>DataCreazione under the name rows are sorted by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public DateTime DataOraInserimento { get => DataCreazione; set => DataCreazione = value; }

        /// <summary>DescrizCompleta under the name child rows are sorted by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string DescrizioneEstesa { get => DescrizCompleta; set => DescrizCompleta = value; }

        /// <summary>RifArticolo under the name child rows are paired by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Articolo Articolo { get => RifArticolo; set => RifArticolo = value; }

        /// <summary>Id under the name child rows are matched by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid Id_RigaOfferta { get => Id; set => Id = value; }

        /// <summary>RifIdOfferta under the name the header link is cleared by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public OffertaTestata RifOffertaTestata { get => RifIdOfferta; set => RifIdOfferta = value; }
    }
}
