/*
 * Maps the nested parts of a product record for XmlSerializer: general data, price, status,
 * dimensions, and electric and gas ratings. Each class stands for one element, and since no other
 * property renames itself, each property name is the element name it reads. A child element that
 * is absent leaves its property null, so readers must check each level before reaching a Value.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace velsaVex.DataExchange.Lanlalia
{
    // The parts of a <Product> of the supplier's ExportData feed, with the elements the importers read.
    // A value element holds its text in a <glob> child; descriptions hold theirs in <menu>.

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductText
    {
        /// <summary>
        /// XmlText takes the element's own character content, so &lt;glob&gt;abc&lt;/glob&gt; gives
        /// Value "abc" with no further child element.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductValue
    {
        /// <summary>
        /// Null when the value element has no &lt;glob&gt; child.
        /// </summary>
        public ExportDataProductText glob { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class name
    {
        /// <summary>
        /// Holds the text of &lt;name&gt; directly, with no &lt;glob&gt; or &lt;menu&gt; wrapper.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductGeneralDescription
    {
        public ExportDataProductText menu { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductGeneralShort_description
    {
        public ExportDataProductText menu { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductGeneral
    {
        public ExportDataProductValue sku { get; set; }
        public ExportDataProductValue model { get; set; }
        /// <summary>
        /// Property and type share the name, so &lt;name&gt; maps with no rename.
        /// </summary>
        public name name { get; set; }
        public ExportDataProductValue image { get; set; }
        public ExportDataProductGeneralShort_description short_description { get; set; }
        public ExportDataProductGeneralDescription description { get; set; }
        public ExportDataProductValue codice_kipro { get; set; }
        public ExportDataProductValue product_type { get; set; }
        public ExportDataProductValue product_type_lev2 { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductPricePrice
    {
        /// <summary>
        /// Here &lt;menu&gt; is a number, not a text wrapper as in the descriptions. Nullable, so
        /// an absent &lt;menu&gt; or &lt;opd&gt; stays null instead of reading as 0.
        /// </summary>
        public decimal? menu { get; set; }
        public decimal? opd { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductPrice
    {
        /// <summary>
        /// Gives the nesting
        /// &lt;price&gt;&lt;price&gt;&lt;menu&gt;…&lt;/menu&gt;&lt;/price&gt;&lt;/price&gt;.
        /// </summary>
        public ExportDataProductPricePrice price { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductStatus
    {
        public ExportDataProductValue status { get; set; }
        public ExportDataProductValue out_of_production { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductDimensions
    {
        /// <summary>
        /// Measures stay text inside &lt;glob&gt;, and turning them into numbers is left to the
        /// reader.
        /// </summary>
        public ExportDataProductValue width { get; set; }
        public ExportDataProductValue depth { get; set; }
        public ExportDataProductValue height { get; set; }
        public ExportDataProductValue weight { get; set; }
        public ExportDataProductValue volume { get; set; }
        public ExportDataProductValue pack_width { get; set; }
        public ExportDataProductValue pack_depth { get; set; }
        public ExportDataProductValue pack_height { get; set; }
        public ExportDataProductValue pack_weight { get; set; }
        public ExportDataProductValue pack_volume { get; set; }
    }

    /// <summary>Each &lt;glob&gt; of ct_voltaggio is "voltage/frequency".</summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductElettricCt_voltaggio
    {
        /// <summary>
        /// XmlElement on the array reads each repeated &lt;glob&gt; child as one entry with no
        /// wrapper element, so two &lt;glob&gt; children give an array of length 2.
        /// </summary>
        [XmlElement("glob")]
        public string[] glob { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductElettric
    {
        public ExportDataProductValue ct_potenza { get; set; }
        public ExportDataProductElettricCt_voltaggio ct_voltaggio { get; set; }
    }

    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductGas
    {
        public ExportDataProductValue ct_potenza_gas { get; set; }
    }

    /// <summary>
    /// Has no members, so the serializer skips any children of &lt;category&gt; on read.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class ExportDataProductCategory
    {
    }
}
