/*
 * Exposes ArticoloLegameAccessorio records through ControllerBase alone. The class adds only
 * constructors, which decide how the base gets its context: by default, by tenant name, or from a
 * given IQuoteContext.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// ArticoloLegameAccessorioController - REST API per CRUD di ArticoloLegameAccessorio
    /// </summary>
    public class ArticoloLegameAccessorioController : ControllerBase<ArticoloLegameAccessorio>
    {
        #region Constructor

        public ArticoloLegameAccessorioController() : base() { }

        public ArticoloLegameAccessorioController(String tenantName) : base(tenantName) { }

        public ArticoloLegameAccessorioController(IQuoteContext db) : base(db) { }

        #endregion
    }
}
