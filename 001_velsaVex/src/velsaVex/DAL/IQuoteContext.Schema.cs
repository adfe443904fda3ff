using System.Data.Entity;
using System.IO;
using System.Linq;

namespace velsaVex.DAL
{
    public partial class IQuoteContext
    {
        /// <summary>
        /// Crea le tabelle del modello quando il database SQLite è nuovo (nessuna tabella):
        /// esegue lo script scriptPath (App_Data/IQuoteSchema.sql). Su un database che ha già
        /// tabelle non fa nulla.
        /// </summary>
        public static void CreateSchemaIfNew(string scriptPath)
        {
            using (IQuoteContext context = new IQuoteContext(false))
            {
                int tabelle = context.Database.SqlQuery<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table'").Single();
                if (tabelle == 0)
                {
                    context.Database.ExecuteSqlCommand(TransactionalBehavior.EnsureTransaction, File.ReadAllText(scriptPath));
                }
            }
        }
    }
}
