/*
 * Two HTTP actions on the offer-header controller, both working through the shared db context. One
 * switches offers between the hidden status and no status, saving every change once after the
 * loop. The other copies an offer into a template named by the given description: it first renames
 * deleted offers that hold that code to a numbered variant, checks the code is unique among
 * templates of the caller's workgroup, then builds the copy through CreateOffer, applies a
 * navigation scope and opens a checkout owned by the logged-in user. Failures are logged with a
 * numeric error id and returned either as HTTP 500 or as an Error result code.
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
using velsaVex.Enums;


namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        #region AlternativeScopeGetApi

        /// <summary>
        /// Hides the given offers or makes them visible again
        /// </summary>
        /// <param name="Elements">Id delle offerte da nascondere o rendere visibili</param>
        /// <param name="Hide">True per nascondere, false per rendere visibili</param>
        [Route("api/OffertaTestata/HideOrSetVisibleOffers/{Hide}")]
        [HttpPost()]
        public IHttpActionResult HideOrSetVisibleOffers([FromBody] List<Guid> Elements, bool Hide)
        {
            try
            {
                // A null or empty list returns 404 before any query runs.
                if (Elements == null || Elements.Count == 0) return NotFound();
                
                // Each id is loaded on its own; an unknown id returns 404 mid-loop, before
                // SaveChanges, so changes already made to earlier offers are not saved by this
                // request.
                foreach (var Id in Elements)
                {
                    var el = db.OfferteTestata
                        .Include(o => o.CurrentCheckout.CheckoutId.Utente)
                        .Where(o => o.Id == Id)
                        .FirstOrDefault();
                    if (el == null)
                    {
                        return NotFound();
                    };
                    if (Hide)
                    {
                        // When hiding, an offer that has a current checkout is skipped silently
                        // rather than rejected.
                        if (el.CurrentCheckout == null)
                        {
                            el.Status = Stato.Nascosto;
                        }
                    }

                    if (!Hide)
                    {
                        // Making visible sets the status to null whatever it was before, not only
                        // when it was hidden.
                        el.Status = null;
                    }
                }

                // A single save covers every offer in the list.
                db.SaveChanges();

                return Ok();
            }
            catch (Exception err)
            {
                DataExchangeWriteLog DataExchangeWriteLogErr = new DataExchangeWriteLog();
                DataExchangeWriteLogErr.ErrorID = 3213;
                DataExchangeWriteLogErr.ErrorMessage = err.Message;
                DataExchangeWriteLogErr.WriteErrorLog();
                // The response body is the same error id that was logged.
                return this.Content(HttpStatusCode.InternalServerError, 3213);
            }
        }


        /// <summary>
        /// Saves the offer as a template with the given description as code
        /// </summary>
        /// <param name="UtenteId">Id, chiave primaria della tabella dbo.LoginUser</param>
        /// <param name="OffertaTestataId">Id, chiave primaria della tabella dbo.OffertaTestata</param>
        /// <param name="Descrizione">Rapprsenta la nuova descrizione del template</param>
        /// <param name="CheckOnlyCode">Flag to check onlyCode</param>
        [HttpGet()]
        [Route("api/OffertaTestata/OffertaAsTemplateNew/{UtenteId}/{OffertaTestataId}/{Descrizione}/{CheckOnlyCode}/{scope}")]
        public Int32 OffertaAsTemplateNew(Guid UtenteId, Guid OffertaTestataId, String Descrizione, Boolean CheckOnlyCode, AccessScope scope)
        {
            try
            {
                // The workgroup name and login name are both taken from the request's auth
                // headers.
                var Workgroup = ReadAuthHeaders()[velsaVex.Enums.NamesOfTables.Workgroup];
                var User = ReadAuthHeaders()[velsaVex.Enums.NamesOfTables.LoginUsers];

                var WorkgroupEntity = db.Workgroups.Where(x => x.Tenant.Id == db.CurrentTenant.Id && x.Descrizione.Equals(Workgroup, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                var LoginUser = db.LoginUsers.Where(x => x.LogName.Equals(User, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                // These checks run only after both lookups above have already queried the
                // database.
                if (String.IsNullOrEmpty(Descrizione)) return (int)TemplateActionResult.Error;
                if (LoginUser == null) return (int)TemplateActionResult.Error;

                //Controllo se esiste già un'offerta cancellata con lo stesso nome
                var Offerta = db.OfferteTestata.Where(x => !String.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == Descrizione.ToUpper() && x.Status == Stato.Cancellato);
                if ((Offerta != null) && (Offerta.Count() > 0))
                {
                    //Offerte cancellate con lo stesso nome trovate, aggiungo come differenziatore un numero tra parentesi
                    var NewCode = String.Format("{0}({1})", Offerta.First().Codice, 1);
                    int i = 1;

                    var currentOffer = Offerta.First();
                    while(currentOffer != null)
                    {

                        currentOffer = this.db.OfferteTestata
                        .Where(x => !String.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == NewCode.ToUpper()).FirstOrDefault();
                        i++;
                        // The base code is read again from the query, which still returns the
                        // original code because nothing is saved yet.
                        if (currentOffer != null) NewCode = String.Format("{0}({1})", Offerta.First().Codice, i);
                    }

                    // Every matching deleted offer gets the same new code.
                    foreach (var t in Offerta)
                    {
                        t.Codice = NewCode;
                    }

                 

                    // Saved before the duplicate check so the renamed deleted offers no longer
                    // hold the code; this happens even when only the code is checked.
                    db.SaveChanges();
                }

                // Uniqueness is checked only among templates of the caller's workgroup, as a
                // read-only query.
                var CheckPresence = db.OfferteTestata.AsNoTracking().Where(t => t.Status == Stato.Template && t.Workgroup.Id == WorkgroupEntity.Id && !String.IsNullOrEmpty(t.Codice) && t.Codice.ToUpper() == Descrizione.ToUpper()).Any();
                if (CheckPresence) return (int)TemplateActionResult.DuplicateDescription;


                // In check-only mode no template is created.
                if (CheckOnlyCode) return (int)TemplateActionResult.OnlyCodeUniqueness;

                // An empty offer id is passed as null.
                var newTemplate =  CreateOffer(UtenteId, null, OffertaTestataId == Guid.Empty ? null : OffertaTestataId, false, true, false, null, null, true, null, null);
                if (newTemplate != null)
                {
                    newTemplate.Codice = Descrizione;
                    newTemplate.Status = Stato.Template;
                    // The copied amounts are cleared on the template.
                    newTemplate.ImportoCosto = null;
                    newTemplate.Importo = null;
                    newTemplate.ImportoListino = null;

                    
                    var NewWorkgroup = db.Workgroups
                        .Where(x => x.Descrizione.Equals(Workgroup, StringComparison.OrdinalIgnoreCase) && x.Tenant_Id == db.CurrentTenant.Id).FirstOrDefault();

                    this.ApplyNavigationScope(newTemplate.Id, db.CurrentTenant.Id, NewWorkgroup.Id, LoginUser.Id, scope, null);
                    // The template gets an active checkout owned by the logged-in user and set as
                    // its current checkout, so HideOrSetVisibleOffers will not hide it while that
                    // checkout is current.
                    var checko = new Checkout() { Data = DateTime.Now, Descrizione = "", Stato = Stato.Attivo, Utente = LoginUser };
                    db.Checkouts.Add(checko);
                    var CheckoutRow = new RigaCheckout() { CheckoutId = checko, Chiave = newTemplate.Id, Tabella = velsaVex.Enums.NamesOfTables.OffertaTestata };
                    db.RigheCheckout.Add(CheckoutRow);
                    newTemplate.CurrentCheckout = CheckoutRow;
                    
                    try
                    {
                        db.SaveChanges();
                    }
                    catch (Exception)
                    {
                        // A failed save returns Error without writing to the error log.
                        return (int)TemplateActionResult.Error;
                    }
                    return (int)TemplateActionResult.OK;                  
                }
                return (int)TemplateActionResult.Error;
            }
            catch (Exception err)
            {
                DataExchangeWriteLog DataExchangeWriteLogErr = new DataExchangeWriteLog();
                DataExchangeWriteLogErr.ErrorID = 3647;
                DataExchangeWriteLogErr.ErrorMessage = err.Message;
                DataExchangeWriteLogErr.WriteErrorLog();
                return (int)TemplateActionResult.Error;
            }
        }
        #endregion AlternativeScopeGetApi
    }
}
