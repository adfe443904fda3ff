/*
 * Copies a batch of entity rows into a target database, and optionally a mirror database, inside
 * transactions the caller supplies. ImportRows drops rows with duplicate Ids and splits the rest
 * into an insert list and a merge list using an Id filter. It reads the column names from the
 * parameters of the command BuildSqlCommand makes for the first row. BuildDataTable turns the rows
 * into a typed DataTable by reflection. BulkInsert streams that table straight into the real
 * table, while StageAndMerge bulk-loads it into a staging table, runs a merge statement and then
 * drops the staging table; the target is always written before the mirror.
 */
namespace ArticleImport
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Data.SqlClient;
	using System.Data;
	using iQuoteResources;
	using velsaVex.Controllers;
	using velsaVex.DataExchange;
	using velsaVex.Models;

	internal partial class BrandDataSyncController :
            velsaVex.DataExchange.DataExchangeBaseController
	{
		/// <summary>
		/// Writes one batch for entity type T, whose name is also the table name. After the writes
		/// it reports progress as a share of totalCount scaled to 99, using the deduplicated row
		/// count: 500 rows with a totalCount of 2000 give 500 / 2000 * 99 = 24.75. A totalCount of
		/// zero or less sends 0, skipProgress skips the call, and both early returns skip it as
		/// well.
		/// </summary>
		private void ImportRows<T>(
SqlConnection sourceConnection,
SqlConnection targetConnection,
SqlTransaction targetTransaction,
SqlConnection mirrorConnection,
SqlTransaction mirrorTransaction,
                          IReadOnlyList<T> rows,
                          HashSet<Guid> excludedIds,
                        Guid? logOwnerId,
    bool skipProgress,
                        long totalCount

                        , HashSet<Guid>
                          includedIds
                          = null)
                        where T:TabellaBase
                    {
                        // The filter holds both Id sets; whether includedIds was passed decides
                        // which of them drives the split below.
                        var c = new
                        IdSetFilter<
                        T>();
                        c . IncludedIds =
                        includedIds;
                        c . ExcludedIds =
                        excludedIds;
                        // Null or empty input writes nothing, logs nothing and reports no
                        // progress.
                        if (rows== null
                        || rows.Count == 0)
                        {
                            return;
                        }
                        #region Deduplicate by Id
                        // Keeps the first row of each Id in input order, so 10 rows in which two
                        // share one Id leave 9.
                        var distinctRows = rows
                        . GroupBy(x =>
                        x . Id)
                        . Select(g => g . First())
                        . ToList();
                        // Duplicates do not stop the import: a log entry with the type name and
                        // the dropped count (1 in the example above) is written, and the distinct
                        // rows carry on.
                        if (distinctRows .
                            Count != rows . Count) {
                        new
                    DataExchangeWriteLog(logOwnerId,

                            null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1014331),
                            ErrorMessage = string.Format(StringTable.GetParameterName(1014352),
                            typeof(T). Name,
                            rows . Count - distinctRows . Count)
                        }
                        .Write();
                        }
                        rows = distinctRows;
                        #endregion
                        #region Split in insert- en merge-lijsten
                        // With includedIds set, nothing is bulk-inserted and only rows passing
                        // IsIncluded are merged, so rows outside the set are not written at all.
                        // Without it, rows passing IsNotExcluded are inserted and rows passing
                        // IsExcluded are merged.
                        List<T> insertList; List<T> mergeList; if (
                        c . IncludedIds != null) { insertList = new List<T>();
                        mergeList = rows
                        . Where(c.IsIncluded)
                        . ToList(); } else { insertList = rows
                        . Where(c.IsNotExcluded)
                        .ToList();
                    mergeList = rows.Where(c.IsExcluded)
                    .ToList(); }
                    #endregion
                    // The first row of the insert list, otherwise of the merge list, is only used
                    // to ask BuildSqlCommand for the column names; after the empty check above it
                    // is never null, so the early return cannot fire here.
                    string tableNameT = typeof(T).Name;T template = (insertList.Count > 0 ? insertList[0] : (mergeList.Count > 0 ? mergeList[0] : null));if (template == null) return;
                    // Insert columns come from the insert form of the command (forInsert true),
                    // which can differ from the merge form built below.
                    if (insertList.Count > 0) {var columnsT = GetParameterNames(sourceConnection, template
                        , true);
                    // The DataTable is built once and the same instance is sent to both the target
                    // and the mirror.
                    var dtInsert = this.BuildDataTable<
                        T

                        >(columnsT, insertList);BulkInsert(

                        targetConnection,
                        targetTransaction,
                        tableNameT, dtInsert);
                    // The mirror is written only after the target insert returned; an exception on
                    // the target propagates before the mirror is touched.
                    if (mirrorConnection != null)
                    { BulkInsert(mirrorConnection,
                mirrorTransaction,
                tableNameT, dtInsert);
            } }if (mergeList.Count > 0) { var colsMerge = GetParameterNames(sourceConnection, template, false)
            .Where(col => col != StringTable.GetParameterName(898101))
                .ToList(); var colsMergeTmp = colsMerge.Concat(new[] { StringTable.GetParameterName(917953) }).ToList(); var dtMerge = this
            .BuildDataTable<T>(colsMergeTmp, mergeList); StageAndMerge(
            targetConnection,
            targetTransaction,
            tableNameT,
            colsMerge,
            dtMerge);
            // Merge columns are the non-insert parameter names minus one name taken from
            // StringTable. The DataTable gets one extra column on top, which is loaded into
            // staging but is not in colsMerge, the list StageAndMerge uses for the merge
            // expressions.
            if (mirrorConnection != null)
            { StageAndMerge(
                mirrorConnection,
                mirrorTransaction,
                tableNameT, colsMerge, dtMerge);
        } }if (!skipProgress)
            {velsaVex.Controllers.ThreadManagerController.CheckThreadCancelled(

                logOwnerId
                , totalCount > 0
                ? (double)
                rows.Count / totalCount * 99
                : 0);
            } }

            /// <summary>
            /// Column names come from the parameters of the command BuildSqlCommand builds for the
            /// entity, with the leading '@' stripped, so they must equal both the table columns and
            /// the property names of T.
            /// </summary>
            private List<string> GetParameterNames(
SqlConnection sourceConnection,
            object
            entity,
            bool
            forInsert)
            {using (var command = BuildSqlCommand(entity,
            sourceConnection,
            forInsert)) {return command . Parameters.Cast<SqlParameter>

                ().Select(p => p .
                    ParameterName.TrimStart('@'))
                    .ToList();
                        }
                    }

            /// <summary>
            /// Builds a DataTable whose column order equals the order of columns, each column typed
            /// by the matching property of T, so that rows can be filled by index.
            /// </summary>
            private DataTable BuildDataTable<
                T
            >(List<string> columns,
                      IReadOnlyList<T> items)
                      {var c
 =
 new PropertyLookup<T>

                {TargetType = typeof(T)}
                ;

                // Each column name must resolve to a property. The check below throws on the first
                // name that does not, naming the column and the type, before any row is read.
                var props = columns.Select(c.FindProperty)
                    .ToList();

                for (int i = 0; i < props.Count; i++)
                {
                    if (props[i] == null)
                        throw new Exception(string.Format(StringTable.GetParameterName(1014522), columns[i], c.TargetType.Name));
                }

                // bepaal onderliggende types (incl. enum-afhandeling)
                var underlyingTypes = new Type[props.Count];
                for (int i = 0; i < props.Count; i++)
                {
                    var propType = props[i].PropertyType;
                    // Nullable wrappers and enums are unwrapped to a plain column type: an int?
                    // property gives Int32, and an enum backed by byte, nullable or not, gives
                    // Byte.
                    var nonNullableType = Nullable.GetUnderlyingType(propType) ?? propType;
                    underlyingTypes[i] = nonNullableType.IsEnum
                        ? Enum.GetUnderlyingType(nonNullableType)
                        : nonNullableType;
                }

                // bouw het DataTable
                var table = new DataTable();

                for (int i = 0; i < columns.Count; i++)
                {
                    var col = table.Columns.Add(columns[i], underlyingTypes[i]);
                }

                // vul rijen
                foreach (var item in items)
                {
                    var row = table.NewRow();

                    for (int i = 0; i < props.Count; i++)
                    {
                        var value = props[i].GetValue(item);

                        // Null property values become DBNull, which is how a DataTable cell holds
                        // an empty value.
                        if (value == null)
                        {
                            row[i] = DBNull.Value;
                            continue;
                        }

                        // als property al in doeltype zit: direct toewijzen
                        if (underlyingTypes[i] == value.GetType())
                        {
                            // A value whose type matches exactly is stored as is; a non-null int?
                            // value boxes as Int32 and so matches its Int32 column.
                            row[i] = value;
                        }
                        else
                        {
                            // breed compatible conversies
                            // Enum -> underlying (int/long/byte etc.)
                            // numeric -> numeric casts (explicit conversion naar underlying type)
                            // string -> parse naar primitive als nodig
                            var converted = Convert.ChangeType(value, underlyingTypes[i]);
                            // Anything else, such as an enum value for its underlying numeric
                            // column, goes through Convert.ChangeType. That call throws if the
                            // value cannot be converted, which aborts the whole batch.
                            row[i] = converted;
                        }
                    }

                    table.Rows.Add(row);
                }

                return table;
            }

            /// <summary>
            /// Streams the table into tableName within the caller's transaction, so the rows commit
            /// or roll back with it.
            /// </summary>
            private void BulkInsert(
SqlConnection connection,
SqlTransaction transaction,
string
            tableName,
DataTable
            table)
            {using (var bulkCopy = new
                SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction))
                {
                    bulkCopy.DestinationTableName = tableName;
                    bulkCopy.BulkCopyTimeout = CommandTimeoutSeconds;
                    // Rows are sent to the server in batches of 5000, so 12,000 rows take three
                    // round trips.
                    bulkCopy.BatchSize = 5000;

                    // Columns are mapped by name, so the DataTable's column order does not need to
                    // match the table's.
                    foreach (DataColumn column in table.Columns)
                    {
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                    }

                    bulkCopy.WriteToServer(table);
                }
            }

            /// <summary>
            /// Loads the rows into a staging table created for this call and merges them into
            /// tableName, all on the caller's connection and transaction.
            /// </summary>
            private void StageAndMerge(
SqlConnection connection,
SqlTransaction transaction,
string
            tableName,
List<string>
            columns,
DataTable
            table)
            {
            // The new Guid in the name gives each staging table its own name, so repeated calls
            // for the same table do not collide.
            string
            stagingTable = StringTable.GetParameterName(1014645)
            + tableName
            + StringTable.GetParameterName(929460) + Guid.NewGuid().ToString(StringTable.GetParameterName(929463));

            // The create statement's column list comes from the DataTable, so it includes the
            // extra column that ImportRows appends.
            string
            columnList =
            string.Join(
            StringTable.GetParameterName(929425),
            table.Columns.Cast<
                DataColumn
            >()
            .Select(c => c .
                ColumnName));using (var createCommand = new
                SqlCommand(string.Format(
                    StringTable.GetParameterName(1014664),
                    columnList,
                    stagingTable,
                    tableName),
                    connection, transaction))
                {
                    createCommand.CommandTimeout = CommandTimeoutSeconds;
                    // The staging table has to exist before the bulk copy below writes into it.
                    createCommand.ExecuteNonQuery();
                }using (var bulkCopy = new
                SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction))
                {
                    bulkCopy.DestinationTableName = stagingTable;
                    bulkCopy.BulkCopyTimeout = CommandTimeoutSeconds;
                    bulkCopy.BatchSize = 5000;

                    foreach (DataColumn column in table.Columns)
                    {
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                    }

                    bulkCopy.WriteToServer(table);
                }

                // Merge expressions are built from columns only, one per merge column and each
                // wrapped in two StringTable pieces; the extra staging column is not among them.
                string
                columnExpressions = string.Join(StringTable.GetParameterName(929425), columns.Select(c => StringTable.GetParameterName(920107) + c + StringTable.GetParameterName(929424)));
                // The format arguments go in the order expressions, target table, staging table,
                // and must line up with the placeholders of the StringTable template.
                using (var mergeCommand = new
                SqlCommand(string.Format(StringTable.GetParameterName(1014735), columnExpressions,
                tableName,
                stagingTable),
                connection, transaction))
                {
                    mergeCommand.CommandTimeout = CommandTimeoutSeconds;
                    mergeCommand.ExecuteNonQuery();
                }using (var dropCommand = new
                SqlCommand(
                    StringTable.GetParameterName(1014854) +
                stagingTable,
                connection,
                transaction))
                {
                    // The drop runs only after the merge has succeeded; if an earlier step throws,
                    // it is skipped.
                    dropCommand.CommandTimeout = CommandTimeoutSeconds;
                    dropCommand.ExecuteNonQuery();
                }
            }
        }
    }
