/*
 * Writes a tree of Navigazione entries depth-first, starting from the children of Padre, so each
 * parent row is written before its descendants. For each entry, the update command is used if its
 * Id is a key in table and the insert command otherwise. The cloud commands are used the same way
 * when commandInsertCloud is given. Entries are marked by setting SupportataIQuote to true.
 */
using velsaVex.Controllers;
using velsaVex.Models;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;

using System.Data;
using System.Data.SqlClient;


namespace velsaVex.DataExchange
{
    /// <summary>
    /// Summary description for DataExchangeUpdate
    /// </summary>
    public partial class DataExchangeUpdateDb : DataExchangeBaseController
    {

        internal void InserisciNavigazioni(List<Navigazione> lista, Guid? Padre, IDictionary<Guid, Guid> table, SqlCommand commandInsert, SqlCommand commandUpdate, SqlCommand commandInsertCloud, SqlCommand commandUpdateCloud, Guid? ThreadId, double increment, bool FromImport)
        {
            // Where is deferred, so this query is evaluated again by Count and by each
            // FirstOrDefault call below. Children already marked on entry are never written: with
            // children A (false) and B (true), only A is.
            IEnumerable<Navigazione> ListaNavigazione = lista.Where(x => x.ParentId == Padre);
            if (ListaNavigazione != null)
            {
                if (ListaNavigazione.Count() > 0)
                {

                    Navigazione n = ListaNavigazione.FirstOrDefault(x => !x.SupportataIQuote);
                    while (n != null)
                    {
                        Guid id = n.Id;
                        // The mark is set before recursing so that the next FirstOrDefault call
                        // moves past this entry.
                        n.SupportataIQuote = true;
                        // A false result stops the whole walk with an exception, leaving rows
                        // written so far in place.
                        if (!UpdateDatabase(n, (table.ContainsKey(id)) ? commandUpdate : commandInsert, ThreadId))
                        {
                            throw new System.Exception("Command failed: " + commandInsert.CommandText);
                        }
                        if (commandInsertCloud != null)
                        {
                            if (!UpdateDatabase(n, (table.ContainsKey(id)) ? commandUpdateCloud : commandInsertCloud, ThreadId))
                            {
                                throw new System.Exception("Command failed: " + commandInsertCloud.CommandText);
                            }
                        }

                        // Recursing with this entry's id as the parent writes its whole subtree
                        // before its next sibling.
                        InserisciNavigazioni(lista, id, table, commandInsert, commandUpdate, commandInsertCloud, commandUpdateCloud, ThreadId, increment, FromImport);
                        // The cancellation check runs after each subtree and is skipped during an
                        // import.
                        if (!FromImport)
                            ThreadManagerController.CheckThreadCancelled(ThreadId, increment);

                        // The query runs again on each pass; each written entry is marked above, so
                        // the loop ends once every entry under Padre is written.
                        n = ListaNavigazione.FirstOrDefault(x => !x.SupportataIQuote);
                    }
                }
            }
        }

        internal void InitializeConnection(SqlConnection connection)
        {
        }
    }
}
