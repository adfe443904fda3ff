using System;
using System.Collections.Generic;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Names under which the importers call the library file routines of this class.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal string GetLanguageDescription(string folder, IQuoteContext db) => GetLanguageDescription2(folder, db);
        internal virtual void CheckFilePictures(List<string> listFrom, ref List<string> listTo, string BrandPath, Brand brand, ref List<string> filesMd5, Guid? idServer)
            => CopyLibraryFiles(listFrom, ref listTo, BrandPath, brand, ref filesMd5, idServer);
    }
}
