using System;
using System.Collections.Generic;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Rappresenta un record in FL_Anagrafica che ha almeno un doppione in Anagrafica
    /// </summary>
    public class DoppioneAnagrafica
    {
        /// <summary>
        /// Id del record nel file (chiave per identificare il record nel file)
        /// </summary>
        private Guid __AnagraficaFileId;
        /// <summary>
        /// Key that a DecisioneDoppioneAnagrafica must carry back so the user's choice can be
        /// matched to this file record.
        /// </summary>
        public Guid AnagraficaFileId { get { return __AnagraficaFileId; } set { __AnagraficaFileId = value; } }

        /// <summary>
        /// Criterio più rilevante che ha generato il match
        /// </summary>
        private string __CriterioMatch;
        public string CriterioMatch { get { return __CriterioMatch; } set { __CriterioMatch = value; } }

        /// <summary>
        /// Valori del record nel file (cliente candidato)
        /// </summary>
        private string __CodiceFile;
        /// <summary>
        /// The file-side values are kept so the record from the file can be shown next to each
        /// candidate.
        /// </summary>
        public string CodiceFile { get { return __CodiceFile; } set { __CodiceFile = value; } }

        private string __RagionesocialeFile;
        public string RagionesocialeFile { get { return __RagionesocialeFile; } set { __RagionesocialeFile = value; } }

        private string __PartitaivaFile;
        public string PartitaivaFile { get { return __PartitaivaFile; } set { __PartitaivaFile = value; } }

        private string __CodicefiscaleFile;
        public string CodicefiscaleFile { get { return __CodicefiscaleFile; } set { __CodicefiscaleFile = value; } }

        /// <summary>
        /// Lista dei record in Anagrafica che matchano
        /// </summary>
        private List<AnagraficaEsistenteCandidata> __Candidati = new List<AnagraficaEsistenteCandidata>();
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add candidates or iterate
        /// without a null check; the setter can still assign null.
        /// </summary>
        public List<AnagraficaEsistenteCandidata> Candidati { get { return __Candidati; } set { __Candidati = value; } }

    }

}
