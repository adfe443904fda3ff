/*
 * Persists a named profile with optional parent, user, workgroup and tenant links, keeping its
 * parameter list as an XML string in ParametersParse. The Parameters getter deserialises that
 * string on every read, and SetParameters serialises a list back. Edits to a list returned by
 * Parameters are therefore lost unless that list is passed to SetParameters. Clone copies the
 * entity shallowly under a new Id.
 */
using velsaVex.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    public class SweepProfile : TabellaBase
    {
        public string Name { get; set; }

        public ProfileType ProfileType { get; set; }

        // ----- Parent entity ---------
        [ForeignKey("Parent")]
        public Guid? Parent_Id { get; set; }

        public virtual SweepProfile Parent { get; set; }
        //------------------------------

        // ----- LoginUser entity ------
        [ForeignKey("LoginUser")]
        public Guid? LoginUser_Id { get; set; }

        public virtual LoginUser LoginUser { get; set; }
        //------------------------------

        // ----- Workgroup entity ------
        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id { get; set; }

        public virtual Workgroup Workgroup { get; set; }
        //------------------------------

        // ----- Tenant entity ------
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }

        public virtual Tenant Tenant { get; set; }
        //------------------------------

        public string ParametersParse { get; set; }

        public bool IsSystem { get; set; }

        [NotMapped]
        public bool HasFile { get; set; }

        [NotMapped]
        [JsonIgnore]
        public List<GenericParameter> Parameters
        {
            get
            {
                // A null string yields null, not an empty list. An empty or malformed string makes
                // Deserialize throw.
                if (ParametersParse == null) return null;
                var serializer = new XmlSerializer(typeof(List<GenericParameter>));
                using (var sr = new StringReader(ParametersParse))
                {
                    return (List<GenericParameter>)serializer.Deserialize(sr);
                }
            }
        }

        public void SetParameters(List<GenericParameter> value)
        {
            if (value == null)
            {
                ParametersParse = null;
            }
            else
            {
                var serializer = new XmlSerializer(typeof(List<GenericParameter>));
                using (var sw = new StringWriter())
                {
                    // Each GenericParameter is written through its public read-write properties.
                    // CastedParameterValue has no setter, so it is not stored.
                    serializer.Serialize(sw, value);
                    ParametersParse = sw.ToString();
                }
            }
        }

        public SweepProfile Clone()
        {
            // MemberwiseClone is shallow, so the navigation properties and the parameter string
            // are shared with the source. Only Id is replaced.
            var ret = (SweepProfile)MemberwiseClone();
            ret.Id = Guid.NewGuid();
            return ret;
        }
    }
}
