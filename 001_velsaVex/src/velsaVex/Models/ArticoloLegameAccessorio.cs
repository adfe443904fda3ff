/*
 * Links an article to one of its accessory articles. The link carries a quantity, placement
 * offsets and rotation, ordering, an accessory type and an enabled code. Its RFA configuration is
 * persisted as an XML string. FileRfaConfigurationObject parses that XML on first read and caches
 * the result. Setting the object serializes it back into the string, and setting the string clears
 * the cache, so the two views stay in step. Clone copies the link and deep-clones the accessory
 * article for a tenant and an optional brand.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    public class ArticoloLegameAccessorio : TabellaBase
    {
        public ArticoloLegameAccessorio() : base() { }

        [ForeignKey("RifArticolo")]
        public Guid? RifArticolo_Id { get; set; }
        public virtual Articolo RifArticolo { get; set; }

        [ForeignKey("RifAccessorio")]
        public Guid? RifAccessorio_Id { get; set; }
        public virtual Articolo RifAccessorio { get; set; }

        public byte? Quantita { get; set; }

        public Stato? Status { get; set; }
        public DateTime? Dataupdate { get; set; }
        public int? LastUpdateVersion { get; set; }

        public bool? AllowAddQty { get; set; }

        public double? DeltaX { get; set; }
        public double? DeltaY { get; set; }
        public double? DeltaZ { get; set; }

        public double? Rotazione { get; set; }

        public bool? Base { get; set; }

        public int? Ordine { get; set; }
        public TipoAccessorio? TipoAccessorio { get; set; }
        /// <summary>Enabled code of the link: only "1" is enabled.</summary>
        public string abilitato { get; set; }

        /// <summary>
        /// Cached parse of the XML, null until first read and reset whenever the XML string is
        /// assigned.
        /// </summary>
        private FileRfaConfiguration _fileRfaConfiguration = null;
        [NotMapped]
        public FileRfaConfiguration FileRfaConfigurationObject
        {
            get
            {
                // With a null XML string the cache stays null, so each read returns null until XML
                // is assigned.
                if (_fileRfaConfiguration == null)
                {
                    if (this.FileRfaConfiguration != null)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(FileRfaConfiguration));
                        using (StringReader reader = new StringReader(this.FileRfaConfiguration))
                        {
                            _fileRfaConfiguration = (FileRfaConfiguration)serializer.Deserialize(reader);
                        }
                    }
                }
                return _fileRfaConfiguration;
            }
            set
            {
                // The setter writes through FileRfaConfiguration, which also clears the cache, so
                // the next read parses the new XML instead of returning the assigned object
                // itself.
                XmlSerializer serializer = new XmlSerializer(typeof(FileRfaConfiguration));
                using (StringWriter writer = new StringWriter())
                {
                    serializer.Serialize(writer, value);
                    this.FileRfaConfiguration = writer.ToString();
                }
            }
        }

        private string _fileRfaConfigurationXml;
        [MaxLength]
        public string FileRfaConfiguration
        {
            get
            {
                return _fileRfaConfigurationXml;
            }
            set
            {
                _fileRfaConfigurationXml = value;
                // Dropping the cached object forces the next read of FileRfaConfigurationObject to
                // parse this new XML.
                _fileRfaConfiguration = null;
            }
        }
        
        [NotMapped]
        public double? PrezzoCorrente { get; set; }

        [NotMapped]
        public double? CostoCorrente { get; set; }

        public ArticoloLegameAccessorio Clone(string tenantName, Brand DestinationBrand = null)
        {
            ArticoloLegameAccessorio ret = (ArticoloLegameAccessorio)this.MemberwiseClone();

            // Only the accessory is cloned, keeping its own Codice; RifArticolo and the other
            // references stay shared with the source. A null RifAccessorio throws here.
            ret.RifAccessorio = this.RifAccessorio.Clone(false, this.RifAccessorio.Codice, tenantName, DestinationBrand);

            return ret;
        }
    }
}
