using System;
using System.Data.SqlClient;
using velsaVex.DAL;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Names under which UpdateDB32, UpdateDbCore and the table synchronisations call the members
    /// of this class: the article and price-list synchronisations and the command builder.
    /// </summary>
    public partial class DataExchangeUpdateDb
    {
        private int UpdateArticle(Guid? threadId, bool fromImport, IQuoteContext context) => SyncAllTables(threadId, fromImport, context);
        private int UpdateArticleCore(Guid? threadId, bool fromImport, IQuoteContext context) => SyncAllTables(threadId, fromImport, context);
        private int SyncCatalogData(Guid? threadId, bool fromImport, IQuoteContext context) => SynchronizeCatalog(threadId, fromImport, context);

        /// <summary>The process name the price-list synchronisation logs under, as the other table synchronisations do.</summary>
        private string ProcessName => "DataExchange.Update";

        private SqlCommand CreateCommand(object entity, SqlConnection connection, bool toAdd) => BuildSqlCommand(entity, connection, toAdd);
        private SqlCommand AddInsert(object entity, SqlConnection connection, bool toAdd) => BuildSqlCommand(entity, connection, toAdd);
        private SqlCommand GetCommand(object entity, SqlConnection connection, bool toAdd = true) => BuildSqlCommand(entity, connection, toAdd);
    }
}
