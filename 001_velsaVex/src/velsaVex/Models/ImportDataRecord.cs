/*
 * One parsed import row, carrying its row number, group, code, quantity, brand, row type and
 * optional placement data.
 */
using velsaVex.Enums;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ImportDataRecord
    {
        public int RowNumber { get; set; }

        public string Group { get; set; }
        public string Code { get; set; }
        public int Quantity { get; set; }
        public string Brand { get; set; }
        public RowType RowType { get; set; }

        public double?[] Location { get; set; }
        public double?[] Rotation { get; set; }
        public bool? Mirror { get; set; }

        /// <summary>
        /// True only when Code and Brand are non-empty, Quantity is positive and RowType is not
        /// Unknown. For example, Code "A1", Brand "X" and Quantity 0 give false. Location, Rotation
        /// and Mirror are never checked.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(Code) && Quantity > 0 && !string.IsNullOrEmpty(Brand) && RowType != RowType.Unknown;
            }
        }
    }

}
