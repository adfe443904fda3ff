/*
 * Models one row of an offer as an Entity Framework entity. Private fields back public properties,
 * and data annotations map those properties to columns, indexes and foreign keys. Each relation is
 * a pair: a nullable Guid key property carrying [ForeignKey] names a virtual navigation property
 * of the related type, so the key column and the loaded object describe the same link. Posizione
 * joins prefix, value and suffix and treats nulls as empty text, so "A", "12" and null give "A12".
 * The constructor fills a base quantity and a base unit before any property is set.
 */
using DevExpress.XtraReports.UI;
using DocumentFormat.OpenXml.Packaging;
using velsaVex.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Drawing;

using System.Net.Http;


namespace velsaVex.Models
{
    public partial class OffertaRiga : CheckoutEnabledTable
    {
        /// <summary>
        /// These private fields hold the state behind the public properties. In the properties
        /// shown, the getters and setters only read and write the field, so assigning a value runs
        /// no validation or conversion of its own. OrdineInserimento is an auto-property and
        /// Posizione is computed, so neither of them uses a field here.
        /// </summary>
        private Stato? statusValue;
        private Guid? rifIdOffertaId;
        private OffertaTestata rifIdOffertaValue;
        /// <summary>
        /// The OffertaRiga-typed fields let a row point at other rows of the same entity. This pair
        /// holds the row an accessory is attached to and is exposed through RifIdRootAccessorio.
        /// </summary>
        private Guid? rifIdRootAccessorioId;
        private OffertaRiga rifIdRootAccessorioValue;
        private DateTime dataCreazioneValue;
        private Guid? rifUtenteCreazioneId;
        private LoginUser rifUtenteCreazioneValue;
        private DateTime? dataModificaValue;
        private Guid? rifUtenteModificaId;
        private LoginUser rifUtenteModificaValue;
        private RowType? tipoValue;
        private string posizionePrefissoText;
        private string posizioneValoreText;
        private string posizioneSuffissoText;
        private long? numeroRigaValue;
        private string codiceText;
        private string modelloText;
        private Guid? rifArticoloId;
        private Articolo rifArticoloValue;
        private Guid? rifFornitoreId;
        private Anagrafica rifFornitoreValue;
        private string descrizBreveText;
        private Guid? descrizBreveInformazioneId;
        private Informazione descrizBreveInformazioneValue;
        private Guid? rifLinguaDescrizioneBreveId;
        private Lingua rifLinguaDescrizioneBreveValue;
        private string descrizCompletaText;
        private Guid? rifLinguaDescrizioneCompletaId;
        private Lingua rifLinguaDescrizioneCompletaValue;
        private double? importoAcquistoValue;
        private double? importoListinoValue;
        /// <summary>
        /// Unlike the amount and discount fields around it, the calculation type is not nullable. A
        /// row whose CalcType is never set holds the enum's zero value rather than null.
        /// </summary>
        private CalculationType calcTypeValue;
        private double? sconto1Value;
        private double? sconto2Value;
        private double? sconto3Value;
        private double? maggiorazione1Value;
        private double? maggiorazione2Value;
        private double? maggiorazione3Value;
        private double? importoUnitarioValue;
        /// <summary>
        /// Quantity is a nullable int while the base quantity is a nullable double, so the base
        /// quantity can be fractional when the row quantity cannot.
        /// </summary>
        private int? quantitaValue;
        private int? quantitaAggiuntivaAccessoriValue;
        private double? baseQuantityValue;
        private Guid? baseUnitIdValue;
        private UnitaMisura baseUnitValue;
        private double? importoTotaleValue;
        private double? pesoValue;
        private double? volumeValue;
        private double? larghezzaValue;
        private double? altezzaValue;
        private double? profonditaValue;
        private double? kwGasValue;
        private double? kwElettricoValue;
        private double? kwVaporeValue;
        private double? kwRefrigeranteValue;
        private double? caloreLatenteValue;
        private double? caloreSensibileValue;
        private string filephotoValue;
        private string filedwgValue;
        private string fileRfaValue;
        [MaxLength]
        private FileRfaConfiguration fileRfaConfigurationObjectValue;
        private string fileRfaConfigurationText;
        private string overridenCadBlockText;
        private string overridenRevitBlockText;
        private string fileDwgProgettoText;
        private string fileRvtProgettoText;
        private string filetechnicsValue;
        private string filetechnicsOverrideValue;
        private string annotazioniValue;
        private string codiceRichiestaSpecialeValue;
        private bool? missingdataValue;
        private string infoimportoText;
        private Guid? listinoId;
        private Listino listinoValue;
        private Guid? listinoCostoId;
        private Listino listinoCostoValue;
        private Guid? rifScaffaleIstanzaIdValue;
        private ScaffaleIstanza rifScaffaleIstanzaValue;
        private double? maggiorazioneArticoloSpecialeValue;
        private double? pesoImballoValue;
        private double? volumeImballoValue;
        private double? larghezzaImballoValue;
        private double? altezzaImballoValue;
        private double? profonditaImballoValue;
        private bool? hideValue;
        private string locationsParseValue;
        private double? deltaXValue;
        private double? deltaYValue;
        private double? deltaZValue;
        private double? rotazioneValue;
        private bool? baseValue;
        private int? ordineAccessorioValue;
        private TipoAccessorio? tipoAccessorioValue;
        private Guid? sourceOfferId;
        private Guid? sourceRowId;
        private string codPncValue;
        private double? arrotondamentoValue;
        /// <summary>
        /// The children list and the parent and next id/object pairs let rows link to each other as
        /// children, a parent and a following row. The id and the object of each pair should name
        /// the same row.
        /// </summary>
        private List<OffertaRiga> childrensValue;
        private bool? expandDiscountsValue;
        private List<CadHandleRigaOfferta> cadHandleRigheValue;
        private List<AllacciamentoRigaOfferta> allacciamentiRigheValue;
        private List<ProprietaIstanzaRigaOfferta> proprietaIstanzaRigheValue;
        private Guid? parentIdValue;
        private OffertaRiga parentValue;
        private Guid? nextIdValue;
        private OffertaRiga nextValue;
        private string filetechnicsTemporaryText;
        private bool generateFileTechnics;
        private int pageValue;
        private string modelloConAggiunteText;
        private string codiceConAggiunte;
        private string immagineNomeText;
        private System.Drawing.Image immagineValue;
        private string filePdfByteHash;
        private byte[] filePdfByte;
        private double? totaleCostoValue;
        private bool isReplacement;
        private string dimensioniText;
        /// <summary>
        /// This is the only field given an initializer, so new rows use the technical file for
        /// catalogue printing unless told otherwise. The other bool fields start false and the
        /// nullable ones start null.
        /// </summary>
        private bool useFileTechnicsForCataloguePrint = true;

        /// <summary>
        /// Entity Framework also calls this parameterless constructor when it materializes rows
        /// from the database and then overwrites the properties with stored values. These defaults
        /// therefore matter mainly for rows created in code.
        /// </summary>
        public OffertaRiga()
        {
            BaseQuantity = 1;
            // The unit id is built by passing the text from a resource parameter lookup to new
            // Guid. If that text is not in a valid Guid format, the constructor throws
            // FormatException and no row can be created, including while rows are being loaded.
            BaseUnit_Id = new Guid(ResourceStrings.StringTable.GetParameterName(929834));
        }

        /// <summary>
        /// Stato della riga
        /// </summary>
		[Index(IsUnique = false)]
        public Stato? Status { get => statusValue; set => statusValue = value; }

        /// <summary>
        /// Riferimento alla testata offerta associata a questa riga.
        /// </summary>
        [ForeignKey("RifIdOfferta")]
        public Guid? RifIdOfferta_Id { get => rifIdOffertaId; set => rifIdOffertaId = value; }
        /// <summary>
        /// The property is virtual so Entity Framework can override it in a proxy for lazy loading.
        /// The [ForeignKey("RifIdOfferta")] on RifIdOfferta_Id names this property, which ties the
        /// Guid column to this navigation. Setting one of the two without the other leaves them out
        /// of step in memory.
        /// </summary>
        public virtual OffertaTestata RifIdOfferta { get => rifIdOffertaValue; set => rifIdOffertaValue = value; }

        /// <summary>
        /// Riferimento alla riga (in genere un modello) cui tale accessorio deve essere associato.
        /// </summary>
        [ForeignKey("RifIdRootAccessorio")]
        public Guid? RifIdRootAccessorio_Id { get => rifIdRootAccessorioId; set => rifIdRootAccessorioId = value; }
        /// <summary>
        /// The accessory's root is another OffertaRiga, so this relation is a self-reference on the
        /// same table. A null key means the row is not attached to any root.
        /// </summary>
        public virtual OffertaRiga RifIdRootAccessorio { get => rifIdRootAccessorioValue; set => rifIdRootAccessorioValue = value; }

        /// <summary>
        /// Data di creazione della riga
        /// </summary>
        public DateTime DataCreazione { get => dataCreazioneValue; set => dataCreazioneValue = value; }
        /// <summary>
        /// Creation and modification each have their own user key and navigation, so the two can
        /// point at different LoginUser rows.
        /// </summary>
        [ForeignKey("RifUtenteCreazione")]
        public Guid? RifUtenteCreazione_Id { get => rifUtenteCreazioneId; set => rifUtenteCreazioneId = value; }
        public virtual LoginUser RifUtenteCreazione { get => rifUtenteCreazioneValue; set => rifUtenteCreazioneValue = value; }

        /// <summary>
        /// DataModifica is nullable while DataCreazione is not. A row that was never modified can
        /// hold null here, whereas DataCreazione holds DateTime's default value if it is never
        /// assigned.
        /// </summary>
        public DateTime? DataModifica { get => dataModificaValue; set => dataModificaValue = value; }
        /// <summary>
        /// The modification user pair mirrors the creation pair above. Like it, the key is
        /// nullable, so a row can have no recorded user.
        /// </summary>
        [ForeignKey("RifUtenteModifica")]
        public Guid? RifUtenteModifica_Id { get => rifUtenteModificaId; set => rifUtenteModificaId = value; }
        public virtual LoginUser RifUtenteModifica { get => rifUtenteModificaValue; set => rifUtenteModificaValue = value; }

        /// <summary>
        /// Tipologia di riga
        /// </summary>
        [Index(IsUnique = false)]
        public RowType? Tipo { get => tipoValue; set => tipoValue = value; }

        /// <summary>
        /// Posizione su documento (prefisso)
        /// </summary>
		[MaxLength(30)]
        public string PosizionePrefisso { get => posizionePrefissoText; set => posizionePrefissoText = value; }


        /// <summary>
        /// Posizione su documento (valore / numero sequenziale su prefisso)
        /// </summary>
		[MaxLength(30)]
        public string PosizioneValore { get => posizioneValoreText; set => posizioneValoreText = value; }


        /// <summary>
        /// Posizione su documento (suffisso)
        /// </summary>
		[MaxLength(30)]
        public string PosizioneSuffisso { get => posizioneSuffissoText; set => posizioneSuffissoText = value; }

        /// <summary>
        /// Posizione su documento (stringa composita)
        /// </summary>
        [NotMapped]
        public string Posizione => string.Format("{0}{1}{2}", PosizionePrefisso ?? "", PosizioneValore ?? "", PosizioneSuffisso ?? "");

        /// <summary>
        /// Numero sequenziale della riga
        /// </summary>
		[Index(IsUnique = false)]
        public long? NumeroRiga { get => numeroRigaValue; set => numeroRigaValue = value; }

        /// <summary>
        /// Ordine di inserimento della riga, usato per ordinare le righe con lo stesso numero
        /// </summary>
        public int OrdineInserimento { get; set; }

        /// <summary>
        /// Codice articolo inerente alla riga corrente
        /// </summary>
		[MaxLength(50)]
        public string Codice { get => codiceText; set => codiceText = value; }

        /// <summary>
        /// Modello proprietario inerente alla riga corrente
        /// </summary>
		[MaxLength(50)]
        public string Modello { get => modelloText; set => modelloText = value; }

        /// <summary>
        /// Riferimento all'articolo da cui la riga è istanziata
        /// </summary>
        [ForeignKey("RifArticolo")]
        public Guid? RifArticolo_Id { get => rifArticoloId; set => rifArticoloId = value; }
        /// <summary>
        /// This is the lazy-loadable link to the article the row is instantiated from. Codice and
        /// Modello are separate string columns limited to 50 characters, so changing the article
        /// through this navigation does not change them by itself.
        /// </summary>
        public virtual Articolo RifArticolo { get => rifArticoloValue; set => rifArticoloValue = value; }

        /// <summary>
        /// Riferimento all'anagrafica del fornitore associato all'articolo
        /// </summary>
        [ForeignKey("RifFornitore")]
        public Guid? RifFornitore_Id { get => rifFornitoreId; set => rifFornitoreId = value; }
        /// <summary>
        /// The supplier key is its own column rather than being read through RifArticolo, so it has
        /// to be set separately from the article.
        /// </summary>
        public virtual Anagrafica RifFornitore { get => rifFornitoreValue; set => rifFornitoreValue = value; }

        /// <summary>
        /// Descrizione breve della riga corrente
        /// </summary>
		[MaxLength(255)]
        public string DescrizBreve { get => descrizBreveText; set => descrizBreveText = value; }

        /// <summary>
        /// Riferimento alla descrizione associata alla descrizione breve
        /// </summary>
        [ForeignKey("DescrizBreve_Informazione")]
        public Guid? DescrizBreve_Informazione_Id { get => descrizBreveInformazioneId; set => descrizBreveInformazioneId = value; }
        /// <summary>
        /// The ForeignKey name keeps the underscore of the navigation DescrizBreve_Informazione.
        /// The string has to match that property name exactly, or Entity Framework cannot resolve
        /// the relation when it builds the model.
        /// </summary>
        public virtual Informazione DescrizBreve_Informazione { get => descrizBreveInformazioneValue; set => descrizBreveInformazioneValue = value; }

        /// <summary>
        /// Riferimento alla lingua della descrizione breve
        /// </summary>
        [ForeignKey("RifLinguaDescrizioneBreve")]
        public Guid? RifLinguaDescrizioneBreve_Id { get => rifLinguaDescrizioneBreveId; set => rifLinguaDescrizioneBreveId = value; }
        /// <summary>
        /// The short and full descriptions carry separate language keys, so DescrizBreve and
        /// DescrizCompleta can be in different languages.
        /// </summary>
        public virtual Lingua RifLinguaDescrizioneBreve { get => rifLinguaDescrizioneBreveValue; set => rifLinguaDescrizioneBreveValue = value; }

        /// <summary>
        /// Descrizione completa, se inserita, della riga corrente
        /// </summary>
		[MaxLength]
        public string DescrizCompleta { get => descrizCompletaText; set => descrizCompletaText = value; }

        /// <summary>
        /// Riferimento alla lingua della descrizione completa
        /// </summary>
        [ForeignKey("RifLinguaDescrizioneCompleta")]
        public Guid? RifLinguaDescrizioneCompleta_Id { get => rifLinguaDescrizioneCompletaId; set => rifLinguaDescrizioneCompletaId = value; }
        /// <summary>
        /// This is the language of DescrizCompleta, which is declared [MaxLength] with no size. It
        /// therefore maps to an unbounded text column, unlike the 255-character limit on
        /// DescrizBreve.
        /// </summary>
        public virtual Lingua RifLinguaDescrizioneCompleta { get => rifLinguaDescrizioneCompletaValue; set => rifLinguaDescrizioneCompletaValue = value; }

        /// <summary>
        /// Importo di acquisto associato alla riga corrente
        /// </summary>
        public double? ImportoAcquisto { get => importoAcquistoValue; set => importoAcquistoValue = value; }

        /// <summary>
        /// Importo di listino associato alla riga corrente
        /// </summary>
        public double? ImportoListino { get => importoListinoValue; set => importoListinoValue = value; }

        /// <summary>
        /// Tipo di calcolo da attuare sui costi di riga
        /// </summary>
        public CalculationType CalcType { get => calcTypeValue; set => calcTypeValue = value; }

        /// <summary>
        /// Valore numerico dello sconto in scala 1
        /// </summary>
        public double? Sconto1 { get => sconto1Value; set => sconto1Value = value; }

        /// <summary>
        /// Valore numerico dello sconto in scala 2
        /// </summary>
        public double? Sconto2 { get => sconto2Value; set => sconto2Value = value; }
    }
}
