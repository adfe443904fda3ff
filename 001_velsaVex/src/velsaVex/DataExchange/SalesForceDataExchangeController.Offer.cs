using System.Threading.Tasks;
using velsaVex.Clients;
using velsaVex.DAL;

namespace velsaVex.DataExchange
{
    public partial class SalesForceDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// The CRM's data of the quote with CRM id crmId (customer, its address and the
        /// opportunity), read with the CRM account of db's group; null when the CRM does not
        /// answer.
        /// </summary>
        internal async Task<SalesForceData> LoadQuoteData(string crmId, IQuoteContext db)
        {
            return await new SalesForceClient(db.GroupUser, db.GroupPassword).GetOpportunityUpdate(crmId);
        }
    }
}
