using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The built web application started with run-web.sh (Mono FastCGI behind nginx) on free ports, with one
    /// administrator stored in its database.
    /// </summary>
    public class WebHostFixture : IDisposable
    {
        readonly Process host;
        readonly string copy;
        public readonly string BaseUrl;
        public readonly string UserName = "pagetest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string Password = "Pw-" + Guid.NewGuid().ToString("N").Substring(0, 10);

        static string RepoRoot([CallerFilePath] string here = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", ".."));
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public WebHostFixture()
        {
            string root = RepoRoot();
            string app = Path.Combine(root, "001_velsaVex", "src", "velsaVex");
            // VELSAVEX_WEB_BIN: serve the pages with the assemblies of another build (a private copy of the
            // project): run-web.sh, the markup and that bin are copied into a temporary tree and started from there.
            string bin = Environment.GetEnvironmentVariable("VELSAVEX_WEB_BIN");
            if (!string.IsNullOrEmpty(bin))
            {
                copy = Path.Combine(Path.GetTempPath(), "velsavex-pages-" + Guid.NewGuid().ToString("N"));
                string copyApp = Path.Combine(copy, "001_velsaVex", "src", "velsaVex");
                foreach (string file in Directory.GetFiles(app, "*", SearchOption.AllDirectories))
                {
                    string rel = file.Substring(app.Length + 1);
                    if (rel.StartsWith("bin") || rel.StartsWith("obj") || rel.EndsWith(".cs") || rel.EndsWith(".sqlite")) continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(copyApp, rel)));
                    File.Copy(file, Path.Combine(copyApp, rel));
                }
                Directory.CreateDirectory(Path.Combine(copyApp, "bin"));
                foreach (string file in Directory.GetFiles(bin))
                    File.Copy(file, Path.Combine(copyApp, "bin", Path.GetFileName(file)));
                File.Copy(Path.Combine(root, "run-web.sh"), Path.Combine(copy, "run-web.sh"));
                root = copy;
                app = copyApp;
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(app, "App_Data"));
            Database.SetInitializer<IQuoteContext>(null);
            IQuoteContext.CreateSchemaIfNew(Path.Combine(app, "App_Data", "IQuoteSchema.sql"));

            int port = FreePort();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            var start = new ProcessStartInfo("bash", Path.Combine(root, "run-web.sh")) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            host = Process.Start(start);
            host.OutputDataReceived += (s, e) => { };
            host.ErrorDataReceived += (s, e) => { };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();

            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(120) })
            {
                var until = DateTime.Now.AddMinutes(3);
                while (true)
                {
                    try
                    {
                        if (client.GetAsync(BaseUrl + "DIM/Login.aspx").Result.StatusCode == HttpStatusCode.OK) break;
                    }
                    catch (AggregateException) { }
                    if (DateTime.Now > until || host.HasExited) throw new InvalidOperationException("the web application did not answer on " + BaseUrl);
                    Thread.Sleep(1000);
                }
            }
        }

        bool stored;

        /// <summary>Stores the administrator (once) through the model, which keeps the password encrypted.</summary>
        public void StoreUser()
        {
            lock (this)
            {
                if (stored) return;
                using (var db = new IQuoteContext())
                {
                    db.LoginUsers.Add(new LoginUser { Id = Guid.NewGuid(), LogName = UserName, LogPwd = Password, Nome = "Page", Cognome = "Test", Tipo = TipoUser.SuperUser, Status = Stato.Attivo });
                    db.SaveChanges();
                }
                stored = true;
            }
        }

        /// <summary>A browser: keeps cookies, does not follow redirects.</summary>
        public Browser NewBrowser()
        {
            return new Browser(new Uri(BaseUrl));
        }

        public void Dispose()
        {
            // run-web.sh stops nginx and the FastCGI server on SIGTERM.
            Process.Start("kill", "-TERM " + host.Id).WaitForExit();
            host.WaitForExit(20000);
            if (copy != null) Directory.Delete(copy, true);
        }
    }

    public class Browser : HttpClient
    {
        public readonly CookieContainer Jar;

        public Browser(Uri site) : this(site, new CookieContainer())
        {
        }

        Browser(Uri site, CookieContainer jar) : base(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = jar })
        {
            Jar = jar;
            BaseAddress = site;
            Timeout = TimeSpan.FromSeconds(120);
        }

        /// <summary>Holds the forms authentication cookie (named .MONOAUTH by default under Mono).</summary>
        public bool HasFormsCookie()
        {
            return Jar.GetCookies(BaseAddress).Cast<Cookie>().Any(c => Regex.IsMatch(c.Name, @"^\.(ASPX|MONO)AUTH$") && c.Value != "");
        }
    }

    /// <summary>The WebForms pages on the running web application, used as a visitor would.</summary>
    public class PageTests : IClassFixture<WebHostFixture>
    {
        readonly WebHostFixture web;

        public PageTests(WebHostFixture web)
        {
            this.web = web;
        }

        /// <summary>Posts a page's form back as its button would: the page's hidden fields plus the given fields.</summary>
        static HttpResponseMessage PostBack(Browser browser, string page, IDictionary<string, string> fields)
        {
            string html = browser.GetAsync(page).Result.Content.ReadAsStringAsync().Result;
            var form = Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            foreach (var field in fields) form[field.Key] = field.Value;
            return browser.PostAsync(page, new FormUrlEncodedContent(form)).Result;
        }

        HttpResponseMessage LogIn(Browser browser, string password)
        {
            web.StoreUser();
            return PostBack(browser, "DIM/Login.aspx", new Dictionary<string, string> { { "txtUser", web.UserName }, { "txtPWD", password }, { "Button1", "Login" } });
        }

        [Fact]
        public void LoginWithTheStoredPasswordReachesTheAdministratorLandingPage()
        {
            using (var browser = web.NewBrowser())
            {
                var answer = LogIn(browser, web.Password);
                Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
                Assert.EndsWith("DIM/Admin/Agenti", answer.Headers.Location.OriginalString);
                Assert.True(browser.HasFormsCookie());
            }
        }

        [Fact]
        public void LoginWithAWrongPasswordIsRefusedWithThePageMessage()
        {
            using (var browser = web.NewBrowser())
            {
                var answer = LogIn(browser, web.Password + "x");
                Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                // The page's own message, read from the program's (internal) resource class.
                string message = (string)typeof(velsaVex.Global).Assembly.GetType("Resources.velsaVexResource")
                    .GetProperty("InvalidCredentials", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                Assert.Contains("alert('" + message + "')", answer.Content.ReadAsStringAsync().Result);
                Assert.False(browser.HasFormsCookie());
            }
        }

        [Fact]
        public void AnAnonymousVisitorOfTheUsersPageIsSentToLogin()
        {
            using (var browser = web.NewBrowser())
            {
                var answer = browser.GetAsync("Administration/Users.aspx").Result;
                Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
                Assert.Contains("DIM/Login.aspx", answer.Headers.Location.OriginalString);
            }
        }

        [Fact]
        public void UsersGridListsTheStoredUsersToALoggedAdministrator()
        {
            using (var browser = web.NewBrowser())
            {
                Assert.Equal(HttpStatusCode.Found, LogIn(browser, web.Password).StatusCode);
                var answer = browser.GetAsync("Administration/Users.aspx").Result;
                Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                string grid = Regex.Match(answer.Content.ReadAsStringAsync().Result, "<table id=\"[^\"]*GridUtenti\".*?</table>", RegexOptions.Singleline).Value;
                Assert.Contains("<td>" + web.UserName + "</td>", grid);
            }
        }

        [Fact]
        public void LogoutSendsBackToLoginAndEndsTheSession()
        {
            using (var browser = web.NewBrowser())
            {
                Assert.Equal(HttpStatusCode.Found, LogIn(browser, web.Password).StatusCode);
                var page = browser.GetAsync("DIM/CustomerList.aspx").Result;
                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                string logout = Regex.Match(page.Content.ReadAsStringAsync().Result, "<input type=\"submit\" name=\"([^\"]*ButtonLogout)\"").Groups[1].Value;

                var answer = PostBack(browser, "DIM/CustomerList.aspx", new Dictionary<string, string> { { logout, "ButtonLogout" } });
                Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
                Assert.EndsWith("/DIM/Login.aspx", answer.Headers.Location.OriginalString);

                var again = browser.GetAsync("DIM/CustomerList.aspx").Result;
                Assert.Equal(HttpStatusCode.Found, again.StatusCode);
                Assert.EndsWith("/DIM/Login.aspx", again.Headers.Location.OriginalString);
            }
        }
    }
}
