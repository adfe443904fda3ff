/*
 * Value holder with optional string, number, date and bool fields that converts to and from an XML
 * string with XmlSerializer: ToXml writes the public properties, and the string constructor parses
 * such XML and copies its values into the new instance.
 */
using System;

namespace velsaVex.Models
{
    public class LogElement
    {

        public LogElement()
        {
        }
        public LogElement(string xmlValue)
        {
            // Null input leaves every value unset, as with the parameterless constructor.
            if (xmlValue == null) return;
                
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(LogElement));
            using (System.IO.StringReader myObject = new System.IO.StringReader(xmlValue))
            {
                LogElement lge = (LogElement)mySerializer.Deserialize(myObject);
                this.BoolValue = lge.BoolValue;
                this.DateValue = lge.DateValue;
                this.DblValue = lge.DblValue;
                this.IntValue = lge.IntValue;
                this.StrValue = lge.StrValue;
                this.UserName = lge.UserName;
            }

        }

        /// <summary>
        /// XmlSerializer handles only public properties, so this private UserName is neither
        /// written by ToXml nor filled when parsing.
        /// </summary>
        private string UserName { get; set; }
        public string StrValue { get; set; }
        public double? DblValue { get; set; }
        public int? IntValue { get; set; }
        public DateTime? DateValue { get; set; }
        public bool? BoolValue { get; set; }

        public string ToXml()
        {
            System.Xml.Serialization.XmlSerializer xsSubmit = new System.Xml.Serialization.XmlSerializer(this.GetType());
            using (System.IO.StringWriter sww = new System.IO.StringWriter())
            {
                xsSubmit.Serialize(sww, this);
                return sww.ToString();
            }
        }
    }
}
