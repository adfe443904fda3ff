/*
 * Pulls an account's Salesforce documents and creates any that are missing locally. It first asks
 * how many documents exist and fetches the full list only if that count is positive. It then
 * handles only the attachments whose template name matches the account code.
 */
using DevExpress.Web;
using DevExpress.XtraReports.UI;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Data.Entity;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Xml.Serialization;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Returns whatever ValidateAsync yields for the value, unchanged.
        /// </summary>
        async Task<bool> CheckExistsAsync(string Value)
        {
            return await ValidateAsync(Value);
        }

        async Task<bool> SyncDocumentsFromSalesForceAsync(string AccountCode)
        {
            // A DEMO client skips all remote calls and still reports success.
            if (SIGLETypeClient == "DEMO")
                return true;

            try
            {
                int NumeroRighe = await GetNumberSalesForceDocumentsAsync(AccountCode.Trim());

                if (NumeroRighe > 0)
                {
                    SalesForceData SalesForceDataJSON = await GetSalesForceDocumentsDataAsync(AccountCode.Trim());

                    // A failed response or one with no payload is ignored, and the method still
                    // returns true.
                    if (SalesForceDataJSON.Succeeded && SalesForceDataJSON.SalesForce!=null)
                    {
                        foreach (SalesforceAttach att in SalesForceDataJSON.SalesForce.Object_List)
                        {
                            // Case-insensitive match: both sides are uppercased, but only the
                            // account code is trimmed.
                            if(att.IQuoteTemplateName.ToUpper().Equals(AccountCode.Trim().ToUpper()))
                            {
                                att.createSalesforceDocumentIfmissing(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reached whenever nothing threw, including the zero-count case.
            return true;
        }
    }
}
