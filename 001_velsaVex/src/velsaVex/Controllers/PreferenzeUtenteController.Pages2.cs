using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The full-text index of the general options page: on this database (SQLite) an FTS4 index over the
    /// article descriptions (ArticoliDescrizione: short and full text).
    /// </summary>
    public partial class PreferenzeUtenteController
    {
        private const string FullTextIndex = "ArticoliDescrizioneFullText";

        /// <summary>True when the database offers full-text search (its FTS3/FTS4 module).</summary>
        [NonAction]
        public bool IsFullTextSearchActive()
        {
            return db.Database.SqlQuery<long>("SELECT sqlite_compileoption_used('ENABLE_FTS3')").Single() == 1;
        }

        /// <summary>True when the full-text index exists.</summary>
        [NonAction]
        public bool IsFullTextIndexEnabled()
        {
            return db.Database.SqlQuery<long>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", FullTextIndex).Single() > 0;
        }

        /// <summary>Creates the full-text index, if missing, and fills it from the descriptions.</summary>
        [NonAction]
        public void EnableFullTextIndex()
        {
            if (IsFullTextIndexEnabled()) return;
            db.Database.ExecuteSqlCommand("CREATE VIRTUAL TABLE " + FullTextIndex + " USING fts4(DescrizBreve, DescrizCompleta, content='ArticoliDescrizione')");
            db.Database.ExecuteSqlCommand("INSERT INTO " + FullTextIndex + "(" + FullTextIndex + ") VALUES('rebuild')");
        }

        /// <summary>True when the server holds a preference of its own (no user, no workgroup).</summary>
        [NonAction]
        public bool HasDefaultPreference()
        {
            return db.PreferenzeUtenti.Any(p => p.Utente_Id == null && p.Workgroup_Id == null);
        }

        /// <summary>Drops the full-text index.</summary>
        [NonAction]
        public void RemoveFullTextIndex()
        {
            db.Database.ExecuteSqlCommand("DROP TABLE IF EXISTS " + FullTextIndex);
        }
    }
}
