/*
 * Serves Allacciamento records over Web API on top of a generic base controller. Post and put hand
 * the record to base helpers; any exception is logged with a numeric error code and answered as a
 * 500 whose body is that code. The main read loads every Allacciamento with its symbols and type
 * properties. It attaches descriptions for one language when one is given, keeps only symbols
 * visible to the caller's tenant and workgroup, and sorts the results by description. Internal
 * helpers resolve descriptions by LCID or for a single record, and a separate endpoint lists the
 * lines of a text file.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
	public class AllacciamentoController : ControllerBase<Allacciamento>
	{

		#region "Constructors"

		public AllacciamentoController(){}

        /// <summary>
        /// Builds the controller for a named tenant; the description controllers in the read path
        /// are created this way from the current tenant's description.
        /// </summary>
        public AllacciamentoController(string tenantName) : base(tenantName)
        {
        }

        public AllacciamentoController(IQuoteContext db) : base(db)
        {
        }

#endregion


        #region "Web API Methods"

        /// <summary>
        /// Only record is passed to the base insert helper.
        /// </summary>
        public IHttpActionResult PostAllacciamento(Guid id, Allacciamento record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                // The exception message goes only to the log; the client receives the numeric code
                // as the body of the 500.
                var dataExchangeWriteLog = new DataExchangeWriteLog {ErrorID = (int) ErrorIDList.JSONBadRequest2911, ErrorMessage = ex.Message};
                dataExchangeWriteLog.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, (int) ErrorIDList.JSONBadRequest2911);
            }
        }


        public IHttpActionResult PutAllacciamento(Guid id, Allacciamento record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                var dataExchangeWriteLog = new DataExchangeWriteLog { ErrorID = (int)ErrorIDList.JSONBadRequest2912, ErrorMessage = ex.Message };
                dataExchangeWriteLog.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, (int)ErrorIDList.JSONBadRequest2912);
            }
        }

	    /// <summary>
	    /// Verifica l'esistenza del record 
	    /// </summary>
	    /// <param name="id">Identificativo del Record</param>
	    /// <returns>True se esiste, false se non esiste</returns>
	    protected override bool RecordExists(Guid id)
	    {
	        try
	        {
	            // A failing query is logged and reported as "not found" rather than rethrown.
	            return db.Set<Allacciamento>().Count(e => e.Id == id) > 0;
	        }
	        catch (Exception ex)
	        {
	            var dataExchangeWriteLog = new DataExchangeWriteLog { ErrorID = (int)ErrorIDList.JSONNotFound2913, ErrorMessage = ex.Message };
	            dataExchangeWriteLog.WriteLogEntry();
	            return false;
	        }
	    }

        [Route("api/Allacciamento/GetAllacciamentiConDescrizioni/{LinguaId}")]
        [HttpGet]
	    public IQueryable<Allacciamento> GetAllacciamentiConDescrizioni(Guid? LinguaId)
	    {
	        try
	        {
	            // The workgroup name comes from the "WorkgroupFilter" auth header and is matched
	            // without regard to case, only among workgroups of the current tenant; if nothing
	            // matches, the result is an empty list rather than an error.
	            var query = ReadAuthHeaders();
	            var workgroupFilter = query["WorkgroupFilter"];
	            var currentGroup = db.Workgroups.FirstOrDefault(w =>
	                w.Tenant.Id == db.CurrentTenant.Id &&
	                w.Descrizione.Equals(workgroupFilter, StringComparison.OrdinalIgnoreCase));
	            if (currentGroup == null)
	                return new List<Allacciamento>().AsQueryable();
	            IQueryable<Allacciamento> result = null;
	            // With a language, descriptions are not eager-loaded; each item instead gets a
	            // one-element list holding the description that the helper controllers find for
	            // that language.
	            if (LinguaId.HasValue)
	            {
	                result = db.Allacciamenti
	                    .Include(a => a.Simboli.Select(s => s.Workgroup))
	                    .Include(a => a.Simboli.Select(s => s.Tenant))
	                    .Include(a => a.Simboli.Select(s => s.AllacciamentoSimboliVisibility.Select(v => v.Workgroup)))
	                    .Include(a => a.Simboli.Select(s => s.AllacciamentoSimboliVisibility.Select(v => v.Tenant)))
	                    .Include(a => a.Simboli.Select(s => s.AllacciamentoSimboliVisibility))
	                    .Include(a => a.Type.Proprieta.Select(p => p.Proprieta))
	                    .AsQueryable();
	                var currentTipi = new AllacciamentoDescrizioneController(db.CurrentTenant?.Descrizione);
	                var currentSct = new TipoAllacciamentoDescrizioneController(db.CurrentTenant?.Descrizione);
	                var currentPrp = new ProprietaAllacciamentoController(db.CurrentTenant?.Descrizione);
	                foreach (var item in result)
	                {
	                    item.Descrizioni =
	                        new List<AllacciamentoDescrizione>
	                        {
	                            currentTipi.FindDescriptionInDefaultContext(item.Id, LinguaId, false)
	                        };
	                    item.Type.Descrizioni =
	                        new List<TipoAllacciamentoDescrizione>
	                        {
	                            currentSct.FindByIdAndLingua(item.Type.Id, LinguaId, false)
	                        };
	                    foreach (var proprieta in item.Type.Proprieta)
	                        proprieta.Proprieta.Descrizioni =
	                            new List<ProprietaDescrizione>
	                            {
	                                currentPrp.FindDescrizione(proprieta.Id, LinguaId, false)
	                            };
	                }
	            }
	            else
	            {
	                // Without a language, descriptions in every language are eager-loaded along
	                // with their language references.
	                result = db.Allacciamenti
	                    .Include(a => a.Simboli.Select(s => s.Workgroup))
	                    .Include(a => a.Simboli.Select(s => s.Tenant))
	                    .Include(a => a.Simboli.Select(s => s.AllacciamentoSimboliVisibility.Select(v => v.Workgroup)))
	                    .Include(a => a.Simboli.Select(s => s.AllacciamentoSimboliVisibility.Select(v => v.Tenant)))
	                    .Include(a => a.Descrizioni.Select(d => d.RifLanguage))
	                    .Include(a => a.Type.Descrizioni.Select(d => d.RifLanguage))
	                    .Include(a => a.Type.Proprieta.Select(p => p.Proprieta.Descrizioni.Select(d => d.Lingua)))
	                    .AsQueryable();
	            }
                new AllacciamentoSimboloController(db.CurrentTenant?.Descrizione);
                var list = result.ToList();
                // Visibility is evaluated for each symbol against the current tenant and group
                // before the two removals below read its HiddenForTenant and HiddenForWorkGroup
                // flags. A null flag counts as visible.
                list.ForEach(allacciamento =>
                    allacciamento.Simboli.ForEach(allacciamentoSimbolo =>
                        allacciamentoSimbolo.CheckVisibility(db.CurrentTenant.Id, currentGroup.Id)));
                list.ForEach(allacciamento =>
                    allacciamento.Simboli.RemoveAll(allacciamentoSimbolo => allacciamentoSimbolo.HiddenForTenant ?? false));
                list.ForEach(allacciamento =>
                    allacciamento.Simboli.RemoveAll(allacciamentoSimbolo => allacciamentoSimbolo.HiddenForWorkGroup ?? false));
                // Sorting uses the first description's text, and an item with no description sorts
                // first as null; for example, items described "B", none and "A" come out as none,
                // "A", "B".
                result = list.OrderBy(rif => rif.Descrizioni.FirstOrDefault()?.Descrizione).AsQueryable();
                return result;
	        }
	        catch (Exception ex)
	        {
	            var dataExchangeWriteLog = new DataExchangeWriteLog { ErrorID = (int)ErrorIDList.JSONNotFound2914, ErrorMessage = ex.Message };
	            dataExchangeWriteLog.WriteLogEntry();
	            // On failure the caller receives null, not an empty list.
	            return null;
	        }
	    }

        [Route("api/Allacciamento/GetListaAllacciamentiSimbolo")]
        [HttpGet]
        public IQueryable<String> GetListaAllacciamentiSimbolo()
	    {
	        try
	        {
	            // Each line of Common/ListaAllacciamentiSimbolo.txt under the library path becomes
	            // one entry. Any read error yields an empty list and is not logged.
	            var lines = System.IO.File.ReadAllLines(
	                System.IO.Path.Combine(IQuoteContext.LibPath, "Common", "ListaAllacciamentiSimbolo.txt"));
	            return lines.AsQueryable();
	        }
	        catch (Exception)
	        {
	            return new List<string>().AsQueryable();
	        }
	    }

	    
        #endregion


	    #region "Private Functions"


	    internal List<Allacciamento> GetAllacciamentiByLcid(int lcid)
	    {
	        try
	        {
	            // Loads every Allacciamento with symbols, descriptions and type property
	            // descriptions in a single query.
	            var query = db.Allacciamenti
	                .Include(a => a.Simboli)
	                .Include(a => a.Descrizioni.Select(d => d.RifLanguage))
	                .Include(a => a.Type.Descrizioni.Select(d => d.RifLanguage))
	                .Include(a => a.Type.Proprieta.Select(p => p.Proprieta.Descrizioni.Select(d => d.Lingua)))
	                .AsQueryable();
	            var result = query.ToList();
	            // The first description in collection order whose language has this LCID, or is
	            // the default, wins. If the descriptions are [default-language entry, entry for
	            // 1040] and 1040 is requested, the default text is chosen. When nothing matches,
	            // Descrizione is null.
	            result.ForEach(r =>
	                r.Descrizione = r.Descrizioni.FirstOrDefault(d => d.RifLanguage.Lcid == lcid || d.RifLanguage.ValoreDefault)?.Descrizione);
	            // Items with a null Descrizione sort ahead of the named ones.
	            return result.OrderBy(item => item.Descrizione)
	                .ToList();
	        }
	        catch (Exception ex)
	        {
	            var dataExchangeWriteLog =
	                new DataExchangeWriteLog {ErrorID = (int) ErrorIDList.JSONInvalid5912, ErrorMessage = ex.Message};
	            dataExchangeWriteLog.WriteLogEntry();
	            return null;
	        }
	    }

	    internal Allacciamento GetAllacciamentoWithDescription(Guid id)
	    {
	        try
	        {
	            // An unknown id gives null here, so the next line throws and the method ends in
	            // the catch, returning null.
	            var record = db.Allacciamenti.FirstOrDefault(e => e.Id == id);
	            // Groups descriptions by referenced id for this single id, and the first group
	            // becomes the record's description list. If there is no group, ToList throws and
	            // the method returns null.
	            var descrizioni = AllacciamentoDescrizione.GroupByRifId(new List<Guid> { record.Id }, Enums.LoadOptions.Lingua, db, true);
	            record.Descrizioni = descrizioni.FirstOrDefault().ToList();
	            return record;
	        }
	        catch (Exception ex)
	        {
	            var dataExchangeWriteLog = new DataExchangeWriteLog { ErrorID = (int)ErrorIDList.JSONInvalid5914, ErrorMessage = ex.Message };
	            dataExchangeWriteLog.WriteLogEntry();
	            return null;
	        }
	    }

	    #endregion

	}

}
