/*
 * Converts between brand description text and BrandName values in both directions; for the two
 * known brands the text round-trips, because matching lowercases the input before comparing it.
 */
namespace velsaVex.Models
{
    using System.Xml.Serialization;

    public static class BrandNameExtensions
    {
        public static BrandName FromBrandDescription(this string brandDescription)
        {
            // A null description stays null here and falls to the default case, giving
            // BrandName.Unknown rather than throwing.
            var brandNameValue = brandDescription?.ToLower();
            switch (brandNameValue)
            {
                case "sytavio professional":
                    return BrandName.SytavioProfessional;
                case "dranetro professional":
                    return BrandName.Dranetro;
                default:
                    return BrandName.Unknown;
            }
        }

        public static string ToBrandDescritpion(this BrandName brandName)
        {
            switch (brandName)
            {
                case BrandName.SytavioProfessional:
                    return "Sytavio Professional";
                case BrandName.Dranetro:
                    return "Dranetro Professional";
                // Unknown and any other unlisted value give null.
                default:
                    return null;
            }
        }
    }
}
