using System;
using System.Collections.Generic;
using System.Data;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class ExchangeFileWriter
    {
        /// <summary>
        /// The price list step of RunBrandExchange: the brand's price lists written to one exchange
        /// file (CreateBrandListino) for the caller to load; its tables (price lists, prices,
        /// staging) arrive already stored by the article step. importResult is 2, logged, when the
        /// file can't be written; the list is empty when the brand has no price list.
        /// </summary>
        internal List<string> ImportArticlesExcel(DataTable listini, DataTable prezzi, DataTable appoggio, Brand brand, Guid? threadId, ref int importResult)
        {
            var paths = new List<string>();
            try
            {
                using (var context = new IQuoteContext(threadId))
                {
                    string path = CreateBrandListino(brand, false, new DataExchange(DataExchangeType.PriceList), context, brand.Descrizione);
                    if (path != null)
                        paths.Add(path);
                }
            }
            catch (Exception ex)
            {
                importResult = 2;
                new DataExchangeWriteLog(threadId) { ProcessName = "ImportArticlesExcel " + brand.Descrizione, ErrorMessage = ex.Message }.WriteLogEntry();
            }
            return paths;
        }
    }
}
