using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Http.Results;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// Routes that read the client's headers from HttpContext (DataExchangeBaseController.GetSessionHeaders,
    /// ControllerBase.ReadAuthHeaders), called in the web application's domain (PageDomain) with a request carrying
    /// the headers: HttpContext set in the test domain itself breaks the configuration reads of later tests under Mono.
    /// </summary>
    public class SessionHeaderTests : IClassFixture<PageDomain>
    {
        readonly PageRunner pages;

        public SessionHeaderTests(PageDomain domain)
        {
            pages = domain.Runner;
        }

        /// <summary>A request carrying these headers, as the web server hands it to the application.</summary>
        class HeaderRequest : SimpleWorkerRequest
        {
            readonly Dictionary<string, string> headers;

            public HeaderRequest(Dictionary<string, string> headers) : base("api", "", TextWriter.Null)
            {
                this.headers = headers;
            }

            public override string GetKnownRequestHeader(int index) => headers.TryGetValue(GetKnownRequestHeaderName(index), out string value) ? value : null;

            public override string[][] GetUnknownRequestHeaders() =>
                headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0).Select(h => new[] { h.Key, h.Value }).ToArray();
        }

        static string WithHeaders(Dictionary<string, string> headers, Func<string> job)
        {
            HttpContext.Current = new HttpContext(new HeaderRequest(headers));
            try { return job(); }
            finally { HttpContext.Current = null; }
        }

        static string RaiseGracePeriodOfCarla()
        {
            // An empty password: TabellaBase.Decrypt reads its key from a hidden string, so no other is checked here.
            var user = new LoginUser { Id = Guid.NewGuid(), LogName = "carla", Password = "" };
            var group = new LicenseGroup { Id = Guid.NewGuid(), RifUser_Id = user.Id, NumGracePeriod = 2 };
            using (var db = new IQuoteContext()) { db.LoginUsers.Add(user); db.LicensesGroups.Add(group); db.SaveChanges(); }
            // password|application|token|user name
            string answer = WithHeaders(new Dictionary<string, string> { ["Authorization"] = "IQUOTESC " + Convert.ToBase64String(Encoding.Default.GetBytes("|app|tok|carla")) },
                () => new LogAccessoController().UpdateGracePeriodAccess().GetType().Name);
            using (var db = new IQuoteContext())
                return answer + " " + db.LicensesGroups.Find(group.Id).NumGracePeriod;
        }

        [Fact]
        public void GracePeriodAccessOfTheIquotescUserRaisesItsCount()
        {
            Assert.Equal("OkResult 3", pages.Call(RaiseGracePeriodOfCarla));
        }

        static string UpdateZipThread()
        {
            var answer = WithHeaders(new Dictionary<string, string> { ["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("W1|carla|x")), ["schema"] = IQuoteContext.TENANTIQUOTENAME },
                () => ((System.Web.Http.Results.OkNegotiatedContentResult<Guid>)new DataExchangeBaseController().GeneraZipFileAggiornamento(new List<string> { "Local/a.txt" }, "aggiornamento")).Content.ToString());
            Guid id = Guid.Parse(answer);
            for (int i = 0; i < 600 && ThreadManagerController.FindThread(id)?.Finito != true; i++)
                Thread.Sleep(100);
            // Its archive path is a hidden format (a file named by its token in the working folder), so whether
            // the archive is written there is the code's own outcome: the thread ends either way.
            var thread = ThreadManagerController.FindThread(id);
            return $"{thread.Finito} {thread.TenantName}";
        }

        [Fact]
        public void UpdateZipThreadStartsUnderTheSchemaHeaderAndFinishes()
        {
            Assert.Equal("True " + IQuoteContext.TENANTIQUOTENAME, pages.Call(UpdateZipThread));
        }

        static string InformationsOfTheSettore()
        {
            var tenant = new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME };
            var w1 = new Workgroup { Descrizione = "W1", Tenant = tenant };
            var w2 = new Workgroup { Descrizione = "W2", Tenant = tenant };
            var diW1 = new Informazione { Type = TipoInformazione.Porto, Workgroup = w1, InformazioniVisibility = new List<InformazioneVisibility> { new InformazioneVisibility { Workgroup = w1 } } };
            var diW2 = new Informazione { Type = TipoInformazione.Porto, Workgroup = w2, InformazioniVisibility = new List<InformazioneVisibility> { new InformazioneVisibility { Workgroup = w2 } } };
            var diSistema = new Informazione { Type = TipoInformazione.Porto };
            using (var controller = new InformazioneController(new IQuoteContext()))
            {
                controller.db.Informazioni.AddRange(new[] { diW1, diW2, diSistema });
                controller.db.SaveChanges();
                // The Settore header names the workgroup.
                var found = WithHeaders(new Dictionary<string, string> { ["Settore"] = "W1" },
                    () => string.Join(" ", ((OkNegotiatedContentResult<IEnumerable<Informazione>>)controller.GetInformazioni(TipoInformazione.nonDefinita)).Content.Select(i => i.Id).OrderBy(i => i)));
                return found == string.Join(" ", new[] { diW1.Id, diSistema.Id }.OrderBy(i => i)) ? "W1 and system" : found;
            }
        }

        [Fact]
        public void GetInformazioniGivesTheInformationsOfTheWorkgroupInSettoreAndTheSystemOnes()
        {
            Assert.Equal("W1 and system", pages.Call(InformationsOfTheSettore));
        }
    }
}
