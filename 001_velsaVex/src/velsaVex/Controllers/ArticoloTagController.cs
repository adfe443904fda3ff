/*
 * Binds the ArticoloTag model to the generic ControllerBase, adding only constructors that pass a
 * tenant name or an IQuoteContext through to it.
 */
using velsaVex.DAL;
using System.Web;

namespace velsaVex.Controllers
{
    public class ArticoloTagController : ControllerBase<Models.ArticoloTag>
    {
        public ArticoloTagController() { }
        public ArticoloTagController(string tenantName) : base(tenantName) { }
        public ArticoloTagController(IQuoteContext db) : base(db) { }
    }
}
