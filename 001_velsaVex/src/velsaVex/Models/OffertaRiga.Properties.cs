/*
 * Defines persisted columns and unmapped helper values for an offer row, mostly as nullable
 * properties over backing fields that this partial does not declare. Two text columns hold XML.
 * FileRfaConfiguration caches its deserialized object until new text is assigned. LocationsParse
 * is parsed afresh on every read of Locations and written only through SetLocations. Placement
 * fields marked NotMapped are not stored and are filled from an accessory link by
 * LoadAccessoryLocation. Parent and Next are foreign keys from this row to other rows of the same
 * type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Data.Entity;
using Newtonsoft.Json;

namespace velsaVex.Models
{
    public partial class OffertaRiga : CheckoutEnabledTable
    {
        public double? Sconto3 { get { return sconto3Value; } set { sconto3Value = value; } }
        public double? Maggiorazione1 { get { return maggiorazione1Value; } set { maggiorazione1Value = value; } }
        public double? Maggiorazione2 { get { return maggiorazione2Value; } set { maggiorazione2Value = value; } }
        public double? Maggiorazione3 { get { return maggiorazione3Value; } set { maggiorazione3Value = value; } }
        public double? ImportoUnitario { get { return importoUnitarioValue; } set { importoUnitarioValue = value; } }
        public int? Quantita { get { return quantitaValue; } set { quantitaValue = value; } }
        public int? QuantitaAggiuntivaAccessori { get { return quantitaAggiuntivaAccessoriValue; } set { quantitaAggiuntivaAccessoriValue = value; } }
        public double? BaseQuantity { get { return baseQuantityValue; } set { baseQuantityValue = value; } }
        /// <summary>
        /// The ForeignKey attribute names the BaseUnit navigation, so Entity Framework stores this
        /// nullable id as that relation's key column; a null id means no unit is linked.
        /// </summary>
        [ForeignKey("BaseUnit")]
        public Guid? BaseUnit_Id { get { return baseUnitIdValue; } set { baseUnitIdValue = value; } }
        public virtual UnitaMisura BaseUnit { get { return baseUnitValue; } set { baseUnitValue = value; } }
        /// <summary>
        /// Stored as given; nothing in this partial computes it from the unit amount and quantity.
        /// </summary>
        public double? ImportoTotale { get { return importoTotaleValue; } set { importoTotaleValue = value; } }
        public double? Peso { get { return pesoValue; } set { pesoValue = value; } }
        public double? Volume { get { return volumeValue; } set { volumeValue = value; } }
        public double? Larghezza { get { return larghezzaValue; } set { larghezzaValue = value; } }
        public double? Altezza { get { return altezzaValue; } set { altezzaValue = value; } }
        public double? Profondita { get { return profonditaValue; } set { profonditaValue = value; } }
        public double? KwGas { get { return kwGasValue; } set { kwGasValue = value; } }
        public double? KwElettrico { get { return kwElettricoValue; } set { kwElettricoValue = value; } }
        public double? KwVapore { get { return kwVaporeValue; } set { kwVaporeValue = value; } }
        public double? KwRefrigerante { get { return kwRefrigeranteValue; } set { kwRefrigeranteValue = value; } }
        public double? CaloreLatente { get { return caloreLatenteValue; } set { caloreLatenteValue = value; } }
        public double? CaloreSensibile { get { return caloreSensibileValue; } set { caloreSensibileValue = value; } }
        /// <summary>
        /// The 260-character limit applies to each of the three file columns that follow.
        /// </summary>
        [MaxLength(260)]
        public string Filephoto { get { return filephotoValue; } set { filephotoValue = value; } }
        [MaxLength(260)]
        public string Filedwg { get { return filedwgValue; } set { filedwgValue = value; } }
        [MaxLength(260)]
        public string FileRfa { get { return fileRfaValue; } set { fileRfaValue = value; } }
        /// <summary>
        /// Not stored; it is an object view over the FileRfaConfiguration text column.
        /// </summary>
        [NotMapped]
        public FileRfaConfiguration FileRfaConfigurationObject {
            get {
                // A cached object is returned as is. When the text is null nothing is cached, so
                // every read checks again and returns null.
                if (fileRfaConfigurationObjectValue == null)
                {
                    if (FileRfaConfiguration != null)
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(FileRfaConfiguration));
                        using (StringReader read = new StringReader(FileRfaConfiguration))
                        {
                            // The parsed object is kept in the field until the text changes, so
                            // later reads skip the XML parsing.
                            fileRfaConfigurationObjectValue = (FileRfaConfiguration)ser.Deserialize(read);
                        }
                    }
                }
                return fileRfaConfigurationObjectValue;
            }
            set {
                // Serializes the assigned object and stores it as the text column; the object kept
                // in memory is whatever the next read parses from that text.
                XmlSerializer ser = new XmlSerializer(typeof(FileRfaConfiguration));
                using (StringWriter write = new StringWriter())
                {
                    ser.Serialize(write, value);
                    // Assigning through the property rather than the field matters: the property
                    // setter clears the cache, so the next get parses the new text instead of
                    // returning an old object.
                    FileRfaConfiguration = write.ToString();
                }
            }
        }
        public string FileRfaConfiguration
        {
            set
            {
                fileRfaConfigurationText = value;
                // Dropping the cached object keeps the two views in step; without it, a read after
                // new text arrived, for example from the database, would return the object parsed
                // from the previous text.
                fileRfaConfigurationObjectValue = null;
            }
            get
            {
                return fileRfaConfigurationText;
            }
        }
        [MaxLength(260)]
        public string OverridenCadBlock { get { return overridenCadBlockText; } set { overridenCadBlockText = value; } }
        [MaxLength(260)]
        public string OverridenRevitBlock { get { return overridenRevitBlockText; } set { overridenRevitBlockText = value; } }
        /// <summary>
        /// Non-unique index over a length-limited column; rows may share the same project drawing
        /// name.
        /// </summary>
        [Index(IsUnique = false)]
        [MaxLength(255)]
        public string FileDwgProgetto { get { return fileDwgProgettoText; } set { fileDwgProgettoText = value; } }
        /// <summary>
        /// Indexed and limited in the same way as FileDwgProgetto.
        /// </summary>
        [Index(IsUnique = false)]
        [MaxLength(255)]
        public string FileRvtProgetto { get { return fileRvtProgettoText; } set { fileRvtProgettoText = value; } }

        public string Filetechnics { get { return filetechnicsValue; } set { filetechnicsValue = value; } }
        public string FiletechnicsOverride { get { return filetechnicsOverrideValue; } set { filetechnicsOverrideValue = value; } }

        [MaxLength(1000)]
        public string Annotazioni { get { return annotazioniValue; } set { annotazioniValue = value; } }
        [MaxLength(30)]
        public string CodiceRichiestaSpeciale { get { return codiceRichiestaSpecialeValue; } set { codiceRichiestaSpecialeValue = value; } }

        public bool? Missingdata { get { return missingdataValue; } set { missingdataValue = value; } }
        /// <summary>
        /// Short text, at most 25 characters.
        /// </summary>
        [MaxLength(25)]
        public string Infoimporto { get { return infoimportoText; } set { infoimportoText = value; } }
        [ForeignKey("RifIdListino")]
        public Guid? RifIdListino_Id { get { return listinoId; } set { listinoId = value; } }
        public virtual Listino RifIdListino { get { return listinoValue; } set { listinoValue = value; } }
        [ForeignKey("RifIdListinoCosto")]
        public Guid? RifIdListinoCosto_Id { get { return listinoCostoId; } set { listinoCostoId = value; } }
        public virtual Listino RifIdListinoCosto { get { return listinoCostoValue; } set { listinoCostoValue = value; } }
        [ForeignKey("RifScaffaleIstanza")]
        public Guid? RifScaffaleIstanza_Id { get { return rifScaffaleIstanzaIdValue; } set { rifScaffaleIstanzaIdValue = value; } }
        public virtual ScaffaleIstanza RifScaffaleIstanza { get { return rifScaffaleIstanzaValue; } set { rifScaffaleIstanzaValue = value; } }
        public double? MaggiorazioneArticoloSpeciale { get { return maggiorazioneArticoloSpecialeValue; } set { maggiorazioneArticoloSpecialeValue = value; } }
        public double? PesoImballo { get { return pesoImballoValue; } set { pesoImballoValue = value; } }
        public double? VolumeImballo { get { return volumeImballoValue; } set { volumeImballoValue = value; } }
        public double? LarghezzaImballo { get { return larghezzaImballoValue; } set { larghezzaImballoValue = value; } }
        public double? AltezzaImballo { get { return altezzaImballoValue; } set { altezzaImballoValue = value; } }
        public double? ProfonditaImballo { get { return profonditaImballoValue; } set { profonditaImballoValue = value; } }
        public bool? Hide { get { return hideValue; } set { hideValue = value; } }
        /// <summary>
        /// Mapped to a database column of type xml; it holds the serialized Location list.
        /// </summary>
        [Column(TypeName = "xml")]
        public string LocationsParse { get { return locationsParseValue; } set { locationsParseValue = value; } }

        /// <summary>
        /// There is no setter, and every read parses LocationsParse into a new list, so changes to
        /// the returned list are not saved; build the list and pass it to SetLocations. Each read
        /// also costs a full parse.
        /// </summary>
        [NotMapped]
        public List<Location> Locations {
            get {
                if(LocationsParse == null)
                    return null;
                XmlSerializer ser = new XmlSerializer(typeof(List<Location>));
                using (StringReader read = new StringReader(LocationsParse))
                {
                    return (List<Location>)ser.Deserialize(read);
                }
            }
        }

        public void SetLocations(List<Location> value)
        {
            // A null list clears the column, and Locations then returns null rather than an empty
            // list.
            if (value == null)
            {
                LocationsParse = null;
                return;
            }

            XmlSerializer ser = new XmlSerializer(typeof(List<Location>));
            using (StringWriter write = new StringWriter())
            {
                ser.Serialize(write, value);
                // An empty list is still written as XML, so it reads back as an empty list, not
                // null.
                LocationsParse = write.ToString();
            }
        }
        /// <summary>
        /// Sets the accessory role and placement of this row from an accessory link. Rows whose
        /// IsAccessorio equals false become Padre and keep their placement values. An accessory row
        /// with no link becomes Libero. Otherwise the link's values are copied.
        /// </summary>
        public void LoadAccessoryLocation(ArticoloLegameAccessorio ala)
        {
            if (IsAccessorio == false)
            {
                TipoAccessorio = Models.TipoAccessorio.Padre;
                return;
            }
            if (ala == null)
            {
                TipoAccessorio = Models.TipoAccessorio.Libero;
                return;
            }
            // The link's own type comes first, and the linked article's type is the fallback; if
            // both are null, TipoAccessorio ends up null.
            TipoAccessorio = ala.TipoAccessorio ?? ala.RifArticolo?.TipoAccessorio;
            DeltaX = ala.DeltaX;
            DeltaY = ala.DeltaY;
            DeltaZ = ala.DeltaZ;
            Rotazione = ala.Rotazione;
            Base = ala.Base;
            Ordine = ala.Ordine;
        }
        /// <summary>
        /// This and the following placement values are not stored. They hold data only after
        /// LoadAccessoryLocation runs or a caller sets them.
        /// </summary>
        [NotMapped]
        public double? DeltaX { get { return deltaXValue; } set { deltaXValue = value; } }
        [NotMapped]
        public double? DeltaY { get { return deltaYValue; } set { deltaYValue = value; } }
        [NotMapped]
        public double? DeltaZ { get { return deltaZValue; } set { deltaZValue = value; } }
        [NotMapped]
        public double? Rotazione { get { return rotazioneValue; } set { rotazioneValue = value; } }
        [NotMapped]
        public bool? Base { get { return baseValue; } set { baseValue = value; } }
        [NotMapped]
        public int? Ordine { get { return ordineAccessorioValue; } set { ordineAccessorioValue = value; } }
        [NotMapped]
        public TipoAccessorio? TipoAccessorio { get { return tipoAccessorioValue; } set { tipoAccessorioValue = value; } }
        /// <summary>
        /// Both source ids are in memory only and are lost when the row is reloaded.
        /// </summary>
        [NotMapped]
        public Guid? SourceOffer { get { return sourceOfferId; } set { sourceOfferId = value; } }
        [NotMapped]
        public Guid? SourceRow { get { return sourceRowId; } set { sourceRowId = value; } }
        [MaxLength(25)]
        public string CodPnc { get { return codPncValue; } set { codPncValue = value; } }
        public double? Arrotondamento { get { return arrotondamentoValue; } set { arrotondamentoValue = value; } }
        /// <summary>
        /// Not stored; child rows are kept here only if a caller fills the list.
        /// </summary>
        [NotMapped]
        public List<OffertaRiga> Childrens { get { return childrensValue; } set { childrensValue = value; } }
        /// <summary>
        /// Calls GetTotaleWithAccessori on every read; the result is never stored.
        /// </summary>
        [NotMapped]
        public double? TotaleConAccessori { get { return GetTotaleWithAccessori(); } }
        /// <summary>
        /// Returns null when there is no article or the article has no brand; otherwise it returns
        /// the brand's Label.
        /// </summary>
        [NotMapped]
        public string Brand { get { if (RifArticolo != null) { if (RifArticolo.RifBrand != null) { return RifArticolo.RifBrand.Label; } } return null; } }
        public bool? ExpandDiscounts { get { return expandDiscountsValue; } set { expandDiscountsValue = value; } }
        /// <summary>
        /// InverseProperty pairs this collection with the RigaOfferta navigation on the child
        /// entity, and the two collections below use the same pairing.
        /// </summary>
        [InverseProperty("RigaOfferta")]
        public List<CadHandleRigaOfferta> CadHandles { get { return cadHandleRigheValue; } set { cadHandleRigheValue = value; } }
        [InverseProperty("RigaOfferta")]
        public List<AllacciamentoRigaOfferta> Allacciamenti { get { return allacciamentiRigheValue; } set { allacciamentiRigheValue = value; } }
        /// <summary>The name callers use for Allacciamenti.</summary>
        [NotMapped, JsonIgnore, XmlIgnore]
        public List<AllacciamentoRigaOfferta> AllacciamentiRigaOfferta { get { return Allacciamenti; } set { Allacciamenti = value; } }
        [InverseProperty("RigaOfferta")]
        public List<ProprietaIstanzaRigaOfferta> Proprieta { get { return proprietaIstanzaRigheValue; } set { proprietaIstanzaRigheValue = value; } }
        /// <summary>
        /// Self-referencing key to a parent row of the same type; null means no parent.
        /// </summary>
        [ForeignKey("Parent")]
        public Guid? Parent_Id { get { return parentIdValue; } set { parentIdValue = value; } }
        public virtual OffertaRiga Parent { get { return parentValue; } set { parentValue = value; } }
        /// <summary>
        /// A second self-reference, linking this row to one other row through Next.
        /// </summary>
        [ForeignKey("Next")]
        public Guid? Next_Id { get { return nextIdValue; } set { nextIdValue = value; } }
        public virtual OffertaRiga Next { get { return nextValue; } set { nextValue = value; } }
        [NotMapped]
        public double? ImportoListinoArticoloSpeciale {
            get {
                // Adds the surcharge as a percentage of the list price: ImportoListino 200 with
                // MaggiorazioneArticoloSpeciale 15 gives 200 + 200 * 15 / 100 = 230. Nullable
                // arithmetic makes the result null if either value is null.
                return ImportoListino + (ImportoListino * MaggiorazioneArticoloSpeciale / 100d);
            }
        }
    }
}
