/*
 * Lists five startup applications; iQuoteWin is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum ApplicazioneAvvio
    {
        iQuoteWin,
        iQuoteCadApp,
        iQuoteCadOEM,
        iQuoteLiveUpdate,
        iQuoteRevit
    }
}
