using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Windows.Forms;

namespace velsaVex.Controllers
{
	/// <summary>
	/// Controller per il recupero e la gestione delle Navigazioni tramite API REST.
	/// Fornisce endpoint HTTP per operazioni CRUD sulle entità di navigazione utilizzate nel sistema iQuote.
	/// La classe eredita tutte le operazioni base da ControllerBase&lt;Navigazione&gt;.
	/// <para><strong>Route Base:</strong> api/Navigazione</para>
	/// </summary>
	/// <remarks>
	/// Le API REST disponibili includono:
	/// - GET: Lista tutte le Navigazioni
	/// - GET/{id}: Recupera una Navigazione specifica
	/// - PUT/{id}: Aggiorna completamente una Navigazione
	/// - DELETE/{id}: Elimina una Navigazione
	/// - POST: Crea una nuova Navigazione
	/// - PATCH/{id}: Aggiorna parzialmente una Navigazione
	/// </remarks>
	public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        /// <summary>
        /// API per la duplicazione della navigazione del preferito
        /// </summary>
        /// <param name="NavigazioneId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        [HttpGet()]
        [Route("api/Navigazione/DuplicaPreferito/{NavigazioneId}/{UserId}")]
        public Navigazione DuplicaPreferito(Guid NavigazioneId, Guid UserId)
        {
            try
            {
                var RadiceNavigazione = RadiceNavigazioneTemplate(GetCurrentContext()[nameof(GetCurrentContext)]);

                var lastNav = db.Navigazioni
                    .Include(e => e.Parent)
                    .Include(e => e.Next)
                    .Include(e => e.OffertaTestata)
                    .Include(e => e.RadiceNavigazione)
                    .Include(e => e.RadiceNavigazione)
                    .Where(e => e.RadiceNavigazione.Id == RadiceNavigazione.Id
                        && e.Next == null)
                    .FirstOrDefault();

                Navigazione actualNavigazione = db.Navigazioni
                    .Include(e => e.Parent)
                    .Include(e => e.Next)
                    .Include(e => e.OffertaTestata)
                    .Include(e => e.RadiceNavigazione)
                    .Include(e => e.RadiceNavigazione)
                    .Where(e => e.Id == NavigazioneId)
                    .FirstOrDefault();

                if (actualNavigazione == null || actualNavigazione.OffertaTestata == null)
                {
                    return null;
                }

                OffertaTestataController offertaTestataController = new OffertaTestataController(db.CurrentTenant?.Descrizione);
                var offertaTestata = offertaTestataController.CreateOffer(UserId, null, actualNavigazione.OffertaTestata.Id, true, false, false, null, null, true, null, null);

                if(offertaTestata != null)
                {
                    Navigazione new_Attivo = new Navigazione()
                    {
                        Parent = null,
                        Next = null,
                    };

                    if (lastNav != null)
                        lastNav.Next = new_Attivo;

                    new_Attivo.OffertaTestata = offertaTestata;
                    new_Attivo.RadiceNavigazione = RadiceNavigazione;

                    this.PostNavigazione(new_Attivo.Id, new_Attivo);
                    if (new_Attivo.Id != Guid.Empty)
                    {
                        try
                        {
                            db.SaveChanges();
                            return new_Attivo;
                        }
                        catch
                        {
                            return null;
                        }
                    }
                }
                return null;
            }
            catch(Exception ex) 
            {
                DataExchangeWriteLog WriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 4357,
                    ErrorMessage = ex.Message,
                };
                WriteLog.WriteDataExchangeLog();
                return null;
            }
        }

        /// <summary>
        /// Ripara la navigazione del tree view.
        /// Se per un NavigazioneTestata ci sono dei next e parents null, riordina la struttura delle Navigazioni.
        /// </summary>
        /// <param name="NavigazioneTestataID">Id della NavigazioneTestata da riparare.</param>
        [HttpGet()]
        [Route("api/Navigazione/CorreggiNavigazione/{NavigazioneTestataID}")]
        public bool CorreggiNavigazione(Guid NavigazioneTestataID)
        {
            var nav = db.Navigazioni
                .Include(e => e.RadiceNavigazione)
                .Include(e => e.Parent)
                .Include(e => e.Next)
                .Where(e => e.RadiceNavigazione.Id == NavigazioneTestataID)
                .ToList();

            PostSort(nav, null);

            try
            {
                db.SaveChanges();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
