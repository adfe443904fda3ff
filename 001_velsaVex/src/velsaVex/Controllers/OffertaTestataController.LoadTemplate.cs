/*
 * Loads one offer header by id for a Web API GET, together with a large graph of related entities,
 * through Entity Framework eager loading. The loaded offer is passed to ProcessPermissions before
 * it is returned. Any exception is caught and written to the DataExchange log, and the method then
 * returns null.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http;
using velsaVex.Models;
using iQuoteResources;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// The OffertaId segment of the route binds to the Guid parameter of the same name.
        /// </summary>
        [HttpGet]
        [Route("api/OffertaTestata/LoadTemplate/{OffertaId}")]
        public OffertaTestata LoadTemplate(Guid OffertaId)
        {
            // The try covers both the database query and ProcessPermissions, so an exception from
            // either is handled by the same catch.
            try
            {
                // Each Include path also loads every navigation along it, so
                // CurrentCheckout.CheckoutId.Utente also brings in CurrentCheckout and CheckoutId.
                // Paths that overlap, such as Proprieta.Proprieta, which appears alone and under
                // longer paths, are merged rather than loaded twice. Select inside Include reaches
                // through a collection, so every Listini element gets its Listino and ListinoCosto
                // with their Valuta, Albero and brand parent. The query runs at FirstOrDefault and
                // yields at most one offer.
                OffertaTestata offerta = db.OfferteTestata
                    .Include(x => x.Proprieta.Select(y => y.Proprieta.ValoriAmmissibiliProprieta))
                    .Include(x => x.Proprieta.Select(y => y.Proprieta))
                    .Include(x => x.Proprieta.Select(y => y.Proprieta.StrValue))
                    .Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni))
                    .Include(x => x.PermessiUtente.Select(y => y.Permesso))
                    .Include(x => x.PermessiUtente.Select(y => y.Utente))
                    .Include(x => x.RifLanguage)
                    .Include(x => x.AnaCliente.Indirizzi
                        .Select(y => y.RifCountry))
                    .Include(x => x.RifConfigurazioneUnitaMisura)
                    .Include(x => x.AnaClienteIndirizzo.RifCountry)
                    .Include(x => x.CurrentCheckout.CheckoutId.Utente)
                    .Include(x => x.ArchivedCheckout.CheckoutId.Utente)
                    .Include(x => x.Valuta)
                    .Include(x => x.Workgroup)
                    .Include(x => x.CostiAggiuntivi
                        .Select(y => y.Descrizione_Informazione.Descrizione))
                    .Include(x => x.Defvalidita_Informazione.Descrizione)
                    .Include(x => x.DefAlimentazione_Informazione.Descrizione)
                    .Include(x => x.DefCommerciale_Informazione.Descrizione)
                    .Include(x => x.DefConsegna_Informazione.Descrizione)
                    .Include(x => x.DefGaranzia_Informazione.Descrizione)
                    .Include(x => x.DefImballo_Informazione.Descrizione)
                    .Include(x => x.DefInstallazione_Informazione.Descrizione)
                    .Include(x => x.DefLavoroRichiesto_Informazione.Descrizione)
                    .Include(x => x.DefOneriBancari_Informazione.Descrizione)
                    .Include(x => x.DefOperatore_Informazione.Descrizione)
                    .Include(x => x.DefPagamento_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz1_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz1_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz2_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz2_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz3_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz3_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz4_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz4_InfoEtichetta.Descrizione)
                    .Include(x => x.DefTipoCliente1_Informazione.Descrizione)
                    .Include(x => x.DefTipoCliente2_Informazione.Descrizione)
                    .Include(x => x.DefConsulente_Informazione.Descrizione)
                    .Include(x => x.RifCountry)
                    .Include(x => x.Listini
                        .Select(y => y.Listino.Valuta))
                    .Include(x => x.Listini
                        .Select(z => z.Listino.Albero))
                    .Include(x => x.Listini
                        .Select(z => z.ListinoCosto.Valuta))
                    .Include(x => x.Listini
                        .Select(z => z.ListinoCosto.Albero))
                    .Include(x => x.Listini
                        .Select(z => z.Listino.RifIdBrand.Parent))
                    .Include(x => x.Listini
                        .Select(z => z.ListinoCosto.RifIdBrand.Parent))
                    .FirstOrDefault(x => x.Id == OffertaId);
                // A missing id yields null rather than an error, and ProcessPermissions is never
                // called with null.
                if (offerta != null)
                {
                    // ProcessPermissions receives the entity only after the query has finished, so
                    // every navigation included above is already loaded when it runs.
                    ProcessPermissions(offerta, true);
                }
                // A null result here means no offer matched the id. A null is also returned from
                // the catch block, so the caller gets the same value for a missing offer and for a
                // failure.
                return offerta;
            }
            catch (Exception ex)
            {
                // Any failure, including in ProcessPermissions, is logged with code 3147 and only the
                // exception message, without the stack trace.
                new DataExchangeWriteLog
                {
                    ErrorID = 3147,
                    ErrorMessage = ex.Message,
                }.Esegui();
                // The exception is not rethrown, so Web API never sees it. The request ends with
                // the same null result as a missing offer.
                return null;
            }
        }
    }
}
