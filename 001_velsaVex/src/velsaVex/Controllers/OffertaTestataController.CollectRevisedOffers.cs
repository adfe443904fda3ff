/*
 * Walks a chain of offer headers linked through checkout rows, appending each successor header to
 * a list supplied by the caller. For a header id it finds the checkout row keyed by that id, loads
 * the header whose archived checkout is that row, and fills in its properties. It then repeats the
 * same steps from that header's id. When showArchived is false, a header is added only if its
 * parent checkout is in the Revisionato state, but the walk still continues through it. Any
 * exception is logged and swallowed, so the caller keeps whatever was collected before the
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Data.Entity.Validation;
using Newtonsoft.Json.Linq;
using System.Security.Authentication;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {

        // Metodo ricorsivo che itera su tutte le revisioni alle quali discende la TestataOfferta
        private void CollectRevisedOffers(Guid testataOffertaId, ref List<OffertaTestata> ret, bool showArchived)
        {
            try
            {
                // The Include loads each row's parent checkout so that its Id can be read later
                // when archived headers are filtered out; only the first row found is used.
                var lastRigaCheckout = db.RigheCheckout.Include(x => x.CheckoutId).Where(x => x.Chiave == testataOffertaId).ToList();

                if (lastRigaCheckout.Count() > 0) //Se vuol dire che qualcun altro ha già fatto CheckOut
                {
                    var rigaCheckout = lastRigaCheckout.First();
                    if (rigaCheckout != null)
                    {
                        //Aggiungo alla lista di ritorno il record della testate che sto considerando
                        var testataOfferta = db.OfferteTestata
                            .Include(x => x.CurrentCheckout.CheckoutId.Utente)
                            .Include(x => x.ArchivedCheckout.CheckoutId.Utente)
                            .Include(x => x.AnaCliente)
                            .Include(x => x.AnaClienteIndirizzo)
                            .Include(x => x.RifLanguage)
                            .Include(x => x.AnaCliente)
                            .Include(x => x.PermessiUtente)
                            .Include(x => x.RifConfigurazioneUnitaMisura)
                            .Include(x => x.DefTipoCliente1_Informazione.Descrizione)
                            .Include(x => x.DefTipoCliente2_Informazione.Descrizione)
                            .Where(x => x.ArchivedCheckout.Id == rigaCheckout.Id).ToList();

                        // The matching header is the one whose ArchivedCheckout is this row, which
                        // is the next link in the chain; only the first match is followed.
                        if (testataOfferta.Count() > 0)
                        {
                            var r = testataOfferta.First();
                            r.Proprieta = CaricaProprietaTestata(r.Id);
                            if (r != null)
                            {
                                if (showArchived)
                                {
                                    ret.Add(r);
                                }
                                else
                                {
                                    // With showArchived false, the row's parent checkout decides
                                    // whether this header is added.
                                    var lastChk = db.Checkouts.Where(x => x.Id == rigaCheckout.CheckoutId.Id).ToList();
                                    if (lastChk.Count() > 0)
                                    {
                                        var chk = lastChk.First();
                                        if (chk != null)
                                        {

                                            if (chk.Stato == Stato.Revisionato)
                                            {
                                                ret.Add(r);
                                            }

                                        }
                                    }

                                }

                                // Recursion runs after the add, so the list is ordered outward
                                // from the starting id: with showArchived true, starting at A in a
                                // chain A→B→C gives [B, C]. The walk stops when no checkout row or
                                // no header is found.
                                CollectRevisedOffers(r.Id, ref ret, showArchived);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The fixed code 3164 is logged with the exception message. Nothing is rethrown,
                // so a partial list looks the same to the caller as a complete one.
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ErrorID = 3164,
                    ErrorMessage = ex.Message
                };

                log.writeErrorType();
            }
        }


    }

}
