/*
 * Lists four description kinds; DescrizioneBreve is 0 and the default.
 */
namespace velsaVex.DataExchange.Lapis
{
    public enum TipoDescrizione
    {
        DescrizioneBreve,
        DescrizioneLunga,
        SchedaTecnica,
        Navigazione
    }
}
