/*
 * Exposes an HTTP GET endpoint that re-sorts the rows of one quotation and saves the result. It
 * loads the quotation header together with its related entities and returns 404 when no header
 * matches the id. It then refills the row list through one of two loaders, chosen by a static
 * flag, attaches that list to the header and sorts it. All changes are saved in a single call. Any
 * exception is logged with error code 3210, and the caller gets a 500 response carrying the same
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using velsaVex.Models;
using velsaVex.Helper;
using velsaVex.DataExchange;
using System.Data.Entity;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// The GUID in the last route segment binds to OffertaTestataId; although the action
        /// answers GET, it writes to the database through SaveChanges.
        /// </summary>
        [Route("api/OffertaTestata/RiordinaRigheOfferta/{OffertaTestataId}")]
        [HttpGet]
        public IHttpActionResult RiordinaRigheOfferta(Guid OffertaTestataId)
        {
            try
            {
                // Each Include asks Entity Framework to load that navigation path in the same
                // query, so these related entities are already filled on Offerta; Where plus
                // FirstOrDefault yields null rather than throwing when no header has the given id.
                var Offerta = db.OfferteTestata
                    .Include(x => x.AnaCliente)
                    .Include(x => x.AnaClienteIndirizzo)
                    .Include(x => x.Listini.Select(y => y.Listino.Valuta))
                    .Include(x => x.Listini.Select(y => y.ListinoCosto.Valuta))
                    .Include(x => x.CurrentCheckout.CheckoutId.Utente)
                    .Include(x=>x.Valuta)
                    .Include(x=>x.CostiAggiuntivi.Select(y=>y.Descrizione_Informazione))
                    .Include(x => x.Allegati.Select(y => y.UtenteCreazione))
                    .Include(x => x.Allegati.Select(y => y.UtenteModifica))
                    .Include(x => x.Allegati.Select(y => y.Parent))

                    .Include(x => x.DefAlimentazione_Informazione)
                    .Include(x => x.DefConsegna_Informazione)
                    .Include(x => x.DefGaranzia_Informazione)
                    .Include(x => x.DefImballo_Informazione)
                    .Include(x => x.DefInstallazione_Informazione)
                    .Include(x => x.DefLavoroRichiesto_Informazione)
                    .Include(x => x.DefOneriBancari_Informazione)
                    .Include(x => x.DefPagamento_Informazione)
                    .Include(x => x.DefPersonalizz1_InfoEtichetta)
                    .Include(x => x.DefPersonalizz1_Informazione)
                    .Include(x => x.DefPersonalizz2_InfoEtichetta)
                    .Include(x => x.DefPersonalizz2_Informazione)
                    .Include(x => x.DefPersonalizz3_InfoEtichetta)
                    .Include(x => x.DefPersonalizz3_Informazione)
                    .Include(x => x.DefPersonalizz4_InfoEtichetta)
                    .Include(x => x.DefPersonalizz4_Informazione)
                    .Include(x => x.DefPorto_Informazione)
                    .Include(x => x.DefResa_Informazione)
                    .Include(x => x.DefRicambistica_Informazione)
                    .Include(x => x.DefSupervisione_Informazione)
                    .Include(x => x.DefTipoCliente1_Informazione)
                    .Include(x => x.DefTipoCliente2_Informazione)
                    .Include(x => x.DefTipoPrezzo_Informazione)
                    .Include(x => x.DefTrasporto_Informazione)
                    .Include(x => x.Defvalidita_Informazione)
                    .Include(x => x.StatoOffertaDescr_Informazione)

                    .Include(x => x.RifLanguage)
                    .Include(x => x.RifConfigurazioneUnitaMisura)
                    .Include(x => x.PermessiUtente.Select(y => y.Permesso))
                    .Include(x => x.PermessiUtente.Select(y => y.Utente))
                    .Include(x => x.Proprieta.Select(y=>y.Proprieta.ValoriAmmissibiliProprieta))
                    .Include(x => x.Proprieta.Select(y => y.Proprieta))
                    .Include(x => x.Proprieta.Select(y=>y.Proprieta.StrValue))
                    .Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni))  
                    .Where(x => x.Id == OffertaTestataId)                    
                    .FirstOrDefault();

                // A missing header ends the request with 404 before any row loading or saving is
                // attempted.
                if (Offerta == null)
                    return NotFound();

                // Riordina le righe dell'offerta
                List<OffertaRiga> Righe = new List<OffertaRiga>();
                // DAL.IQuoteContext.UseNewGetRowsFast is a static switch, so every request takes
                // the same branch until it changes. Both branches pass identical arguments; only
                // the loader differs.
                if (DAL.IQuoteContext.UseNewGetRowsFast)
                {
                    // Righe is passed by ref, so the loader can fill it or replace the list
                    // instance. Offerta.Id equals OffertaTestataId because of the Where filter
                    // above.
                    LoadOfferRows2(null, "", TipoCad.Indefinito, Offerta.Id, true, false, true, true, ref Righe, false, false);
                }
                else
                {
                    LoadOfferRows(null, "", TipoCad.Indefinito, Offerta.Id, true, false, true, true, ref Righe, false, false);
                }
               
                // The freshly loaded list replaces the header's row collection before sorting, so
                // OrdinaRighePerNumeroRiga works on every row from the loader rather than on a partially loaded
                // navigation property.
                Offerta.Righe = Righe;
                // The null argument is passed as it stands; any renumbering happens inside
                // OrdinaRighePerNumeroRiga on the rows just assigned.
                Offerta.OrdinaRighePerNumeroRiga(null);
                // Persists whatever OrdinaRighePerNumeroRiga changed on the loaded header and rows in one
                // SaveChanges call; nothing is written before this point, so an exception earlier
                // leaves the stored quotation untouched.
                db.SaveChanges();
                // Returns 200 with no body; the reordered rows are not sent back to the caller.
                return Ok();
            }
            catch (Exception e)
            {
                // The catch covers the query, the row loading, the sort and the save, and only the
                // exception message is written to the log record.
                new DataExchangeWriteLog() {
                    ErrorID = 3210,
                    ErrorMessage = e.Message
                }.Save();

                // The response body is the bare number 3210, the same code stored in the log entry
                // above.
                return Content(HttpStatusCode.InternalServerError, 3210);
            }
        }        
    }
}
