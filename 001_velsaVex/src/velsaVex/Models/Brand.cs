/*
 * Stores a brand as an Entity Framework row. Brands form a tree: Parent_Id and Parent point up to
 * the parent, and the inverse Foglie list holds the children. A brand also owns price lists
 * through Listini. The NotMapped properties NomeBrandXml, Nome and Guid read and write the stored
 * Descrizione and Id under other names, so they add no columns. LibraryFolder walks up the Parent
 * references to build a backslash-separated folder path.
 */
using velsaVex.Enums;
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using System.Drawing;

namespace velsaVex.Models
{
    public class Brand : TabellaBase
    {
        public Brand() : base() { }

        [System.ComponentModel.DataAnnotations.MaxLength(104)]
        public string Descrizione { get; set; }

        /// <summary>The name the exchange files give Descrizione.</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped, Newtonsoft.Json.JsonIgnore]
        public string NomeBrandXml { get => Descrizione; set => Descrizione = value; }

        /// <summary>
        /// A null Parent_Id makes this brand a root of the tree, and LibraryFolder stops climbing
        /// at it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Parent")]
        public Guid? Parent_Id { get; set; }

        public virtual Brand Parent { get; set; }


        [System.ComponentModel.DataAnnotations.MaxLength(255)]
        public string FileLogo { get; set; }

        public DateTime? Dataupdate { get; set; }

        public TipoBrand? Tipo { get; set; }

        public int? LastUpdateVersion { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(100)]
        public string Label { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }

        public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// xml parametri specifici per il brand (settings)
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "xml")]
        public string XmlParse { get; set; }

        /// <summary>
        /// lista delle lingue. formato xml
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength]
        public string Languages { get; set; }

        /// <summary>
        /// Tipi di file abilitati per l'upload
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(5)]
        public string FileTypes { get; set; }

        /// <summary>
        /// Foglie is filled with the brands whose Parent is this brand, so it holds the direct
        /// children only.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty(nameof(Brand.Parent))]
        public List<Brand> Foglie { get; set; }

        /// <summary>
        /// Holds the Listino rows whose RifIdBrand navigation points at this brand.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty(nameof(Listino.RifIdBrand))]
        public List<Listino> Listini { get; set; }

        /// <summary>
        /// ritorna il nome della cartella contenente il logo e la clipart
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string LibraryFolder
        {
            get
            {
                // Collects Descrizione from this brand up to the root, so the list is leaf-first.
                // The walk ends at the first null Parent, so only ancestors reachable through
                // Parent appear.
                List<string> brands = new List<string>();
                Brand b = this;
                while (b != null)
                {
                    brands.Add(b.Descrizione);
                    b = b.Parent;
                }

                // Reversing puts the root first. With root "A", child "B" and this brand "C", the
                // list [C,B,A] becomes [A,B,C] and the loop builds "\A\B\C".
                brands.Reverse();
                string result = "";
                foreach (string s in brands)
                {
                    // A null Descrizione interpolates as empty text, which leaves an empty segment
                    // in the path, such as "A\\C".
                    result = $"{result}\\{s}";
                }
                // The loop prefixes every segment with a backslash, so the result always starts
                // with one here; removing it turns "\A\B\C" into "A\B\C".
                if (result.StartsWith("\\"))
                {
                    result = result.Substring(1);
                }
                return result;
            }
        }

        public Enums.TipoCondivisioneBrand Tipo_Condivisione { get; set; }

        public bool FiltroLingua { get; set; }

        public bool DisattivaFiltri { get; set; }

        public int? StatoBrand { get; set; }

        /// <summary>Whether the brand is localized.</summary>
        public bool? Localizzato { get; set; }

        /// <summary>Set for the brands the live update's brand list leaves out.</summary>
        public bool? IsIqi { get; set; }

        /// <summary>
        /// NotMapped, so the image is never saved with the row and exists only on the in-memory
        /// object.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public Image Picture { get; set; }

        /// <summary>The name callers use for Descrizione.</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Nome { get => Descrizione; set => Descrizione = value; }

        /// <summary>The name callers use for Id, as text.</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Guid { get => Id.ToString(); set => Id = System.Guid.Parse(value); }
    }

}
