/*
 * Holds the fixed column header texts for reading an iQuote file and a table that translates a set
 * of names into other names, each with a flag. The constants are plain literals. The table is
 * filled once from ArticleImport.StringTable lookups by number, so its actual text can only be
 * seen at run time. Nothing here reads a file or opens a session. The members are shared state for
 * the rest of this partial class.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Web.Http;

namespace velsaVex.DataExchange.iQuoteFile
{
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        #region Constants
        /// <summary>
        /// CodeHeader is lower-case "code" while most other headers are title case. Whether that
        /// matters depends on how a caller compares header text; only ColumnMap below is declared
        /// case-insensitive.
        /// </summary>
        internal const string CodeHeader = "code";
        internal const string ModelHeader = "Model";
        internal const string PncCodeHeader = "PNC code";
        internal const string WeightHeader = "Weight";
        internal const string VolumeHeader = "Volume";
        internal const string PackageVolumeHeader = "Package Volume";
        internal const string WidthHeader = "Width";
        internal const string HeightHeader = "Height";
        internal const string DepthHeader = "Depth";
        internal const string GasPowerHeader = "Gas Power";
        internal const string ElectricPowerHeader = "Electric Power";
        internal const string SteamPowerHeader = "Steam Power";
        internal const string RefrigerantPowerHeader = "Refrigerant Power";
        /// <summary>
        /// The Package* headers are separate constants from the plain Weight, Width, Height and
        /// Depth headers. A column titled "Package Width" therefore does not equal WidthHeader
        /// under any whole-string comparison.
        /// </summary>
        internal const string PackageWeightHeader = "Package Weight";
        internal const string PackageWidthHeader = "Package Width";
        internal const string PackageHeightHeader = "Package Height";
        internal const string PackageDepthHeader = "Package Depth";
        internal const string SupplierHeader = "Supplier";
        internal const string PhotoHeader = "Photo";
        internal const string DwgHeader = "DWG";
        internal const string RfaHeader = "Rfa";
        internal const string FamilyTypeHeader = "Family Type";
        internal const string ItemSubtypeHeader = "Item Subtype";
        internal const string OutOfProductionHeader = "Out of production";
        internal const string ReplacedByHeader = "Replaced By";

        /// <summary>
        /// Several constants from here on repeat text already defined: ItemCode*Header are all
        /// "Item code" and FamilyTypeAltHeader equals FamilyTypeHeader. Being equal strings, they
        /// are interchangeable wherever headers are compared by value. Renaming one does not affect
        /// matching, but editing one literal makes it differ from its twins.
        /// </summary>
        internal const string ItemCodeHeader = "Item code";
        internal const string FileDwgHeader = "Filedwg";
        internal const string FileRfaHeader = "FileRfa";
        internal const string FamilyTypeAltHeader = "Family Type";

        /// <summary>
        /// Another group begins with the same "Item code" text, alongside description, language and
        /// technics-file headers.
        /// </summary>
        internal const string ItemCodeAltHeader = "Item code";
        internal const string ShortDescriptionHeader = "Short Description";
        internal const string CompleteDescriptionHeader = "Complete Description";
        internal const string LanguageHeader = "Language";
        internal const string TechnicsFileHeader = "Technics File";

        /// <summary>
        /// This group pairs a second item code column ("Accessory Item code") with a quantity,
        /// three offsets, a rotation, a base and a type. Its TypeHeader text "Type" is also held by
        /// TypeAltHeader and TypeThirdHeader.
        /// </summary>
        internal const string ItemCodeThirdHeader = "Item code";
        internal const string AccessoryItemCodeHeader = "Accessory Item code";
        internal const string DefaultQuantityHeader = "Default Quantity";
        internal const string DeltaXHeader = "Delta X";
        internal const string DeltaYHeader = "Delta Y";
        internal const string DeltaZHeader = "Delta Z";
        internal const string RotationHeader = "Rotation";
        internal const string BaseHeader = "Base";
        internal const string TypeHeader = "Type";

        /// <summary>
        /// "Connection code" and "Annotations" are defined only here, next to yet another "Item
        /// code" constant.
        /// </summary>
        internal const string ItemCodeFourthHeader = "Item code";
        internal const string ConnectionCodeHeader = "Connection code";
        internal const string AnnotationsHeader = "Annotations";

        /// <summary>
        /// Several headers in this group use underscores instead of spaces, for example
        /// "Electrical_Current" and "Max_Pressure". A header written "Max Pressure" with a space is
        /// a different string and would not match these constants.
        /// </summary>
        internal const string ConsumptionHeader = "Consumption";
        internal const string DiameterHeader = "Diameter";
        internal const string ElectricalCurrentHeader = "Electrical_Current";
        internal const string FamilyHeader = "Family";
        internal const string FlowHeader = "Flow";
        internal const string FrequencyHeader = "Frequency";
        internal const string HeavyHeader = "Heavy";
        /// <summary>
        /// HeightAltHeader and CodeAltHeader repeat HeightHeader and CodeHeader exactly, including
        /// the lower-case "code".
        /// </summary>
        internal const string HeightAltHeader = "Height";
        internal const string MaxPressureHeader = "Max_Pressure";
        internal const string MinimumPressureHeader = "Minimum_Pressure";
        internal const string NominalPressureHeader = "Nominal_Pressure";
        internal const string PhaseHeader = "Phase";
        internal const string PowerHeader = "Power";
        internal const string PressureLossHeader = "Pressure_Loss";
        internal const string RatedPressureHeader = "Rated_Pressure";
        internal const string TemperatureHeader = "Temperature";
        internal const string TypeAltHeader = "Type";
        internal const string VoltageHeader = "Voltage";
        internal const string CodeAltHeader = "code";

        /// <summary>
        /// The two navigation headers differ only in their first word, so a match must compare the
        /// whole text rather than a suffix.
        /// </summary>
        internal const string NextNavigationHeader = "Next Navigation";
        internal const string ParentNavigationHeader = "Parent Navigation";

        internal const string ItemCodeFifthHeader = "Item code";
        internal const string NavigationCodeHeader = "Navigation code";

        /// <summary>
        /// NavigationCodeAltHeader, DescriptionHeader and LanguageAltHeader repeat text used by
        /// earlier constants. DescriptionAltHeader below repeats DescriptionHeader.
        /// </summary>
        internal const string NavigationCodeAltHeader = "Navigation code";
        internal const string DescriptionHeader = "Description";
        internal const string LanguageAltHeader = "Language";

        internal const string DescriptionAltHeader = "Description";

        /// <summary>
        /// "Expire date" keeps a lower-case second word, unlike most headers, and is defined only
        /// here.
        /// </summary>
        internal const string TypeThirdHeader = "Type";
        internal const string ExpireDateHeader = "Expire date";
        internal const string CurrencyHeader = "Currency";
        internal const string ClassHeader = "Class";
        internal const string PriceListDescriptionHeader = "Price List Description";

        /// <summary>
        /// PriceHeader is the one "Price" constant. "Price List Description" is a different header
        /// and does not equal it.
        /// </summary>
        internal const string ItemCodeSixthHeader = "Item code";
        internal const string PriceHeader = "Price";
        #endregion

        /// <summary>
        /// ColumnMap is built once, when the class's static fields are first initialized, and its
        /// 19 entries all come from StringTable.GetParameterName calls; 12 carry false and 7 carry
        /// true. Keys use OrdinalIgnoreCase, so "WIDTH" and "width" reach the same entry with no
        /// culture rules applied. If two keys come back equal ignoring case, or a lookup throws,
        /// the initializer fails and later uses of the class's statics raise
        /// TypeInitializationException.
        /// </summary>
        private static readonly Dictionary<string, (string, bool)> ColumnMap = new Dictionary<string, (string, bool)>(StringComparer.OrdinalIgnoreCase)
        {
            { ArticleImport.StringTable.GetParameterName(971562), (ArticleImport.StringTable.GetParameterName(1036083), false) },
            { ArticleImport.StringTable.GetParameterName(971585), (ArticleImport.StringTable.GetParameterName(1036106), false) },
            { ArticleImport.StringTable.GetParameterName(971631), (ArticleImport.StringTable.GetParameterName(1036129), false) },
            { ArticleImport.StringTable.GetParameterName(971648), (ArticleImport.StringTable.GetParameterName(1036146), false) },
            { ArticleImport.StringTable.GetParameterName(971685), (ArticleImport.StringTable.GetParameterName(1036183), false) },
            { ArticleImport.StringTable.GetParameterName(1036732), (ArticleImport.StringTable.GetParameterName(1036196), true) },
            { ArticleImport.StringTable.GetParameterName(971711), (ArticleImport.StringTable.GetParameterName(1036205), false) },
            { ArticleImport.StringTable.GetParameterName(971730), (ArticleImport.StringTable.GetParameterName(1036224), false) },
            { ArticleImport.StringTable.GetParameterName(971698), (ArticleImport.StringTable.GetParameterName(970266), true) },
            { ArticleImport.StringTable.GetParameterName(971763), (ArticleImport.StringTable.GetParameterName(1036235), true) },
            { ArticleImport.StringTable.GetParameterName(971788), (ArticleImport.StringTable.GetParameterName(1036260), true) },
            { ArticleImport.StringTable.GetParameterName(971821), (ArticleImport.StringTable.GetParameterName(1036293), true) },
            { ArticleImport.StringTable.GetParameterName(971741), (ArticleImport.StringTable.GetParameterName(1036326), false) },
            { ArticleImport.StringTable.GetParameterName(971752), (ArticleImport.StringTable.GetParameterName(1036337), true) },
            { ArticleImport.StringTable.GetParameterName(971854), (ArticleImport.StringTable.GetParameterName(1036348), true) },
            { ArticleImport.StringTable.GetParameterName(1016789), (ArticleImport.StringTable.GetParameterName(1036375), false) },
            { ArticleImport.StringTable.GetParameterName(971608), (ArticleImport.StringTable.GetParameterName(1036404), false) },
            { ArticleImport.StringTable.GetParameterName(968844), (ArticleImport.StringTable.GetParameterName(24402), false) },
            { ArticleImport.StringTable.GetParameterName(971881), (ArticleImport.StringTable.GetParameterName(1036427), false) }
        };
    }
}
