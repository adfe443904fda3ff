/*
 * Lists three request outcomes; Accettato is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum StatoRichiesta
    {
        Accettato,
        Rifiutato,
        RifiutatoNonRisposto
    }
}
