using System;
using System.Data.Entity;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using velsaVex.DAL;
using velsaVex.Handlers;

namespace velsaVex
{
    /// <summary>
    /// Start of the web application: Web API routes, the JSON settings the clients use, the
    /// compression handler and the database.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            // IQuoteInitializer drops and recreates the database: it stays unregistered.
            Database.SetInitializer<IQuoteContext>(null);
            IQuoteContext.CreateSchemaIfNew(Server.MapPath("~/App_Data/IQuoteSchema.sql"));
            GlobalConfiguration.Configure(Register);
        }

        /// <summary>
        /// Registers attribute routes, the ProQuote import's route, the route "DefaultApi" that
        /// CreatedAtRoute names, the JSON settings of the clients in Clients/ and the compression handler.
        /// </summary>
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
            // The ProQuote import (api/proquote/ImportProQuoteXml) by its action name; before
            // "DefaultApi", which would take proquote as a controller.
            config.Routes.MapHttpRoute(
                name: "ProQuoteApi",
                routeTemplate: "api/proquote/{action}",
                defaults: new { controller = "ProQuoteDataExchange" });
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional });

            var json = config.Formatters.JsonFormatter.SerializerSettings;
            json.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
            json.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

            config.MessageHandlers.Add(new CompressionHandler());
        }
    }
}
