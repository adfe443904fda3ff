/*
 * Writes a tree of Navigazione records to the database depth first, starting from the children of
 * the given parent. Each node runs an update and, when an insert command is supplied, an insert,
 * each chosen by whether the node's Id is a key of the default-option dictionary. A failed write
 * throws and ends the walk.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.DataExchange {
    public partial class DataExchangeUpdateDb : DataExchangeBaseController {
       // Prende un oggetto Navigazione e cerca tutti i suoi filgi con parent_id == navigazione.id passato, esegue sul db le istruzioni SQL per inserire questi record, 
        // e chiama se stessa passando come parent_id il navigazione.id del record corrente
        internal void UpdateNavigationHierarchy(List<Navigazione> navigazioneList, Guid? parentId, IDictionary<Guid, Guid> navigazioneWithDefaultOptionDictionary,
                                                    SqlCommand cmdUpdate, SqlCommand cmdUpdateWithDefaultOption, SqlCommand cmdInsert, SqlCommand cmdInsertWithDefaultOption,
                                                    Guid? sessionId, double logIntervalSec, bool breakOnError) {

            // A null parentId selects the top-level nodes. The query is lazy, so each later
            // FirstOrDefault filters the whole list again.
            var playerNavigazioneList = navigazioneList.Where(n => n.ParentId == parentId);
            if (playerNavigazioneList != null && playerNavigazioneList.Count() > 0) {
                Guid? navigazioneId = null;
                // Siblings are chained through NextId. The walk starts at the node with no NextId
                // and then takes the node whose NextId is the one just written, so a chain A→B→C
                // is handled as C, B, A.
                Navigazione navigazioneToInsert = playerNavigazioneList.FirstOrDefault(n => n.NextId == navigazioneId);
                while (navigazioneToInsert != null) {
                    navigazioneId = navigazioneToInsert.Id;
                    // Nodes whose Id is a dictionary key use the default-option command, and all
                    // others use the plain one.
                    if (!UpdateDatabase(navigazioneToInsert, !navigazioneWithDefaultOptionDictionary.ContainsKey(navigazioneToInsert.Id) ? cmdUpdate : cmdUpdateWithDefaultOption, sessionId, null)) {
                        throw new Exception("Errore scrittura dati su database: " + cmdUpdate.CommandText);
                    }
                    if (cmdInsert != null) {
                        if (!UpdateDatabase(navigazioneToInsert, !navigazioneWithDefaultOptionDictionary.ContainsKey(navigazioneToInsert.Id) ? cmdInsert : cmdInsertWithDefaultOption, sessionId, null)) {
                            throw new Exception("Errore scrittura dati su database: " + cmdInsert.CommandText);
                        }
                    }

                    // Children are written before moving to the previous sibling.
                    UpdateNavigationHierarchy(navigazioneList, navigazioneToInsert.Id, navigazioneWithDefaultOptionDictionary,
                        cmdUpdate, cmdUpdateWithDefaultOption, cmdInsert, cmdInsertWithDefaultOption,
                        sessionId, logIntervalSec, breakOnError);

                    // This check runs once per node, after that node's subtree has been written.
                    if (!breakOnError) {
                        ThreadManagerController.CheckThreadCancelled(sessionId, logIntervalSec);
                    }

                    //Aggiorno il record corrente
                    navigazioneToInsert = playerNavigazioneList.FirstOrDefault(n => n.NextId == navigazioneId);

                }
            }
        }
    }
}
