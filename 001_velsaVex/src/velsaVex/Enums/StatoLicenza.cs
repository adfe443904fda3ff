/*
 * Lists four license states; Attiva is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum StatoLicenza
    {
        Attiva,
        GracePeriod,
        Scaduta,
        Bloccata
    }
}
