/*
 * Resolves localized text for offer data. Each Localize method takes the Descrizione linked
 * through an Informazione navigation property and looks up its translation for the owning offer's
 * language, using ValoreLocalizzatoDescrizioneController.FindDescrizione with the controller's db.
 * It writes the result into a plain string field, or DescrizioneBase when the lookup yields
 * nothing, and then sets the navigation property to null. The static predicates read an
 * Informazione's nullable flags and its Descrizione link, treating a missing flag as false.
 */
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        /// <summary>
        /// Visible is nullable, and GetValueOrDefault maps null to false, so an Informazione with
        /// no stored value counts as not visible.
        /// </summary>
        private static bool IsVisible(Informazione i)
        {
            return i.Visible.GetValueOrDefault();
        }

        /// <summary>
        /// Uses the same null-to-false rule as IsVisible: only an explicit true marks the record as
        /// hidden for the tenant.
        /// </summary>
        private static bool IsHiddenForTenant(Informazione i)
        {
            return i.HiddenForTenant.GetValueOrDefault();
        }

        /// <summary>
        /// Checks only the reference, not whether the linked record has a DescrizioneBase value.
        /// </summary>
        private static bool IsDescrizioneMissing(Informazione i)
        {
            return i.Descrizione == null;
        }

        /// <summary>
        /// Dereferences Descrizione directly, so a null link throws NullReferenceException;
        /// IsDescrizioneMissing is the check to run first.
        /// </summary>
        private static string GetDescrizioneBase(Informazione i)
        {
            return i.Descrizione.DescrizioneBase;
        }

        // Dalla QUOTAZIONE:
        private void LocalizeCostoDescrizione(CostoAggiuntivo r)
        {
            // The language comes from the cost's Offerta, so Descrizione_Informazione, its
            // Descrizione, Offerta and Offerta.RifLanguage must all be loaded, or this line
            // throws. The ?. and ?? together fall back to DescrizioneBase both when no match is
            // returned and when the match has a null Descrizione. For example, a match whose
            // Descrizione is "X" sets "X", while no match sets the base text.
            r.Descrizione = ValoreLocalizzatoDescrizioneController.FindDescrizione(r.Descrizione_Informazione.Descrizione.Id, r.Offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? r.Descrizione_Informazione.Descrizione.DescrizioneBase;
            // The navigation is cleared only after the lookup above has read it. Calling the
            // method a second time on the same object would then dereference a null navigation and
            // throw.
            r.Descrizione_Informazione = null;
        }

        // Dalle RIGHE:
        private void LocalizeDescrizBreve(OffertaRiga r)
        {
            // For a row, the language is reached through RifIdOfferta rather than an Offerta
            // property, so RifIdOfferta.RifLanguage must be loaded along with
            // DescrizBreve_Informazione.Descrizione.
            r.DescrizBreve = ValoreLocalizzatoDescrizioneController.FindDescrizione(r.DescrizBreve_Informazione.Descrizione.Id, r.RifIdOfferta.RifLanguage.Id, false, true, db)?.Descrizione ?? r.DescrizBreve_Informazione.Descrizione.DescrizioneBase; // ovunque viene utilizzato il campo RIGHE.DescrizBreve viene utilizzato questo campo
            // From here on the row holds only the resolved DescrizBreve text, not the linked
            // Informazione.
            r.DescrizBreve_Informazione = null;
            r.DescrizBreve_Informazione_Id = r.DescrizBreve_Informazione?.Id;
        }

        // Dalla TESTATA:
        private void LocalizeDefAlimentazione(OffertaTestata offerta)
        {
            // The header fields all follow one pattern. Each reads the navigation's Descrizione Id
            // and the header's RifLanguage Id, takes the translated text or DescrizioneBase, and
            // then nulls the navigation. None of them checks for null, so each navigation used
            // must be loaded before its method is called.
            offerta.DefAlimentazione = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefAlimentazione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefAlimentazione_Informazione.Descrizione.DescrizioneBase;
            // Nulling must come after the assignment; swapping the two lines would make the lookup
            // dereference null and throw.
            offerta.DefAlimentazione_Informazione = null;
        }

        private void LocalizeDefConsegna(OffertaTestata offerta)
        {
            offerta.DefConsegna = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefConsegna_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefConsegna_Informazione.Descrizione.DescrizioneBase;
            offerta.DefConsegna_Informazione = null;
        }

        private void LocalizeDefConsulente(OffertaTestata offerta)
        {
            offerta.DefConsulente = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefConsulente_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefConsulente_Informazione.Descrizione.DescrizioneBase;
            offerta.DefConsulente_Informazione = null;
        }

        private void LocalizeStatoOffertaDescr(OffertaTestata offerta)
        {
            // The offer state label is resolved the same way as the Def fields, so it follows the
            // offer's language rather than a fixed one.
            offerta.StatoOffertaDescr = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.StatoOffertaDescr_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.StatoOffertaDescr_Informazione.Descrizione.DescrizioneBase;
            offerta.StatoOffertaDescr_Informazione = null;
        }

        private void LocalizeDefGaranzia(OffertaTestata offerta)
        {
            offerta.DefGaranzia = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefGaranzia_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefGaranzia_Informazione.Descrizione.DescrizioneBase;
            offerta.DefGaranzia_Informazione = null;
        }

        private void LocalizeDefImballo(OffertaTestata offerta)
        {
            offerta.DefImballo = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefImballo_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefImballo_Informazione.Descrizione.DescrizioneBase;
            offerta.DefImballo_Informazione = null;
        }

        private void LocalizeDefInstallazione(OffertaTestata offerta)
        {
            offerta.DefInstallazione = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefInstallazione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefInstallazione_Informazione.Descrizione.DescrizioneBase;
            offerta.DefInstallazione_Informazione = null;
        }

        private void LocalizeDefOneriBancari(OffertaTestata offerta)
        {
            // Like the others, this assigns the fallback only through ??, so a header whose base
            // text is null ends up with a null DefOneriBancari when no translation exists.
            offerta.DefOneriBancari = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefOneriBancari_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefOneriBancari_Informazione.Descrizione.DescrizioneBase;
            offerta.DefOneriBancari_Informazione = null;
        }

        private void LocalizeDefOperatore(OffertaTestata offerta)
        {
            offerta.DefOperatore = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefOperatore_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefOperatore_Informazione.Descrizione.DescrizioneBase;
            offerta.DefOperatore_Informazione = null;
        }

        private void LocalizeDefPagamento(OffertaTestata offerta)
        {
            offerta.DefPagamento = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPagamento_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPagamento_Informazione.Descrizione.DescrizioneBase;
            offerta.DefPagamento_Informazione = null;
        }

        private void LocalizeDefPersonalizz1(OffertaTestata offerta)
        {
            // Each of the four custom fields has its own method and navigation, so localizing one
            // leaves the other three and their navigations untouched.
            offerta.DefPersonalizz1 = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz1_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz1_Informazione.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz1_Informazione = null;
        }

        private void LocalizeDefPersonalizz2(OffertaTestata offerta)
        {
            offerta.DefPersonalizz2 = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz2_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz2_Informazione.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz2_Informazione = null;
        }

        private void LocalizeDefPersonalizz3(OffertaTestata offerta)
        {
            offerta.DefPersonalizz3 = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz3_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz3_Informazione.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz3_Informazione = null;
        }

        private void LocalizeDefPersonalizz4(OffertaTestata offerta)
        {
            offerta.DefPersonalizz4 = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz4_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz4_Informazione.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz4_Informazione = null;
        }

        private void LocalizeDefPersonalizz1Etichetta(OffertaTestata offerta)
        {
            // The label variants read _InfoEtichetta instead of _Informazione and write to the
            // _Etichetta field. A custom field's value and its label are therefore localized
            // independently, and each needs its own navigation loaded.
            offerta.DefPersonalizz1_Etichetta = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz1_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz1_InfoEtichetta.Descrizione.DescrizioneBase;
            // Clears only the label navigation; the DefPersonalizz1_Informazione value navigation
            // is handled by LocalizeDefPersonalizz1.
            offerta.DefPersonalizz1_InfoEtichetta = null;
        }

        private void LocalizeDefPersonalizz2Etichetta(OffertaTestata offerta)
        {
            offerta.DefPersonalizz2_Etichetta = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz2_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz2_InfoEtichetta.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz2_InfoEtichetta = null;
        }

        private void LocalizeDefPersonalizz3Etichetta(OffertaTestata offerta)
        {
            offerta.DefPersonalizz3_Etichetta = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz3_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz3_InfoEtichetta.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz3_InfoEtichetta = null;
        }

        private void LocalizeDefPersonalizz4Etichetta(OffertaTestata offerta)
        {
            offerta.DefPersonalizz4_Etichetta = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz4_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPersonalizz4_InfoEtichetta.Descrizione.DescrizioneBase;
            offerta.DefPersonalizz4_InfoEtichetta = null;
        }

        private void LocalizeDefPorto(OffertaTestata offerta)
        {
            // All of these look up by the header's RifLanguage, so every field on one header
            // resolves to the same language.
            offerta.DefPorto = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPorto_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefPorto_Informazione.Descrizione.DescrizioneBase;
            offerta.DefPorto_Informazione = null;
        }

        private void LocalizeDefResa(OffertaTestata offerta)
        {
            offerta.DefResa = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefResa_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefResa_Informazione.Descrizione.DescrizioneBase;
            offerta.DefResa_Informazione = null;
        }

        private void LocalizeDefCommerciale(OffertaTestata offerta)
        {
            offerta.DefCommerciale = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefCommerciale_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefCommerciale_Informazione.Descrizione.DescrizioneBase;
            offerta.DefCommerciale_Informazione = null;
        }

        private void LocalizeDefRicambistica(OffertaTestata offerta)
        {
            // This is the same pattern as the fields above. A caller must not invoke it when
            // DefRicambistica_Informazione or its Descrizione is null, because nothing here guards
            // against that.
            offerta.DefRicambistica = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefRicambistica_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, db)?.Descrizione ?? offerta.DefRicambistica_Informazione.Descrizione.DescrizioneBase;
            offerta.DefRicambistica_Informazione = null;
        }
    }
}
