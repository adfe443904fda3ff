/*
 * Exposes ArticoloBlocco records through the generic ControllerBase, adding only constructors that
 * forward nothing, a tenant name or an IQuoteContext to the base.
 */
using System.Net.Http;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller ArticoloBlocco. Eredita ControllerBase<ArticoloBlocco>() per funzionamento standard.
    /// </summary>
    public class ArticoloBloccoController : ControllerBase<ArticoloBlocco>
    {
        public ArticoloBloccoController() : base()
        { }

        public ArticoloBloccoController(string tenantName) : base(tenantName)
        { }

        /// <summary>
        /// Accepting an IQuoteContext lets a caller choose the context handed to the base.
        /// </summary>
        public ArticoloBloccoController(IQuoteContext db) : base(db)
        { }
    }
}
