using System;
using System.Data.Entity;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Tests
{
    /// <summary>The setup the tests share: a fresh SQLite database and the in-memory Web API host.</summary>
    internal static class TestDatabase
    {
        /// <summary>The shipped schema, App_Data/IQuoteSchema.sql.</summary>
        internal static string SchemaScript([CallerFilePath] string here = "") =>
            Path.Combine(Path.GetDirectoryName(here), "..", "..", "001_velsaVex", "src", "velsaVex", "App_Data", "IQuoteSchema.sql");

        /// <summary>Points |DataDirectory| (and IQuoteContext.LibPath when library) at a new empty folder and creates the tables there.</summary>
        internal static string Fresh(bool library)
        {
            string dir = Path.Combine(Path.GetTempPath(), "velsaVex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            if (library)
                IQuoteContext.LibPath = dir;
            Database.SetInitializer<IQuoteContext>(null);
            IQuoteContext.CreateSchemaIfNew(SchemaScript());
            return dir;
        }

        /// <summary>A fresh database with the tenant, a workgroup W1 of it, the default language and user mario in W1; returns mario's id.</summary>
        internal static Guid FreshWithUserMario()
        {
            Fresh(true);
            using (var db = new IQuoteContext())
            {
                var workgroup = new Workgroup { Descrizione = "W1", Tenant = new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME } };
                var user = new LoginUser { LogName = "mario" };
                db.Lingue.Add(new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040, ValoreDefault = true });
                db.WorkgroupsUtenti.Add(new WorkgroupUtente { LoginUser = user, Workgroup = workgroup });
                db.SaveChanges();
                return user.Id;
            }
        }

        /// <summary>An in-memory host with the routes the application registers; signed in (Basic) as user when given.</summary>
        internal static HttpClient Host(string user = null)
        {
            var config = new HttpConfiguration();
            Global.Register(config);
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            config.EnsureInitialized();
            var client = new HttpClient(new HttpServer(config)) { BaseAddress = new Uri("http://127.0.0.1/") };
            if (user != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user)));
            return client;
        }
    }
}
