/*
 * Specializes the generic ControllerBase for JobParameter records, passing either a tenant name or
 * an IQuoteContext to the matching base constructor.
 */
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class JobParameterController : ControllerBase<JobParameter>
    {
        public JobParameterController() { }
        public JobParameterController(string tenantName) : base(tenantName) { }
        public JobParameterController(velsaVex.DAL.IQuoteContext db) : base(db) { }
    }
}
