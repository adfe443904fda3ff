/*
 * Registers the application's Web API configuration on an in-memory HttpServer over a fresh
 * database without a library folder, then checks that the default api route reaches a controller
 * and that unknown controllers answer 404.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using velsaVex.DAL;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The web application's own start (Global.Register) on an in-memory server.</summary>
    public class StartTests
    {
        static HttpClient StartServer()
        {
            // false leaves IQuoteContext.LibPath unchanged.
            TestDatabase.Fresh(false);

            var config = new HttpConfiguration();
            Global.Register(config);
            config.EnsureInitialized();
            return new HttpClient(new HttpServer(config));
        }

        [Fact]
        public void DefaultApiRouteReachesAController()
        {
            using (var client = StartServer())
            {
                var answer = client.GetAsync("http://localhost/api/Lingua").Result;
                Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
                // The fresh database holds no languages, so the list is an empty JSON array.
                Assert.Equal("[]", answer.Content.ReadAsStringAsync().Result);

                var missing = client.GetAsync("http://localhost/api/NoSuchController").Result;
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            }
        }
    }
}
