/*
 * Lists live-update results, numbered 0 to 8.
 */
namespace velsaVex.Enums
{
    public enum TipoErroreLiveUpdate
    {
        /// <summary>
        /// Ok is 0, so an unset TipoErroreLiveUpdate reads as no error.
        /// </summary>
        Ok,
        ServerIrraggiungibile,
        BrandConStessoNome,
        StessoListinoAssociatoStessoBrand,
        LicenzaNonAbilitata,
        ErroreOttenimentoAggiornamenti,
        FrameworkWarning462,
        ServizioNonAggiornato,
        ServizioNonInstallato,
    }
}
