namespace velsaVex.Controllers
{
    public partial class OffertaTestataController
    {
        /// <summary>The CRM key the user searched by; with Trim, without the blanks around it.</summary>
        private static string GetKey(string searchKey, bool Trim)
        {
            return Trim ? searchKey?.Trim() : searchKey;
        }

        /// <summary>Exchange rate from a price list's currency unit to the offer's (Dividi).</summary>
        private static double CurrencyConvert(double rapportoListino, double rapportoOfferta)
        {
            return Dividi(rapportoListino, rapportoOfferta);
        }
    }
}
