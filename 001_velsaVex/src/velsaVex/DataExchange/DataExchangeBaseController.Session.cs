using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Http;
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        internal string TranslateSpecialValues(string valore, bool checkValue = true)
        {
            var tipo = ControllerBase<TabellaBase>.TranslateNullTokens(valore, checkValue);
            if (string.IsNullOrEmpty(tipo))
            {
                return tipo;
            }
            // When checkValue is true, exchange tokens become internal values: the tokens compare
            // case-insensitively, the empty token gives "", and the null token gives null. The
            // else branch maps the other way. Both directions replace CRLF before LF and CR.
            if (checkValue)
            {
                if (tipo.ToUpper() == DataConfiguration.EmptyString.ToUpper())
                {
                    return "";
                }
                if (tipo.ToUpper() == DataConfiguration.NullString.ToUpper())
                {
                    return null;
                }

                tipo = tipo.Replace(DataConfiguration.CRLFResearch, DataConfiguration.CRLFInternal).Replace(DataConfiguration.TABResearch, DataConfiguration.TABInternal).Replace(DataConfiguration.LFResearch, DataConfiguration.LFInternal).Replace(DataConfiguration.CRResearch, DataConfiguration.CRInternal);
            }
            else
            {
                if (tipo == "")
                {
                    return DataConfiguration.EmptyString;
                }
                if (tipo == null)
                {
                    return DataConfiguration.NullString;
                }

                tipo = tipo.Replace(DataConfiguration.CRLFInternal, DataConfiguration.CRLFResearch).Replace(DataConfiguration.TABInternal, DataConfiguration.TABResearch).Replace(DataConfiguration.LFInternal, DataConfiguration.LFResearch).Replace(DataConfiguration.CRInternal, DataConfiguration.CRResearch);
            }
            return tipo;
        }

        internal static Dictionary<string, string> GetSessionHeaders()
        {
            Dictionary<string, string> res = new Dictionary<string, string>();

            var request = HttpContext.Current;

            var authHeader = request.Request.Headers.Get("Authorization");
            // The scheme is matched case-insensitively. Callers get null when the credentials do
            // not parse, and an empty dictionary for any other scheme.
            if (authHeader.ToUpper().StartsWith("IQUOTESC "))
            {
                // On .NET Framework, Encoding.Default is the system ANSI code page.
                Encoding encoding = Encoding.Default;
                string usernamePassword = encoding.GetString(Convert.FromBase64String(authHeader.Substring(6)));
                CustomerLogger.TenantLoginInfo vbKey = CustomerLogger.ParseTenantLoginInfo(usernamePassword);
                if (vbKey == null)
                {
                    return null;
                }

                res.Add("Password", vbKey.Tenant);
                res.Add("UserName", vbKey.Domain);
                res.Add("AppName", vbKey.UserName);
                res.Add("IPAddress", request.Request.UserHostAddress);
                res.Add("SEnded", vbKey.Token);
            }
            return res;
        }
    }
}
