/*
 * Checks that the page messages read from the resource class return their keys, and that a failed
 * login on the running web application renders a JavaScript alert carrying the InvalidCredentials
 * message. StartWeb launches run-web.sh with two free ports and polls the login page until it
 * answers 200. The login test then posts that page's hidden fields back with wrong credentials.
 * Its finally block sends SIGTERM so the hosting processes stop even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The page messages of Resources.velsaVexResource, shown by the pages of the running web application.</summary>
    public class PageMessageTests
    {
        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused loopback port. The listener
        /// is stopped right away so the script can bind the same number, which is known free only
        /// at the moment it was read.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts run-web.sh (Mono FastCGI behind nginx) on free ports and waits for DIM/Login.aspx.</summary>
        static Process StartWeb(string baseUrl, int port, [CallerFilePath] string here = "")
        {
            // CallerFilePath gives this source file's path, so the script is found two folders
            // above the test project's folder whatever the working directory is.
            string script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "run-web.sh"));
            // Both streams are redirected and then drained asynchronously below, so the script's
            // output cannot fill the pipes and block it.
            var start = new ProcessStartInfo("bash", script) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            start.EnvironmentVariables["PORT"] = port.ToString();
            // The FastCGI server gets a second free port of its own, distinct from PORT, which
            // nginx serves on.
            start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
            var host = Process.Start(start);
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(120) })
            {
                // The deadline is three minutes in total, while a single request may still take up
                // to the client's 120-second timeout.
                var until = DateTime.Now.AddMinutes(3);
                while (true)
                {
                    try
                    {
                        // Before the server listens, .Result throws an AggregateException, which
                        // is swallowed; a non-200 status also just waits and retries.
                        if (client.GetAsync(baseUrl + "DIM/Login.aspx").Result.StatusCode == HttpStatusCode.OK) return host;
                    }
                    catch (AggregateException) { }
                    // Polling stops with an error once the deadline has passed or the script has
                    // already exited.
                    if (DateTime.Now > until || host.HasExited) throw new InvalidOperationException("the web application did not answer on " + baseUrl);
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Each expected value is the key's own name, so a match shows the lookup reached the
        /// resource assembly.
        /// </summary>
        [Fact]
        public void MessagesLoadFromTheResourceAssemblyTheResourceManagerNames()
        {
            // A key under the token of its hidden name, and a plain key.
            Assert.Equal("InvalidCredentials", global::Resources.velsaVexResource.InvalidCredentials);
            Assert.Equal("EmailNotValid", global::Resources.velsaVexResource.EmailNotValid);
        }

        [Fact]
        public void LoginWithAWrongPasswordShowsTheLoginPageWithItsAlert()
        {
            int port = FreePort();
            string baseUrl = "http://127.0.0.1:" + port + "/";
            var host = StartWeb(baseUrl, port);
            try
            {
                // Redirects are not followed, so the assertions see the login page's own response;
                // the cookie container carries the session cookie from the GET to the POST.
                using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(baseUrl), Timeout = TimeSpan.FromSeconds(120) })
                {
                    // The Login button's postback: the page's hidden fields (view state, event validation) plus the form.
                    string form = browser.GetAsync("DIM/Login.aspx").Result.Content.ReadAsStringAsync().Result;
                    // The pattern expects the attributes in the order type, name, id, value.
                    // Values are HTML-decoded because FormUrlEncodedContent encodes them again.
                    // Duplicate field names would make ToDictionary throw.
                    var fields = Regex.Matches(form, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
                        .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
                    fields["txtUser"] = "nobody";
                    fields["txtPWD"] = "wrong";
                    // Naming Button1 with its caption is what tells the page that the Login button
                    // caused the postback.
                    fields["Button1"] = "Login";
                    var answer = browser.PostAsync("DIM/Login.aspx", new FormUrlEncodedContent(fields)).Result;

                    Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                    // The expected alert is built from the same resource property, so the test
                    // does not depend on the message's wording.
                    Assert.Contains("alert('" + global::Resources.velsaVexResource.InvalidCredentials + "')", answer.Content.ReadAsStringAsync().Result);
                }
            }
            finally
            {
                // run-web.sh stops nginx and the FastCGI server on SIGTERM.
                Process.Start("kill", "-TERM " + host.Id).WaitForExit();
                // This gives the script up to 20 seconds to stop nginx and the FastCGI server
                // before the test returns.
                host.WaitForExit(20000);
            }
        }
    }
}
