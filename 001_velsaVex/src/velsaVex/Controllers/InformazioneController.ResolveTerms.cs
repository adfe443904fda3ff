using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
	{
        /// <summary>
        /// Each Resolve method below follows this pattern for its own text field and linked record.
        /// </summary>
        private void ResolveSupervisione(OffertaTestata rowsToReturn)
        {
            // Falls back to DescrizioneBase both when no translation is found and when the one
            // found has a null Descrizione. Only the lookup result is null-guarded, so the linked
            // record, its Descrizione and RifLanguage must all be non-null here.
            rowsToReturn.DefSupervisione = ValoreLocalizzatoDescrizioneController.FindDescrizione(rowsToReturn.DefSupervisione_Informazione.Descrizione.Id, rowsToReturn.RifLanguage.Id, false, true, db)?.Descrizione ?? rowsToReturn.DefSupervisione_Informazione.Descrizione.DescrizioneBase;
            // Must stay after the lookup above, which reads this record.
            rowsToReturn.DefSupervisione_Informazione = null;
        }

        private void ResolveLavoroRichiesto(OffertaTestata rowsToReturn)
        {
            rowsToReturn.DefLavoroRichiesto = ValoreLocalizzatoDescrizioneController.FindDescrizione(rowsToReturn.DefLavoroRichiesto_Informazione.Descrizione.Id, rowsToReturn.RifLanguage.Id, false, true, db)?.Descrizione ?? rowsToReturn.DefLavoroRichiesto_Informazione.Descrizione.DescrizioneBase;
            rowsToReturn.DefLavoroRichiesto_Informazione = null;
        }

        private void ResolveTipoPrezzo(OffertaTestata rowsToReturn)
        {
            rowsToReturn.DefTipoPrezzo = ValoreLocalizzatoDescrizioneController.FindDescrizione(rowsToReturn.DefTipoPrezzo_Informazione.Descrizione.Id, rowsToReturn.RifLanguage.Id, false, true, db)?.Descrizione ?? rowsToReturn.DefTipoPrezzo_Informazione.Descrizione.DescrizioneBase;
            rowsToReturn.DefTipoPrezzo_Informazione = null;
        }

        private void ResolveTrasporto(OffertaTestata rowsToReturn)
        {
            rowsToReturn.DefTrasporto = ValoreLocalizzatoDescrizioneController.FindDescrizione(rowsToReturn.DefTrasporto_Informazione.Descrizione.Id, rowsToReturn.RifLanguage.Id, false, true, db)?.Descrizione ?? rowsToReturn.DefTrasporto_Informazione.Descrizione.DescrizioneBase;
            rowsToReturn.DefTrasporto_Informazione = null;
        }

        private void ResolveValidita(OffertaTestata rowsToReturn)
        {
            rowsToReturn.Defvalidita = ValoreLocalizzatoDescrizioneController.FindDescrizione(rowsToReturn.Defvalidita_Informazione.Descrizione.Id, rowsToReturn.RifLanguage.Id, false, true, db)?.Descrizione ?? rowsToReturn.Defvalidita_Informazione.Descrizione.DescrizioneBase;
            rowsToReturn.Defvalidita_Informazione = null;
        }
    }
}
