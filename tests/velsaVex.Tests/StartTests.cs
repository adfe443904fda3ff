using System;
using System.Data.Entity;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Web.Http;
using velsaVex.DAL;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The web application's own start (Global.Register) on an in-memory server.</summary>
    public class StartTests
    {
        static HttpClient StartServer([CallerFilePath] string here = "")
        {
            string dir = Path.Combine(Path.GetTempPath(), "velsaVexStart-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            Database.SetInitializer<IQuoteContext>(null);
            IQuoteContext.CreateSchemaIfNew(Path.Combine(Path.GetDirectoryName(here), "..", "..", "001_velsaVex", "src", "velsaVex", "App_Data", "IQuoteSchema.sql"));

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
                Assert.Equal("[]", answer.Content.ReadAsStringAsync().Result);

                var missing = client.GetAsync("http://localhost/api/NoSuchController").Result;
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            }
        }
    }
}
