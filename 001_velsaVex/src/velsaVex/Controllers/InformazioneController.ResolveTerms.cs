/*
 * Turns linked information records on an offer header into plain text in the offer's language.
 * Each resolver looks up a localized description by the record's description id and the offer's
 * RifLanguage id through FindDescrizione with the controller's db. When that lookup returns null,
 * it uses the record's DescrizioneBase instead, stores the text in the matching Def field and then
 * clears the link.
 */
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
	{
        /// <summary>
        /// DefSupervisione_Informazione, its Descrizione and RifLanguage must all be set, or this
        /// throws.
        /// </summary>
        private void ResolveSupervisione(OffertaTestata offerta)
        {
            offerta.DefSupervisione = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefSupervisione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefSupervisione_Informazione.Descrizione.DescrizioneBase;
            // The link is cleared only after its text is read, so calling this twice on one offer
            // throws.
            offerta.DefSupervisione_Informazione = null;
        }

        private void ResolveLavoroRichiesto(OffertaTestata offerta)
        {
            offerta.DefLavoroRichiesto = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefLavoroRichiesto_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefLavoroRichiesto_Informazione.Descrizione.DescrizioneBase;
            offerta.DefLavoroRichiesto_Informazione = null;
        }

        /// <summary>
        /// Like the other resolvers, each call needs a set link and consumes it.
        /// </summary>
        private void ResolveTipoPrezzo(OffertaTestata offerta)
        {
            offerta.DefTipoPrezzo = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefTipoPrezzo_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefTipoPrezzo_Informazione.Descrizione.DescrizioneBase;
            offerta.DefTipoPrezzo_Informazione = null;
        }

        private void ResolveTrasporto(OffertaTestata offerta)
        {
            offerta.DefTrasporto = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefTrasporto_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefTrasporto_Informazione.Descrizione.DescrizioneBase;
            offerta.DefTrasporto_Informazione = null;
        }

        private void ResolveValidita(OffertaTestata offerta)
        {
            offerta.Defvalidita = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.Defvalidita_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.Defvalidita_Informazione.Descrizione.DescrizioneBase;
            offerta.Defvalidita_Informazione = null;
        }
    }
}
