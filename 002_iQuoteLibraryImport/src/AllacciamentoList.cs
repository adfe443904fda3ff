/*
 * Loads a list of Allacciamento records from XML with XmlSerializer and exposes them as an array
 * of string-only records. FromXmlAuto finds data.xml in the folder of the executing assembly and
 * passes that path to FromXml, which deserializes the whole file in one call and then closes the
 * reader. The root element must be AllacciamentoList with no namespace. Each Allacciamento child
 * becomes one AllacciamentoListAllacciamento, whose public properties map to child elements of the
 * same name.
 */
namespace iQuoteLibraryImport
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class AllacciamentoList
    {
        /// <summary>
        /// Backing store for the repeated Allacciamento elements, filled by XmlSerializer through
        /// the public setter during deserialization.
        /// </summary>
        private AllacciamentoListAllacciamento[] allacciamentoField;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the root object.
        /// </summary>
        public AllacciamentoList()
        {
        }

        /// <summary>
        /// The path is built from the assembly's Location, so the file is looked up next to the DLL
        /// or EXE rather than in the current working directory.
        /// </summary>
        public static AllacciamentoList FromXmlAuto()
        {
            return FromXml(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "data.xml"));

        }

        public static AllacciamentoList FromXml(string xmlFileName)
        {
            // Create an instance of the XmlSerializer specifying the type.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AllacciamentoList));

            // A StreamReader is needed to read the XML document.
            System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName);
            // XmlSerializer wraps parse or mapping failures in an InvalidOperationException.
            AllacciamentoList result = (AllacciamentoList)serializer.Deserialize(reader);
            reader.Close();

            return result;
        }

        /// <summary>
        /// There is no wrapper element, so each Allacciamento element directly under the root
        /// becomes one array entry, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Allacciamento")]
        public AllacciamentoListAllacciamento[] Allacciamento
        {
            get
            {
                return this.allacciamentoField;
            }
            set
            {
                this.allacciamentoField = value;
            }
        }
    }

    /// <summary>
    /// Holds one record per Allacciamento element. Every property is a plain string, so values such
    /// as Id and Type_Id are kept as text and are not parsed here.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class AllacciamentoListAllacciamento
    {
        private string idField;

        private string codiceField;

        private string filelegendaField;

        private string filemarcaturaField;

        private string layerField;

        private string bitmapField;

        private string type_IdField;

        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public string Codice
        {
            get
            {
                return this.codiceField;
            }
            set
            {
                this.codiceField = value;
            }
        }

        public string Filelegenda
        {
            get
            {
                return this.filelegendaField;
            }
            set
            {
                this.filelegendaField = value;
            }
        }

        public string Filemarcatura
        {
            get
            {
                return this.filemarcaturaField;
            }
            set
            {
                this.filemarcaturaField = value;
            }
        }

        public string Layer
        {
            get
            {
                return this.layerField;
            }
            set
            {
                this.layerField = value;
            }
        }

        public string Bitmap
        {
            get
            {
                return this.bitmapField;
            }
            set
            {
                this.bitmapField = value;
            }
        }

        public string Type_Id
        {
            get
            {
                return this.type_IdField;
            }
            set
            {
                this.type_IdField = value;
            }
        }
    }
}
