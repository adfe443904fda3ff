/*
 * Writes one entity object into a SQL Server table through reflection. The object's type name
 * serves as the table name, and its scalar properties serve as columns and parameters.
 * BuildSqlCommand turns an object into a parameterised INSERT or UPDATE on a connection, and
 * UpdateDatabase then copies an object of the same type into that command's parameters and
 * executes it. NewAggiornaDatabase fills insert or update commands built by the caller, sending
 * tenant-related or export-listed properties as the Id of the referenced entity under a "Dbg"
 * parameter name. Both execute methods store the property list in the shared exchangeProperties
 * field, log any exception and report success as a bool.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController: ApiController
    {
        /// <summary>
        /// Builds the statement text and its parameters from obj's runtime properties. A property
        /// is used only if its type is primitive, string or another value type, its getter is not
        /// overridable, it lacks InvisibleRiepilogoAttribute and its name is not Id, TenantId or
        /// __$update_mask. The same filter is repeated in every loop here and in UpdateDatabase,
        /// which keeps column list, parameter set and later lookups aligned; changing one copy
        /// alone breaks the name lookups. The connection is only attached to the command, not
        /// opened.
        /// </summary>
        internal SqlCommand BuildSqlCommand(Object obj, SqlConnection sqlConnection, bool ToAdd)
        {
            SqlCommand sqlCommand = new SqlCommand { Connection = sqlConnection, CommandText = "" };
            string sqlstatement = "";
            // The sequence includes inherited properties and is enumerated once per loop below,
            // three times in all.
            IEnumerable<PropertyInfo> p = obj.GetType().GetRuntimeProperties();
            // The CLR type name becomes the table name, so the entity class must carry the exact
            // table name.
            string tablename = obj.GetType().Name;
            if (ToAdd)
            {
                string colonne = "";
                string parameters = "";
                sqlstatement = "INSERT INTO " + tablename;


                foreach (PropertyInfo property in p)
                {

                    var isSimple = property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) || property.PropertyType.IsValueType;
                    // IsFinal keeps getters that the compiler marks virtual and sealed, such as
                    // implicit interface implementations, so only overridable getters are skipped.
                    var isVirtual = property.GetGetMethod().IsVirtual && !property.GetGetMethod().IsFinal;
                    if (!isSimple || isVirtual)
                    {
                        continue;
                    }

                    if (
                        !property.CustomAttributes.Any(x => x.AttributeType == typeof(InvisibleRiepilogoAttribute))
                        &&
                        !property.Name.Equals("Id")
                        &&
                        !property.Name.Equals("TenantId")
                        &&
                        !property.Name.Equals("__$update_mask")
                        )
                    {
                        colonne += "[" + property.Name + "],";
                        parameters += "@" + property.Name + ",";

                    }
                }

                // Example: a type Item with qualifying properties Name and Qty gives INSERT INTO
                // Item([Name],[Qty]) VALUES(@Name,@Qty); TrimEnd removes the comma left after the
                // last entry.
                sqlstatement += $"({colonne.TrimEnd(',')}) VALUES({parameters.TrimEnd(',')})";

            }
            else
            {

                string conditions = "";
                string sets = "";
                sqlstatement = $"UPDATE {tablename} SET ";
                // The WHERE clause refers to @Id although Id is excluded from the parameter loop
                // below; UpdateDatabase adds @Id before execution.
                conditions = " WHERE Id=@Id ";
                foreach (PropertyInfo property in p)
                {
                    // This name is also excluded by the filter further down, so skipping it early
                    // does not change the SET list.
                    if (property.Name.Equals("__$update_mask"))
                    {
                        continue;
                    }

                    var isSimple = property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) || property.PropertyType.IsValueType;
                    var isVirtual = property.GetGetMethod().IsVirtual && !property.GetGetMethod().IsFinal;
                    if (!isSimple || isVirtual)
                    {
                        continue;
                    }

                    if (!property.CustomAttributes.Any(x => x.AttributeType == typeof(InvisibleRiepilogoAttribute))
                        && !property.Name.Equals("Id")
                        && !property.Name.Equals("TenantId")
                        && !property.Name.Equals("__$update_mask"))
                    {
                        sets += $"[{property.Name}] = @{property.Name}, ";
                    }
                }

                // For the same Item type this yields UPDATE Item SET [Name] = @Name, [Qty] = @Qty
                // WHERE Id=@Id; TrimEnd strips the final ", " separator.
                sqlstatement += sets.TrimEnd(' ', ',') + conditions;
            }
            sqlCommand.CommandText = sqlstatement;
            sqlCommand.Prepare();

            // Creates one parameter per qualifying property, named @ plus the property name and
            // holding obj's current value; UpdateDatabase later looks parameters up by these exact
            // names and overwrites the values.
            foreach (PropertyInfo property in p)
            {
                var isSimple = property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) || property.PropertyType.IsValueType;
                var isVirtual = property.GetGetMethod().IsVirtual && !property.GetGetMethod().IsFinal;
                if (!isSimple || isVirtual)
                {
                    continue;
                }

                if (!property.CustomAttributes.Any(x => x.AttributeType == typeof(InvisibleRiepilogoAttribute))
                    && !property.Name.Equals("Id")
                    && !property.Name.Equals("TenantId")
                    && !property.Name.Equals("__$update_mask"))
                {
                    // A property carrying exactly one DisplayNameAttribute is added through
                    // AddWithValue, with null mapped to DBNull.Value; all other qualifying
                    // properties take the else branch.
                    if (property.CustomAttributes.Count(x => x.AttributeType == typeof(DisplayNameAttribute)) == 1)
                    {
                        SqlParameter par = sqlCommand.Parameters.AddWithValue("@" + property.Name, (property.GetValue(obj) ?? DBNull.Value)); 
                    }
                    else if(isSimple && isVirtual == false)
                    {
                        if (property.PropertyType.Name.Equals("Byte[]"))
                        {
                            Byte[] imageBytes = property.GetValue(obj) as Byte[];
                            sqlCommand.Parameters.Add($"@{property.Name}", System.Data.SqlDbType.VarBinary, -1).Value = imageBytes;
                        }
                        else
                        {
                            // The raw value is passed as is, and the constructor infers the
                            // parameter's SQL type from it.
                            sqlCommand.Parameters.Add(new SqlParameter("@" + property.Name, property.GetValue(obj)));
                        }
                    }
                }
            }
            return sqlCommand;
        }

        /// <summary>
        /// Fills sqlCommand, normally one returned by BuildSqlCommand for the same type, from obj
        /// and executes it on the command's connection, which must already be open. Returns true
        /// once ExecuteNonQuery completes, also when zero rows are affected, and false after
        /// logging any exception thrown inside the try.
        /// </summary>
        public bool UpdateDatabase(object obj, SqlCommand sqlCommand, Guid? ThreadId = null, Guid? tenantId = null)
        {
            if (tenantId == null)
                tenantId = IQuoteContext.TENANTIQUOTE;
            
            // exchangeProperties is a field of the partial class, so the latest call here or in
            // NewAggiornaDatabase decides what it holds.
            exchangeProperties = obj.GetType().GetRuntimeProperties();

            try
            {
                foreach (PropertyInfo property in exchangeProperties)
                {
                    var isSimple = property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) || property.PropertyType.IsValueType;
                    var isVirtual = property.GetGetMethod().IsVirtual && !property.GetGetMethod().IsFinal;
                    if (!isSimple || isVirtual)
                    {
                        continue;
                    }

                    if (!property.CustomAttributes.Any(x => x.AttributeType == typeof(InvisibleRiepilogoAttribute))
                        && !property.Name.Equals("Id")
                        && !property.Name.Equals("TenantId")
                        && !property.Name.Equals("__$update_mask")
                        )
                    {
                        // The indexer throws when no parameter of that name exists, which lands in
                        // the catch and returns false; the filter must therefore match the one
                        // used when the command was built.
                        sqlCommand.Parameters["@" + property.Name].SqlValue = (property.GetValue(obj) ?? DBNull.Value);
                    }
                }
                // The statement kind is recognised from the text prefix that BuildSqlCommand
                // writes.
                if (sqlCommand.CommandText.StartsWith("UPDATE "))
                {
                    // BuildSqlCommand never adds @Id, so the first UPDATE through a command
                    // creates it here; later calls with the same command reuse and overwrite it.
                    if (!sqlCommand.Parameters.Contains("@Id"))
                        sqlCommand.Parameters.AddWithValue("@Id", DBNull.Value);
                    // GetProperty("Id") needs a public Id property on obj's type; the row whose Id
                    // equals obj.Id is the one updated.
                    sqlCommand.Parameters["@Id"].SqlValue = (obj.GetType().GetProperty("Id").GetValue(obj) ?? DBNull.Value);
                }
                int nrRow = sqlCommand.ExecuteNonQuery();

            }
            catch (Exception er)
            {
                // The entry carries the full exception text, including the stack trace, plus a
                // debug dump of the command, with RowNumber set to -1.
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = " UpdateDatabase " + (sqlCommand == null ? "" : sqlCommand.ToDebugString()),
                    RowNumber = -1,
                    ErrorMessage = er.ToString()
                };

                log.WriteLogEntry();

                // When a ThreadId is given, the same entry is written a second time through the
                // thread-scoped log constructor.
                if (ThreadId != null)
                {
                    log = new DataExchangeWriteLog(ThreadId, null, true)
                    {
                        ProcessName = " UpdateDatabase " + (sqlCommand == null ? "" : sqlCommand.ToDebugString()),
                        RowNumber = -1,
                        ErrorMessage = er.ToString()
                    };
                    log.WriteLogEntry();
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Test del nuovo metodo per prepare command
        /// </summary>
        [System.Web.Http.Route("api/DataExchange/Test")]
        [HttpGet]
        public void TestNewPrepareCommad()
        {

            Guid Id = Guid.Parse("80834e0a-f8f5-417a-8507-b457434eadd0");
            IQuoteContext db = new IQuoteContext();
            // The command methods expect an open connection, so the connection built from the
            // IQuoteContext connection string is opened first.
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["IQuoteContext"].ConnectionString);
            sqlConnection.Open();

            // The row is read through the IQuoteContext set and then written through the separate
            // SqlConnection as an INSERT.
            Articolo a = db.Articoli.FirstOrDefault(x => x.Id==Id);
            SqlCommand sqlCommand = BuildSqlCommand(a, sqlConnection, true);
            UpdateDatabase(a, sqlCommand, null);

        }


        public bool NewAggiornaDatabase(object obj, bool ToAdd, SqlCommand insert, SqlCommand update, Guid? ThreadId, Guid? tenantId = null)
        {
            if (tenantId == null)
                tenantId = IQuoteContext.TENANTIQUOTE;

            int count = 0;
            Guid? tenantIdDbg;
            exchangeProperties = obj.GetType().GetRuntimeProperties();
            if (ToAdd)
            {
                try
                {
                    foreach (PropertyInfo property in exchangeProperties)
                    {
                        // Same name and attribute exclusions as BuildSqlCommand, so navigation and
                        // collection properties are visited as well.
                        if (
                            !property.CustomAttributes.Any(x => x.AttributeType == typeof(InvisibleRiepilogoAttribute))
                            &&
                            !property.Name.Equals("Id")
                            &&
                            !property.Name.Equals("TenantId")
                            &&
                            !property.Name.Equals("__$update_mask")
                        )
                        {

                            // Within the outer filter, this branch is taken for a property whose
                            // name contains "Tenant" in any letter case or that appears in
                            // ExportColumnNames. Such a property is sent as the Id of the entity
                            // it references rather than as its own value.
                            if (property.Name.IndexOf("Tenant", StringComparison.OrdinalIgnoreCase) > -1 ||
                                ExportColumnNames.Contains(property.Name) ||
                                (!obj.GetType().Name.Equals("Preferenza") && !obj.GetType().Name.Equals("SottomenuSync") && !obj.GetType().Name.Equals("FastQuoteCategory") && !obj.GetType().Name.Equals("FastQuoteCategoryView") && property.Name.Equals("__$update_mask")) ||
                                (obj.GetType().Name.Equals("UltimaSincronizzazione") && property.Name.Equals("__$update_mask")) ||
                                (obj is Informazione && property.Name.Equals("__$update_mask")) ||
                                (obj is ValoreLocalizzatoDescrizione && property.Name.Equals("Id")) ||
                                (obj is PreferenzeLegendaAllacciamenti && property.Name.Equals("__$update_mask")))
                            {
                                // Example: a property Customer listed in ExportColumnNames and
                                // holding a TabellaBase with Id g sets @CustomerDbg to g; a null
                                // or non-entity value sets it to DBNull.Value.
                                tenantIdDbg = (property.Name.Equals("TenantId")) ? tenantId : GetEntityId(property.GetValue(obj));
                                insert.Parameters["@" + property.Name + "Dbg"].SqlValue = (tenantIdDbg != null) ? tenantIdDbg : DBNull.Value;

                            }
                            else
                            {
                                // Any other property is sent as its own value, with null mapped to
                                // DBNull.Value.
                                insert.Parameters["@" + property.Name].SqlValue = (property.GetValue(obj) ?? DBNull.Value);
                            }
                        }
                    }

                    // The row count is discarded; success means only that no exception was thrown.
                    int rowCount = insert.ExecuteNonQuery();

                }
                catch (Exception er)
                {
                    // Unlike UpdateDatabase, only the exception message is logged here, without
                    // the stack trace.
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                    {
                        ProcessName = " NewAggiornaDatabase " + (insert == null ? "" : insert.ToDebugString()),
                        RowNumber = -1,
                        ErrorMessage = er.Message
                    };
                    log.WriteLogEntry();

                    if (ThreadId != null)
                    {
                        log = new DataExchangeWriteLog(ThreadId, null, true)
                        {
                            ProcessName = " NewAggiornaDatabase " + (insert == null ? "" : insert.ToDebugString()),
                            RowNumber = -1,
                            ErrorMessage = er.Message
                        };
                        log.WriteLogEntry();
                    }

                    return false;
                }

            }
            else
            {

                try
                {
                    foreach (PropertyInfo property in exchangeProperties)
                    {
                        if (
                            !property.CustomAttributes.Any(x => x.AttributeType == typeof(InvisibleRiepilogoAttribute))
                            &&
                            !property.Name.Equals("Id")
                            &&
                            !property.Name.Equals("TenantId")
                            &&
                            !property.Name.Equals("__$update_mask")
                        )
                        {

                            if (property.Name.IndexOf("Tenant", StringComparison.OrdinalIgnoreCase) > -1 ||
                                ExportColumnNames.Contains(property.Name) ||
                                (!obj.GetType().Name.Equals("Preferenza") && !obj.GetType().Name.Equals("SottomenuSync") && !obj.GetType().Name.Equals("FastQuoteCategory") && !obj.GetType().Name.Equals("FastQuoteCategoryView") && property.Name.Equals("__$update_mask")) ||
                                (obj.GetType().Name.Equals("UltimaSincronizzazione") && property.Name.Equals("__$update_mask")) ||
                                (obj is Informazione && property.Name.Equals("__$update_mask")) ||
                                (obj is ValoreLocalizzatoDescrizione && property.Name.Equals("Id")) ||
                                (obj is PreferenzeLegendaAllacciamenti && property.Name.Equals("__$update_mask")))
                            {
                                // The update path resolves every branch-matching property through
                                // GetEntityId alone.
                                tenantIdDbg = GetEntityId(property.GetValue(obj));
                                update.Parameters["@" + property.Name + "Dbg"].SqlValue = (tenantIdDbg != null) ? tenantIdDbg : DBNull.Value;
                            }
                            else
                            {
                                update.Parameters["@" + property.Name].SqlValue = (property.GetValue(obj) ?? DBNull.Value);
                            }
                        }
                    }
                    int nrRow = update.ExecuteNonQuery();
                    count++;
                }
                catch (Exception er)
                {
                    // Logged the same way as the insert failure, but with a dump of the update
                    // command.
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                    {
                        ProcessName = " NewAggiornaDatabase " + (update == null ? "" : update.ToDebugString()),
                        RowNumber = -1,
                        ErrorMessage = er.Message
                    };
                    log.WriteLogEntry();

                    if (ThreadId != null)
                    {
                        log = new DataExchangeWriteLog(ThreadId, null, true)
                        {
                            ProcessName = " NewAggiornaDatabase " + (update == null ? "" : update.ToDebugString()),
                            RowNumber = -1,
                            ErrorMessage = er.Message
                        };
                        log.WriteLogEntry();
                    }

                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Returns the Id of a TabellaBase value and null for null or any other type, so a scalar
        /// property routed to a Dbg parameter is written as DBNull.Value.
        /// </summary>
        private Guid? GetEntityId(Object valore)
        {
            if (valore != null && valore is TabellaBase)
                return ((TabellaBase)valore).Id;

            return null;
        }
    }
}
