using System.Collections.Generic;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Risultato del processamento di un file FL_Anagrafica.json
    /// </summary>
    public class EsitoImportAnagrafica
    {
        /// <summary>
        /// True se il batch è stato messo in attesa di decisione umana,
        /// false se completato in automatico
        /// </summary>
        private bool __RichiedeDecisione = false;
        /// <summary>
        /// When false the import completed without user input, and Doppioni is expected to stay
        /// empty.
        /// </summary>
        public bool RichiedeDecisione { get { return __RichiedeDecisione; } set { __RichiedeDecisione = value; } }

        /// <summary>
        /// Lista dei record in conflitto (solo se RichiedeDecisione = true)
        /// </summary>
        private List<DoppioneAnagrafica> __Doppioni = new List<DoppioneAnagrafica>();
        /// <summary>
        /// Starts empty rather than null, so an automatic import can return it without extra
        /// handling.
        /// </summary>
        public List<DoppioneAnagrafica> Doppioni { get { return __Doppioni; } set { __Doppioni = value; } }

        /// <summary>
        /// Contatori di riepilogo
        /// </summary>
        private int __NuoveInserite = 0;
        /// <summary>
        /// All counters start at zero, so a file with no records yields an all-zero result.
        /// </summary>
        public int NuoveInserite { get { return __NuoveInserite; } set { __NuoveInserite = value; } }

        private int __Aggiornate = 0;
        public int Aggiornate { get { return __Aggiornate; } set { __Aggiornate = value; } }

        private int __Ignorate = 0;
        public int Ignorate { get { return __Ignorate; } set { __Ignorate = value; } }

        private int __Duplicate = 0;
        /// <summary>
        /// Counts records found as duplicates, apart from the inserted, updated and ignored totals.
        /// </summary>
        public int Duplicate { get { return __Duplicate; } set { __Duplicate = value; } }
    }
}
