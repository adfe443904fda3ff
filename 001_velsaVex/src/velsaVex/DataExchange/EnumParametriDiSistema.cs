/*
 * Holds system parameter names as string constants. Each constant's value is the same text as its
 * identifier, so code that reads a parameter by this constant uses exactly that name.
 */
namespace velsaVex.Enums
{
    /// <summary>Names of the system parameters read by the live update routes.</summary>
    public static class EnumParametriDiSistema
    {
        public const string DataExchange_WebApiUrlDownload = "DataExchange_WebApiUrlDownload";
        public const string DataExchange_ChiaveDiAutenticazioneSiDati = "DataExchange_ChiaveDiAutenticazioneSiDati";
        public const string ServerDellAzienda = "ServerDellAzienda";
        public const string ServerDownloadAggiornamenti = "ServerDownloadAggiornamenti";
        public const string ServerExportPerAggiornamentoiQuote = "ServerExportPerAggiornamentoiQuote";
    }
}
