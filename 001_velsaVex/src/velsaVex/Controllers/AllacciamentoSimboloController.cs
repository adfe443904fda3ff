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
    /// AllacciamentoSimboloController - REST API per CRUD di AllacciamentoSimbolo
    /// </summary>
    public class AllacciamentoSimboloController : ControllerBase<AllacciamentoSimbolo>
    {
        #region Constructor

        public AllacciamentoSimboloController() : base() { }

        public AllacciamentoSimboloController(String tenantName) : base(tenantName) { }

        public AllacciamentoSimboloController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostAllacciamentoSimbolo(Guid id, AllacciamentoSimbolo record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7321, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7321);
            }
        }

        public IHttpActionResult PutAllacciamentoSimbolo(Guid id, AllacciamentoSimbolo record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7322, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7322);
            }
        }

        #endregion
    }
}
