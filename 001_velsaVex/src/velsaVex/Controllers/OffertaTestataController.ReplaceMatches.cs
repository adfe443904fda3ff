/*
 * Scans HTML for bracketed client custom field placeholders with a case-insensitive regex and
 * records, per parsed Guid label, a name mapping in a local dictionary; each match is returned
 * unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using iQuoteResources;
using System.Runtime.InteropServices;
using System.Security.Policy;
using iQuoteSQLiteManager;
using System.Web.Hosting;
using System.Text.RegularExpressions;
using Azure.Core;
namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private string ReplaceMatches(string html, List<string> ClientCustomFields)
        {
            Dictionary<Guid, (string oldName, string newName)> _nameMappingCF = new Dictionary<Guid, (string oldName, string newName)>();
            int cfCounter = 0;
            string modifiedHtml =System.Text.RegularExpressions.Regex.Replace(html, @"\[CLIENT_CUSTOM_FIELD\((?<label>\d+)\)\]", match =>
            {
                // The label pattern only admits digits, so Guid.TryParse succeeds only for a
                // 32-digit label; anything else is left as is.
                if(!Guid.TryParse(match.Groups["label"].Value, out Guid TpLadID))
                {
                    return match.Value;
                }
                // Reset per match, so numbering restarts at one for every placeholder.
                cfCounter = 0;
                foreach (string toCF in ClientCustomFields)
                {
                    cfCounter++;
                    // Each pass overwrites the same key, so with three fields the entry ends as
                    // "[CustomField3.Value]"; an empty list adds none.
                    _nameMappingCF[TpLadID] = (TpLadID.ToString(), @"[CustomField"+ cfCounter + ".Value]");
                }
                return match.Value;

            }, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return modifiedHtml;
        }
    }
}
