/*
 * Loads one offer header by its id through the controller's database context, and in the same
 * query loads the linked lookup records and each one's Descrizione, so callers can read them
 * straight away. It returns the matching header, or null when no row has that id. Any exception is
 * logged under a fixed error code and also returns null, so a null result covers both cases.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;
using velsaVex;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        internal Models.OffertaTestata GetOffertaTestataById(Guid pOffertaId)
        {
            try
            {
                // Each Include path loads a navigation property and its Descrizione as part of
                // this one query; removing a path means that description is no longer loaded here.
                // The Where and FirstOrDefault run in the same query and give null when no header
                // matches.
                Models.OffertaTestata _Testata = db.OfferteTestata
                    .Include(x => x.StatoOffertaDescr_Informazione.Descrizione)
                    .Include(x => x.DefAlimentazione_Informazione.Descrizione)
                    .Include(x => x.DefConsegna_Informazione.Descrizione)
                    .Include(x => x.DefGaranzia_Informazione.Descrizione)
                    .Include(x => x.DefImballo_Informazione.Descrizione)
                    .Include(x => x.DefInstallazione_Informazione.Descrizione)
                    .Include(x => x.DefLavoroRichiesto_Informazione.Descrizione)
                    .Include(x => x.DefOneriBancari_Informazione.Descrizione)
                    .Include(x => x.DefPagamento_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz1_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz1_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz2_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz2_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz3_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz3_Informazione.Descrizione)
                    .Include(x => x.DefPersonalizz4_InfoEtichetta.Descrizione)
                    .Include(x => x.DefPersonalizz4_Informazione.Descrizione)
                    .Include(x => x.DefPorto_Informazione.Descrizione)
                    .Include(x => x.DefResa_Informazione.Descrizione)
                    .Include(x => x.DefRicambistica_Informazione.Descrizione)
                    .Include(x => x.DefSupervisione_Informazione.Descrizione)
                    .Include(x => x.DefTipoCliente1_Informazione.Descrizione)
                    .Include(x => x.DefTipoCliente2_Informazione.Descrizione)
                    .Include(x => x.DefTipoPrezzo_Informazione.Descrizione)
                    .Include(x => x.DefTrasporto_Informazione.Descrizione)
                    .Include(x => x.Defvalidita_Informazione.Descrizione)
                    .Include(x => x.DefCommerciale_Informazione.Descrizione)
                    .Include(x => x.DefOperatore_Informazione.Descrizione)

                    .Where(x => x.Id == pOffertaId).FirstOrDefault();

                // Holds null when the id matched no row, so callers must check for null before
                // using the header.
                return _Testata;
            }
            catch (Exception ex)
            {
                (new DataExchangeWriteLog() { ErrorID = 3086, ErrorMessage = ex.Message}).LogException();
                // Only the exception message is written to the log, together with error code 3086,
                // before null is returned.
                return null;
            }
        }

    }
}
