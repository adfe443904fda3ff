/*
 * Serves a GET endpoint that returns connection configurations for an article, scoped by the
 * company and branch taken from the request's auth headers, and checks whether a configuration id
 * exists. Both methods catch every exception, log it under a numeric error id and return a
 * fallback value instead of rethrowing.
 */
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.UI;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Any match count above zero means the record exists.
                return db.Set<AllacciamentoConfigurazione>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                // A failed query also returns false, so only error id 5235 in the log separates a
                // database error from a missing record.
                var dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = 5235;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();

                return false;
            }
        }

        /// <summary>
        /// Because the route is built with nameof, renaming the class or method changes the URL.
        /// </summary>
        [Route("api/" + nameof(AllacciamentoConfigurazione) + "/" + nameof(GetConnectionConfigurations) + "/{ArticoloId}")]
        [HttpGet]
        public IQueryable<AllacciamentoConfigurazione> GetConnectionConfigurations(Guid ArticoloId)
        {
            try
            {
                var requestInfo = ReadAuthHeaders();
                // These company and branch short names scope the query along with the article id.
                var companyShortName = requestInfo[ResourceStrings.StringTable.GetParameterName(26334)];
                var branchShortName = requestInfo[ResourceStrings.StringTable.GetParameterName(25028)];

                // Branch is passed before company, the reverse of the order in which they are
                // read.
                return QueryConfigurazioni(ArticoloId, branchShortName, companyShortName);
            }
            catch (Exception ex)
            {
                var dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = 5229;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();

                // The caller receives null instead of an error status.
                return null;
            }
        }
    }
}
