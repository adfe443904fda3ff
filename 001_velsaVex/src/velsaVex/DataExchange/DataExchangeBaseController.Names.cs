using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Names under which the importers call the value conversions of this class.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal double StringToDouble(string value) => ParseDouble(value);
        internal double ced32dec2b5f8bc1c72daa51bd86eca9b(string value) => ParseDouble(value);
        internal double ConvertiDimensionale(string value) => ParseDouble(value);
        internal double DoubleConvert(string value) => ParseDouble(value);
        internal double ToNumber(string value) => ParseDouble(value);
        internal double ParseNumber(string value) => ParseDouble(value);
        internal double ConvertToDouble(string value) => ParseDouble(value);
        internal byte StringToByte(string value) => ParseByte(value);

        /// <summary>The log the controller's steps are written to (Write(string)).</summary>
        internal DataExchangeWriteLog WriteLog => new DataExchangeWriteLog();

        internal bool LoadTipiAllacciamento(DAL.IQuoteContext db) => TryImportConnectionTypes(db);

        internal ValoreLocalizzato AddValoreLocalizzato(string defaultValue) => CreateValoreLocalizzato(defaultValue);
        internal ValoreLocalizzato ToLocalizedValue(string defaultValue) => CreateValoreLocalizzato(defaultValue);
        internal ValoreLocalizzato GetValoreLocalizzato(string defaultValue) => CreateValoreLocalizzato(defaultValue);
    }
}
