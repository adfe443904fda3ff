/*
 * Parses fields of ProQuote data rows for the data-exchange controller. Cells may be DBNull, may
 * hold several values joined by '§', or may hold single-letter codes that map to enum values. The
 * helpers return null for DBNull and unknown codes instead of throwing. ReturnValue pairs ProQuote
 * numeric ids with iQuote Guids per table. Dispose releases db together with the controller.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    // ProQuote
    public partial class ProQuoteDataExchangeController : ApiController
    {
        #region CustomPublicClass
        public class ReturnValue
        {
            public List<IdMap> Maps;
            public OffertaTestata Offerta;
            public struct IdMap
            {
                public Int64 Pq_Id;
                public Guid IQuote_Guid;
                public string Table;
            }
        }
        #endregion

        #region CustomInternalFunctions
        /// <summary>
        /// Splits on '§' and returns the part at Index. For "A§B§C", index 1 gives "B", and both
        /// index 3 and index 0 give null. A plain null, as opposed to DBNull, throws when ToString
        /// is called on it.
        /// </summary>
        private string GetPart(object CSVData, int Index)
        {
            if (CSVData == DBNull.Value) return null;

            string[] splittedData = CSVData.ToString().Split('§');

            if (splittedData.Length <= Index) return null;

            if (Index == 0) return null;

            return splittedData[Index];
        }

        /// <summary>
        /// Part 0 is a decimal, and an empty part gives null. Every other part goes through
        /// Convert.ToInt16 and widens to double. For "12,5§3", index 0 gives 12.5 and index 1 gives
        /// 3.0.
        /// </summary>
        private double? GetPartAsNullableDouble(object CSVData, int Index)
        {
            if (CSVData == DBNull.Value) return null;

            string[] splittedData = CSVData.ToString().Split('§');

            if (splittedData.Length <= Index) return null;

            if (Index == 0)
            {
                if (splittedData[Index] == "") return null;

                return ParseDecimal(splittedData[Index]);
            }
            else
            {
                return Convert.ToInt16(splittedData[Index]);
            }
        }

        private double ParseDecimal(string csvDouble)
        {
            // Both '.' and ',' become the current culture's separator, so "1.5" and "1,5" both
            // parse as 1.5.
            return Convert.ToDouble(csvDouble.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
        }

        private TipoArrotondamento? ParseTipoArrotondamento(object CSVData)
        {
            if (CSVData == DBNull.Value) return null;

            // Upper-casing makes the codes case-insensitive, so "i" also maps to Arrotondato.
            var t = CSVData.ToString().ToUpper();

            switch (t)
            {
                case "I":
                    return TipoArrotondamento.Arrotondato;
                case "R":
                    return TipoArrotondamento.Reale;
                default:
                    return null;
            }

        }

        private StatoOfferta? ParseStatoOfferta(object CSVData)
        {
            if (CSVData == DBNull.Value) return null;

            var t = CSVData.ToString().ToUpper();

            switch (t)
            {
                case "I":
                    return StatoOfferta.Aperta;
                case "W":
                    return StatoOfferta.ChiusaPositiva;
                case "L":
                    return StatoOfferta.ChiusaNegativa;
                default:
                    return null;
            }

        }

        /// <summary>
        /// db is released only on explicit disposal, before the base controller cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }

        private class PriceState
        {
            public Listino BaseListino;
            public double? MinPrice;
            public double? MaxPrice;
            public Listino TargetListino;
            public double? Markup;
        }

        private struct ColumnBinding
        {
            public long PqId;
            public long IQuoteId;
            public double Quantity;
            public string Code;
            public string Description;
            public string Model;
            public string Unit;
            public double Price;
            public string Catalog;
            public string Family;
            public string Group;
            public string Option;
            public string Note;
            public string Reference;
            public long Sequence;
            public string Key;
        }

        private struct PendingProperty
        {
            public Proprieta Property;
            public ValueTypes ValueKind;
            public object Value;
        }

        #endregion
    }
}
