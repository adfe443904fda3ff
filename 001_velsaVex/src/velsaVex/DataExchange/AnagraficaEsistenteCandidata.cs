using System;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Data-only carrier for an existing record's id, its Codice, Ragionesociale, Partitaiva and
    /// Codicefiscale values, and a TenantWide flag.
    /// </summary>
    public class AnagraficaEsistenteCandidata
    {
        public System.Guid AnagraficaEsistenteId { get; set; }
        public string CodiceEsistente { get; set; }
        public string RagionesocialeEsistente { get; set; }
        public string PartitaivaEsistente { get; set; }
        public string CodicefiscaleEsistente { get; set; }
        public bool TenantWide { get; set; }
    }
}
