using System.Web.Http;
using velsaVex.DAL;

namespace velsaVex.Controllers
{
    /// <summary>Corrections of the database the general options page starts in the background.</summary>
    public class iQuoteCorrectionController : ApiController
    {
        /// <summary>Rebuilds every index of the tenant's database (null: the current one); 0 when done.</summary>
        [NonAction]
        public int ExecuteReindexInternal(string tenantName)
        {
            using (IQuoteContext db = new IQuoteContext(tenantName: tenantName))
            {
                db.Database.ExecuteSqlCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, "REINDEX");
            }
            return 0;
        }
    }
}
