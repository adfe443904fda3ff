/*
 * Represents a catalogue article as an Entity Framework entity: measurements, energy ratings, file
 * names, and child collections for descriptions, properties, connections, accessories, tags,
 * connection configurations and blocks. An article is built either empty, for deserialization, or
 * from an offer row, whose connections and descriptions are copied into new child objects linked
 * back to it. Clone makes a copy under a new Id, re-parenting every cloned child, but first
 * returns any article that already has the requested code and brand. The unmapped properties
 * compute values from stored data: language-dependent descriptions, a dimensions string, a library
 * folder path built from the brand hierarchy, and the last reachable article in the replacement
 * chain. The RFA configuration is stored as XML text and turned into an object on first read, with
 * that cached object cleared whenever the text changes.
 */
using velsaVex.Controllers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    #region Articoli

    /// <summary>
    /// Articolo presente o meno a catalogo
    /// </summary>
    public class Articolo : TabellaBase
    {
        #region Fields
        /// <summary>
        /// Backing fields for the properties below; every mapped property reads and writes its
        /// field directly, except the RFA configuration pair, which keeps text and object in step.
        /// </summary>
        private string _Codice;
        private string _Modello;
        private Guid? _RifBrand_Id;
        private Brand _RifBrand;
        private Stato? _Status;
        private DateTime? _Dataupdate;
        private string _CodPnc;
        private TipoArticolo _Type;
        private SottotipoArticolo _SubType;
        private Guid? _RifFornitore_Id;
        private Anagrafica _RifFornitore;
        private double? _Peso;
        private double? _Volume;
        private double? _Larghezza;
        private double? _Altezza;
        private double? _Profondita;
        private double? _KwGas;
        private double? _KwElettrico;
        private double? _KwVapore;
        private double? _KwRefrigerante;
        private string _Filephoto;
        private string _Filedwg;
        private string _FileRfa;
        /// <summary>
        /// The field after this attribute caches the object deserialized from
        /// _FileRfaConfiguration; it is null until first read and is reset to null whenever the XML
        /// text is replaced.
        /// </summary>
        [MaxLength]
        private FileRfaConfiguration _FileRfaConfigurationObject;
        private string _FileRfaConfiguration;
        private double? _PesoImballo;
        private double? _VolumeImballo;
        private double? _LarghezzaImballo;
        private double? _AltezzaImballo;
        private double? _ProfonditaImballo;
        private double? _CaloreLatente;
        private double? _CaloreSensibile;
        private string _CountryOri;
        private string _CountryOriType;
        private TipoAccessorio? _TipoAccessorio;
        private Guid? _RefRevisione_Id;
        private Articolo _RefRevisione;
        private int? _LastUpdateVersion;
        private List<ArticoloDescrizione> _Descrizioni;
        private List<ProprietaIstanzaArticolo> _Proprieta;
        private List<AllacciamentoArticolo> _Allacciamenti;
        private List<ArticoloLegameAccessorio> _Accessori;
        private List<ArticoloTag> _Tags;
        private List<AllacciamentoConfigurazione> _ConfigurazioniAllacciamento;
        private List<ArticoloBlocco> _Blocchi;
        private Guid? _Replacement_Id;
        private Articolo _Replacement;
        private List<Articolo> _Reps;
        private double? _PrezzoCosto;
        private double? _PrezzoVendita;
        /// <summary>
        /// From here on the fields back [NotMapped] properties, runtime state that is never stored
        /// in the database.
        /// </summary>
        private Guid? _PreviousId;
        private bool? _Updated;
        private string _FilePhotoPath;
        private Image _Picture;
        private Lingua _LinguaCorrente;
        #endregion

        #region Constructors
        /// <summary>
        /// Costruttore per la deserializzazione
        /// </summary>
        public Articolo()
        {

        }

        /// <summary>
        /// Costruttore a partire da una riga d'offerta
        /// </summary>
        /// <param name="or"></param>
        public Articolo(OffertaRiga or)
        {
            // Popolo le proprietà degli allacciamenti
            if (or.Allacciamenti != null)
            {
                // A new list is created only when the offer row has connections; otherwise
                // Allacciamenti stays null, as do Proprieta, Accessori and the other child
                // collections, which this constructor never fills.
                Allacciamenti = new List<AllacciamentoArticolo>();

                // Rows sharing an IdGruppo describe one connection, so each group produces a
                // single AllacciamentoArticolo.
                var GroupedAllacciamenti = or.Allacciamenti.GroupBy(x => x.IdGruppo);
                foreach (var item in GroupedAllacciamenti)
                {
                    // Within a group the external row wins; for a group with one Esterno and one
                    // Interno row, the Esterno row's connection and properties are copied.
                    AllacciamentoRigaOfferta RigaAllacciamento = item.FirstOrDefault(x => x.InternoEsterno == InternoEsterno.Esterno);
                    if (RigaAllacciamento == null)
                    {
                        // The internal row is used only when the group has no external one.
                        RigaAllacciamento = item.FirstOrDefault(x => x.InternoEsterno == InternoEsterno.Interno);
                    }
                    // The new connection points back to this article through its navigation
                    // property only; no id is set here.
                    AllacciamentoArticolo a = new AllacciamentoArticolo()
                    {
                        Allacciamento = RigaAllacciamento.Allacciamento,
                        Articolo = this,
                    };

                    // Each property value of the chosen row is copied into a new instance owned by
                    // the new connection, so the article does not share property objects with the
                    // offer row.
                    a.Proprieta = new List<ProprietaIstanzaAllacciamentoArticolo>();
                    foreach (ProprietaIstanzaAllacciamentoRigaOfferta proprietaRiga in RigaAllacciamento.Proprieta)
                    {
                        // All four value slots are copied as they are, whichever of them the
                        // property actually uses.
                        var prop = new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            AllacciamentoArticolo = a,

                            Proprieta = proprietaRiga.Proprieta,
                            DateValue = proprietaRiga.DateValue,
                            DblValue = proprietaRiga.DblValue,
                            IntValue = proprietaRiga.IntValue,
                            StrValue = proprietaRiga.StrValue,
                        };

                        a.Proprieta.Add(prop);
                    }

                    if (RigaAllacciamento != null)
                        Allacciamenti.Add(a);

                }
            }

            // Dimensions, weights, codes and energy values are copied one to one from the row;
            // fields not listed here, such as Type, Status, Filedwg, FileRfa and TipoAccessorio,
            // keep their default values.
            Altezza = or.Altezza;
            AltezzaImballo = or.AltezzaImballo;
            Codice = or.Codice;
            CodPnc = or.CodPnc;

            // At least one description is always added, even when the row's descriptions are null.
            Descrizioni = new List<ArticoloDescrizione>();

            ArticoloDescrizione d = new ArticoloDescrizione
            {
                DescrizBreve = or.DescrizBreve,
                RifLanguage = or.RifLinguaDescrizioneBreve
            };

            // The languages are compared by Id with null-safe access; when both language
            // references are null the Ids compare equal and the else branch runs.
            if (or.RifLinguaDescrizioneBreve?.Id != or.RifLinguaDescrizioneCompleta?.Id)
            {
                Descrizioni.Add(d);

                // With different languages the article gets two descriptions: the first holds only
                // the short text, the second only the full text, each tagged with its own
                // language.
                d = new ArticoloDescrizione
                {
                    DescrizCompleta = or.DescrizCompleta,
                    RifLanguage = or.RifLinguaDescrizioneCompleta
                };

                Descrizioni.Add(d);
            }
            else
            {
                // With the same language both texts go into the single description already built.
                d.DescrizCompleta = or.DescrizCompleta;
                Descrizioni.Add(d);
            }

            Filephoto = or.Filephoto;
            KwElettrico = or.KwElettrico;
            KwGas = or.KwGas;
            KwRefrigerante = or.KwRefrigerante;
            KwVapore = or.KwVapore;
            Larghezza = or.Larghezza;
            LarghezzaImballo = or.LarghezzaImballo;
            Modello = or.Modello;
            Peso = or.Peso;
            PesoImballo = or.PesoImballo;
            Profondita = or.Profondita;
            ProfonditaImballo = or.ProfonditaImballo;
            // Brand and subtype come from the catalogue article linked to the row; without one the
            // brand stays null and the subtype becomes SottotipoArticolo.Nothing.
            RifBrand = or.RifArticolo?.RifBrand;
            RifFornitore = or.RifFornitore;
            SubType = or.RifArticolo?.SubType ?? SottotipoArticolo.Nothing;
            Volume = or.Volume;
            VolumeImballo = or.VolumeImballo;
            // The offer's language becomes the current language, so DescBreve and the other
            // description getters prefer texts in that language.
            LinguaCorrente = or.RifIdOfferta?.RifLanguage;
            CaloreLatente = or.CaloreLatente;
            CaloreSensibile = or.CaloreSensibile;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Codice articolo
        /// </summary>
        [MaxLength(50)]
        public string Codice
        {
            // Codice is the value every alias below returns.
            get => _Codice;
            set => _Codice = value;
        }

        /// <summary>Names callers use for Codice.</summary>
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string CodArticolo => Codice;
        /// <summary>
        /// Like the other aliases, this is read-only, not mapped to a column, and skipped by both
        /// the XML and the Json.NET serializers.
        /// </summary>
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string CodiceArticolo => Codice;
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string Cod => Codice;
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string ArticleCodeShort => Codice;
        /// <summary>Key (the code, at most 50 characters) under which the importers join rows to articles.</summary>
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string IdJoin => Codice;
        /// <summary>
        /// Path and NumeroCatalogo also return Codice unchanged.
        /// </summary>
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string Path => Codice;
        [NotMapped, XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string NumeroCatalogo => Codice;

        /// <summary>
        /// Modello
        /// </summary>
        [MaxLength(50)]
        public string Modello
        {
            get => _Modello;
            set => _Modello = value;
        }

        /// <summary>
        /// Brand d'appartenenza
        /// </summary>
        [ForeignKey("RifBrand")]
        public Guid? RifBrand_Id
        {
            get => _RifBrand_Id;
            set => _RifBrand_Id = value;
        }
        /// <summary>
        /// Virtual so Entity Framework can load it lazily; the id and navigation are set separately
        /// in this class, since Clone sets both while the offer-row constructor sets only RifBrand.
        /// </summary>
        public virtual Brand RifBrand { get => _RifBrand; set => _RifBrand = value; }

        /// <summary>
        /// Stato (pubblicato oppure no)
        /// </summary>
        public Stato? Status
        {
            // Nullable; ReplacedBy and Clone read it with GetValueOrDefault, so a null status is
            // treated as the enum's default value.
            get => _Status;
            set => _Status = value;
        }

        /// <summary>
        /// Data di aggiornamento pubblicazione
        /// </summary>
        public DateTime? Dataupdate
        {
            get => _Dataupdate;
            set => _Dataupdate = value;
        }

        /// <summary>
        /// Codice legacy PNC
        /// </summary>
        [MaxLength(25)]
        public string CodPnc
        {
            get => _CodPnc;
            set => _CodPnc = value;
        }

        /// <summary>
        /// Tipologia dell'articolo
        /// </summary>
        [Index(IsUnique = false)]
        public TipoArticolo Type
        {
            // The column carries a non-unique database index, so many articles may share a type.
            get => _Type;
            set => _Type = value;
        }

        /// <summary>
        /// Sotto-tipologia dell'articolo
        /// </summary>
        public SottotipoArticolo SubType
        {
            get => _SubType;
            set => _SubType = value;
        }

        /// <summary>
        /// Referente del fornitore dell'articolo
        /// </summary>
        [ForeignKey("RifFornitore")]
        public Guid? RifFornitore_Id
        {
            get => _RifFornitore_Id;
            set => _RifFornitore_Id = value;
        }
        /// <summary>
        /// The offer-row constructor assigns this navigation directly from the row without setting
        /// RifFornitore_Id.
        /// </summary>
        public virtual Anagrafica RifFornitore { get => _RifFornitore; set => _RifFornitore = value; }

        /// <summary>
        /// Peso in Kg
        /// </summary>
        public double? Peso
        {
            get => _Peso;
            set => _Peso = value;
        }

        /// <summary>
        /// Volume in mc
        /// </summary>
        public double? Volume
        {
            get => _Volume;
            set => _Volume = value;
        }

        /// <summary>
        /// Larghezza in metri
        /// </summary>
        public double? Larghezza
        {
            get => _Larghezza;
            set => _Larghezza = value;
        }

        /// <summary>
        /// Altezza in metri
        /// </summary>
        public double? Altezza
        {
            get => _Altezza;
            set => _Altezza = value;
        }

        /// <summary>
        /// Profondità in metri
        /// </summary>
        public double? Profondita
        {
            get => _Profondita;
            set => _Profondita = value;
        }

        /// <summary>
        /// KW Gas
        /// </summary>
        public double? KwGas
        {
            get => _KwGas;
            set => _KwGas = value;
        }

        /// <summary>
        /// KW elettrico
        /// </summary>
        public double? KwElettrico
        {
            get => _KwElettrico;
            set => _KwElettrico = value;
        }

        /// <summary>
        /// KW vapore
        /// </summary>
        public double? KwVapore
        {
            get => _KwVapore;
            set => _KwVapore = value;
        }

        /// <summary>
        /// Kw refrigerante
        /// </summary>
        public double? KwRefrigerante
        {
            get => _KwRefrigerante;
            set => _KwRefrigerante = value;
        }

        /// <summary>
        /// Immagine
        /// </summary>
        [MaxLength(255)]
        public string Filephoto
        {
            get => _Filephoto;
            set => _Filephoto = value;
        }

        /// <summary>
        /// File DWG disegno 2D
        /// </summary>
        [MaxLength(255)]
        public string Filedwg
        {
            get => _Filedwg;
            set => _Filedwg = value;
        }

        /// <summary>
        /// File RFA Revit
        /// </summary>
        [MaxLength(255)]
        public string FileRfa
        {
            get => _FileRfa;
            set => _FileRfa = value;
        }

        /// <summary>
        /// Oggetto C# che rappresenta on XML
        /// <see cref="FileRfaConfiguration"/> dodificato l'oggetto FileRfaConfiguration
        /// </summary>
        [NotMapped]
        public FileRfaConfiguration FileRfaConfigurationObject
        {
            get
            {
                // Deserialization happens once, on first read; later reads return the cached
                // object until the XML text changes.
                if (_FileRfaConfigurationObject == null)
                {
                    // With no XML text stored the getter returns null and nothing is cached.
                    if (FileRfaConfiguration != null)
                    {
                        // The text must be XML produced for the FileRfaConfiguration type; the
                        // serializer throws on text it cannot read.
                        XmlSerializer Serializer = new XmlSerializer(typeof(FileRfaConfiguration));
                        using (StringReader reader = new StringReader(FileRfaConfiguration))
                            _FileRfaConfigurationObject = (FileRfaConfiguration)Serializer.Deserialize(reader);
                    }
                }

                return _FileRfaConfigurationObject;
            }
            set
            {
                // Setting the object serializes it at once and stores only the text, so the
                // database column is the single source of truth.
                XmlSerializer Serializer = new XmlSerializer(typeof(FileRfaConfiguration));
                using (StringWriter sw = new StringWriter())
                {
                    Serializer.Serialize(sw, value);
                    // Going through the FileRfaConfiguration setter clears the cache, so the next
                    // get deserializes a new instance rather than returning the object that was
                    // assigned.
                    FileRfaConfiguration = sw.ToString();
                }
            }
        }

        /// <summary>
        /// Campo NVARCHAR(MAX) che contiene la serializzazione XML dell'oggetto C# FileRfaConfiguration
        /// </summary>
        public string FileRfaConfiguration
        {
            get => _FileRfaConfiguration;
            set
            {
                // Whoever writes the text, whether Entity Framework on load or the object setter,
                // invalidates the cached object so it cannot drift from the stored XML.
                _FileRfaConfiguration = value;
                _FileRfaConfigurationObject = null;
            }
        }

        /// <summary>
        /// Peso imballo in Kg
        /// </summary>
        public double? PesoImballo
        {
            get => _PesoImballo;
            set => _PesoImballo = value;
        }

        /// <summary>
        /// Volume imballo in mc
        /// </summary>
        public double? VolumeImballo
        {
            get => _VolumeImballo;
            set => _VolumeImballo = value;
        }

        /// <summary>
        /// Larghezza imballo in metri
        /// </summary>
        public double? LarghezzaImballo
        {
            get => _LarghezzaImballo;
            set => _LarghezzaImballo = value;
        }

        /// <summary>
        /// Altezza imballo in metri
        /// </summary>
        public double? AltezzaImballo
        {
            get => _AltezzaImballo;
            set => _AltezzaImballo = value;
        }

        /// <summary>
        /// Profondità imballo in metri
        /// </summary>
        public double? ProfonditaImballo
        {
            get => _ProfonditaImballo;
            set => _ProfonditaImballo = value;
        }

        /// <summary>
        /// Calore latente in Watt
        /// </summary>
        public double? CaloreLatente
        {
            get => _CaloreLatente;
            set => _CaloreLatente = value;
        }

        /// <summary>
        /// Calore sensibile in Watt
        /// </summary>
        public double? CaloreSensibile
        {
            get => _CaloreSensibile;
            set => _CaloreSensibile = value;
        }

        /// <summary>
        /// Codice paese ISO 3366-1 alpha-3
        /// </summary>
        [MaxLength(4)]
        public string CountryOri
        {
            get => _CountryOri;
            set => _CountryOri = value;
        }

        /// <summary>
        /// Metodo di produzione:
        /// P=Produced
        /// W=Wholly
        /// </summary>
        [MaxLength(1)]
        public string CountryOriType
        {
            get => _CountryOriType;
            set => _CountryOriType = value;
        }

        /// <summary>
        /// Tipologia di accessorio
        /// </summary>
        public TipoAccessorio? TipoAccessorio 
        { 
            get => _TipoAccessorio;
            set => _TipoAccessorio = value; 
        }

        /// <summary>
        /// Articolo da cui questa versione è stata derivata
        /// </summary>
        [ForeignKey("RefRevisione")]
        public Guid? RefRevisione_Id
        {
            get => _RefRevisione_Id;
            set => _RefRevisione_Id = value;
        }
        /// <summary>
        /// Points to the article this version was derived from; nothing in this class reads it.
        /// </summary>
        public virtual Articolo RefRevisione { get => _RefRevisione; set => _RefRevisione = value; }

        /// <summary>
        /// Versioning del file IQUOTESK
        /// </summary>
        public int? LastUpdateVersion
        {
            get => _LastUpdateVersion;
            set => _LastUpdateVersion = value;
        }

        /// <summary>
        /// Descrizioni
        /// </summary>
        [InverseProperty("RifArticolo")]
        public List<ArticoloDescrizione> Descrizioni
        {
            get => _Descrizioni;
            set => _Descrizioni = value;
        }

        /// <summary>
        /// Proprietà
        /// </summary>
        [InverseProperty("Articolo")]
        public List<ProprietaIstanzaArticolo> Proprieta
        {
            // Clone gives each cloned property the new article as owner and sets its Articolo_Id
            // to the new Id.
            get => _Proprieta;
            set => _Proprieta = value;
        }

        /// <summary>
        /// Allacciamenti
        /// </summary>
        [InverseProperty("Articolo")]
        public List<AllacciamentoArticolo> Allacciamenti
        {
            get => _Allacciamenti;
            set => _Allacciamenti = value;
        }

        /// <summary>
        /// Accessori
        /// </summary>
        [InverseProperty("RifArticolo")]
        public List<ArticoloLegameAccessorio> Accessori
        {
            get => _Accessori;
            set => _Accessori = value;
        }

        /// <summary>
        /// Tags
        /// </summary>
        [InverseProperty("Articolo")]
        public List<ArticoloTag> Tags
        {
            get => _Tags;
            set => _Tags = value;
        }

        /// <summary>
        /// Unità di misura
        /// </summary>
        public UnitaMisura UnitOfMeasure;

        /// <summary>
        /// Configurazioni degli allacciamenti
        /// </summary>
        [InverseProperty("Articolo")]
        public List<AllacciamentoConfigurazione> ConfigurazioniAllacciamento
        {
            get => _ConfigurazioniAllacciamento;
            set => _ConfigurazioniAllacciamento = value;
        }

        /// <summary>
        /// Blocchi di interfaccia
        /// </summary>
        [InverseProperty("Articolo")]
        public List<ArticoloBlocco> Blocchi
        {
            get => _Blocchi;
            set => _Blocchi = value;
        }

        /// <summary>
        /// Eventuale articolo che rimpiazza questo
        /// </summary>
        [ForeignKey("Replacement")]
        public Guid? Replacement_Id
        {
            get => _Replacement_Id;
            set => _Replacement_Id = value;
        }
        /// <summary>
        /// Together with the Reps collection that names this property in its InverseProperty, this
        /// forms one relationship: Reps holds the articles whose Replacement points to this
        /// article, and ReplacedBy walks forward along Replacement.
        /// </summary>
        public virtual Articolo Replacement { get => _Replacement; set => _Replacement = value; }

        /// <summary>
        /// Articoli che sostituiscono questo
        /// </summary>
        [InverseProperty("Replacement")]
        public List<Articolo> Reps { get => _Reps; set => _Reps = value; }

        /// <summary>
        /// Prezzo di costo
        /// </summary>
        [NotMapped]
        public double? PrezzoCosto
        {
            // Prices are not stored with the article; they hold only what is assigned at runtime.
            get => _PrezzoCosto;
            set => _PrezzoCosto = value;
        }

        /// <summary>
        /// Prezzo di vendita
        /// </summary>
        [NotMapped]
        public double? PrezzoVendita
        {
            get => _PrezzoVendita;
            set => _PrezzoVendita = value;
        }
        
        /// <summary>
        /// Nome della cartella virtuale nelle librerie
        /// </summary>
        [NotMapped]
        public string LibraryFolder
        {
            get
            {
                // Builds a backslash path from the brand hierarchy, root brand first.
                List<string> Folders = new List<string>();
                Brand B;
                
                // Walks from the article's own brand up through each Parent until one is null,
                // collecting descriptions leaf first.
                for( B = RifBrand; B != null; B = B.Parent )
                    Folders.Add(B.Descrizione);

                // Reversing puts the root first; for a brand Ovens whose parent is Kitchen, whose
                // parent is Root, the list becomes Root, Kitchen, Ovens.
                Folders.Reverse();

                string s = "";
                foreach(string item in Folders)
                {
                    // Each name is appended after a backslash, so the example yields
                    // "\Root\Kitchen\Ovens" at this point.
                    s = $"{s}\\{item}";
                }

                // The leading separator added before the first name is removed, giving
                // "Root\Kitchen\Ovens".
                if (s.StartsWith("\\"))
                    s = s.Substring(1);

                // An article without a brand produces no names, and the property returns null
                // rather than an empty string.
                if (!"".Equals(s))
                    return s;
                else
                    return null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a copy of this article under a new Id, with children cloned and re-parented, or
        /// an existing article when one already matches the given code and destination brand.
        /// </summary>
        public Articolo Clone(bool CopiaAccessori, string CodiceArticolo, string tenantName, Brand DestinationBrand = null)
        {
            Articolo o = new Articolo();
            ArticoloController ac = new ArticoloController(tenantName);

            // The lookup uses the CodiceArticolo parameter and the destination brand's Id, or
            // Guid.Empty when no destination brand is given; the parameter is used only here, and
            // the copy keeps this article's Codice.
            var existingArticolo = ac.FindArticoloByCodeAndBrand(CodiceArticolo, DestinationBrand != null ? DestinationBrand.Id : Guid.Empty);

            // When a match exists nothing is copied and the found article is returned as is, so
            // repeated calls with the same code and brand do not create duplicates.
            if (existingArticolo != null)
            {
                return existingArticolo;
            }


            // MemberwiseClone copies every field shallowly; references not reassigned below, such
            // as Replacement, Reps, RifFornitore, the cached RFA object and RifBrand when no
            // destination is given, still point to the same objects as in the source.
            o = (Articolo)this.MemberwiseClone();
            // PreviousId takes the source's Id, copied by MemberwiseClone, before a new Id is
            // generated, so the copy keeps track of which article it came from.
            o.PreviousId = o.Id;
            o.Id = Guid.NewGuid();
            // Both the navigation and the foreign key are set, so the brand change holds whichever
            // of the two Entity Framework reads.
            if (DestinationBrand != null)
            {
                o.RifBrand = DestinationBrand;
                o.RifBrand_Id = DestinationBrand.Id;
            }

            // A collection that is null on the source stays null on the copy, because
            // MemberwiseClone copied the null reference.
            if (Allacciamenti != null)
            {
                o.Allacciamenti = new List<AllacciamentoArticolo>();

                // Connections with status Cancellato are left out; a null status counts as the
                // enum default value.
                foreach (AllacciamentoArticolo item in Allacciamenti.Where(x => x.Stato.GetValueOrDefault() != Stato.Cancellato))
                {
                    AllacciamentoArticolo a = item.Clone();
                    // Only the navigation back to the copy is set for connections, unlike the
                    // other children, which also get the new Id as their foreign key.
                    a.Articolo = o;
                    o.Allacciamenti.Add(a);
                }
            }

            // Every property is cloned, with no status filter.
            if (this.Proprieta!= null)
            {
                o.Proprieta = new List<ProprietaIstanzaArticolo>();

                foreach (ProprietaIstanzaArticolo item in Proprieta)
                {
                    ProprietaIstanzaArticolo p = item.Clone();
                    p.Articolo = o;
                    p.Articolo_Id = o.Id;
                    o.Proprieta.Add(p);
                }
            }

            if (CopiaAccessori)
            {
                if (Accessori != null)
                {
                    o.Accessori = new List<ArticoloLegameAccessorio>();

                    foreach (var item in Accessori)
                    {
                        // Accessory links get the tenant and destination brand, so their own
                        // cloning can resolve articles in the same target.
                        ArticoloLegameAccessorio a = item.Clone(tenantName, DestinationBrand);
                        a.RifArticolo = o;
                        a.RifArticolo_Id = o.Id;
                        o.Accessori.Add(a);
                    }
                }
            }
            else
            {
                // Without accessory copying the copy gets an empty list, so it never shares the
                // source's accessory list.
                o.Accessori = new List<ArticoloLegameAccessorio>();
            }

            // Descriptions, tags, connection configurations and blocks follow one pattern: each
            // item is cloned, pointed at the copy and given its Id as foreign key.
            if (Descrizioni != null)
            {
                o.Descrizioni = new List<ArticoloDescrizione>();

                foreach (ArticoloDescrizione item in Descrizioni)
                {
                    ArticoloDescrizione d = item.Clone();
                    d.RifArticolo = o;
                    d.RifArticolo_Id = o.Id;
                    o.Descrizioni.Add(d);
                }
            }

            if (Tags != null)
            {
                o.Tags = new List<ArticoloTag>();

                foreach (ArticoloTag item in Tags)
                {
                    ArticoloTag d = item.Clone();
                    d.Articolo = o;
                    d.Articolo_Id = o.Id;
                    o.Tags.Add(d);
                }
            }

            if (ConfigurazioniAllacciamento != null)
            {
                o.ConfigurazioniAllacciamento = new List<AllacciamentoConfigurazione>();

                foreach (var item in this.ConfigurazioniAllacciamento)
                {
                    AllacciamentoConfigurazione d = item.Clone();
                    d.Articolo = o;
                    d.Articolo_Id = o.Id;
                    o.ConfigurazioniAllacciamento.Add(d);
                }
            }

            if (Blocchi != null)
            {
                o.Blocchi = new List<ArticoloBlocco>();

                foreach (var item in this.Blocchi)
                {
                    var d = item.Clone();
                    d.Articolo = o;
                    d.Articolo_Id = o.Id;
                    o.Blocchi.Add(d);
                }
            }

            // The copy is returned without being saved; persisting it is up to the caller.
            return o;
        }
        #endregion

        #region Non mapped properties
        /// <summary>
        /// ID dell'articolo precedente (solo per aggiornamenti)
        /// </summary>
        [NotMapped]
        public Guid? PreviousId
        {
            // Clone sets this to the source article's Id.
            get => _PreviousId;
            set => _PreviousId = value;
        }

        /// <summary>
        /// Flag di aggiornamento (solo per aggiornamenti)
        /// </summary>
        [NotMapped]
        public bool? Updated
        {
            // Nothing in this class sets or reads this flag.
            get => _Updated;
            set => _Updated = value;
        }

        /// <summary>
        /// Descrizione breve (prima lingua corrente e poi default)
        /// </summary>
        [NotMapped]
        public string DescBreve
        {
            // The short description is chosen in order: the only description if there is just one,
            // then the one in the current language, then the one in the default language, then the
            // first one.
            get
            {
                List<ArticoloDescrizione> items = null;

                if (Descrizioni != null)
                {
                    // Null entries are dropped first, so a list holding only nulls counts as
                    // empty.
                    var y = Descrizioni.Where(x => x != null).ToList();
                    if (y != null && y.Count > 0)
                    {
                        items = new List<ArticoloDescrizione>(y);
                    }
                    else
                    {
                        items = null;
                    }
                }

                // Empty or missing descriptions give an empty string, not null.
                if (items == null || !items.Any())
                {
                    return string.Empty;
                }

                // With a single description its short text is returned as stored, whatever its
                // language, and without the empty-string fallback applied at the end.
                if (items.Count() == 1 && items[0] != null)
                {
                    return items.First().DescrizBreve;
                }

                // When LinguaCorrente is null every description matches, so the first one's text
                // is taken; only the first match is read, even if its text is blank and a later
                // match has text.
                var db = items.Where(x => LinguaCorrente == null || (x.RifLanguage != null && x.RifLanguage.Id == LinguaCorrente.Id)).Select(x => x.DescrizBreve).FirstOrDefault();

                // A blank or whitespace result moves on to the default language; with descriptions
                // in Italian and English (the default) and German as current language, nothing
                // matches and the English text is used.
                if (string.IsNullOrWhiteSpace(db))
                {
                    db = items.Where(x => x.RifLanguage?.ValoreDefault == true).Select(x => x?.DescrizBreve).FirstOrDefault();

                    if (string.IsNullOrWhiteSpace(db))
                    {
                        // The last fallback takes the first description's text even if it is
                        // blank.
                        db = items.Select(x => x?.DescrizBreve).FirstOrDefault();
                    }
                }

                // A null result becomes an empty string, while whitespace-only text is returned
                // unchanged.
                return db ?? string.Empty;
            }
            // Assigned values are discarded; the getter always recomputes from Descrizioni.
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Descrizione lunga (prima lingua corrente e poi default)
        /// </summary>
        [NotMapped]
        public string DescCompleta
        {
            // Same selection order as DescBreve, applied to the full text.
            get
            {
                List<ArticoloDescrizione> items = null;

                if (Descrizioni != null)
                {
                    var y = Descrizioni.Where(x => x != null).ToList();
                    if (y != null && y.Count > 0)
                    {
                        items = new List<ArticoloDescrizione>(y);
                    }
                    else
                    {
                        items = null;
                    }
                }

                if (items == null || !items.Any())
                {
                    return string.Empty;
                }

                // A single description returns its full text as stored, regardless of language.
                if (items.Count() == 1)
                {
                    if (items[0] != null)
                    {
                        return items.First().DescrizCompleta;
                    }
                }

                var db = items.Where(x => LinguaCorrente == null || (x.RifLanguage != null && x.RifLanguage.Id == LinguaCorrente.Id)).Select(x => x.DescrizCompleta).FirstOrDefault();

                if (string.IsNullOrWhiteSpace(db))
                {
                    db = items.Where(x => x.RifLanguage?.ValoreDefault == true).Select(x => x?.DescrizCompleta).FirstOrDefault();

                    if (string.IsNullOrWhiteSpace(db))
                    {
                        db = items.Select(x => x?.DescrizCompleta).FirstOrDefault();
                    }
                }

                return db ?? string.Empty;
            }
            // Assignments are ignored, as for DescBreve.
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// OverriddenDescBreve breve (prima lingua corrente e poi default)
        /// </summary>
        [NotMapped]
        public string OverriddenDescBreve
        {
            // Same selection order as DescBreve, applied to OverriddenDescrizBreve.
            get
            {
                List<ArticoloDescrizione> items = null;

                if (Descrizioni != null)
                {
                    var y = Descrizioni.Where(x => x != null).ToList();
                    if (y != null && y.Count > 0)
                    {
                        items = new List<ArticoloDescrizione>(y);
                    }
                    else
                    {
                        items = null;
                    }
                }

                if (items == null || !items.Any())
                {
                    return string.Empty;
                }

                if (items.Count() == 1)
                {
                    if (items[0] != null)
                    {
                        return items.First().OverriddenDescrizBreve;
                    }
                }

                var db = items.Where(x => LinguaCorrente == null || (x.RifLanguage != null && x.RifLanguage.Id == LinguaCorrente.Id)).Select(x => x.OverriddenDescrizBreve).FirstOrDefault();

                if (string.IsNullOrWhiteSpace(db))
                {
                    db = items.Where(x => x.RifLanguage?.ValoreDefault == true).Select(x => x?.OverriddenDescrizBreve).FirstOrDefault();

                    if (string.IsNullOrWhiteSpace(db))
                    {
                        db = items.Select(x => x?.OverriddenDescrizBreve).FirstOrDefault();
                    }
                }

                return db ?? string.Empty;
            }
            // Assignments are ignored; the value always comes from Descrizioni.
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Descrizione completa overridden (prima lingua corrente e poi default)
        /// </summary>
        [NotMapped]
        public string OverriddenDescCompleta
        {
            // Same selection order as DescBreve, applied to OverriddenDescrizCompleta.
            get
            {
                List<ArticoloDescrizione> items = null;

                if (Descrizioni != null)
                {
                    var y = Descrizioni.Where(x => x != null).ToList();
                    if (y != null && y.Count > 0)
                    {
                        items = new List<ArticoloDescrizione>(y);
                    }
                    else
                    {
                        items = null;
                    }
                }

                if (items == null || !items.Any())
                {
                    return string.Empty;
                }

                // A single description returns its overridden full text as stored, whatever its
                // language.
                if (items.Count() == 1 && items[0] != null)
                {
                    return items.First().OverriddenDescrizCompleta;
                }

                var db = items.Where(x => LinguaCorrente == null || (x.RifLanguage != null && x.RifLanguage.Id == LinguaCorrente.Id)).Select(x => x.OverriddenDescrizCompleta).FirstOrDefault();

                if (string.IsNullOrWhiteSpace(db))
                {
                    db = items.Where(x => x.RifLanguage?.ValoreDefault == true).Select(x => x?.OverriddenDescrizCompleta).FirstOrDefault();

                    if (string.IsNullOrWhiteSpace(db))
                    {
                        db = items.Select(x => x?.OverriddenDescrizCompleta).FirstOrDefault();
                    }
                }

                return db ?? string.Empty;
            }
            // Assignments are ignored; the value always comes from Descrizioni.
            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Concatena le dimensioni (w X d X h)
        /// </summary>
        [NotMapped]
        public string Dimensioni
        {
            get
            {
                // Missing values count as 0, and the custom format always gives two decimals using
                // the current culture's separator; width 0.8, depth 0.7 and no height give
                // "0.80X0.70X0.00" under an invariant culture.
                return $"{(Larghezza ?? 0):#0.#0}X{(Profondita ?? 0):#0.#0}X{(Altezza ?? 0):#0.#0}";
            }
        }

        /// <summary>
        /// Percorso del <see cref="Filephoto"/> valorizzato a runtime
        /// </summary>
        [NotMapped]
        public string FilePhotoPath
        {
            // Not stored; nothing in this class fills it, so it holds only what the caller assigns
            // at runtime.
            get => _FilePhotoPath;
            set => _FilePhotoPath = value;
        }

        /// <summary>
        /// Immagine dell'articolo recuperata da FilePhotoPath
        /// </summary>
        [NotMapped]
        public Image Picture
        {
            // Holds an image object assigned at runtime; the article neither loads it nor disposes
            // of it.
            get => _Picture;
            set => _Picture = value;
        }

        /// <summary>
        /// Lingua corrente necessaria per proprietà come <see cref="DescBreve"/> etc.
        /// </summary>
        [NotMapped]
        public Lingua LinguaCorrente
        {
            // Used as a filter by the description getters; a null value makes them take the first
            // description instead of filtering by language.
            get => _LinguaCorrente;
            set => _LinguaCorrente = value;
        }

        /// <summary>
        /// Restituisce l'articolo sostituto (piu' profondo nella catena delle sostituzioni)
        /// </summary>
        [NotMapped]
        public Articolo ReplacedBy
        {
            get
            {
                // The walk starts at the direct replacement; with no replacement the result is
                // null.
                var replacementChain = Replacement;

                while (replacementChain != null)
                {
                    // The chain moves on only while the current article is Revisionato and its own
                    // replacement exists and is not Cancellato; null statuses count as the enum
                    // default.
                    if (replacementChain.Status.GetValueOrDefault() != Stato.Revisionato ||
                        replacementChain.Replacement == null ||
                        replacementChain.Replacement.Status.GetValueOrDefault() == Stato.Cancellato)
                    {
                        // For A replaced by B (Revisionato), and B replaced by C (not Cancellato
                        // and not Revisionato), the walk moves to C and stops there; had C been
                        // Cancellato, B would be returned.
                        break;
                    }
                    else
                    {
                        replacementChain = replacementChain.Replacement;
                    }
                }

                // The result is the deepest reachable replacement, which may be the direct
                // Replacement itself when the chain cannot go further.
                return replacementChain;
            }
        }
        #endregion

    }
    #endregion
}
