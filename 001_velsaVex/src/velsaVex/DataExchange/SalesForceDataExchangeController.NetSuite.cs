using System.Threading.Tasks;
using velsaVex.Clients;
using velsaVex.DAL;

namespace velsaVex.DataExchange
{
    public partial class SalesForceDataExchangeController
    {
        /// <summary>The CRM's data of the opportunity with that CRM id (LoadQuoteData); null when the CRM does not answer.</summary>
        internal Task<SalesForceData> GetOppoprtunityInformation(string crmId, IQuoteContext db)
        {
            return LoadQuoteData(crmId, db);
        }

        /// <summary>The CRM's data of the quote with that CRM id (LoadQuoteData); null when the CRM does not answer.</summary>
        internal Task<SalesForceData> GetQuoteInformation(string crmId, IQuoteContext db)
        {
            return LoadQuoteData(crmId, db);
        }
    }
}
