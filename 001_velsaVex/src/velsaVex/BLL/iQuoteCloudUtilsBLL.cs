/*
 * Reads from and writes to a SQL Server database whose connection string is looked up by name in
 * the application configuration. Two methods work on views: GetViewsList finds the views whose
 * names begin with a given username and an underscore, and GetDataSourceByView returns every row
 * of one named view as a DataTable. RetrieveTenantIdByUserName maps a username to a MasterId in
 * the masters table. UpdateTenantListinoTable brings a tenant's tenant_listini rows in line with a
 * list of selected and deselected ids inside one transaction. Each method opens and disposes its
 * own connection, and errors raised after the connection opens are logged through
 * DataExchangeWriteLog rather than rethrown.
 */
using velsaVex.DataExchange;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace velsaVex.BLL
{
    /// <summary>
    /// Marked as a data object so designer-based data sources can bind to it; it holds no state, so
    /// every call is independent.
    /// </summary>
    [DataObject]
    public class iQuoteCloudUtilsBLL
    {
        public iQuoteCloudUtilsBLL()
        {
        }

        /// <summary>
        /// Recupera i dati dalla view richiesta
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataSourceByView(string viewName)
        {
            // The connection is opened outside the try. A missing connection string entry or a
            // failed Open therefore reaches the caller and is not logged.
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString =
                             ConfigurationManager.
                             ConnectionStrings["iQuote_MasterService_ConnectionString"].
                             ConnectionString;
                conn.Open();
                try
                {
                    // The view name is placed inside square brackets with each ']' doubled, so SQL
                    // Server reads the whole string as one identifier. For example, "a]b" becomes
                    // "[a]]b]", and a dotted name such as "dbo.v" is read as the single identifier
                    // "[dbo.v]".
                    SqlCommand sqlCommand = new SqlCommand
                    {
                        Connection = conn,
                        CommandText = string.Format(@"SELECT * FROM {0}", "[" + viewName.Replace("]", "]]") + "]")
                    };
                    SqlDataReader reader = sqlCommand.ExecuteReader();

                    DataTable dtData = new DataTable();
                    // Load reads the whole result set, so the table is complete before the return
                    // leaves the using block and disposes the connection.
                    dtData.Load(reader);
                    return dtData;
                }
                catch (Exception ex)
                {
                    // Any query or load error is logged with id 5824, and execution then falls
                    // through to return null. Callers must treat null as "failed", which is
                    // different from a view that simply has no rows.
                    DataExchangeWriteLog writeLog = new DataExchangeWriteLog()
                    {
                        ProcessName = "",
                        ErrorMessage = ex.Message,
                        ErrorID = 5824
                    };
                    writeLog.WriteLogEntry();
                }
                conn.Close();
            }
            return null;
        }

        /// <summary>
        /// Recupera le viste assegnate al gruppo utente corrente
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<Tuple<string, string>> GetViewsList(string username)
        {
            System.Collections.Generic.List<Tuple<string, string>> ret = new System.Collections.Generic.List<Tuple<string, string>>();
            // A null or empty username returns an empty list without touching the database.
            if (string.IsNullOrEmpty(username))
            {
                return ret;
            }
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString =
                             ConfigurationManager.
                             ConnectionStrings["iQuote_MasterService_ConnectionString"].
                             ConnectionString;
                conn.Open();
                try
                {
                    // The LIKE pattern is the username followed by an underscore and then
                    // anything. The underscore is escaped with '\' so it matches a literal '_'
                    // instead of any single character.
                    SqlCommand sqlCommand = new SqlCommand
                    {
                        Connection = conn,
                        CommandText = @"SELECT * FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME LIKE @username + '\_%' ESCAPE '\'"
                    };
                    sqlCommand.Parameters.AddWithValue("@username", username);
                    SqlDataReader reader = sqlCommand.ExecuteReader();

                    DataTable dtData = new DataTable();
                    dtData.Load(reader);
                    foreach (DataRow dr in dtData.Rows)
                    {
                        // Item1 is the full view name. Item2 is the part of the name that remains
                        // after dropping as many leading characters as the formatted prefix string
                        // has.
                        ret.Add(new Tuple<string, string>(dr["TABLE_NAME"].ToString(), dr["TABLE_NAME"].ToString().Substring(string.Format(@"{0}\_", username).Length)));
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged with id 5825. The method still returns the list, which
                    // then holds whatever rows had been added before the failure, often none.
                    DataExchangeWriteLog writeLog = new DataExchangeWriteLog()
                    {
                        ProcessName = "",
                        ErrorMessage = ex.Message,
                        ErrorID = 5825
                    };
                    writeLog.WriteLogEntry();
                }
                conn.Close();
            }
            return ret;
        }
        /// <summary>
        /// Recupera l'Id del tenant per lo username in ingresso
        /// </summary>
        /// <param name="userGroup"></param>
        /// <returns></returns>
        public Guid RetrieveTenantIdByUserName(string userGroup)
        {
            // Guid.Empty is the result when no masters row matches or when the query fails, so
            // callers cannot tell those two cases apart.
            Guid guid = Guid.Empty;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString =
                             ConfigurationManager.
                             ConnectionStrings["iQuote_MasterService_ConnectionString"].
                             ConnectionString;
                conn.Open();
                try
                {
                    SqlCommand sqlCommand = new SqlCommand
                    {
                        Connection = conn,
                        CommandText = @"SELECT [MasterId] FROM [dbo].[masters] WHERE Username = @username"
                    };
                    // A null username is sent as an empty string, so it is never passed as a SQL
                    // NULL.
                    sqlCommand.Parameters.AddWithValue("@username", userGroup ?? string.Empty);
                    using (SqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        if (reader != null)
                        {
                            // Every row overwrites guid, so when several masters rows share a
                            // username, the last row read wins.
                            while (reader.Read())
                            {
                                guid = reader.GetGuid(0);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged with id 5603 under the process name
                    // "iQuote.MasterService", and Guid.Empty or the last value read is returned.
                    DataExchangeWriteLog writeLog = new DataExchangeWriteLog()
                    {
                        ProcessName = "iQuote.MasterService",
                        ErrorMessage = ex.Message,
                        ErrorID = 5603
                    };
                    writeLog.WriteLogEntry();
                }
                conn.Close();
            }
            return guid;
        }

        /// <summary>
        /// Inserts a tenant_listini row for each id flagged true that the tenant lacks, writes log
        /// rows for those inserts when the tenant is public, and leaves conf_active at 0 on
        /// existing rows for ids flagged false. A null tenant does nothing. Open and
        /// BeginTransaction run before the try, so failures there reach the caller.
        /// </summary>
        public void UpdateTenantListinoTable(Guid? tenant_id, System.Collections.Generic.List<Tuple<Guid, bool>> listini)
        {
            if (!tenant_id.HasValue) return;

            var tenantId = tenant_id.Value;

            using (var conn = new System.Data.SqlClient.SqlConnection(ConfigurationManager.ConnectionStrings["iQuote_MasterService_ConnectionString"].ConnectionString))
            {
                conn.Open();
                // All reads and writes below share this transaction, so one failure rolls back
                // every insert, log row and reset made during the call.
                var tx = conn.BeginTransaction();
                try
                {
                    var existing = new System.Collections.Generic.List<Tuple<Guid, Guid, Guid>>();
                    var existingListinoSet = new System.Collections.Generic.HashSet<Guid>();

                    // elenco di tutti i record associati al tenant da inserire nel log di modifica
                    var allTenantListini = new System.Collections.Generic.List<Guid>();
                    // Stays false when the masters row is missing or isPublic is NULL, and in that
                    // case no log rows are written.
                    bool existingIsPublic = false; // variabile per memorizzare se il campo isPublic vale true oppure false

                    // Carica tenant_listini esistenti per questo tenant
                    using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT id, tenant_id, listino_id FROM tenant_listini WHERE tenant_id = @tenant", conn, tx))
                    {
                        cmd.Parameters.Add("@tenant", System.Data.SqlDbType.UniqueIdentifier).Value = tenantId;
                        using (var r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                // Each existing entry is kept as the tuple (row id, tenant id,
                                // listino id), and existingListinoSet holds just the listino ids
                                // for quick lookup.
                                var rid = (Guid)r["id"];
                                var lid = (Guid)r["listino_id"];
                                existing.Add(Tuple.Create(rid, tenantId, lid));
                                existingListinoSet.Add(lid);
                            }
                        }
                    }

                    // verifica se l'utente ha il campo isPublic nella tabella masters
                    using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT isPublic FROM [dbo].[masters] WHERE MasterId = @tenant", conn, tx))
                    {
                        cmd.Parameters.Add("@tenant", System.Data.SqlDbType.UniqueIdentifier).Value = tenantId;
                        using (var r = cmd.ExecuteReader())
                        {
                            if (r.Read())
                            {
                                object o = r["isPublic"];
                                if (o != DBNull.Value)
                                {
                                    // A bool column is used directly. Otherwise "1" and "0" are
                                    // read as true and false, and any other text goes through
                                    // bool.TryParse, which yields false when it cannot parse the
                                    // text.
                                    if (o is bool) { existingIsPublic = (bool)o; }
                                    else
                                    {
                                        var s = o.ToString();
                                        if (s == "1") existingIsPublic = true;
                                        else if (s == "0") existingIsPublic = false;
                                        else bool.TryParse(s, out existingIsPublic);
                                    }
                                }
                            }
                        }
                    }

                    // Carica tutti i record associati al tenant per il log di modifica
                    using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT [log_listino_id] AS id FROM [dbo].[tenant_listini_log] WHERE tenant_id = @tenant", conn, tx))
                    {
                        // These log ids are read once, before any inserts happen, so log rows
                        // written in this call do not add to this list.
                        cmd.Parameters.Add("@tenant", System.Data.SqlDbType.UniqueIdentifier).Value = tenantId;
                        using (var r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                allTenantListini.Add((Guid)r["id"]);
                            }
                        }
                    }

                    // Prepared commands
                    var cmdInsert = new System.Data.SqlClient.SqlCommand("INSERT INTO tenant_listini (id, tenant_id, listino_id) VALUES (@id, @tenant, @listino)", conn, tx);
                    // The insert parameters are created once and refilled on each loop pass rather
                    // than being rebuilt for every row.
                    var pId = cmdInsert.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier);
                    var pTenant = cmdInsert.Parameters.Add("@tenant", System.Data.SqlDbType.UniqueIdentifier);
                    var pListino = cmdInsert.Parameters.Add("@listino", System.Data.SqlDbType.UniqueIdentifier);
                    cmdInsert.Prepare();

                    // prepara il comando per il log di modifica, ma solo se isPublic è true
                    System.Data.SqlClient.SqlCommand cmdLogInsert = null;
                    // The log command exists only for public tenants; everywhere else it stays
                    // null.
                    if (existingIsPublic)
                    {
                        cmdLogInsert = new System.Data.SqlClient.SqlCommand("INSERT INTO [dbo].[tenant_listini_log] (log_id, log_listino_id) VALUES (@log_id, @log_listino_id)", conn, tx);
                        cmdLogInsert.Parameters.Add("@log_id", System.Data.SqlDbType.UniqueIdentifier);
                        cmdLogInsert.Parameters.Add("@log_listino_id", System.Data.SqlDbType.UniqueIdentifier);
                        cmdLogInsert.Prepare();
                    }

                    var cmdUpdate = new System.Data.SqlClient.SqlCommand("UPDATE tenant_listini SET conf_active = 1 WHERE id = @id", conn, tx);
                    cmdUpdate.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier);
                    cmdUpdate.Prepare();

                    // This runs after cmdUpdate has set conf_active to 1, so the net effect on a
                    // matched row is conf_active = 0.
                    var cmdReset = new System.Data.SqlClient.SqlCommand("UPDATE tenant_listini SET conf_active = 0 WHERE id = @id AND conf_active = 1", conn, tx);
                    cmdReset.Parameters.Add("@id", System.Data.SqlDbType.UniqueIdentifier);
                    cmdReset.Prepare();

                    // Insert only those pairs (tenant,listino) that are true and don't already exist
                    foreach (var pair in listini.Where(p => p.Item2).Select(p => p.Item1).Distinct())
                    {
                        // Ids the tenant already has are skipped, and Distinct stops the same id
                        // from being inserted twice in one call. A null listini throws here,
                        // inside the try, which leads to rollback and logging.
                        if (existingListinoSet.Contains(pair)) continue; // already exists

                        var newId = System.Guid.NewGuid();
                        pId.Value = newId;
                        pTenant.Value = tenantId;
                        pListino.Value = pair;

                        // The local set and list are updated only when the insert reports affected
                        // rows, so later lookups see the new row.
                        var affected = cmdInsert.ExecuteNonQuery();
                        if (affected > 0)
                        {
                            // add to local structures
                            existingListinoSet.Add(pair);
                            existing.Add(Tuple.Create(newId, tenantId, pair));

                            // scrittura nel log di modifica, ma solo se isPublic è true
                            if (existingIsPublic && cmdLogInsert != null)
                            {
                                // Each new tenant_listini row gets one log row per distinct log id
                                // loaded earlier. For example, with two such ids and one new row,
                                // two log rows are written.
                                foreach (var logListinoId in allTenantListini.Distinct())
                                {
                                    cmdLogInsert.Parameters["@log_id"].Value = newId;
                                    cmdLogInsert.Parameters["@log_listino_id"].Value = logListinoId;
                                    cmdLogInsert.ExecuteNonQuery();
                                }
                            }
                        }
                    }

                    // Per i listini non selezionati (tuple con flag false) esegue aggiornamento e reset del record associato
                    foreach (var pair in listini.Where(p => !p.Item2).Select(p => p.Item1))
                    {
                        // The search includes rows inserted earlier in this call. If the list
                        // holds both (X, true) and (X, false) for a new X, the row is inserted and
                        // then reset to conf_active = 0. When several rows share a listino id,
                        // only the first is touched.
                        var matching = existing.FirstOrDefault(x => x.Item3 == pair);
                        if (matching != null)
                        {
                            cmdUpdate.Parameters["@id"].Value = matching.Item1;
                            cmdUpdate.ExecuteNonQuery();
                            cmdReset.Parameters["@id"].Value = matching.Item1;
                            cmdReset.ExecuteNonQuery();
                        }
                    }

                    // The commit runs only after every insert, log write and reset has succeeded.
                    tx.Commit();
                }
                catch (Exception exxx)
                {
                    // The rollback is wrapped in its own try/catch so that an error during
                    // rollback cannot hide the original exception. The full exception text is then
                    // logged with id 5602, and nothing is rethrown.
                    try { tx.Rollback(); } catch { }
                    new velsaVex.DataExchange.DataExchangeWriteLog{ProcessName = "UpdateTenantListinoTable", ErrorMessage = exxx.ToString(), ErrorID = 5602}.WriteLogEntry();
                }
            }
        }
    }
}
