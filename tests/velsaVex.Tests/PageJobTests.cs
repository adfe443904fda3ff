/*
 * Runs the web application's Web Forms pages in a separate application domain set up as Mono's
 * ASP.NET hosting sets one up. Each page is compiled from its markup and processed with a faked
 * browser request, a response written to a string, and an in-process session. PageDomain is an
 * xUnit class fixture, so one domain and one database serve every test of PageJobTests, and a
 * PageRunner proxy is the only way into it. Static Store methods seed rows through Call so they
 * use the domain's database and library path. Get, GetAs and PostBackAs then request pages and
 * return a PageAnswer copied back by value. Because the database is shared, each test creates
 * fresh ids and asserts only on its own rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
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
    /// <summary>
    /// Serializable so the answer crosses the application domain boundary by value rather than as a
    /// proxy.
    /// </summary>
    [Serializable]
    public class PageAnswer
    {
        /// <summary>
        /// Status is the HTTP status code, Location the redirect target or null, Body the rendered
        /// HTML, and Error the text of an exception the page threw, or null.
        /// </summary>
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
        /// <summary>
        /// Set by the first Admin call and reused afterwards, so there is one administrator for
        /// every test of the domain.
        /// </summary>
        Guid? admin;

        /// <summary>
        /// The delegate and its result cross the domain boundary, so the tests pass static methods
        /// returning serializable values. The job then runs against this domain's database,
        /// configuration and LibPath.
        /// </summary>
        public T Call<T>(Func<T> job)
        {
            return job();
        }

        public T Call<A, T>(Func<A, T> job, A argument)
        {
            return job(argument);
        }

        /// <summary>Creates the database from the shipped schema, as Global.Application_Start does.</summary>
        public void Start(string schema)
        {
            // A null initializer stops Entity Framework from creating or checking the database
            // itself; the schema comes from the SQL script instead.
            Database.SetInitializer<IQuoteContext>(null);
            IQuoteContext.CreateSchemaIfNew(schema);
            // DataDirectory is the per-domain folder PageDomain sets, so each domain's library is
            // created in its own temporary folder.
            IQuoteContext.LibPath = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "Library");
            // App_GlobalResources, which GetGlobalResourceObject reads, compiled as Mono's HttpApplicationFactory
            // compiles them when the application starts.
            Type compiler = typeof(BuildManager).Assembly.GetType("System.Web.Compilation.AppResourcesCompiler");
            // AppResourcesCompiler is internal to System.Web, so it is created by reflection. A
            // dummy request with an empty page and query is enough for its context.
            object resources = Activator.CreateInstance(compiler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null)) }, null);
            compiler.GetMethod("Compile", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(resources, null);
        }

        /// <summary>GET of a page; logged: the session holds an administrator as DIM/Login.aspx stores it.</summary>
        public PageAnswer Get(string page, string query, bool logged)
        {
            // Without logged the page is requested anonymously. Each call uses a fresh session id,
            // so nothing carries over between calls.
            return GetAs(page, query, logged ? Admin() : (Guid?)null);
        }

        /// <summary>GET of a page by user (none: an anonymous visitor), logged in as DIM/Login.aspx lets him in.</summary>
        public PageAnswer GetAs(string page, string query, Guid? user)
        {
            return Send(page, query, user, Guid.NewGuid().ToString("N"), null);
        }

        /// <summary>
        /// A postback of a page as a browser sends it: the page is got, then posted in the same session with its hidden
        /// fields and the given fields (each named by the end of its control's name, a button by its own name).
        /// </summary>
        public PageAnswer PostBackAs(string page, string query, Guid? user, Dictionary<string, string> fields)
        {
            // Both requests use the same session id, so session state the GET stores is there for
            // the POST.
            string session = Guid.NewGuid().ToString("N");
            string body = Send(page, query, user, session, null).Body;
            // Takes every hidden input rendered with name, id and value in that order, such as
            // view state and event validation, and HTML-decodes the values the page encoded. A
            // name repeated in the page would make ToDictionary throw.
            var form = Regex.Matches(body, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            foreach (var field in fields)
                form[Regex.Match(body, "name=\"([^\"]*" + Regex.Escape(field.Key) + ")\"").Groups[1].Value] = field.Value;
            // The fields are URL-encoded and joined with "&" as a form body. A non-null form is
            // what makes BrowserRequest send a POST.
            return Send(page, query, user, session, string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
        }

        /// <summary>
        /// Session contents by session id, kept for the runner's lifetime in this domain.
        /// </summary>
        readonly Dictionary<string, SessionStateItemCollection> sessions = new Dictionary<string, SessionStateItemCollection>();

        PageAnswer Send(string page, string query, Guid? user, string session, string form)
        {
            var output = new StringWriter();
            // The browser's cookies: its session and, once logged in, the forms ticket DIM/Login.aspx issues.
            string cookies = "ASP.NET_SessionId=" + session + (user != null ? "; " + FormsAuthentication.FormsCookieName + "=" + FormsAuthentication.Encrypt(new FormsAuthenticationTicket("user", false, 120)) : "");
            // The page and query go to SimpleWorkerRequest, and the output is captured in the
            // StringWriter read below.
            var context = new HttpContext(new BrowserRequest(page, query ?? "", output, cookies, form));
            // Page code reads HttpContext.Current, so it is set for the request and cleared before
            // returning.
            HttpContext.Current = context;
            if (!sessions.ContainsKey(session)) sessions[session] = new SessionStateItemCollection();
            // Attaches the stored collection as an in-process session with a 20-minute timeout and
            // cookie mode. This works outside an HTTP pipeline.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(session, sessions[session], new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // The session is filled before the page runs, so its load code already sees a
            // logged-in user.
            if (user != null) LogIn(context.Session, user.Value);
            var answer = new PageAnswer();
            try
            {
                // BuildManager compiles the .aspx from its markup, with the code-behind from the
                // bin, and returns an instance of the page.
                var handler = (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + page, typeof(Page));
                handler.ProcessRequest(context);
            }
            catch (ThreadAbortException)
            {
                // Response.Redirect and Response.End abort the thread. ResetAbort cancels that
                // abort so status, location and body can still be read.
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                // Any other failure is kept as text, so a test reports it through Assert's message
                // instead of crashing across the domain boundary.
                answer.Error = ex.ToString();
            }
            // Flushing pushes the buffered output into the StringWriter before its text is read.
            context.Response.Flush();
            answer.Status = context.Response.StatusCode;
            answer.Location = context.Response.RedirectLocation;
            answer.Body = output.ToString();
            HttpContext.Current = null;
            return answer;
        }

        /// <summary>
        /// Adds to SimpleWorkerRequest the two things a browser sends: its cookies and, for a
        /// postback, a form body.
        /// </summary>
        class BrowserRequest : SimpleWorkerRequest
        {
            readonly string cookies;
            readonly byte[] form;

            /// <summary>form: the urlencoded fields of a POST; null for a GET.</summary>
            public BrowserRequest(string page, string query, TextWriter output, string cookies, string form) : base(page, query, output)
            {
                this.cookies = cookies;
                // Stored as UTF-8 bytes, since HttpRequest reads the body as bytes and the length
                // headers must count them.
                this.form = form == null ? null : System.Text.Encoding.UTF8.GetBytes(form);
            }

            /// <summary>
            /// A form makes the request a POST; otherwise the base class's verb is kept.
            /// </summary>
            public override string GetHttpVerbName() => form == null ? base.GetHttpVerbName() : "POST";

            public override byte[] GetPreloadedEntityBody() => form;

            public override int GetPreloadedEntityBodyLength() => form?.Length ?? 0;

            public override int GetTotalEntityBodyLength() => form?.Length ?? 0;

            /// <summary>
            /// The whole body is handed over at once, so ASP.NET never asks the worker request to
            /// read more.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() => true;

            public override string GetKnownRequestHeader(int index)
            {
                // The cookie header carries the session id and the forms ticket. Content type and
                // length are sent only with a form, so the page parses the body as posted fields.
                if (index == HeaderCookie) return cookies;
                if (form != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
                if (form != null && index == HeaderContentLength) return form.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
        }

        /// <summary>The administrator the tests log in by default.</summary>
        public Guid Admin()
        {
            // Created on first use as an active SuperUser with a new id, in whatever database the
            // domain uses.
            if (admin == null)
            {
                using (var db = new IQuoteContext())
                {
                    var user = new LoginUser { Id = Guid.NewGuid(), LogName = "admin", Nome = "Page", Cognome = "Test", Tipo = TipoUser.SuperUser, Status = Stato.Attivo };
                    db.LoginUsers.Add(user);
                    db.SaveChanges();
                    admin = user.Id;
                }
            }
            return admin.Value;
        }

        /// <summary>The session keys DIM/Login.aspx sets for a user it lets in.</summary>
        void LogIn(HttpSessionState session, Guid user)
        {
            using (var entities = new IQuoteContext())
            {
                // Loads the user by id from a new context, so users seeded by Store methods are
                // found.
                var result = entities.LoginUsers.Find(user);
                session["LoggedUser"] = result;
                session[ArticleImport.StringTable.GetParameterName(1170352)] = result;
                session["LoggedUserName"] = result.LogName;
                session["LoggedUserWorkOnId"] = result.Id;
                session["TenantName"] = IQuoteContext.TENANTIQUOTENAME;
                // The chained assignment stores the same id under all five keys.
                session["userId"] = session["OffertaCliente"] = session["UtenteId"] = session["AuxLoginIdData"] = session["_ParentUserId"] = result.Id;
                session["username"] = session["OffertaClienteUsername"] = result.LogName;
                session["Email"] = result.Email;
                session["BackOfficeUserType"] = result.Tipo;
                // The user's first workgroup, or Guid.Empty when the user has none, goes under
                // both keys.
                session["AziendaId"] = session[Frontend.PermessiUtenti.Pubblica_Layout_Report_Web_Guid] = entities.WorkgroupsUtenti.Where(w => w.LoginUser_Id == result.Id).Select(w => w.Workgroup_Id).FirstOrDefault() ?? Guid.Empty;
            }
        }
    }

    /// <summary>An application domain for the web application (001_velsaVex/src/velsaVex) on a fresh database.</summary>
    public class PageDomain : IDisposable
    {
        readonly AppDomain domain;
        readonly string data;
        public readonly PageRunner Runner;

        /// <summary>
        /// CallerFilePath is filled at compile time with this source file's path. The application
        /// folder is two levels up, then under 001_velsaVex/src/velsaVex, with a trailing slash.
        /// </summary>
        static string AppDir([CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "001_velsaVex", "src", "velsaVex")) + "/";
        }

        public PageDomain()
        {
            string app = AppDir();
            // A new temporary folder for each domain holds the test assembly copies, ASP.NET's
            // compiled output, the library and the data files.
            data = Path.Combine(Path.GetTempPath(), "velsaVexPages-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // What System.Web.Hosting.ApplicationHost.CreateApplicationHost sets up under Mono, with a folder holding
            // a copy of this test assembly (and xunit's) added to the probing path so that PageRunner loads there. The
            // web application's assemblies load from its bin alone: Mono shares an assembly file between domains with
            // the references it resolved first, so the test folder's copies would mix with the bin's in this domain.
            string tests = Path.Combine(data, "tests");
            Directory.CreateDirectory(tests);
            // Only files named velsaVex.Tests.* and xunit.* are copied; every other assembly must
            // come from the application's bin.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(PageRunner).Assembly.Location), "*.dll").Where(f => Path.GetFileName(f).StartsWith("velsaVex.Tests.") || Path.GetFileName(f).StartsWith("xunit.")))
                File.Copy(file, Path.Combine(tests, Path.GetFileName(file)));
            // One id serves as the application name, the domain's friendly name and the hosting
            // ids set below.
            string id = "pages" + Guid.NewGuid().ToString("N");
            // The application's bin comes before the test copies in the probing path. DynamicBase
            // gives ASP.NET a place for the assemblies it compiles from the pages.
            var setup = new AppDomainSetup
            {
                ApplicationBase = app,
                ConfigurationFile = Path.Combine(app, "Web.config"),
                PrivateBinPath = Path.Combine(app, "bin") + ";" + tests,
                PrivateBinPathProbe = "*",
                ApplicationName = id,
                DynamicBase = Path.Combine(data, "aspnet"),
            };
            domain = AppDomain.CreateDomain(id, null, setup);
            // These domain data keys are the values ASP.NET hosting reads to find the
            // application's path, virtual path and id. DataDirectory is the folder Start builds
            // LibPath from.
            foreach (var entry in new Dictionary<string, string> { { ".appDomain", "*" }, { ".appPath", app }, { ".appVPath", "/" }, { ".appId", id }, { ".domainId", id }, { ".hostingVirtualPath", "/" }, { ".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.CodeBase) }, { "DataDirectory", data }, { ".:!MonoAspNetHostedApp!:.", "yes" } })
                domain.SetData(entry.Key, entry.Value);
            // The dynamic directory must exist before BuildManager compiles anything into it.
            Directory.CreateDirectory(domain.DynamicDirectory);
            // SetHostingEnvironment is a private static method of ApplicationHost, run inside the
            // new domain through DoCallBack.
            domain.DoCallBack((CrossAppDomainDelegate)Delegate.CreateDelegate(typeof(CrossAppDomainDelegate), typeof(ApplicationHost).GetMethod("SetHostingEnvironment", BindingFlags.NonPublic | BindingFlags.Static)));
            // PageRunner derives from MarshalByRefObject, so this returns a proxy and every later
            // call runs inside the new domain.
            Runner = (PageRunner)domain.CreateInstanceAndUnwrap(typeof(PageRunner).Assembly.FullName, typeof(PageRunner).FullName);
            // The schema script is the one shipped in the application's App_Data.
            Runner.Start(Path.Combine(app, "App_Data", "IQuoteSchema.sql"));
        }

        /// <summary>
        /// The domain stays loaded until the test process ends: unloading a domain that hosted ASP.NET crashes
        /// Mono's test host now and then.
        /// </summary>
        public void Dispose()
        {
            // Only the temporary folder is removed.
            Directory.Delete(data, true);
        }
    }

    /// <summary>The pages' jobs, each page run with its markup's controls for a logged administrator.</summary>
    public class PageJobTests : IClassFixture<PageDomain>
    {
        readonly PageRunner pages;

        public PageJobTests(PageDomain domain)
        {
            // The runner comes from the class fixture, so every test in the class shares one
            // domain and one database.
            pages = domain.Runner;
        }

        /// <summary>
        /// Runs inside the domain through Call. The image's folder "it" matches the language's
        /// short description, and the file "S12.png" matches the symbol's name.
        /// </summary>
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
            // The symbol is chosen by the Id query parameter.
            var answer = pages.Get("Administration/Symbols.aspx", "Id=" + id, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains(global::Resources.velsaVexResource.FileForSymbol + " S12", answer.Body);
            // The row must show the language's description, then a link whose id contains
            // DownloadImageLink and whose text is the image file's name.
            Assert.Matches("<td>Italiano</td><td>\\s*<a id=\"[^\"]*DownloadImageLink[^\"]*\"[^>]*>S12.png</a>", answer.Body);
        }

        [Fact]
        public void SymbolsSendsAnUnknownSymbolToTheErrorPage()
        {
            // A random id matches no symbol.
            var answer = pages.Get("Administration/Symbols.aspx", "Id=" + Guid.NewGuid(), true);
            // An unknown symbol is answered with a 302 redirect to the error page, not with an
            // error status.
            Assert.Equal(302, answer.Status);
            Assert.EndsWith("/Frontend/ErrorPage.aspx", answer.Location);
        }

        [Fact]
        public void ResetPasswordShowsTheTokenOfTheLinkLocked()
        {
            string token = Guid.NewGuid().ToString();
            // The reset link's token is passed in the guid parameter, requested anonymously.
            var answer = pages.Get("Account/ResetPassword.aspx", "guid=" + token, false);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            // The token must be rendered as a read-only text input named Token.
            Assert.Contains("<input type=\"text\" value=\"" + token + "\" readonly=\"ReadOnly\" name=\"Token\"", answer.Body);
        }

        static Guid StoreLibraryPath()
        {
            using (var db = new IQuoteContext())
            {
                // The LIBRARYPATH preference the options page is expected to show.
                var preferenza = new PreferenzeUtente { Id = Guid.NewGuid(), Chiave = "LIBRARYPATH", Valore = "/srv/velsaVex/library" };
                db.PreferenzeUtenti.Add(preferenza);
                db.SaveChanges();
                return preferenza.Id;
            }
        }

        [Fact]
        public void GeneralOptionsShowTheServerPreferences()
        {
            pages.Call(StoreLibraryPath);
            var answer = pages.Get("Administration/GeneralOptions.aspx", null, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            // The pattern accepts the value attribute either before or after the text box's id.
            Assert.Matches("value=\"/srv/velsaVex/library\"[^>]*id=\"[^\"]*TextBoxLibraryPath\"|id=\"[^\"]*TextBoxLibraryPath\"[^>]*value=\"/srv/velsaVex/library\"", answer.Body);
        }

        static Guid StoreZoneLayoutInformation()
        {
            using (var db = new IQuoteContext())
            {
                // The informations are read for the tenant of the installation.
                if (db.CurrentTenant == null) db.Tenants.Add(new Tenant { Id = Guid.NewGuid(), Descrizione = IQuoteContext.TENANTIQUOTENAME });
                // An active information of the ZoneLayout kind with a plain description.
                var informazione = new Informazione { Id = Guid.NewGuid(), Type = TipoInformazione.ZoneLayout, Status = Stato.Attivo, Descrizione = new ValoreLocalizzato { Id = Guid.NewGuid(), DescrizioneBase = "Zona nord" } };
                db.Informazioni.Add(informazione);
                db.SaveChanges();
                return informazione.Id;
            }
        }

        [Fact]
        public void InformationsListTheInformationsOfTheKindAsked()
        {
            pages.Call(StoreZoneLayoutInformation);
            var answer = pages.Get("Administration/Informations.aspx", "tipoInformazione=" + (int)TipoInformazione.ZoneLayout, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("<td>Zona nord</td>", answer.Body);
            // Asked for the nonDefinita kind, the page must not show the ZoneLayout information.
            Assert.DoesNotContain("Zona nord", pages.Get("Administration/Informations.aspx", "tipoInformazione=" + (int)TipoInformazione.nonDefinita, true).Body);
        }

        static Guid StoreWaitingJob()
        {
            using (var db = new IQuoteContext())
            {
                // A waiting job with priority 1; the page must list it by its id.
                var job = new Job { Id = Guid.NewGuid(), JobStatus = JobStatus.Wait, Priority = 1, DataCreazione = DateTime.Now };
                db.Jobs.Add(job);
                db.SaveChanges();
                return job.Id;
            }
        }

        [Fact]
        public void JobsListTheLocalQueue()
        {
            Guid job = pages.Call(StoreWaitingJob);
            // The debug flag goes in the query string as the page reads it.
            var answer = pages.Get("Administration/Jobs.aspx", "WebConfigRootKeyDebug=True", true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("<td>" + job + "</td>", answer.Body);
        }

        [Fact]
        public void JobsListTheQueueWhenTheReturnUrlNamesThePricesSitemapAndNoFieldIsPosted()
        {
            Guid job = pages.Call(StoreWaitingJob);
            // The same listing when the return URL parameter names the prices sitemap and no form
            // field is posted.
            var answer = pages.Get("Administration/Jobs.aspx", "WebConfigRootKeyDebug=True&QueryStringRootReturnURL=PathConfigurazionePrezziSitemap", true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("<td>" + job + "</td>", answer.Body);
        }

        /// <summary>A unit set of the installation's tenant; its id.</summary>
        static Guid StoreTenantUnitSet()
        {
            using (var db = new IQuoteContext())
            {
                // Uses the installation's current tenant, or adds one with the installation's
                // tenant name if there is none.
                var tenant = db.CurrentTenant ?? db.Tenants.Add(new Tenant { Id = Guid.NewGuid(), Descrizione = IQuoteContext.TENANTIQUOTENAME });
                var set = new ConfigurazioneUnitaMisura { Id = Guid.NewGuid(), Descrizione = "Metrico", Valore = "<Metrico />", Tenant = tenant };
                db.ConfigurazioniUnitaMisura.Add(set);
                db.SaveChanges();
                return set.Id;
            }
        }

        static string[] UnitSetsOfTheTenant(Guid set)
        {
            using (var db = new IQuoteContext())
            {
                // Returns every tenant unit set by description, with the target set's Valore
                // appended. Only this test creates unit sets, so the expected array holds exactly
                // one entry.
                return db.ConfigurazioniUnitaMisura.Where(c => c.Tenant != null).Select(c => c.Id == set ? c.Descrizione + " " + c.Valore : c.Descrizione).ToArray();
            }
        }

        [Fact]
        public void UnitSetsSaveTheNewDescriptionOfTheSetOpenedToEdit()
        {
            Guid set = pages.Call(StoreTenantUnitSet);
            // The edit button (a grid template the page's stand-in markup lacks) fills the hidden id and the description.
            var answer = pages.PostBackAs("Administration/ConfigurationUM.aspx", null, pages.Admin(),
                new Dictionary<string, string> { { "IdEditedObject", set.ToString() }, { "TextBoxDescrizione", "Metrico cucina" }, { "ButtonOK", "ButtonOK" } });
            // The saved description must be the new one, with Valore left untouched, after a 302
            // redirect that follows the save.
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(302, answer.Status);
            Assert.Equal(new[] { "Metrico cucina <Metrico />" }, pages.Call(UnitSetsOfTheTenant, set));
        }

        static Guid StoreCustomerUser()
        {
            using (var db = new IQuoteContext())
            {
                // An active customer the users list must show by login name.
                var user = new LoginUser { Id = Guid.NewGuid(), LogName = "mrossi", Nome = "Mario", Cognome = "Rossi", Tipo = TipoUser.Customer, Status = Stato.Attivo };
                db.LoginUsers.Add(user);
                db.SaveChanges();
                return user.Id;
            }
        }

        [Fact]
        public void UsersListTheUsers()
        {
            pages.Call(StoreCustomerUser);
            var answer = pages.Get("Administration/Users.aspx", null, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("mrossi", answer.Body);
        }

        /// <summary>A brand manager administrator with a manager under him; his id.</summary>
        static Guid StoreBrandManagerAdministrator()
        {
            using (var db = new IQuoteContext())
            {
                // The manager's Parent is the administrator; the page lists the managers under the
                // one logged in.
                var administrator = new LoginUser { Id = Guid.NewGuid(), LogName = "bma", Tipo = TipoUser.BrandManagerAdministrator, Status = Stato.Attivo };
                db.LoginUsers.Add(administrator);
                db.LoginUsers.Add(new LoginUser { Id = Guid.NewGuid(), LogName = "bm.verdi", Email = "verdi@127.0.0.1", Tipo = TipoUser.BrandManager, Status = Stato.Attivo, Parent = administrator });
                db.SaveChanges();
                return administrator.Id;
            }
        }

        [Fact]
        public void BrandManagersListTheManagersOfTheAdministrator()
        {
            Guid administrator = pages.Call(StoreBrandManagerAdministrator);
            var answer = pages.GetAs("DIM/BrandManagers.aspx", null, administrator);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("<td>bm.verdi</td><td>verdi@127.0.0.1</td>", answer.Body);
            // The default administrator is not of the brand manager administrator kind, and is
            // sent to the DIM login page instead.
            Assert.Equal("/DIM/Login.aspx", pages.Get("DIM/BrandManagers.aspx", null, true).Location);
        }

        /// <summary>
        /// An administrator managing a brand with two price lists and a manager under him, granted both lists in the
        /// dialog and saved by BrandManagers.aspx as its OK button does; the brand links the manager gets.
        /// </summary>
        static int BrandLinksOfAManagerGrantedTwoListsOfOneBrand()
        {
            // The administrator and brand are saved through the links that point at them: the
            // manager's Parent, the lists' RifIdBrand and the BrandManagement row.
            var administrator = new LoginUser { Id = Guid.NewGuid(), LogName = "bma.bianchi", Tipo = TipoUser.BrandManagerAdministrator, Status = Stato.Attivo };
            var manager = new LoginUser { Id = Guid.NewGuid(), LogName = "bm.neri", Tipo = TipoUser.BrandManager, Status = Stato.Attivo, Parent = administrator };
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "SERRAMENTI", Tipo = TipoBrand.System };
            var lists = new[] { "Base", "Promo" }.Select(d => new Listino { Id = Guid.NewGuid(), Descrizione = d, RifIdBrand = brand, TipoListino = TipoListino.Prezzo, Status = Stato.Attivo }).ToList();
            using (var db = new IQuoteContext())
            {
                // Validation on save is off, so these rows save with only the fields set here.
                db.Configuration.ValidateOnSaveEnabled = false;
                db.LoginUsers.Add(manager);
                db.Listini.AddRange(lists);
                db.BrandManagements.Add(new BrandManagement { Id = Guid.NewGuid(), RifManager = administrator, RifBrand = brand });
                db.SaveChanges();
            }
            // The page method is called directly, outside Send, so a bare context with its own
            // session is built here.
            var context = new HttpContext(new SimpleWorkerRequest("DIM/BrandManagers.aspx", "", TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            var page = new velsaVex.DIM.BrandManagers();
            // SessionGuid is a private hidden field; its value "g" is the suffix of the session
            // key the price list grants are stored under below.
            typeof(velsaVex.DIM.BrandManagers).GetField("SessionGuid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, new System.Web.UI.WebControls.HiddenField { Value = "g" });
            context.Session["_ParentUserId"] = administrator.Id;
            // Both lists of the brand are marked as granted.
            context.Session["_ModelListListinoManager" + "g"] = lists.Select(l => new velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke { Grant = true, Listino = new velsaVex.BLL.OfferteTestataBLL.ListinoSerializable { Id = l.Id } }).ToList();
            // PutChangedPriceLists must report success before the links are counted.
            Assert.True(page.PutChangedPriceLists(manager));
            HttpContext.Current = null;
            using (var db = new IQuoteContext())
            {
                // Counts the BrandManagement rows linking the manager to the brand; two lists of
                // one brand must give a single row.
                return db.BrandManagements.Count(m => m.RifManager_Id == manager.Id && m.RifBrand_Id == brand.Id);
            }
        }

        [Fact]
        public void BrandManagersLinkTheBrandOnceForTwoNewListsOfIt()
        {
            Assert.Equal(1, pages.Call(BrandLinksOfAManagerGrantedTwoListsOfOneBrand));
        }

        static Guid StoreBrandUnderRequest()
        {
            using (var db = new IQuoteContext())
            {
                // A brand shared only on request, with a label; the request page must show the
                // label.
                var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "ACME", Label = "Acme Serramenti", Tipo = TipoBrand.System, Tipo_Condivisione = TipoCondivisioneBrand.UnderRequest };
                db.Brands.Add(brand);
                db.SaveChanges();
                return brand.Id;
            }
        }

        [Fact]
        public void LibraryRequestListsTheBrandsToRequest()
        {
            pages.Call(StoreBrandUnderRequest);
            var answer = pages.Get("DIM/LibraryRequest.aspx", null, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("<span class=\"rqst_textFixedSize\">Acme Serramenti</span>", answer.Body);
        }

        /// <summary>A customer in a workgroup with an offer of that workgroup: the customer's and the offer's ids.</summary>
        static Guid[] StoreCustomerWithAnOffer()
        {
            using (var db = new IQuoteContext())
            {
                // The customer is in the workgroup with no role. The second user is in the same
                // workgroup with a role holding the Order.ReadAll permission. The offer, made by
                // the customer in that workgroup, carries a CRM id.
                db.Configuration.ValidateOnSaveEnabled = false;
                var workgroup = new Workgroup { Id = Guid.NewGuid(), Descrizione = "Vendite" };
                var user = new LoginUser { Id = Guid.NewGuid(), LogName = "cliente", Tipo = TipoUser.Customer, Status = Stato.Attivo };
                var salesforce = new LoginUser { Id = Guid.NewGuid(), LogName = "salesforce", Tipo = TipoUser.Customer, Status = Stato.Attivo };
                var ruolo = new Ruolo { Id = Guid.NewGuid(), Permessi = new List<PermessoRuolo> { new PermessoRuolo { Id = Guid.NewGuid(), Permesso = new Permesso { Id = Guid.NewGuid(), Codice = "Order.ReadAll" } } } };
                db.Workgroups.Add(workgroup);
                db.LoginUsers.Add(user);
                db.WorkgroupsUtenti.Add(new WorkgroupUtente { Id = Guid.NewGuid(), LoginUser = user, Workgroup = workgroup });
                db.WorkgroupsUtenti.Add(new WorkgroupUtente { Id = Guid.NewGuid(), LoginUser = salesforce, Workgroup = workgroup, Ruolo = ruolo });
                var offerta = new OffertaTestata { Id = Guid.NewGuid(), Codice = "OF-2024-7", Descrizione = "Serramenti villa", DataCreazione = DateTime.Now, DataModifica = DateTime.Now, Workgroup = workgroup, Status = Stato.Attivo, CrmId = "OPP-7", RifUtenteCreazione = user };
                db.OfferteTestata.Add(offerta);
                db.SaveChanges();
                return new[] { user.Id, offerta.Id };
            }
        }

        [Fact]
        public void MainPageListsTheOffersOfTheCustomersWorkgroup()
        {
            Guid[] stored = pages.Call(StoreCustomerWithAnOffer);
            var answer = pages.GetAs("Frontend/MainPage.aspx", null, stored[0]);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("OF-2024-7", answer.Body);
        }

        [Fact]
        public void OfferShowsTheCodeAndDescriptionOfTheOfferAsked()
        {
            Guid[] stored = pages.Call(StoreCustomerWithAnOffer);
            // The offer is opened with the ModifyOfferta command and its id in the iQuoteOfferta
            // parameter.
            var answer = pages.GetAs("Frontend/Offer.aspx", "Command=ModifyOfferta&iQuoteOfferta=" + stored[1], stored[0]);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("OF-2024-7", answer.Body);
            Assert.Contains("Serramenti villa", answer.Body);
        }

        [Fact]
        public void SalesforceOfferDocumentsListTheOffersOfTheSignedOpportunity()
        {
            Guid[] stored = pages.Call(StoreCustomerWithAnOffer);
            // The signature is computed by CustomerLogger for the CRM id with a null second
            // argument, matching what the page computes.
            string signature = ArticleImport.CustomerLogger.ComputeHmacSha256Hex("OPP-7", null);
            var answer = pages.GetAs("Frontend/SalesforceOfferDocuments.aspx", "iQuoteUser=OPP-7&Signature=" + signature, stored[0]);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("OF-2024-7", answer.Body);
            // A wrong signature is redirected to /Login instead of listing offers.
            Assert.Equal("/Login", pages.GetAs("Frontend/SalesforceOfferDocuments.aspx", "iQuoteUser=OPP-7&Signature=0", stored[0]).Location);
        }

        static string[] OffersOfAnOpportunityInTwoWorkgroupsForTheReaderOfOne()
        {
            using (var db = new IQuoteContext())
            {
                db.Configuration.ValidateOnSaveEnabled = false;
                var vendite = new Workgroup { Id = Guid.NewGuid(), Descrizione = "Vendite" };
                var acquisti = new Workgroup { Id = Guid.NewGuid(), Descrizione = "Acquisti" };
                var salesforce = new LoginUser { Id = Guid.NewGuid(), LogName = "salesforce", Tipo = TipoUser.Customer, Status = Stato.Attivo };
                var ruolo = new Ruolo { Id = Guid.NewGuid(), Permessi = new List<PermessoRuolo> { new PermessoRuolo { Id = Guid.NewGuid(), Permesso = new Permesso { Id = Guid.NewGuid(), Codice = "Order.ReadAll" } } } };
                db.WorkgroupsUtenti.Add(new WorkgroupUtente { Id = Guid.NewGuid(), LoginUser = salesforce, Workgroup = vendite, Ruolo = ruolo });
                db.Workgroups.Add(acquisti);
                // Both offers share one CRM id but sit in different workgroups, and the reading
                // user has the Order.ReadAll role in only one of them.
                db.OfferteTestata.Add(new OffertaTestata { Id = Guid.NewGuid(), Codice = "OF-2024-8", DataCreazione = DateTime.Now, DataModifica = DateTime.Now, Workgroup = vendite, Status = Stato.Attivo, CrmId = "OPP-8" });
                db.OfferteTestata.Add(new OffertaTestata { Id = Guid.NewGuid(), Codice = "OF-2024-9", DataCreazione = DateTime.Now, DataModifica = DateTime.Now, Workgroup = acquisti, Status = Stato.Attivo, CrmId = "OPP-8" });
                db.SaveChanges();
                // The business layer is called directly with no filters; only the offer codes come
                // back across the domain.
                return new velsaVex.BLL.SalesforceDocumentsBLL().GetOfferteConDettagliBody(salesforce.Id, new Dictionary<string, string>(), false, false, null, "OPP-8").Select(o => o.Codice).ToArray();
            }
        }

        [Fact]
        public void SalesforceOfferDocumentsLeaveOutTheOffersOfWorkgroupsTheUserCannotRead()
        {
            Assert.Equal(new[] { "OF-2024-8" }, pages.Call(OffersOfAnOpportunityInTwoWorkgroupsForTheReaderOfOne));
        }
        /// <summary>An SMTP server on a free port of this machine that takes one mail: its port; mail gets the mail's text.</summary>
        static int SmtpServerForOneMail(out System.Threading.Tasks.Task<string> mail)
        {
            // Port 0 lets the system choose a free port on the loopback address.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // A minimal SMTP exchange on a background task for one client. It greets with 220,
            // answers 250 to every command, and answers 354 to DATA, then collects lines until a
            // lone ".". The mail task completes with the collected text.
            mail = System.Threading.Tasks.Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    var text = new System.Text.StringBuilder();
                    writer.WriteLine("220 127.0.0.1");
                    // The loop ends on QUIT or when the client closes the connection.
                    for (string line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
                    {
                        if (line.StartsWith("DATA"))
                        {
                            writer.WriteLine("354 go on");
                            for (string data = reader.ReadLine(); data != null && data != "."; data = reader.ReadLine())
                                text.AppendLine(data);
                        }
                        // After a DATA block this 250 accepts the message; otherwise it accepts
                        // the command.
                        writer.WriteLine("250 ok");
                    }
                    writer.WriteLine("221 bye");
                    // The listener stops after the one client, so the port is freed.
                    listener.Stop();
                    return text.ToString();
                }
            });
            // The port is read after Start, once the system has assigned it.
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void MailSettingsSendTheTestMailThroughTheServerEntered()
        {
            int port = SmtpServerForOneMail(out var mail);
            var answer = pages.PostBackAs("Administration/MailSettings.aspx", null, pages.Admin(), new Dictionary<string, string>
                { { "TextBoxSMTP", "127.0.0.1" }, { "TextBoxPort", port.ToString() }, { "TextBoxTestEmail", "prova@example.com" }, { "ButtonSendTestMail", "ButtonSendTestMail" } });
            Assert.True(answer.Error == null, answer.Error);
            // The mail must arrive within ten seconds.
            Assert.True(mail.Wait(10000));
            Assert.Contains("prova@example.com", mail.Result);
            Assert.Contains(global::Resources.velsaVexResource.MailSentSuccessfully, answer.Body);
        }

        static Guid StoreTicketWithMarkupInTheSubject()
        {
            using (var db = new IQuoteContext())
            {
                // The subject contains HTML tags; the details page must show them encoded as text.
                var ticket = new SupportTicket { Id = Guid.NewGuid(), PhoneTicket = 41234, Subject = "<b>Porta</b> bloccata", Priority = TicketPriority.Normal, DataCreazione = DateTime.Now };
                db.SupportTickets.Add(ticket);
                db.SaveChanges();
                return ticket.Id;
            }
        }

        [Fact]
        public void TicketsDetailsShowTheSubjectAsText()
        {
            Guid ticket = pages.Call(StoreTicketWithMarkupInTheSubject);
            var answer = pages.Get("DIM/TicketsDetails.aspx", "id=" + ticket, true);
            Assert.True(answer.Error == null, answer.Error);
            Assert.Equal(200, answer.Status);
            Assert.Contains("&lt;b&gt;Porta&lt;/b&gt; bloccata", answer.Body);
        }

        [Fact]
        public void PricelistReplaceSavedWithoutAChosenListTellsTheUser()
        {
            // Only the save button is posted, with no price list chosen.
            var answer = pages.PostBackAs("DIM/PricelistReplace.aspx", null, pages.Admin(), new Dictionary<string, string> { { "ButtonSave", "ButtonSave" } });
            Assert.True(answer.Error == null, answer.Error);
            Assert.Contains("alert('" + global::Resources.velsaVexResource.SaveError + "');", answer.Body);
        }

        /// <summary>
        /// The SubPage setting DIM/Login.aspx reads set to value, as for a site deployed under that path; the previous value.
        /// ASP.NET keeps the settings of each page's path apart, so they are taken as the page's request takes them.
        /// </summary>
        static string SetSubPage(string value)
        {
            // AppSettings is read under a context for the login page's path, so the collection
            // changed is the one that page's request sees.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("DIM/Login.aspx", "", TextWriter.Null));
            var settings = System.Configuration.ConfigurationManager.AppSettings;
            HttpContext.Current = null;
            // IsReadOnly is cleared by reflection so the collection can be written. The change
            // stays in the domain for later requests, which is why the test restores it.
            typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            string previous = settings["SubPage"];
            settings["SubPage"] = value;
            return previous;
        }

        [Fact]
        public void LoginSendsAForgottenPasswordToTheRequestPageUnderTheSitesPath()
        {
            // The forgot password control's name is read from its __doPostBack call. The quote
            // before it may be rendered as ' or as &#39;.
            string target = Regex.Match(pages.Get("DIM/Login.aspx", null, false).Body, "__doPostBack\\((?:'|&#39;)([^'&]*ForgotPasswordBtn)").Groups[1].Value;
            string previous = pages.Call(SetSubPage, "/iquote/");
            try
            {
                // An anonymous postback with the user name filled in and __EVENTTARGET naming the
                // forgot password control.
                var answer = pages.PostBackAs("DIM/Login.aspx", null, null, new Dictionary<string, string> { { "txtUser", "mrossi" }, { "__EVENTTARGET", target } });
                Assert.True(answer.Error == null, answer.Error);
                // The redirect starts with the SubPage value and carries the user name in the
                // query.
                Assert.Equal("/iquote/Account/ResetPasswordRequest.aspx?UserName=mrossi", answer.Location);
            }
            finally
            {
                // Restores the previous SubPage so other tests see the default setting.
                pages.Call(SetSubPage, previous);
            }
        }

        /// <summary>A brand manager with a request waiting for his answer: his id and the request's.</summary>
        static Guid[] StoreRequestWaitingForTheManager()
        {
            using (var db = new IQuoteContext())
            {
                var manager = new LoginUser { Id = Guid.NewGuid(), LogName = "bm.neri", Tipo = TipoUser.BrandManager, Status = Stato.Attivo };
                var customer = new LoginUser { Id = Guid.NewGuid(), LogName = "cliente.neri", Tipo = TipoUser.Customer, Status = Stato.Attivo };
                var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "NERI", Label = "Neri Infissi", Tipo = TipoBrand.System };
                // A request by a customer for a brand, assigned to the manager, with no state set.
                var request = new RichiestaBrand { Id = Guid.NewGuid(), RifBrand = brand, RifUser = customer, RifManager = manager, Data_Richiesta = DateTime.Now };
                db.RichiesteBrand.Add(request);
                db.SaveChanges();
                return new[] { manager.Id, request.Id };
            }
        }

        static string[] CustomersOfRefusedRequests()
        {
            using (var db = new IQuoteContext())
            {
                // The customers whose requests are in the Rifiutato state.
                return db.RichiesteBrand.Where(r => r.Stato == StatoRichiesta.Rifiutato).Select(r => r.RifUser.LogName).ToArray();
            }
        }

        [Fact]
        public void PendingRefusesTheRequestOfTheLinkItsManagerOpens()
        {
            Guid[] stored = pages.Call(StoreRequestWaitingForTheManager);
            // The grids' rebinding after the answer needs the columns of the real markup, which the page's stand-in lacks.
            pages.GetAs("DIM/Pending.aspx", "RequestId=" + stored[1] + "&SessionGuid=" + Guid.NewGuid() + "&ShowDetail=false", stored[0]);
            // After the manager opens the link with ShowDetail=false, the customer's request must
            // be among the refused ones.
            Assert.Contains("cliente.neri", pages.Call(CustomersOfRefusedRequests));
        }
    }
}
