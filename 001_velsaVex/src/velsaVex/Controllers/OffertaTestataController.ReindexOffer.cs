/*
 * Rebuilds the stored row list of one offer header through a GET call and saves the result. The
 * header is read with many related entities attached. A static flag picks which of two row loaders
 * fills a local list. That list is then assigned to the header, and three header methods run in a
 * fixed order before the context is saved. Any exception is logged and answered with error code
 * 3212.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Policy;
using System.Web;
using System.Web.DynamicData;
using System.Web.Http;
using System.Web.UI.WebControls;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Helper;
using velsaVex.Models;


namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [HttpGet]
        [Route("api/OffertaTestata/ReindexOffer/{OffertaTestataId}")]
        public IHttpActionResult ReindexOffer(Guid OffertaTestataId)
        {
            try
            {
                // The Include chains fetch these navigation properties together with the header.
                // FirstOrDefault gives null when no header has the requested Id.
                OffertaTestata testata = db.OfferteTestata.Include(v => v.AnaCliente).Include(v => v.AnaClienteIndirizzo).Include(v => v.Listini.Select(v1 => v1.Listino.Valuta)).Include(v => v.Listini.Select(v1 => v1.ListinoCosto.Valuta)).Include(v => v.CurrentCheckout.CheckoutId.Utente).Include(v => v.Valuta).Include(v => v.CostiAggiuntivi.Select(v1 => v1.Descrizione_Informazione)).Include(v => v.Allegati.Select(v1 => v1.UtenteCreazione)).Include(v => v.Allegati.Select(v1 => v1.UtenteModifica)).Include(v => v.Allegati.Select(v1 => v1.Parent)).Include(v => v.DefAlimentazione_Informazione).Include(v => v.DefConsegna_Informazione).Include(v => v.DefGaranzia_Informazione).Include(v => v.DefImballo_Informazione).Include(v => v.DefInstallazione_Informazione).Include(v => v.DefLavoroRichiesto_Informazione).Include(v => v.DefOneriBancari_Informazione).Include(v => v.DefPagamento_Informazione).Include(v => v.DefPersonalizz1_InfoEtichetta).Include(v => v.DefPersonalizz1_Informazione).Include(v => v.DefPersonalizz2_InfoEtichetta).Include(v => v.DefPersonalizz2_Informazione).Include(v => v.DefPersonalizz3_InfoEtichetta).Include(v => v.DefPersonalizz3_Informazione).Include(v => v.DefPersonalizz4_InfoEtichetta).Include(v => v.DefPersonalizz4_Informazione).Include(v => v.DefPorto_Informazione).Include(v => v.DefResa_Informazione).Include(v => v.DefRicambistica_Informazione).Include(v => v.DefSupervisione_Informazione).Include(v => v.DefTipoCliente1_Informazione).Include(v => v.DefTipoCliente2_Informazione).Include(v => v.DefTipoPrezzo_Informazione).Include(v => v.DefTrasporto_Informazione).Include(v => v.Defvalidita_Informazione).Include(v => v.StatoOffertaDescr_Informazione).Include(v => v.RifLanguage).Include(v => v.RifConfigurazioneUnitaMisura).Include(v => v.PermessiUtente.Select(v1 => v1.Permesso)).Include(v => v.PermessiUtente.Select(v1 => v1.Utente)).Include(v => v.Proprieta.Select(v1 => v1.Proprieta.ValoriAmmissibiliProprieta)).Include(v => v.Proprieta.Select(v1 => v1.Proprieta)).Include(v => v.Proprieta.Select(v1 => v1.Proprieta.StrValue)).Include(v => v.Proprieta.Select(v1 => v1.StrValue.Descrizioni)).FirstOrDefault(v => v.Id == OffertaTestataId);
                if (testata == null)
                    return NotFound();

                // Starts empty and is passed by ref, so the chosen loader fills this same
                // instance.
                List<OffertaRiga> righe = new List<OffertaRiga>();

                // Both loaders get identical arguments. Only IQuoteContext.UseNewGetRowsFast
                // decides which one runs.
                if (IQuoteContext.UseNewGetRowsFast)
                    LoadOfferRows2(null, "", TipoCad.Indefinito, testata.Id, true, false, true, true, ref righe, false, true);
                else
                    LoadOfferRows(null, "", TipoCad.Indefinito, testata.Id, true, false, true, true, ref righe, false, true);
                // Replaces the header's row collection with the freshly loaded list. The three
                // calls below run only after this.
                testata.Righe = righe;
                testata.RemoveAutoreferenceParent();
                testata.LoadChildrens();
                testata.OrdinaRighePerNumeroRiga(null);

                // Persists every change the tracked context now holds, including those made by the
                // steps above.
                db.SaveChanges();

                // Success returns no body, only the status.
                return Ok();
            }
            catch (Exception ex)
            {
                // Also catches failures from the loaders and from SaveChanges. Only the exception
                // message is logged, not its type or stack.
                DataExchangeWriteLog L = new DataExchangeWriteLog();
                L.ErrorID = 3212;
                L.ErrorMessage = ex.Message;
                L.Write();
                // The same 3212 written to the log is sent as the response body with status 500.
                return Content<int>(HttpStatusCode.InternalServerError, 3212);
            }
        }
    }
}
