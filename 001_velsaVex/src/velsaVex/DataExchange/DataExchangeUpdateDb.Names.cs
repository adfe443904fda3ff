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

        /// <summary>
        /// The process name the price-list synchronisation logs under. The code never shows its value (the other
        /// synchronisations log under different literals), so it is its own name.
        /// </summary>
        private string ProcessName => nameof(ProcessName);

        private SqlCommand CreateCommand(object entity, SqlConnection connection, bool toAdd) => BuildSqlCommand(entity, connection, toAdd);
        private SqlCommand AddInsert(object entity, SqlConnection connection, bool toAdd) => BuildSqlCommand(entity, connection, toAdd);
        private SqlCommand GetCommand(object entity, SqlConnection connection, bool toAdd = true) => BuildSqlCommand(entity, connection, toAdd);
    }
}
