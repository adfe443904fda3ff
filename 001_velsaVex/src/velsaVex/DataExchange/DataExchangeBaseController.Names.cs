using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Names under which the importers call the value conversions of this class.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal double StringToDouble(string value) => ParseDouble(value);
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

        internal System.Data.DataTable ReadTextData(string path) => LoadDataTable(path);

        internal string GetLanguageDescription(string id, DAL.IQuoteContext db) => GetLanguageDescription2(id, db);

        /// <summary>The licence of the group the user works under: the one that expires last.</summary>
        internal LicenseUser GetLicenzaAssegnataUtente(System.Collections.Generic.List<LicenseUser> licenze) => SelectLatestLicenseUser(licenze);
        internal LicenseUser GetLicenseUser(System.Collections.Generic.List<LicenseUser> licenze) => SelectLatestLicenseUser(licenze);

        /// <summary>The applications the licences grant, as one TipoSoftware flag value.</summary>
        internal int GetEnumApplicazione(System.Collections.Generic.List<LicenseUser> licenze) => ComputeLicenseMask(licenze);
    }
}
