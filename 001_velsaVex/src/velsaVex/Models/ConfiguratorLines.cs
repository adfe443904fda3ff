using System.Collections.Generic;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    /// <summary>
    /// Elemento di una linea del configuratore (un articolo con posizione, rotazione e specchiatura).
    /// </summary>
    public class Detail
    {
        public BrandName Brand { get; set; }
        public string BrandNameFromTxt { get; set; }
        public string Code { get; set; }
        public string FileCad { get; set; }
        public int Quantity { get; set; }
        [XmlIgnore]
        public bool QuantitySpecified { get; set; }
        public RowType Type { get; set; }
        [XmlIgnore]
        public bool TypeSpecified { get; set; }
        public bool Mirror { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double RotationX { get; set; }
        public double RotationY { get; set; }
        public double RotationZ { get; set; }
        public bool CADVisibility { get; set; } = true;
        public bool OfferVisibility { get; set; } = true;

        /// <summary>
        /// Valido se ha un codice, una quantità positiva e un tipo riga noto.
        /// </summary>
        [XmlIgnore]
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Code) && Quantity > 0 && Type != RowType.Unknown; }
        }
    }

    /// <summary>
    /// Allacciamento di un MCode con la sua posizione.
    /// </summary>
    public class Connection
    {
        public double X { get; set; }
        [XmlIgnore]
        public bool XSpecified { get; set; }
        public double Y { get; set; }
        [XmlIgnore]
        public bool YSpecified { get; set; }
        public double Height { get; set; }
        [XmlIgnore]
        public bool HeightSpecified { get; set; }
    }

    public class XpModularLine
    {
        public string Name { get; set; }
        /// <summary>As on the other configurator lines (DishWashingLine, SelfServiceLine).</summary>
        public bool PlaceAccessoriesRelative { get; set; }
        public List<Detail> Details { get; set; }
    }

    public class ThermaLine
    {
        public string Name { get; set; }
        /// <summary>As on the other configurator lines (DishWashingLine, SelfServiceLine).</summary>
        public bool PlaceAccessoriesRelative { get; set; }
        public List<Detail> Details { get; set; }
    }

    /// <summary>
    /// Tipi di riga ammessi da un filtro: esistenti, opzionali, alternativi, costi aggiuntivi, note.
    /// </summary>
    public struct RowFlags
    {
        public bool FlagOne;
        public bool FlagTwo;
        public bool FlagThree;
        public bool FlagFour;
        public bool FlagFive;
    }
}
