/*
 * Holds the XML model for a supplier's product export and reads it from a file. FromXml hands the
 * file to XmlSerializer, which builds an ExportData root from its properties. That root carries
 * the supplier fields, a timestamp attribute and an array of ExportDataProduct entries, and each
 * entry nests its own section objects. Any failure while reading is logged through
 * DataExchangeWriteLog, and the caller gets null.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using velsaVex.Models;

namespace velsaVex.DataExchange.Lanlalia
{
    /// <summary>
    /// Maps to a root element with an empty namespace, and each public property maps to a child
    /// element of the same name.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ExportData
    {
        /// <summary>
        /// A ushort accepts only 0 to 65535, so an IdFornitore of 70000 makes Deserialize throw,
        /// and FromXml then logs the error and returns null.
        /// </summary>
        private ushort idFornitoreField;

        private string nomeFornitoreField;

        private ExportDataProduct[] productListField;

        private string timestampField;

        public ExportData()
        {
        }

        /// <summary>
        /// result is only assigned after a successful Deserialize, so a missing file, malformed XML
        /// or out-of-range value all leave it null, and callers must check for null.
        /// </summary>
        public static ExportData FromXml(string xmlFileName)
        {
            ExportData result = null;

            try
            {
                var serializer = new XmlSerializer(typeof(ExportData));
                var reader = new StreamReader(xmlFileName);
                result = (ExportData)serializer.Deserialize(reader);
                reader.Close();
            }
            catch (Exception ex)
            {
                // The exception message goes into the log entry under a fixed ErrorID and
                // ProcessName, and nothing is rethrown.
                var writeLog = new DataExchangeWriteLog
                {
                    ErrorID = 4905, ProcessName = "Dati non validi", ErrorMessage = ex.Message
                };

                writeLog.WriteLogEntry();
            }

            return result;
        }

        public ushort IdFornitore
        {
            get => idFornitoreField;
            set => idFornitoreField = value;
        }

        public string NomeFornitore
        {
            get => nomeFornitoreField;
            set => nomeFornitoreField = value;
        }

        /// <summary>
        /// The list is read from a ProductList element whose repeated children are named Product,
        /// one ExportDataProduct per child.
        /// </summary>
        [XmlArrayItem("Product", IsNullable = false)]
        public ExportDataProduct[] ProductList
        {
            get => productListField;
            set => productListField = value;
        }

        /// <summary>
        /// Read from an attribute on the root element rather than from a child element, and kept as
        /// a raw string with no date parsing.
        /// </summary>
        [XmlAttribute]
        public string timestamp
        {
            get => timestampField;
            set => timestampField = value;
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [DesignerCategory("code")]
    public class ExportDataProduct
    {
        /// <summary>
        /// Unlike the ushort at the root, this IdFornitore is a uint, so a product accepts values
        /// above 65535.
        /// </summary>
        private uint idFornitoreField;

        private string nomeFornitoreField;

        private ExportDataProductGeneral generalField;

        private ExportDataProductPrice priceField;

        private ExportDataProductStatus statusField;

        private ExportDataProductDimensions dimensionsField;

        private ExportDataProductElettric elettricField;

        private ExportDataProductCategory categoryField;

        private ExportDataProductGas gasField;

        /// <summary>
        /// These lowercase underscore names are used as element names exactly as written, separate
        /// from the IdFornitore and NomeFornitore elements above.
        /// </summary>
        private uint entity_idField;

        private string nome_fornitoreField;

        private uint codice_ax_fornitoreField;

        public uint IdFornitore
        {
            get => idFornitoreField;
            set => idFornitoreField = value;
        }

        public string NomeFornitore
        {
            get => nomeFornitoreField;
            set => nomeFornitoreField = value;
        }

        public ExportDataProductGeneral General
        {
            get => generalField;
            set => generalField = value;
        }

        public ExportDataProductPrice Price
        {
            get => priceField;
            set => priceField = value;
        }

        public ExportDataProductStatus Status
        {
            get => statusField;
            set => statusField = value;
        }

        public ExportDataProductDimensions Dimensions
        {
            get => dimensionsField;
            set => dimensionsField = value;
        }

        public ExportDataProductElettric Elettric
        {
            get => elettricField;
            set => elettricField = value;
        }

        public ExportDataProductCategory Category
        {
            get => categoryField;
            set => categoryField = value;
        }

        public ExportDataProductGas Gas
        {
            get => gasField;
            set => gasField = value;
        }

        public uint entity_id
        {
            get => entity_idField;
            set => entity_idField = value;
        }

        public string nome_fornitore
        {
            get => nome_fornitoreField;
            set => nome_fornitoreField = value;
        }

        public uint codice_ax_fornitore
        {
            get => codice_ax_fornitoreField;
            set => codice_ax_fornitoreField = value;
        }
    }
}
