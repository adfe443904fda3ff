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
    /// InformazioneVisibilityController - REST API per CRUD di InformazioneVisibility
    /// </summary>
    public class InformazioneVisibilityController : ControllerBase<InformazioneVisibility>
    {
        #region Constructor

        public InformazioneVisibilityController() : base() { }

        public InformazioneVisibilityController(String tenantName) : base(tenantName) { }

        public InformazioneVisibilityController(IQuoteContext db) : base(db) { }

        #endregion
    }
}
