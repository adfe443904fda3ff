using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    [Serializable]
    public class PageAnswer
    {
        public int Status;
        public string Location;
        public string Body;
        public string Error;
    }

    /// <summary>
    /// Runs inside an application domain set up for the web application as ASP.NET sets one up: the pages are
    /// compiled from their markup by ASP.NET's BuildManager and run with a request, a response and a session.
    /// </summary>
    public class PageRunner : MarshalByRefObject
    {
        Guid? admin;

        public T Call<T>(Func<T> job)
        {
            return job();
        }

        /// <summary>Creates the database from the shipped schema, as Global.Application_Start does.</summary>
        public void Start(string schema)
        {
            Database.SetInitializer<IQuoteContext>(null);
            IQuoteContext.CreateSchemaIfNew(schema);
            IQuoteContext.LibPath = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "Library");
            // App_GlobalResources, which GetGlobalResourceObject reads, compiled as Mono's HttpApplicationFactory
            // compiles them when the application starts.
            Type compiler = typeof(BuildManager).Assembly.GetType("System.Web.Compilation.AppResourcesCompiler");
            object resources = Activator.CreateInstance(compiler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null)) }, null);
            compiler.GetMethod("Compile", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(resources, null);
        }

        /// <summary>GET of a page; logged: the session holds an administrator as DIM/Login.aspx stores it.</summary>
        public PageAnswer Get(string page, string query, bool logged)
        {
            var output = new StringWriter();
            string session = Guid.NewGuid().ToString("N");
            // The browser's cookies: its session and, once logged in, the forms ticket DIM/Login.aspx issues.
            string cookies = "ASP.NET_SessionId=" + session + (logged ? "; " + FormsAuthentication.FormsCookieName + "=" + FormsAuthentication.Encrypt(new FormsAuthenticationTicket("admin", false, 120)) : "");
            var context = new HttpContext(new BrowserRequest(page, query ?? "", output, cookies));
            HttpContext.Current = context;
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(session, new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            if (logged) LogIn(context.Session);
            var answer = new PageAnswer();
            try
            {
                var handler = (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + page, typeof(Page));
                handler.ProcessRequest(context);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                answer.Error = ex.ToString();
            }
            context.Response.Flush();
            answer.Status = context.Response.StatusCode;
            answer.Location = context.Response.RedirectLocation;
            answer.Body = output.ToString();
            HttpContext.Current = null;
            return answer;
        }

        class BrowserRequest : SimpleWorkerRequest
        {
            readonly string cookies;

            public BrowserRequest(string page, string query, TextWriter output, string cookies) : base(page, query, output)
            {
                this.cookies = cookies;
            }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderCookie ? cookies : base.GetKnownRequestHeader(index);
            }
        }

        /// <summary>The session keys DIM/Login.aspx sets for a user it lets in.</summary>
        void LogIn(HttpSessionState session)
        {
            using (var db = new IQuoteContext())
            {
                if (admin == null)
                {
                    var user = new LoginUser { Id = Guid.NewGuid(), LogName = "admin", Nome = "Page", Cognome = "Test", Tipo = TipoUser.SuperUser, Status = Stato.Attivo };
                    db.LoginUsers.Add(user);
                    db.SaveChanges();
                    admin = user.Id;
                }
                var result = db.LoginUsers.Find(admin.Value);
                session["LoggedUser"] = result;
                session[ArticleImport.StringTable.GetParameterName(1170352)] = result;
                session["LoggedUserName"] = result.LogName;
                session["LoggedUserWorkOnId"] = result.Id;
                session["TenantName"] = IQuoteContext.TENANTIQUOTENAME;
                session["userId"] = session["OffertaCliente"] = session["UtenteId"] = session["AuxLoginIdData"] = result.Id;
                session["username"] = session["OffertaClienteUsername"] = result.LogName;
                session["Email"] = result.Email;
                session["AziendaId"] = session[Frontend.PermessiUtenti.Pubblica_Layout_Report_Web_Guid] = Guid.Empty;
            }
        }
    }

    /// <summary>An application domain for the web application (001_velsaVex/src/velsaVex) on a fresh database.</summary>
    public class PageDomain : IDisposable
    {
        readonly AppDomain domain;
        readonly string data;
        public readonly PageRunner Runner;

        static string AppDir([CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "001_velsaVex", "src", "velsaVex")) + "/";
        }

        public PageDomain()
        {
            string app = AppDir();
            data = Path.Combine(Path.GetTempPath(), "velsaVexPages-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // What System.Web.Hosting.ApplicationHost.CreateApplicationHost sets up under Mono, with this test
            // assembly's folder added to the probing path so that PageRunner loads there.
            string id = "pages" + Guid.NewGuid().ToString("N");
            var setup = new AppDomainSetup
            {
                ApplicationBase = app,
                ConfigurationFile = Path.Combine(app, "Web.config"),
                PrivateBinPath = Path.Combine(app, "bin") + ";" + Path.GetDirectoryName(typeof(PageRunner).Assembly.Location),
                PrivateBinPathProbe = "*",
                ApplicationName = id,
                DynamicBase = Path.Combine(data, "aspnet"),
            };
            domain = AppDomain.CreateDomain(id, null, setup);
            foreach (var entry in new Dictionary<string, string> { { ".appDomain", "*" }, { ".appPath", app }, { ".appVPath", "/" }, { ".appId", id }, { ".domainId", id }, { ".hostingVirtualPath", "/" }, { ".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.CodeBase) }, { "DataDirectory", data }, { ".:!MonoAspNetHostedApp!:.", "yes" } })
                domain.SetData(entry.Key, entry.Value);
            Directory.CreateDirectory(domain.DynamicDirectory);
            domain.DoCallBack((CrossAppDomainDelegate)Delegate.CreateDelegate(typeof(CrossAppDomainDelegate), typeof(ApplicationHost).GetMethod("SetHostingEnvironment", BindingFlags.NonPublic | BindingFlags.Static)));
            Runner = (PageRunner)domain.CreateInstanceAndUnwrap(typeof(PageRunner).Assembly.FullName, typeof(PageRunner).FullName);
            Runner.Start(Path.Combine(app, "App_Data", "IQuoteSchema.sql"));
        }

        /// <summary>
        /// The domain stays loaded until the test process ends: unloading a domain that hosted ASP.NET crashes
        /// Mono's test host now and then.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>The pages' jobs, each page run with its markup's controls for a logged administrator.</summary>
    public class PageJobTests : IClassFixture<PageDomain>
    {
        readonly PageRunner pages;

        public PageJobTests(PageDomain domain)
        {
            pages = domain.Runner;
        }

        static Guid StoreSymbolWithAnImage()
        {
            using (var db = new IQuoteContext())
            {
                var lingua = new Lingua { Id = Guid.NewGuid(), Descrizione = "Italiano", DescrizioneBreve = "it", Lcid = 1040 };
                var simbolo = new AllacciamentoSimbolo { Id = Guid.NewGuid(), Simbolo = "S12" };
                db.Lingue.Add(lingua);
                db.AllacciamentiSimbolo.Add(simbolo);
                db.SaveChanges();
                string images = Path.Combine(IQuoteContext.LibPath, "AllacciamentoSimboli", "Images", "it");
                Directory.CreateDirectory(images);
                File.WriteAllText(Path.Combine(images, "S12.png"), "png");
                return simbolo.Id;
            }
        }

        [Fact]
        public void SymbolsListsTheSymbolFilesOfEachLanguage()
        {
            Guid id = pages.Call(StoreSymbolWithAnImage);
            var answer = pages.Get("Administration/Symbols.aspx", "Id=" + id, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains(global::Resources.velsaVexResource.FileForSymbol + " S12", answer.Body);
            Assert.Matches("<td>Italiano</td><td>\\s*<a id=\"[^\"]*DownloadImageLink[^\"]*\"[^>]*>S12.png</a>", answer.Body);
        }

        [Fact]
        public void SymbolsSendsAnUnknownSymbolToTheErrorPage()
        {
            var answer = pages.Get("Administration/Symbols.aspx", "Id=" + Guid.NewGuid(), true);
            Assert.Equal(302, answer.Status);
            Assert.EndsWith("/Frontend/ErrorPage.aspx", answer.Location);
        }
    }
}
