/*
 * Holds the fixed column names and codes used by the article import controller, fills a table from
 * language keys to their column names when the controller is built, and turns parsed text into a
 * value scaled by ten. The table starts empty and gets entries only in the constructor, so it
 * holds nothing until an instance is created.
 */
using System.Collections.Generic;
using velsaVex.DataExchange;

namespace ArticleImport {

    internal partial class ArticleImportController2 : DataExchangeBaseController {

        /// <summary>
        /// Column name for the part number that keys each imported row; the Spec1 to Spec28 names
        /// follow with the same pattern.
        /// </summary>
        private const string PartNumColumn = "partnum";

        private const string Spec1Column = "Spec1";

        private const string Spec2Column = "Spec2";

        private const string Spec3Column = "Spec3";

        private const string Spec4Column = "Spec4";

        private const string Spec5Column = "Spec5";

        private const string Spec6Column = "Spec6";

        private const string Spec7Column = "Spec7";

        private const string Spec8Column = "Spec8";

        private const string Spec9Column = "Spec9";

        private const string Spec10Column = "Spec10";

        private const string Spec11Column = "Spec11";

        private const string Spec12Column = "Spec12";

        private const string Spec13Column = "Spec13";

        private const string Spec14Column = "Spec14";

        private const string Spec15Column = "Spec15";

        private const string Spec16Column = "Spec16";

        private const string Spec17Column = "Spec17";

        private const string Spec18Column = "Spec18";

        private const string Spec19Column = "Spec19";

        private const string Spec20Column = "Spec20";

        private const string Spec21Column = "Spec21";

        private const string Spec22Column = "Spec22";

        private const string Spec23Column = "Spec23";

        private const string Spec24Column = "Spec24";

        private const string Spec25Column = "Spec25";

        private const string Spec26Column = "Spec26";

        private const string Spec27Column = "Spec27";

        private const string Spec28Column = "Spec28";
        /// <summary>
        /// Column names for the parent and child part numbers, the progressive number,
        /// descriptions, language id, attachments and path, kept exactly as the source columns
        /// spell them.
        /// </summary>
        private const string ParentPartNumColumn = "partnum_padre";

        private const string ChildPartNumColumn = "partnum_figlio";

        private const string ProgressiveColumn = "progressivo";

        private const string DescriptionColumn = "descrizione";

        private const string ExtendedDescriptionColumn = "descrizione_est";

        private const string LanguageIdColumn = "id_lingua";

        private const string AttachmentColumn = "allegato";

        private const string AttachmentTypeIdColumn = "id_prodotti_allegati_tipo";

        private const string PathColumn = "percorso";
        /// <summary>
        /// Fixed codes, used as they are written here.
        /// </summary>
        private const string LvProgressCode = "LVPRGR";

        private const string Lv55Dl400Code = "LV55DL400";

        private const string LvA311Code = "LVA311";

        private const string LvA322Code = "LVA322";

        private const string LvA312Code = "LVA312";

        private const string LvA333Code = "LVA333";

        /// <summary>
        /// Maps each language key to its column names; a key can have more than one name, as the
        /// first entry in the constructor shows.
        /// </summary>
        private Dictionary<string, List<string>> languageColumns =
            new Dictionary<string, List<string>>();
        /// <summary>
        /// Column names for the price list type, currency and price.
        /// </summary>
        private const string PriceListTypeColumn = "prodotti_listini_tipo";

        private const string CurrencyColumn = "valuta";

        private const string PriceColumn = "prezzo";

        /// <summary>
        /// Copies the library path from the quote context, then fills languageColumns with seven
        /// keys.
        /// </summary>
        internal ArticleImportController2() {
            LibPath = velsaVex.DAL.IQuoteContext.LibPath;
            // Dictionary.Add throws ArgumentException if a key is already present, so the seven
            // keys must all resolve to different strings or construction fails. This first key
            // gets two column names; each later key gets one.
            languageColumns.Add(StringTable.GetParameterName(926393),
                new List<string> {
                    StringTable.GetParameterName(929709),
                    StringTable.GetParameterName(1026816)
                });
            languageColumns.Add(StringTable.GetParameterName(961569),
                new List<string> {
                    StringTable.GetParameterName(918209)
                });
            languageColumns.Add(StringTable.GetParameterName(961572),
                new List<string> {
                    StringTable.GetParameterName(918242)
                });
            languageColumns.Add(StringTable.GetParameterName(962956),
                new List<string> {
                    StringTable.GetParameterName(918253)
                });
            languageColumns.Add(StringTable.GetParameterName(963149),
                new List<string> {
                    StringTable.GetParameterName(918264)
                });
            languageColumns.Add(StringTable.GetParameterName(962807),
                new List<string> {
                    StringTable.GetParameterName(918220)
                });
            languageColumns.Add(StringTable.GetParameterName(963175),
                new List<string> {
                    StringTable.GetParameterName(1040816)
                });
        }
        /// <summary>
        /// Returns the result of ParseDouble multiplied by ten, so a value that parses to 2.5
        /// becomes 25. Whatever ParseDouble does with empty or invalid text carries through to this
        /// result.
        /// </summary>
        private double ParseScaledValue(string value) {
            return ParseDouble(value)*10;
        }

    }
}
