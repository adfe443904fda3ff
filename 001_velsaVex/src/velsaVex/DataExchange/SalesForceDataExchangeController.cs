using System;
using System.Collections.Generic;
using System.Globalization;

namespace velsaVex.DataExchange
{
    public partial class SalesForceDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Country as the CRM and the offer files give it (English name, ISO 3166 alpha-3 or alpha-2
        /// code, any case) to the ISO 3166 alpha-2 code the Countries table holds.
        /// </summary>
        internal static readonly Dictionary<string, string> countryConversion = BuildCountryConversion();

        private static Dictionary<string, string> BuildCountryConversion()
        {
            var conversion = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                conversion[region.EnglishName] = region.TwoLetterISORegionName;
                conversion[region.ThreeLetterISORegionName] = region.TwoLetterISORegionName;
                conversion[region.TwoLetterISORegionName] = region.TwoLetterISORegionName;
            }
            return conversion;
        }
    }
}
