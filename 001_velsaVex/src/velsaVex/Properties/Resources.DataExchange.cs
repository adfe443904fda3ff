namespace velsaVex.Properties
{
    /// <summary>
    /// File and table names of the price list import (RunDataExchange): the two tab-separated
    /// files a brand delivers in ManagedData and the tables LoadDataTable reads from them (a table
    /// is named by its file), and the staging table SytavioDataExchangeController.BuildStagingTable
    /// builds when no override file is given.
    /// </summary>
    internal static partial class Resources
    {
        internal const string Images = "Images.txt";
        internal const string __Images = "__Images.txt";
        internal const string IncomingTableProduct = "Images";
        internal const string IncomingTableCategory = "__Images";
        internal static string IncomingTableImages => ResourceStrings.StringTable.GetParameterName(998378);
    }
}
