/*
 * Holds the column names used to read and write data-exchange tables, grouped into item fields,
 * product name and description columns, product attributes, product categories and price-list
 * columns. The constants are compile-time strings. The private columnMappings list is built per
 * controller instance from resource lookups. Several groups reuse the same literal, so the group a
 * constant belongs to does not make its value unique.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange.Jalrotro
{
    public partial class JalrotroDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Each entry pairs one name with a list of names, and every string comes from
        /// ResourceStrings.StringTable.GetParameterName at construction. The first entry has three
        /// associated names and the second has one.
        /// </summary>
        private readonly List<Tuple<string, List<string>>> columnMappings = new List<Tuple<string, List<string>>>
        {
            new Tuple<string, List<string>>(ResourceStrings.StringTable.GetParameterName(1053796), new List<string> { ResourceStrings.StringTable.GetParameterName(929709), ResourceStrings.StringTable.GetParameterName(918220), ResourceStrings.StringTable.GetParameterName(1026816) }),
            new Tuple<string, List<string>>(ResourceStrings.StringTable.GetParameterName(1053603), new List<string> { ResourceStrings.StringTable.GetParameterName(918209) })
        };

        #region Fields Mapping

        /// <summary>
        /// Item columns are all lower-case, and the item image column carries a numeric suffix as
        /// part of its fixed name.
        /// </summary>
        internal const string ItemIdColumn = "id";
        internal const string EanColumn = "ean";
        internal const string ItemNetWeightColumn = "itemnetweight";
        internal const string ItemWidthColumn = "itemwidth";
        internal const string ItemHeightColumn = "itemheight";
        internal const string ItemLengthColumn = "itemlength";
        internal const string ProductGasPressureColumn = "productgaspressure";
        internal const string ProductGasPowerColumn = "productgaspower";
        internal const string ItemInputPowerColumn = "iteminputpower";
        internal const string ItemGrossWeightColumn = "itemgrossweight";
        internal const string ItemPackagingWidthColumn = "itempackagingwidth";
        internal const string ItemPackagingHeightColumn = "itempackagingheight";
        internal const string ItemPackagingDepthColumn = "itempackagingdepth";
        internal const string ProductVoltageColumn = "productvoltage";
        internal const string ProductBrandColumn = "productbrand";
        internal const string ItemImageColumn = "item_image_1";

        #endregion

        #region DataExchange Limk

        /// <summary>
        /// This has the same value "id" as ItemIdColumn, CategoryIdColumn and PriceIdColumn. Code
        /// keyed on the string cannot tell these groups apart.
        /// </summary>
        internal const string ProductIdColumn = "id";
        /// <summary>
        /// These format strings take one argument through string.Format. For example,
        /// string.Format(ProductNameFormat, 1) yields "productname_1".
        /// </summary>
        internal const string ProductNameFormat = "productname_{0}";
        internal const string ProductDescriptionFormat = "productdescription_{0}";

        #endregion

        #region ProductAttributes


        /// <summary>
        /// Attribute columns use capitalised names with underscores, unlike the lower-case item
        /// columns. A lookup that compares case-sensitively must match this exact casing.
        /// </summary>
        internal const string CategoryIdColumn = "id";
        internal const string AnnotationsColumn = "Annotations";
        internal const string ConsumptionColumn = "Consumption";
        internal const string DiameterColumn = "Diameter";
        internal const string ElectricalCurrentColumn = "Electrical_Current";
        internal const string FamilyColumn = "Family";
        internal const string FlowColumn = "Flow";
        internal const string FrequencyColumn = "Frequency";
        internal const string HeavyColumn = "Heavy";
        internal const string HeightColumn = "Height";
        internal const string MaxPressureColumn = "Max_Pressure";
        internal const string MinimumPressureColumn = "Minimum_Pressure";
        internal const string NominalPressureColumn = "Nominal_Pressure";
        internal const string PhaseColumn = "Phase";
        /// <summary>
        /// This holds the same text as ItemInputPowerColumn, and the next constant matches
        /// ProductGasPowerColumn, so these columns share names with the item group.
        /// </summary>
        internal const string ItemInputPowerSecondColumn = "iteminputpower";
        internal const string ProductGasPowerSecondColumn = "productgaspower";
        internal const string PressureLossColumn = "Pressure_Loss";
        internal const string RatedPressureColumn = "Rated_Pressure";
        internal const string TemperatureColumn = "Temperature";
        internal const string TypeColumn = "Type";

        #endregion

        #region Product categories

        internal const string PriceIdColumn = "id";
        /// <summary>
        /// Both category formats take one argument. For example, formatting with 2 gives
        /// "productcat1_2" and "productcat2_2".
        /// </summary>
        internal const string ProductCategory1Format = "productcat1_{0}";
        internal const string ProductCategory2Format = "productcat2_{0}";

        #endregion

        #region Price LIst

        internal const string DescriptionColumn = "Description";
        /// <summary>
        /// This has the same value "Type" as TypeColumn in the attribute group.
        /// </summary>
        internal const string PriceTypeColumn = "Type";
        /// <summary>
        /// Price-list column names contain spaces, so they must be matched literally, spaces
        /// included.
        /// </summary>
        internal const string ExpireDateColumn = "Expire date";
        internal const string CurrencyColumn = "Currency";
        internal const string ClassColumn = "Class";
        internal const string PriceListDescriptionColumn = "Price List Description";
        internal const string ItemCodeColumn = "Item Code";
        internal const string PriceColumn = "Price";

        #endregion
    }
}
