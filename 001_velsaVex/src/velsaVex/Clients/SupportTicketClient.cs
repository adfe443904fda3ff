/*
 * Posts a helpdesk mail body as JSON to the "suppticket" API and returns the server's boolean
 * reply, or false on any failure.
 */
using velsaVex.Models;
using iQuoteResources;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace velsaVex.Clients
{
  public class SupportTicketClient : BaseClient<SupportTicket>
  {
    public SupportTicketClient(string LogName, string LogPwd) : base("suppticket", LogName, LogPwd) { }

    public async Task<bool> SendHelpdeskMail(string MailBody, bool ImportBrand)
    {
      // A string serializes to a quoted, escaped JSON literal.
      String strMail = JsonConvert.SerializeObject(MailBody,
        new JsonSerializerSettings
        {
          ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
          PreserveReferencesHandling = PreserveReferencesHandling.Objects,
          NullValueHandling = NullValueHandling.Ignore,
        });
      StringContent httpContent = new StringContent(strMail, Encoding.UTF8, "application/json");
      try
      {
        // ImportBrand goes out as "True" or "False".
        HttpResponseMessage response = await client.PostAsync(string.Format(Prefix + "SendHelpdeskMail?ImportBrand={1}", ApiUrl, ImportBrand.ToString()), httpContent).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsAsync<bool>().ConfigureAwait(false);
      }
      catch (Exception)
      {
      }
      // Any exception, including a non-success status, ends here, so false may also mean the call
      // failed.
      return false;
    }

  }
}
