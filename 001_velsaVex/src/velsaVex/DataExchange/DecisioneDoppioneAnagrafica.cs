/*
 * Holds one choice about a duplicated record: the file record's id, the chosen disposition and,
 * optionally, the id of an existing record.
 */
using System;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public class DecisioneDoppioneAnagrafica
    {
        private Guid __AnagraficaFileId;
        public Guid AnagraficaFileId { get { return __AnagraficaFileId; } set { __AnagraficaFileId = value; } }

        private DisposizioneDoppioneAnagrafica __Decisione;
        public DisposizioneDoppioneAnagrafica Decisione { get { return __Decisione; } set { __Decisione = value; } }

        /// <summary>
        /// Nullable and never checked against Decisione here, so it may be left unset.
        /// </summary>
        private Guid? __AnagraficaEsistenteIdScelta;
        public Guid? AnagraficaEsistenteIdScelta { get { return __AnagraficaEsistenteIdScelta; } set { __AnagraficaEsistenteIdScelta = value; } }
    }

}
