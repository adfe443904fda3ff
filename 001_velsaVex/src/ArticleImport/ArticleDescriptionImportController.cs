/*
 * Builds a table of description column names when the controller is created and provides two
 * helpers: one reads a description cell from a data row, choosing the column by description type
 * and language, and one turns a formatted number string into a double. Column names and format
 * identifiers all come from StringTable lookups.
 */
namespace ArticleImport {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Http;
    using velsaVex.DataExchange.Lapis;

    internal partial class ArticleDescriptionImportController : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Maps each key to the column names that belong to it. Dictionary.Add throws if two
        /// StringTable lookups return the same key, so construction fails in that case.
        /// </summary>
        private Dictionary<string, List<string>> descriptionColumns = new Dictionary<string, List<string>>();
        internal ArticleDescriptionImportController()
        {
            this.descriptionColumns.Add(StringTable.GetParameterName(1052613), new List<string>() { StringTable.GetParameterName(929709), StringTable.GetParameterName(918220), StringTable.GetParameterName(1026816)});
            this.descriptionColumns.Add(string.Empty, new List<string>() { StringTable.GetParameterName(918209)});
            this.descriptionColumns.Add(StringTable.GetParameterName(1052624), new List<string>() { StringTable.GetParameterName(918242)});
            this.descriptionColumns.Add(StringTable.GetParameterName(1052635), new List<string>() { StringTable.GetParameterName(918264)});
        }

        private string ReadDescription(TipoDescrizione descriptionType, DataRow row, string language, string prefix = default(string))
        {
            string descrizione = null;

            switch (descriptionType)
            {
                case TipoDescrizione.DescrizioneBreve:
                    // A DBNull cell comes back from Field<string> as null.
                    descrizione = row.Field<string>(string.Format(StringTable.GetParameterName(1052646), language));
                    break;
                case TipoDescrizione.Navigazione:
                    // The Navigazione column name is built from both the prefix and the language,
                    // so a default null prefix contributes an empty segment.
                    descrizione = row.Field<string>(string.Format(StringTable.GetParameterName(929802), prefix, language));
                    break;
                // DescrizioneLunga and SchedaTecnica read nothing and return null.
                case TipoDescrizione.DescrizioneLunga:
                    break;
                case TipoDescrizione.SchedaTecnica:
                    break;
                default:
                    // Any other type uses the language string itself as the column name.
                    descrizione = row.Field<string>(language);
                    break;
            }

            return descrizione;
        }

        internal double ParseAmount(string value, string numberFormat)
        {
            try
            {
                // The chosen format decides which character is replaced before parsing; an
                // unrecognised format leaves the value unchanged.
                if (numberFormat.Equals(StringTable.GetParameterName(1052665)))
                    value = value.Replace(StringTable.GetParameterName(1024789), StringTable.GetParameterName(918209));
                else if (numberFormat.Equals(StringTable.GetParameterName(1017973)))
                    value = value.Replace(StringTable.GetParameterName(1045160), StringTable.GetParameterName(918209));
                else if (numberFormat.Equals(StringTable.GetParameterName(1052686)))
                {
                    if (value.Contains(StringTable.GetParameterName(1026659)))
                        value = value.Replace(StringTable.GetParameterName(1026659), StringTable.GetParameterName(918209));
                }

                // double.Parse uses the current culture.
                return double.Parse(value);
            }
            catch (Exception)
            {
                // Any failure, including a null value or format, returns 0, so it cannot be told
                // apart from a real zero amount.
                return 0;
            }
        }
    }
}
