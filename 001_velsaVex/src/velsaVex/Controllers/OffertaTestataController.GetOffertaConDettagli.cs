/*
 * Serves an HTTP GET that loads one offer header by its Guid, together with a large graph of
 * related entities, in a single eager-loading query. The loaded offer is passed to
 * ProcessPermissions before it is returned. Properties, user permissions, customer addresses,
 * checkouts, currency, additional costs and the many description fields all arrive already
 * populated. Any failure is logged under a fixed error id, and the caller then receives null.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {

        /// <summary>
        /// The {OffertaId} segment of the route template is bound by name to the Guid parameter.
        /// </summary>
        [Route("api/OffertaTestata/GetOffertaConDettagli/{OffertaId}")]
        [HttpGet]
        public OffertaTestata GetOffertaConDettagli(Guid OffertaId)
        {
            // Exceptions from the query and from ProcessPermissions are both caught, so the client
            // gets the same null as for an unknown id.
            try
            {
                // Select inside Include reaches into each member of a collection, for example
                // every Proprieta entry's Proprieta, its allowed values and StrValue with
                // Descrizioni. A deeper path also loads its intermediate steps, so the bare
                // pr.Proprieta path is covered by its longer neighbours. Filtering on Id with
                // FirstOrDefault yields at most one offer, or null.
                OffertaTestata result = db.OfferteTestata
                    .Include(o => o.Proprieta.Select(pr => pr.Proprieta.ValoriAmmissibiliProprieta))
                    .Include(o => o.Proprieta.Select(pr => pr.Proprieta))
                    .Include(o => o.Proprieta.Select(pr => pr.Proprieta.StrValue))
                    .Include(o => o.Proprieta.Select(pr => pr.Proprieta.StrValue.Descrizioni))
                    .Include(o => o.PermessiUtente.Select(pr => pr.Permesso))
                    .Include(o => o.PermessiUtente.Select(pr => pr.Utente))
                    .Include(o => o.RifLanguage)
                    .Include(o => o.AnaCliente.Indirizzi.Select(i => i.RifCountry))
                    .Include(o => o.RifConfigurazioneUnitaMisura)
                    .Include(o => o.AnaClienteIndirizzo.RifCountry)
                    .Include(o => o.CurrentCheckout.CheckoutId.Utente)
                    .Include(o => o.ArchivedCheckout.CheckoutId.Utente)
                    .Include(o => o.Valuta)
                    .Include(o => o.Workgroup)
                    .Include(o => o.CostiAggiuntivi.Select(ca => ca.Descrizione_Informazione.Descrizione))
                    .Include(o => o.Defvalidita_Informazione.Descrizione)
                    .Include(o => o.DefAlimentazione_Informazione.Descrizione)
                    .Include(o => o.DefCommerciale_Informazione.Descrizione)
                    .Include(o => o.DefConsegna_Informazione.Descrizione)
                    .Include(o => o.DefGaranzia_Informazione.Descrizione)
                    .Include(o => o.DefImballo_Informazione.Descrizione)
                    .Include(o => o.DefInstallazione_Informazione.Descrizione)
                    .Include(o => o.DefLavoroRichiesto_Informazione.Descrizione)
                    .Include(o => o.DefOneriBancari_Informazione.Descrizione)
                    .Include(o => o.DefOperatore_Informazione.Descrizione)
                    .Include(o => o.DefPagamento_Informazione.Descrizione)
                    .Include(o => o.DefPersonalizz1_Informazione.Descrizione)
                    .Include(o => o.DefPersonalizz1_InfoEtichetta.Descrizione)
                    .Include(o => o.DefPersonalizz2_Informazione.Descrizione)
                    .Include(o => o.DefPersonalizz2_InfoEtichetta.Descrizione)
                    .Include(o => o.DefPersonalizz3_Informazione.Descrizione)
                    .Include(o => o.DefPersonalizz3_InfoEtichetta.Descrizione)
                    .Include(o => o.DefPersonalizz4_Informazione.Descrizione)
                    .Include(o => o.DefPersonalizz4_InfoEtichetta.Descrizione)
                    .Include(o => o.DefTipoCliente1_Informazione.Descrizione)
                    .Include(o => o.DefTipoCliente2_Informazione.Descrizione)
                    .Include(o => o.DefConsulente_Informazione.Descrizione)
                    .Include(o => o.RifCountry)
                    .Where(o => o.Id == OffertaId).FirstOrDefault();
                // When no offer has this id, permission processing is skipped and null is
                // returned.
                if (result != null)
                {
                    // The offer is processed after loading, so whatever this call changes is what
                    // the caller receives.
                    ProcessPermissions(result, true);
                }
                return result;
            }
            catch (Exception exc)
            {
                // Only the exception message is recorded, under error id 3147, without the stack
                // trace or the requested id.
                new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3147, ErrorMessage = exc.Message }.WriteLogError();
                return null;
            }

        }
    }
}
