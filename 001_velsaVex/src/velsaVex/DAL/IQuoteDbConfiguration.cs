/*
 * Registers System.Data.SQLite with Entity Framework 6 so contexts that use this configuration run
 * on SQLite. It sets ADO.NET factories under two invariant names, provider services, a resolver
 * that maps connections to factories, and a default connection factory that turns a bare name into
 * a file path.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace velsaVex.DAL
{
    /// <summary>
    /// Configurazione EF6 per IQuoteContext su SQLite (System.Data.SQLite.EF6).
    /// </summary>
    public class IQuoteDbConfiguration : DbConfiguration
    {
        public IQuoteDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // Provider services come from the EF6 factory's service lookup but are registered
            // under the plain invariant name.
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(new ProviderFactoryResolver());
            SetDefaultConnectionFactory(new ConnectionFactory());
        }

        class ProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                // SQLite connections get the ADO.NET factory directly; any other connection falls
                // back to the framework's own lookup.
                if (connection is SQLiteConnection)
                {
                    return SQLiteFactory.Instance;
                }
                return DbProviderFactories.GetFactory(connection);
            }
        }

        /// <summary>
        /// Senza stringa di connessione in configurazione il database è il file
        /// |DataDirectory|/nome.sqlite.
        /// </summary>
        class ConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                // nameOrConnectionString is always used as a file name. For example, Quotes
                // becomes Data Source=|DataDirectory|/Quotes.sqlite. BinaryGUID=False stores Guids
                // as text.
                return new SQLiteConnection("Data Source=|DataDirectory|/" + nameOrConnectionString + ".sqlite;BinaryGUID=False");
            }
        }
    }
}
