using System;
using System.Data.SqlClient;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController
    {
        /// <summary>Name under which InsertBrandRec calls NewAggiornaDatabase.</summary>
        internal static bool Insert_Update_DataRowSometimeGlob(DataExchangeBaseController owner, object record, bool toAdd, SqlCommand commandInsert, SqlCommand commandUpdate, Guid? threadId) =>
            owner.NewAggiornaDatabase(record, toAdd, commandInsert, commandUpdate, threadId);
    }

    /// <summary>Name under which the catalogue synchronisation builds an entity's command (BuildSqlCommand).</summary>
    internal static class TabellaBaseCommandExtensions
    {
        internal static SqlCommand UpdateDatabaseCommand(this Models.TabellaBase entity, SqlConnection connection, bool toAdd) =>
            new DataExchangeBaseController().BuildSqlCommand(entity, connection, toAdd);
    }
}
