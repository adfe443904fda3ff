/*
 * Loads every country from the context for internal callers. A failure is written to the exchange
 * log as error 3068, and the caller gets null instead of an exception.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace velsaVex.Controllers
{
    public class CountryController : ControllerBase<Country>
    {
        public CountryController() { }
        public CountryController(string tenantName) : base(tenantName) { }
        public CountryController(DAL.IQuoteContext db) : base(db) { }

        internal List<Country> ListCountries()
        {
            try
            {
                // ToList runs the query at once, so database errors are caught here.
                return db.Countries.ToList();
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog { ErrorID = 3068, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return null;
            }
        }
    }
}
