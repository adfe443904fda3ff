using System;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Names under which ImportData and InternalImportCustomBrand call the brand pipelines.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal int ImportBrandExchange2(Brand brand, IQuoteContext db, Guid? threadId) => ImportBrandExchange(brand, db, threadId);
        internal int RunParentBrandExchange(Brand brand, IQuoteContext db, Guid? threadId) => RunBrandExchange(brand, db, threadId);
        internal int ImportBrandData(Brand brand, IQuoteContext db, Guid? threadId) => ImportBrandData2(brand, db, threadId);
        internal int ExportBrandPackage(Brand brand, IQuoteContext db, Guid? threadId) => ExportBrandData2(brand, db, threadId);
        internal int ImportBrandFiles2(Brand brand, IQuoteContext db, Guid? threadId) => ImportBrandFiles(brand, db, threadId);
        internal int ImportBrand(Brand brand, IQuoteContext db, Guid? threadId) => ProcessBrandExchange2(brand, db, threadId);
    }
}
