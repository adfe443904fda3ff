using System;
using Newtonsoft.Json;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// The CRM's data of one opportunity or quote, as the offer reads it: customer, its main
    /// address and the opportunity.
    /// </summary>
    public class SalesForceData : TabellaBase
    {
        public Anagrafica anagrafica { get; set; }
        public AnagraficaIndirizzo anagraficaIndirizzo { get; set; }
        public Opportunity opportunity { get; set; }
        public bool Succeeded { get; set; }
    }

    /// <summary>
    /// Opportunity fields of the CRM; names keep the CRM's field names.
    /// </summary>
    public class Opportunity
    {
        public string Name { get; set; }
        public string QuoteName { get; set; }
        public string Description { get; set; }
        public DateTime? CloseDate { get; set; }
        public string CurrencyIsoCode { get; set; }
        public Country DestinationObj { get; set; }
        public string SOLDENIX_Brand__c { get; set; }
        public string SOLDENIX_Language__c { get; set; }
        public string SOLDENIX_Sales_Manager__c { get; set; }
    }

    /// <summary>
    /// An account record of the CRM.
    /// </summary>
    public class Account
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// OAuth password-grant credentials of the CRM and the token URL.
    /// </summary>
    public class SFCredentials
    {
        public string grant_type { get; set; }
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string Url { get; set; }

        public string JsonSerializer()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// Reply of the CRM's token URL.
    /// </summary>
    public class AuthenticationObject
    {
        public string access_token { get; set; }
    }

    /// <summary>
    /// A bulk job as the CRM's XML reply describes it.
    /// </summary>
    public class jobInfo
    {
        public string id { get; set; }
        public string operation { get; set; }
        public string state { get; set; }
    }

    /// <summary>
    /// Reply of the CRM to a batch added to a bulk job.
    /// </summary>
    public class BatchAdditionResult
    {
        public string id { get; set; }
        public string jobId { get; set; }
        public string state { get; set; }
    }
}
