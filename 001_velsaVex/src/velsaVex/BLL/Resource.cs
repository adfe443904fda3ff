using velsaVex.Models;

namespace velsaVex.Resources
{
    /// <summary>
    /// Texts the price-list data source writes into its rows: the list type's name, the culture that gets the
    /// day-first date and the two date patterns.
    /// </summary>
    internal static class Resource
    {
        internal static string ilcosto => TipoListino.Costo.ToString();
        internal static string ilstandard => TipoListino.Standard.ToString();
        internal const string culturaItalian = "it-IT";
        internal const string dd__MM_yyyyHH__mm = "{0:dd/MM/yyyy HH:mm}";
        internal const string MM__dd_yyyyHH__mm = "{0:MM/dd/yyyy HH:mm}";
    }
}
