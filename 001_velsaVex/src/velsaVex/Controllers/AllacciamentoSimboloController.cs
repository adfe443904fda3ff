/*
 * Serves the symbols of a connection. The Post and Put actions hand the record to _PostRecord and
 * _PutRecord, and on any exception log the message and answer 500 with a code of their own (7321
 * or 7322). The helpers read one symbol with its owners and visibility rows, list a connection's
 * symbols with visibility set for the current tenant and a workgroup, check that a name is unique
 * within its connection, and delete a symbol together with its files for each language. All of
 * them work through the db context that the constructors pass to the base.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.IO;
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
    public partial class AllacciamentoSimboloController : ControllerBase<AllacciamentoSimbolo>
    {
        #region Constructor

        /// <summary>
        /// Each constructor only passes its argument on to ControllerBase. The last one lets a
        /// caller supply the IQuoteContext that the helpers below query.
        /// </summary>
        public AllacciamentoSimboloController() : base() { }

        public AllacciamentoSimboloController(String tenantName) : base(tenantName) { }

        public AllacciamentoSimboloController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        /// <summary>
        /// Only record is passed on, so the id route value plays no part in the insert.
        /// </summary>
        public IHttpActionResult PostAllacciamentoSimbolo(Guid id, AllacciamentoSimbolo record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                // The same error code is written to the log and returned as the 500 body, so a
                // failed response can be matched to its log entry.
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

        #region Helper

        /// <summary>The symbol with its connection, owners and visibility rows; null when there is none.</summary>
        internal AllacciamentoSimbolo FindRecordWithRelations(Guid id)
        {
            return db.AllacciamentiSimbolo.Include(s => s.RifId).Include(s => s.Workgroup).Include(s => s.Tenant)
                .Include(s => s.AllacciamentoSimboliVisibility.Select(v => v.Workgroup))
                .Include(s => s.AllacciamentoSimboliVisibility.Select(v => v.Tenant))
                .FirstOrDefault(s => s.Id == id);
        }

        /// <summary>
        /// The symbols of the connection, ordered by name, with their visibility worked out for the current
        /// tenant and the workgroup.
        /// </summary>
        internal List<AllacciamentoSimbolo> GetByAllacciamento(Guid allacciamentoId, Guid? workgroupId)
        {
            // ToList has to come before the loop, because List.ForEach runs CheckVisibility on
            // each loaded symbol in memory, not inside the query.
            var symbols = db.AllacciamentiSimbolo.Include(s => s.Workgroup).Include(s => s.Tenant)
                .Include(s => s.AllacciamentoSimboliVisibility.Select(v => v.Workgroup))
                .Include(s => s.AllacciamentoSimboliVisibility.Select(v => v.Tenant))
                .Where(s => s.RifId_Id == allacciamentoId).OrderBy(s => s.Simbolo).ToList();
            // When the context has no current tenant, CheckVisibility receives Guid.Empty instead
            // of a null.
            Guid tenantId = db.CurrentTenant?.Id ?? Guid.Empty;
            symbols.ForEach(s => s.CheckVisibility(tenantId, workgroupId));
            return symbols;
        }

        /// <summary>True when another symbol of the same connection already has this name.</summary>
        internal bool SymbolExists(AllacciamentoSimbolo symbol)
        {
            // The connection comes from the loaded RifId when there is one, else from the RifId_Id
            // key, so a symbol that carries only the key still gets checked. Leaving out the
            // symbol's own row lets an update that keeps its name pass.
            Guid? connectionId = symbol.RifId?.Id ?? symbol.RifId_Id;
            string name = symbol.Simbolo;
            return db.AllacciamentiSimbolo.Any(s => s.Id != symbol.Id && s.RifId_Id == connectionId && s.Simbolo == name);
        }

        /// <summary>
        /// Deletes the symbol, its visibility rows and its files: the images and blocks of every language under
        /// LibPath/AllacciamentoSimboli/{Images|Blocks}/(language)/(symbol).png|.dxf.
        /// </summary>
        internal void DeleteRecordFiles(Guid id)
        {
            // The visibility rows are loaded with the symbol so that RemoveRange below can delete
            // them.
            AllacciamentoSimbolo symbol = db.AllacciamentiSimbolo.Include(s => s.AllacciamentoSimboliVisibility).FirstOrDefault(s => s.Id == id);
            // An unknown id deletes nothing and raises no error.
            if (symbol == null) return;
            string root = Path.Combine(IQuoteContext.LibPath, BLL.FolderNameConstants.AllacciamentoSimboli);
            foreach (string language in db.Lingue.Select(l => l.DescrizioneBreve).ToList())
            {
                // A language with no short code, or a symbol with no name, is skipped, because the
                // path would lack a folder or a file name. For language IT and symbol S1, the
                // files are Images/IT/S1 and Blocks/IT/S1 under root, each with its extension.
                if (string.IsNullOrEmpty(language) || string.IsNullOrEmpty(symbol.Simbolo)) continue;
                string image = Path.Combine(root, BLL.FolderNameConstants.Images, language, symbol.Simbolo + BLL.ExtensionsConstants.Png);
                string block = Path.Combine(root, BLL.FolderNameConstants.Blocks, language, symbol.Simbolo + BLL.ExtensionsConstants.Dxf);
                // Missing files are passed over, so a symbol that has files in only some languages
                // is still deleted without error.
                if (File.Exists(image)) File.Delete(image);
                if (File.Exists(block)) File.Delete(block);
            }
            // The visibility rows and the symbol are removed in a single SaveChanges call.
            db.AllacciamentiSimboliVisibility.RemoveRange(symbol.AllacciamentoSimboliVisibility);
            db.AllacciamentiSimbolo.Remove(symbol);
            db.SaveChanges();
        }

        #endregion
    }
}
