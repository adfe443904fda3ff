/*
 * String constants that the customer pages use as session keys and permission names, plus two
 * enums, ValuesToHide and StatoScadenza, with three members each. Every string here equals the
 * name of its constant.
 */
namespace velsaVex.Frontend
{
    /// <summary>Session keys of the customer pages.</summary>
    public static class UserPropertyValues
    {
        /// <summary>
        /// The values are literals, not nameof, so renaming a constant leaves the stored key
        /// unchanged.
        /// </summary>
        public const string ID_Utente = "ID_Utente";
        public const string IDFather = "IDFather";
        public const string PredefinedUserClientLayout = "PredefinedUserClientLayout";
        public const string configurazione_unita_di_misura = "configurazione_unita_di_misura";
    }

    /// <summary>Names of the permissions that limit what the web client shows.</summary>
    public static class ApplicationPermission
    {
        public const string WebClientMostraLayout = "WebClientMostraLayout";
        public const string WebClientTabellaPrezzi = "WebClientTabellaPrezzi";
        public const string WebClientBlockImportoTotaleOfferta = "WebClientBlockImportoTotaleOfferta";
        public const string WebClientBlockPrezzoUnitarioRiga = "WebClientBlockPrezzoUnitarioRiga";
        public const string WebClientBlockMargini = "WebClientBlockMargini";
    }

    public enum ValuesToHide
    {
        Costo,
        Vendita,
        Margine
    }

    public enum StatoScadenza
    {
        NessunaScadenza,
        InScadenza,
        Scaduta
    }
}
