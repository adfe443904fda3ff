/*
 * Lists the outcomes of a license check, numbered 0 to 16.
 */
namespace velsaVex.Enums
{
    public enum LicenseResult
    {
        /// <summary>
        /// Ok is 0, so an uninitialised LicenseResult reads as success, not as a failure.
        /// </summary>
        Ok,
        LicenzaNonValida,
        VersioniIncompatibili,
        LicenzaScaduta,
        LicenzaBloccata,
        LicenzaInesistente,
        LicenzaInGracePeriod,
        LicenzaInGracePeriodOffline,
        ApplicazioneNonSupportata,
        ChiaveNonInserita,
        ClientServerNonCompatibili,
        EulaDeclined,
        UtenteNonTrovato,
        CredenzialiNonValide,
        ServerNonRaggiungibile,
        ServerCentraleNonRaggiungibile,
        PasswordDebole
    }
}
