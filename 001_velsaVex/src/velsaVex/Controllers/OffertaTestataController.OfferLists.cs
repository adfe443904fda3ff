/*
 * Provides two Web API endpoints for offer headers: one posts a filter and returns the result of
 * the two-argument overload, the other lists the ids of offers whose current checkout belongs to
 * the calling user. Both read the auth headers first, and on any exception they write a log entry
 * with a fixed error id and return null.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [Route("api/OffertaTestata/GetOfferteConDettagli")]
        [HttpPost]
        public OfferFilter GetOfferteConDettagli([FromBody] OfferFilter filter)
        {
            try
            {
                Dictionary<string, string> dictionary = ReadAuthHeaders();

                // Passes the request headers on so the overload can use the caller's identity.
                return GetOfferteConDettagli(filter, dictionary);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3148,
                    ErrorMessage = ex.Message
                }.WriteLogEntry(); return null;
            }
        }


        /// <summary>
        /// Elenco di offerte attualmente in checkout da me
        /// </summary>
        [Route("api/OffertaTestata/GetOfferteCheckoutByMe")]
        [HttpGet]
        public List<Guid> GetOfferteCheckoutByMe()
        {
            try
            {
                Dictionary<string, string> dictionary = ReadAuthHeaders();
                // The dictionary indexer throws if this header is absent, so a missing username
                // ends in the catch block below.
                string username = dictionary[ResourceStrings.StringTable.GetParameterName(25028)];
                // The login name is matched case-insensitively, and the first match is used.
                LoginUser lu = db.LoginUsers.FirstOrDefault(i => i.LogName.Equals(username, StringComparison.OrdinalIgnoreCase));
                if (lu != null)
                {
                    // Only ids are returned, and the list is empty when the user has no checkouts.
                    return db.OfferteTestata
                            .Where(i => i.CurrentCheckout.CheckoutId.Utente.Id == lu.Id)
                            .Select(i => i.Id)
                            .ToList();
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5785,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
            // Null here means an unknown user or a failure, which callers can tell apart from an
            // empty list.
            return null;
        }
    }
}
