using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Xml.Serialization;
using System;

namespace velsaVex.Models
{
    /// <summary>
    /// Classe modello per l'item di configurazione unità di misura
    /// </summary>
    [NotMapped]
    public class ConfigurazioneUnitaMisuraItem
    {
        /// <summary>Nome chiave</summary>
        [NotMapped]
        public string Chiave { get; set; }
        /// <summary>Valore chiave</summary>
        [NotMapped]
        public System.Guid Valore { get; set; }
        /// <summary>id grandezza</summary>
        [NotMapped]
        public System.Guid IdGrandezza { get; set; }
        /// <summary>The name the offer page matches an item by: its quantity (IdGrandezza).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public System.Guid Id => IdGrandezza;
        /// <summary>flag visualizzazione impreciso</summary>
        [NotMapped]
        public bool ShowAsFraction { get; set; }
        /// <summary>flag visualizzazione in decimali</summary>
        [NotMapped]
        public bool UseDecimalNumber { get; set; }
    }
    /// <summary>Classe modello per la configurazione delle unità di misura</summary>
    public class ConfigurazioneUnitaMisura : TabellaBase
    {
        /// <summary>Descrizione</summary>
        [MaxLength(100)]
        public string Descrizione { get; set; }

        /// <summary>Valore</summary>
        [Column(TypeName = "xml")]
        public string Valore { get; set; }

        /// <summary>Tenant Di Riferimento</summary>
        [ForeignKey("Tenant")]
        public Nullable<System.Guid> Tenant_Id { get; set; }
        public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// Effettua il serializzazione dei dati tramite metodo xml
        /// </summary>
        public static string SerializeToXml(object o, Type T)
        {
            // The object is serialized as type T, not as its runtime type, so T must match or be a
            // base that XmlSerializer can handle for o.
            using (var ms = new MemoryStream())
            {
                var xml = new XmlSerializer(T);
                xml.Serialize(ms, o);
                ms.Flush();
                // Rewinding is required here. The serializer leaves the position at the end, and
                // without this ReadToEnd would return an empty string.
                ms.Position = 0;
                using (StreamReader reader = new StreamReader(ms))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Effettua il deserializzazione dei dati tramite metodo xml
        /// </summary>
        public static T DeserializeXml<T>(string xml, Type tipo)
        {
            XmlSerializer serializer = new XmlSerializer(tipo);
            var ms = new MemoryStream();
            using (ms)
            {
                var writer = new StreamWriter(ms);
                writer.Write(xml);
                // The writer must be flushed and the stream rewound before Deserialize reads it.
                // Otherwise the serializer sees no XML.
                writer.Flush();
                ms.Position = 0;
                // Convert.ChangeType on a non-IConvertible result such as a List only succeeds
                // when tipo is exactly typeof(T). Any other tipo throws InvalidCastException.
                return (T)System.Convert.ChangeType(serializer.Deserialize(ms), typeof(T));
            }
        }

        /// <summary>
        /// Restituisce tipologia del livello di configurazione
        /// </summary>
        [NotMapped]
        public TipoLivello Level
        {
            get
            {
                // The level follows the Tenant navigation property, not Tenant_Id. The row reads
                // as System unless Tenant is loaded.
                if(this.Tenant != null)
                    return TipoLivello.Tenant;
                else
                    return TipoLivello.System;
            }
        }

        /// <summary>
        /// Restituisce una copia della configurazione
        /// </summary>
        public ConfigurazioneUnitaMisura Clone()
        {
            // Only Valore is copied. Descrizione and Tenant_Id stay empty, so the copy is system
            // level until a tenant is assigned.
            return new ConfigurazioneUnitaMisura()
            {
                Id = System.Guid.NewGuid(),
                Valore = this.Valore
            };
        }

        /// <summary>
        /// Restituisce un elenco di items deserializzato
        /// </summary>
        [NotMapped]
        public List<ConfigurazioneUnitaMisuraItem> Items
        {
            get
            {
                // The XML is parsed again on every read. Edits to the returned list are not kept
                // unless they are serialized back into Valore.
                if(!string.IsNullOrEmpty(this.Valore))
                    return DeserializeXml<List<ConfigurazioneUnitaMisuraItem>>(this.Valore, typeof(List<ConfigurazioneUnitaMisuraItem>));

                return new List<ConfigurazioneUnitaMisuraItem>();
            }
        }
    }
}
