/*
 * Declares three enums: the kinds of data exchanged, the operation applied during an exchange, and
 * the kinds of update file.
 */
namespace velsaVex.DataExchange
{
    public enum DataExchangeType
    {
        /// <summary>
        /// Article has value 0, so an unset DataExchangeType field reads as Article.
        /// </summary>
        Article,
        PriceList,
        Navigation,
        Offer,
        Brand,
        Statistic,
        Account,
        Configuration,
        /// <summary>
        /// The lowercase full keeps value 8. Because OffertaTestata shares Offer's value 3, turning
        /// 3 back into a name may give either one.
        /// </summary>
        full,
        CategoryCentroRicambio,
        /// <summary>A library category written by the library import tool.</summary>
        Tartufo_Json,
        /// <summary>The offer export's name for Offer.</summary>
        OffertaTestata = Offer
    }

    public enum DataExchangeOperation
    {
        UpdateAdd,
        UpdateAddHideByBrand,
        ClearAddByBrand,
        ClearAddByNavigation,
        ClearAddByPricelist,
        ClearAdd,
        Add
    }

    public enum TipoFileAggiornamento
    {
        SoftwareBackOffice,
        SoftwareClient,
        SoftwareCAD,
        FileBrand,
        FileListino,
        File,
        SoftwareLiveUpdate,
        SoftwareCAD_OEM,
        SoftwareRevit,
        Alert
    }

}
