using ArticleImport;
using iQuoteReport.Structure;
using static iQuoteReport.Structure.Utils;
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace iQuoteReport
{
    /// <summary>
    /// Only [DataMember] properties are stored, under their property names. The ReadXmlDb presence
    /// checks search for those names, so renaming a property changes the element name and stops
    /// older saved settings from matching. The default contract namespace comes from the CLR
    /// namespace and the class name, so moving or renaming the class has the same effect.
    /// </summary>
    [DataContract]
    public class RptOffertaSettings
    {
        #region Members
        /// <summary>
        /// ShowPrices, ShowCosts and ShowMargins carry the user's rights, not print choices. They
        /// are IgnoreDataMember, so they are never written to the XML, and ReadXmlDb never touches
        /// them. The constructor does not set them either, so they start false. Until a caller sets
        /// them, every price-related WithRights property returns false.
        /// </summary>
        private bool bShowPrices;
        private bool bShowCosts;
        private bool bShowMargins;

        private bool bHasPosizione;
        private bool bHasCodice;
        private bool bHasModello;
        private bool bHasDescTipo;
        private bool bHasFornitore;
        private bool bHasDatiTecnici;
        private bool bHasDatiTecniciKw;
        private bool bHasDatiTecniciPesiVolumi;
        private bool bHasAccessoriInclusi;
        private bool bHasDescrizBreve;
        private bool bHasDescrizCompleta;
        private bool bHasImmagine;
        private float fImageSize;
        private bool bHasPncAlias;
        private bool bHasItemSeparatorLines;

        private bool bHasPosizioneAcc;
        private bool bHasCodiceAcc;
        private bool bHasModelloAcc;
        private bool bHasDescTipoAcc;
        private bool bHasFornitoreAcc;
        private bool bHasDatiTecniciAcc;
        private bool bHasDescrizBreveAcc;
        private bool bHasDescrizCompletaAcc;
        private bool bHasImmagineAcc;
        private float fImageSizeAcc;
        private bool bHasPncAliasAcc;
        private bool bHasItemSeparatorLinesAcc;

        private bool bHasImg1PrimaPagina;
        private bool bHasImg2PrimaPagina;

        private bool bHasData;
        private int iPositionData;
        private bool bHasCliente;
        private int iPositionCliente;

        private bool bHasTestoApertura;
        private bool bHasTestoChiusura;

        private bool bHasArticoliEsistenti;
        private bool bHasArticoliOpzionali;
        private bool bHasArticoliAlternativi;

        private bool bHasIvaArrotondata;

        private bool bHasTotaleTecnico;
        private bool bHasTotaleTecnicoEsistenti;

        private bool bHasCondizioniVendita;
        private bool bHasNote;

        private bool bHasInterruzionePaginaZone;
        private bool bHasInterruzionePaginaPosizione;

        private string sColoreLineaHex;
        private string sColoreSfondoTitoliHex;

        private bool bHasKeepTogether;

        private bool bHasPageBreakPrimaSecondaPagina;

        private bool bHasPageBreakAfterCondition;

        private bool bHasFirstPage;

        private bool bHasNotKeepTogetherOnTecnicalFeatures;

        private string sFont;

        private bool bHasForceDDMMYYYYDateFormat;
        private bool bIncludeIncreaseInPriceList;                   // possibilita di abilitare/disabilitare la stampa del rincaro
        private bool bIncludeSubArea;

        private bool bAutoscaleEnabled;
        private bool bHasTitle;
        private bool bHasSubject;
        private bool bUseUpperCaseForShortDesc;
        private bool bEnableThirdParties;

        private byte[] arWatermark;
        private PanelInfoPosition ePageInformationLocation;     // Posizione informazioni pagina: nel footer o nell'header
        private bool bAgreementOnReportLayout;
        private bool bPdfOnReportLayout;

        private bool bHasPrezzoVendita;
        private bool bHasPrezzoVenditaAcc;
        private bool bHasPrezzoConSconto;
        private bool bHasCostiAggiuntivi;
        private bool bHasTotale;
        private bool bHasTotaleIvato;
        private bool bHasTotalePrezzoPosizione;
        private bool bHasTotalePrezzoZone;
        private bool bHasTotaliZone;
        private bool bHasPrezziArticolo;
        private bool bHasScontiUniti;
        private bool bHasScontiSeparati;
        private bool bHasImportiPropri;
        private bool bHasAreaDiscount;

        private CodeLabelFieldName eOfferLabelField;
        private string sOfferLabelCustomText;
        private CodeFieldName eOfferCodeField;

        private PdfImageQuality ePdfImageQuality;
        private BrandFieldStyle eBrandFieldStyle;
        private TOSPosition eTOSPositionField;
        private bool bShowAlternativeAreaTotal;
        #endregion




        #region Properties
        /// <summary>
        /// Indica se è abilitata la visualizzazione di prezzi.
        /// </summary>
        [IgnoreDataMember]
        public bool ShowPrices
        {
            get { return bShowPrices; }
            set { bShowPrices = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei costi.
        /// </summary>
        [IgnoreDataMember]
        public bool ShowCosts
        {
            get { return bShowCosts; }
            set { bShowCosts = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei margini (sconti/ricarichi).
        /// </summary>
        [IgnoreDataMember]
        public bool ShowMargins
        {
            get { return bShowMargins; }
            set { bShowMargins = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei dati del cliente.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Customer"), LocalizedCategory("RPT_CatFirstPage")]
        public bool HasCliente
        {
            get { return bHasCliente; }
            set { bHasCliente = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della data.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Date"), LocalizedCategory("RPT_CatFirstPage")]
        public bool HasData
        {
            get { return bHasData; }
            set { bHasData = value; }
        }
        /// <summary>
        /// Indica se è abilitata la visualizzazione dell'immagine 1 nella prima pagina.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Picture1FirstPages"), LocalizedCategory("RPT_CatFirstPage")]
        public bool HasImg1PrimaPagina
        {
            get { return bHasImg1PrimaPagina; }
            set { bHasImg1PrimaPagina = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dell'immagine 2 nella prima pagina.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Picture2FirstPages"), LocalizedCategory("RPT_CatFirstPage")]
        public bool HasImg2PrimaPagina
        {
            get { return bHasImg2PrimaPagina; }
            set { bHasImg2PrimaPagina = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dell'oggetto dell'offerta.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ShowSubject"), LocalizedCategory("RPT_CatFirstPage")]
        public bool HasSubject
        {
            get { return bHasSubject; }
            set { bHasSubject = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del testo di apertura dell'offerta.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ShowOpeningText"), LocalizedCategory("RPT_CatFirstPage")]
        public bool HasTestoApertura
        {
            get { return bHasTestoApertura; }
            set { bHasTestoApertura = value; }
        }

        /// <summary>
        /// Indica la posizione in cui viene mostrato il blocco dati del cliente.
        /// 0 : dati nella prima pagina, titolo nelle pagine successive
        /// 1 : dati nel footer
        /// 2 : dati e titolo nell'intestazione
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_CustomerLocation"), LocalizedCategory("RPT_CatFirstPage")]
        public int PositionCliente
        {
            get { return iPositionCliente; }
            set { iPositionCliente = value; }
        }

        /// <summary>
        /// Indica la posizione in cui viene mostrata la data di stampa.
        /// 0 : data nella prima pagina, titolo nelle pagine successive
        /// 1 : data nel footer
        /// 2 : data e titolo nell'intestazione
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_DateLocation"), LocalizedCategory("RPT_CatFirstPage")]
        public int PositionData
        {
            get { return iPositionData; }
            set { iPositionData = value; }
        }

        /// <summary>
        /// Indica se le righe separatrici degli articoli sono visibili oppure no.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ItemSeparator"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasItemSeparatorLines
        {
            get { return bHasItemSeparatorLines; }
            set { bHasItemSeparatorLines = value; }
        }

        /// <summary>
        /// Indica se la colonna Codice è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Code"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasCodice
        {
            get { return bHasCodice; }
            set { bHasCodice = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei dati tecnici.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TechnicalFeatures"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasDatiTecnici
        {
            get { return bHasDatiTecnici; }
            set { bHasDatiTecnici = value; }
        }

        /// <summary>
        /// Indica se nel blocco Caratteristiche Tecniche è abilitata la visualizzazione dei Kw.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_DatiTecniciKw"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasDatiTecniciKw
        {
            get { return bHasDatiTecniciKw; }
            set { bHasDatiTecniciKw = value; }
        }

        /// <summary>
        /// Indica se nel blocco Caratteristiche Tecniche è abilitata la visualizzazione dei pesi e dei volumi.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_DatiTecniciPesiVolumi"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasDatiTecniciPesiVolumi
        {
            get { return bHasDatiTecniciPesiVolumi; }
            set { bHasDatiTecniciPesiVolumi = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione degli accessori inclusi.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_IncludedAccessories"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasAccessoriInclusi
        {
            get { return bHasAccessoriInclusi; }
            set { bHasAccessoriInclusi = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della descrizione breve.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ShortDescription"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasDescrizBreve
        {
            get { return bHasDescrizBreve; }
            set { bHasDescrizBreve = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della descrizione completa.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_CompleteDescription"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasDescrizCompleta
        {
            get { return bHasDescrizCompleta; }
            set { bHasDescrizCompleta = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della colonna Fornitore.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Supplier"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasFornitore
        {
            get { return bHasFornitore; }
            set { bHasFornitore = value; }
        }
        /// <summary>
        /// Defaults to BrandFieldStyle.Nessuno. The same value is used by ReadXmlDb when the
        /// element is absent.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Brand2"), LocalizedCategory("RPT_CatItemProperties")]
        public BrandFieldStyle BrandFieldStyle
        {
            get { return eBrandFieldStyle; }
            set { eBrandFieldStyle = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dell'immagine.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Picture"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasImmagine
        {
            get { return bHasImmagine; }
            set { bHasImmagine = value; }
        }

        /// <summary>
        /// Dimensione in pixel dell'immagine. Solo width perchè mantiene le prorporzioni.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PictureSize"), LocalizedCategory("RPT_CatItemProperties")]
        public float ImageSize
        {
            get { return fImageSize; }
            set { fImageSize = value; }
        }

        /// <summary>
        /// Indica se la colonna Modello è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Model"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasModello
        {
            get { return bHasModello; }
            set { bHasModello = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del PNC Alias.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PncAlias"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasPncAlias
        {
            get { return bHasPncAlias; }
            set { bHasPncAlias = value; }
        }

        /// <summary>
        /// Indica se la colonna Pos. è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Position_normal"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasPosizione
        {
            get { return bHasPosizione; }
            set { bHasPosizione = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo di vendita.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_SellPrice"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasPrezzoVendita
        {
            get { return bHasPrezzoVendita; }
            set { bHasPrezzoVendita = value; }
        }
        /// <summary>
        /// Indica se la colonna Tipo Desc. è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_DescType"), LocalizedCategory("RPT_CatItemProperties")]
        public bool HasDescTipo
        {
            get { return bHasDescTipo; }
            set { bHasDescTipo = value; }
        }

        /// <summary>
        /// Indica se le righe separatrici degli articoli sono visibili oppure no.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ItemSeparator_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasItemSeparatorLinesAcc
        {
            get { return bHasItemSeparatorLinesAcc; }
            set { bHasItemSeparatorLinesAcc = value; }
        }

        /// <summary>
        /// Indica se la colonna Codice è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Code_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasCodiceAcc
        {
            get { return bHasCodiceAcc; }
            set { bHasCodiceAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei dati tecnici.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TechnicalFeatures_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasDatiTecniciAcc
        {
            get { return bHasDatiTecniciAcc; }
            set { bHasDatiTecniciAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della descrizione breve.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ShortDescription_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasDescrizBreveAcc
        {
            get { return bHasDescrizBreveAcc; }
            set { bHasDescrizBreveAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della descrizione completa.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_CompleteDescription_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasDescrizCompletaAcc
        {
            get { return bHasDescrizCompletaAcc; }
            set { bHasDescrizCompletaAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della colonna Fornitore.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Supplier_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasFornitoreAcc
        {
            get { return bHasFornitoreAcc; }
            set { bHasFornitoreAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dell'immagine.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Picture_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasImmagineAcc
        {
            get { return bHasImmagineAcc; }
            set { bHasImmagineAcc = value; }
        }

        /// <summary>
        /// Dimensione in pixel dell'immagine. Solo width perchè mantiene le prorporzioni.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PictureSize_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public float ImageSizeAcc
        {
            get { return fImageSizeAcc; }
            set { fImageSizeAcc = value; }
        }

        /// <summary>
        /// Indica se la colonna Modello è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Model_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasModelloAcc
        {
            get { return bHasModelloAcc; }
            set { bHasModelloAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del PNC Alias.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PncAlias_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasPncAliasAcc
        {
            get { return bHasPncAliasAcc; }
            set { bHasPncAliasAcc = value; }
        }

        /// <summary>
        /// Indica se la colonna Pos. è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Position_normal_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasPosizioneAcc
        {
            get { return bHasPosizioneAcc; }
            set { bHasPosizioneAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo di vendita.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_SellPrice_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasPrezzoVenditaAcc
        {
            get { return bHasPrezzoVenditaAcc; }
            set { bHasPrezzoVenditaAcc = value; }
        }

        /// <summary>
        /// Indica se la colonna Tipo Desc. è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_DescType_Acc"), LocalizedCategory("RPT_CatAccessoryProperties")]
        public bool HasDescTipoAcc
        {
            get { return bHasDescTipoAcc; }
            set { bHasDescTipoAcc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione degli importi propri.
        /// Se abilitata vengono visualizzati nella colonna Totale
        /// l'importo dei soli articoli esistenti, opzionali ed alternativi non inclusi per via del margine di inclusione.
        /// Se disabilitata vengono visualizzati nella colonna Totale
        /// l'importo di tutti gli articoli esistenti, opzionali, alternativi ed inclusi.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ArticleOnlyOwnPrice"), LocalizedCategory("RPT_CatPrices")]
        public bool HasImportiPropri
        {
            get { return bHasImportiPropri; }
            set { bHasImportiPropri = value; }
        }

        /// <summary>
        /// Defaults to false, on a new instance and when reading settings without the element.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_IvaArrotondata_normal"), LocalizedCategory("RPT_CatPrices")]
        public bool HasIvaArrotondata
        {
            get { return bHasIvaArrotondata; }
            set { bHasIvaArrotondata = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei totali per singolo articolo.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_UnitTotalPrices"), LocalizedCategory("RPT_CatPrices")]
        public bool HasPrezziArticolo
        {
            get { return bHasPrezziArticolo; }
            set { bHasPrezziArticolo = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo con sconto.
        /// </summary>
        /// 
        [DataMember]
        [LocalizedDisplayName("RPT_ReservedDiscount"), LocalizedCategory("RPT_CatPrices")]
        public bool HasPrezzoConSconto
        {
            get { return bHasPrezzoConSconto; }
            set { bHasPrezzoConSconto = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del rincaro dei prezzi di listino.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_IncludeIncreaseInPriceList"), LocalizedCategory("RPT_CatPrices")]
        public bool IncludeIncreaseInPriceList
        {
            get { return bIncludeIncreaseInPriceList; }
            set { bIncludeIncreaseInPriceList = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del riepilogo degli oneri ed altri costi aggiuntivi.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_CostiAggiuntivi_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasCostiAggiuntivi
        {
            get { return bHasCostiAggiuntivi; }
            set { bHasCostiAggiuntivi = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del report degli sconti applicati nell offerta.
        /// Può assumere il valore:
        /// ABILITATO se l'utente ha i diritti per vederli
        /// DISABILITATO se l'utente NON ha i diritti per vederli
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_United_Discounts"), LocalizedCategory("RPT_CatTotals")]
        public bool HasScontiUniti
        {
            get { return bHasScontiUniti; }
            set { bHasScontiUniti = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del report sulle percentuali di sconti diverse tra loro
        /// applicate nell offerta.
        /// Può assumere il valore:
        /// ABILITATO se l'utente ha i diritti per vederli
        /// DISABILITATO se l'utente NON ha i diritti per vederli
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ScontiSeparati"), LocalizedCategory("RPT_CatTotals")]
        public bool HasScontiSeparati
        {
            get { return bHasScontiSeparati; }
            set { bHasScontiSeparati = value; }
        }

        /// <summary>
        /// Indica se la colonna Totale è abilitata. 
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Total_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotale
        {
            get { return bHasTotale; }
            set { bHasTotale = value; }
        }

        /// <summary>
        /// Indica se la colonna Totale Ivato è abilitata. 
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TotalWithVAT_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotaleIvato
        {
            get { return bHasTotaleIvato; }
            set { bHasTotaleIvato = value; }
        }

        /// <summary>
        /// Indica se la colonna Totale Prezzo Posizione è abilitata. 
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PositionTotal_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotalePrezzoPosizione
        {
            get { return bHasTotalePrezzoPosizione; }
            set { bHasTotalePrezzoPosizione = value; }
        }

        /// <summary>
        /// Indica se è abilitata la colonna Totale Prezzo Zone.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ZoneTotal_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotalePrezzoZone
        {
            get { return bHasTotalePrezzoZone; }
            set { bHasTotalePrezzoZone = value; }
        }

        /// <summary>
        /// Indica se è abilitato lo sconto riservato ad area
        /// Può assumere il valore:
        /// ABILITATO se l'utente ha i diritti per vederli
        /// DISABILITATO se l'utente NON ha i diritti per vederli
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_AreaDiscount"), LocalizedCategory("RPT_CatTotals")]
        public bool HasAreaDiscount
        {
            get { return bHasAreaDiscount; }
            set { bHasAreaDiscount = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del blocco Totale Tecnico (quello sotto a Totale posizione).
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TechnicalTotal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotaleTecnico
        {
            get { return bHasTotaleTecnico; }
            set { bHasTotaleTecnico = value; }
        }

        /// <summary>
        /// Defaults to false, on a new instance and when reading settings without the element.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TotaleTecnicoEsistenti"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotaleTecnicoEsistenti
        {
            get { return bHasTotaleTecnicoEsistenti; }
            set { bHasTotaleTecnicoEsistenti = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione dei totali di zona.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ZonesTotals_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool HasTotaliZone
        {
            get { return bHasTotaliZone; }
            set { bHasTotaliZone = value; }
        }

        /// <summary>
        /// Indica se includere i totali di sottozona nelle zone.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ZonesSubTotals_normal"), LocalizedCategory("RPT_CatTotals")]
        public bool IncludeSubArea { get => bIncludeSubArea; set => bIncludeSubArea = value; }

        /// <summary>
        /// Indica se la auto scala è abilitata. Nel caso di DevExpress con autoscaleEnabled=true per le immagini è possibile specificare la larghezza
        /// e l'altezza e il renderer automaticamente adatterà l'immagine per rientrare nei limiti.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_AutoscaleEnabled"), LocalizedCategory("RPT_CatLayout")]
        public bool AutoscaleEnabled
        {
            get { return bAutoscaleEnabled; }
            set { bAutoscaleEnabled = value; }
        }

        /// <summary>
        /// Indica il colore delle linee da utilizzare nel layout di stampa.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_LinesColor"), LocalizedCategory("RPT_CatLayout")]
        public string ColoreLineaHex
        {
            get { return sColoreLineaHex; }
            set { sColoreLineaHex = value; }
        }

        /// <summary>
        /// Indica il colore dello sfondo delle intestazioni di colonna e sezioni di pagina.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TitlesBackColor"), LocalizedCategory("RPT_CatLayout")]
        public string ColoreSfondoTitoliHex
        {
            get { return sColoreSfondoTitoliHex; }
            set { sColoreSfondoTitoliHex = value; }
        }

        /// <summary>
        /// Indica il Font da utilizzare nel report.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("WIN_Font"), LocalizedCategory("RPT_CatLayout")]
        public string Font
        {
            get { return sFont; }
            set { sFont = value; }
        }

        /// <summary>
        /// Indica se il formato utilizzato per visualizzare la data è dd/mm/yyyy oppure no. Se False il formato
        /// utilizzato è quello impostatato nel server su cui il report viene visualizzato.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ForceToDDMMYYYYDateFormat"), LocalizedCategory("RPT_CatLayout")]
        public bool HasForceDDMMYYYYDateFormat
        {
            get { return bHasForceDDMMYYYYDateFormat; }
            set { bHasForceDDMMYYYYDateFormat = value; }
        }

        /// <summary>
        /// Indica se è abilitata l'interruzione di pagina per zona.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PageBreakZones"), LocalizedCategory("RPT_CatLayout")]
        public bool HasInterruzionePaginaZone
        {
            get { return bHasInterruzionePaginaZone; }
            set { bHasInterruzionePaginaZone = value; }
        }

        /// <summary>
        /// Defaults to true, but it is read without a presence check, so a saved setting lacking it
        /// becomes false.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PageBreakPosition"), LocalizedCategory("RPT_CatLayout")]
        public bool HasInterruzionePaginaPosizione
        {
            get { return bHasInterruzionePaginaPosizione; }
            set { bHasInterruzionePaginaPosizione = value; }
        }

        /// <summary>
        /// Indica se gli elementi del report devono essere mantenuti insieme.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_KeepTogether"), LocalizedCategory("RPT_CatLayout")]
        public bool HasKeepTogether
        {
            get { return bHasKeepTogether; }
            set { bHasKeepTogether = value; }
        }

        /// <summary>
        /// Note the negated meaning: true lets the technical features be split across pages. The
        /// default is true, but a setting saved without it reads back as false.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TechnicalDetailsDivisible"), LocalizedCategory("RPT_CatLayout")]
        public bool HasNotKeepTogetherOnTecnicalFeatures
        {
            get { return bHasNotKeepTogetherOnTecnicalFeatures; }
            set { bHasNotKeepTogetherOnTecnicalFeatures = value; }
        }

        /// <summary>
        /// Indica se nel report deve andare a pagina nuova dopo la prima pagina.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PageBreakAfterOpeningText"), LocalizedCategory("RPT_CatLayout")]
        public bool HasPageBreakPrimaSecondaPagina
        {
            get { return bHasPageBreakPrimaSecondaPagina; }
            set { bHasPageBreakPrimaSecondaPagina = value; }
        }

        /// <summary>
        /// Indica se dopo la riga “Condizioni di vendita” deve esserci il pagebreak
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PageBreakAfterCondition"), LocalizedCategory("RPT_CatLayout")]
        public bool HasPageBreakAfterCondition
        {
            get { return bHasPageBreakAfterCondition; }
            set { bHasPageBreakAfterCondition = value; }
        }

        /// <summary>
        /// Defaults to CodeLabelFieldName.Offerta, on a new instance and when reading settings
        /// without the element.
        /// </summary>
        [LocalizedDisplayName("WIN_OfferLabelField"), LocalizedCategory("RPT_CatLayout")]
        [DataMember]
        public CodeLabelFieldName OfferLabelField
        {
            get { return eOfferLabelField; }
            set { eOfferLabelField = value; }
        }

        /// <summary>
        /// Indica il il testo che precede l'offerta.
        /// </summary>
        [LocalizedDisplayName("WIN_OfferCodeCustomLabel"), LocalizedCategory("RPT_CatLayout")]
        [DataMember]
        public string OfferLabelCustomText
        {
            get { return sOfferLabelCustomText; }
            set { sOfferLabelCustomText = value; }
        }

        /// <summary>
        /// Defaults to CodeFieldName.Codice, on a new instance and when reading settings without
        /// the element.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("WIN_OfferCodeField"), LocalizedCategory("RPT_CatLayout")]
        public CodeFieldName OfferCodeField
        {
            get { return eOfferCodeField; }
            set { eOfferCodeField = value; }
        }

        /// <summary>
        /// Defaults to PdfImageQuality.Medium, on a new instance and when reading settings without
        /// the element.
        /// </summary>
        [LocalizedDisplayName("WIN_PdfImageQuality"), LocalizedCategory("RPT_CatLayout")]
        [DataMember]
        public PdfImageQuality PdfImageQuality
        {
            get { return ePdfImageQuality; }
            set { ePdfImageQuality = value; }
        }

        /// <summary>
        /// Not set by the constructor. ReadXmlDb sets TOSPosition.None when the element is absent.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("WIN_TOSPositionField"), LocalizedCategory("RPT_CatLayout")]
        public TOSPosition TOSPositionField
        {
            get { return eTOSPositionField; }
            set { eTOSPositionField = value; }
        }

        /// <summary>
        /// Indica se nel report deve essere utilizzato quello upper.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_UpperCaseDesc"), LocalizedCategory("RPT_CatLayout")]
        public bool UseUpperCaseForShortDesc
        {
            get { return bUseUpperCaseForShortDesc; }
            set { bUseUpperCaseForShortDesc = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del titolo dell'offerta.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_EnableOfferTitle"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasTitle
        {
            get { return bHasTitle; }
            set { bHasTitle = value; }
        }

        /// <summary>
        /// Indica l'immagine in type byte utilizzato come watermark.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Watermark"), LocalizedCategory("RPT_CatLayout")]
        public byte[] Watermark
        {
            get { return arWatermark; }
            set { arWatermark = value; }
        }

        /// <summary>
        /// Indica la posizione delle informazioni pagina. Se header vengono visualizzate nell'intestazione di pagina.
        ///  Se footer vengono visualizzate nel piede di pagina.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("PageInformationLocation"), LocalizedCategory("RPT_CatLayout")]
        public PanelInfoPosition PageInformationLocation
        {
            get { return ePageInformationLocation; }
            set { ePageInformationLocation = value; }
        }

        /// <summary>
        /// Indica se la visualizzazione dei contratti manutenzione è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_AgreementOnReportLayout"), LocalizedCategory("RPT_CatLayout")]
        public bool AgreementOnReportLayout
        {
            get { return bAgreementOnReportLayout; }
            set { bAgreementOnReportLayout = value; }
        }

        /// <summary>
        /// Indica se la visualizzazione del PDF è abilitata.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_PdfOnReportLayout"), LocalizedCategory("RPT_CatLayout")]
        public bool PdfOnReportLayout
        {
            get { return bPdfOnReportLayout; }
            set { bPdfOnReportLayout = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione di prodotti di terzi.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_EnableThirdParties"), LocalizedCategory("RPT_CatVisibility")]
        public bool EnableThirdParties
        {
            get { return bEnableThirdParties; }
            set { bEnableThirdParties = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione degli articoli esistenti.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_NoPriceProducts"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasArticoliEsistenti
        {
            get { return bHasArticoliEsistenti; }
            set { bHasArticoliEsistenti = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione degli articoli alternativi.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_NoAlternativeProducts"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasArticoliAlternativi
        {
            get { return bHasArticoliAlternativi; }
            set { bHasArticoliAlternativi = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione degli articoli opzionali.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_NoOptionalProducts"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasArticoliOpzionali
        {
            get { return bHasArticoliOpzionali; }
            set { bHasArticoliOpzionali = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione delle condizioni di vendita.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_TermsOfSale_normal"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasCondizioniVendita
        {
            get { return bHasCondizioniVendita; }
            set { bHasCondizioniVendita = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della prima pagina dell'offerta.
        /// Utilizzato per il calcolo del numero di pagine dell'offerta
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_FirstPageVisible"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasFirstPage
        {
            get { return bHasFirstPage; }
            set { bHasFirstPage = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione delle note.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_Notes"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasNote
        {
            get { return bHasNote; }
            set { bHasNote = value; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del testo di chiusura.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ShowEndingText"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasTestoChiusura
        {
            get { return bHasTestoChiusura; }
            set { bHasTestoChiusura = value; }
        }

        /// <summary>
        /// Defaults to false, on a new instance and when reading settings without the element.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("RPT_ShowAlternativeAreaTotal"), LocalizedCategory("RPT_CatVisibility")]
        public bool ShowAlternativeAreaTotal
        {
            get { return bShowAlternativeAreaTotal; }
            set { bShowAlternativeAreaTotal = value; }
        }
        #region ReadOnly computed Visibility fields
        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo di vendita.
        /// </summary>
        [IgnoreDataMember]
        public bool HasPrezzoVenditaWithRights
        {
            // Each WithRights property ANDs the print choice with the user's right. A price column
            // shows only if the option is on and ShowPrices is true. Read these, not the plain Has
            // properties, when deciding what to render.
            get { return HasPrezzoVendita && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo di vendita.
        /// </summary>
        [IgnoreDataMember]
        public bool HasPrezzoVenditaAccWithRights
        {
            // Accessory sell prices follow the same ShowPrices gate as item sell prices.
            get { return HasPrezzoVenditaAcc && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo con sconto.
        /// </summary>
        [IgnoreDataMember]
        public bool HasPrezzoConScontoWithRights
        {
            get { return HasPrezzoConSconto && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del riepilogo degli oneri ed altri costi aggiuntivi.
        /// </summary>
        [IgnoreDataMember]
        public bool HasCostiAggiuntiviWithRights
        {
            get { return HasCostiAggiuntivi && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la colonna Totale.
        /// </summary>
        [IgnoreDataMember]
        public bool HasTotaleWithRights
        {
            get { return HasTotale && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la colonna Totale Ivato.
        /// </summary>
        [IgnoreDataMember]
        public bool HasTotaleIvatoWithRights
        {
            get { return HasTotaleIvato && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la colonna Totale Prezzo Posizione.
        /// </summary>
        [IgnoreDataMember]
        public bool HasTotalePrezzoPosizioneWithRights
        {
            get { return HasTotalePrezzoPosizione && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la colonna Totale Prezzo Zone.
        /// </summary>
        [IgnoreDataMember]
        public bool HasTotalePrezzoZoneWithRights
        {
            get { return HasTotalePrezzoZone && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della colonna Totali di zona.
        /// </summary>
        [IgnoreDataMember]
        public bool HasTotaliZoneWithRights
        {
            get { return HasTotaliZone && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione del prezzo di articolo.
        /// </summary>
        [IgnoreDataMember]
        public bool HasPrezziArticoloWithRights
        {
            get { return HasPrezziArticolo && ShowPrices; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione della colonna Sconto - Sconti Unii.
        /// </summary>
        [IgnoreDataMember]
        public bool HasScontiUnitiWithRights
        {
            // Gated by ShowMargins, not ShowPrices. A user allowed to see prices but not margins
            // gets no discount column.
            get { return HasScontiUniti && ShowMargins; }
        }

        /// <summary>
        /// Indica se è abilitata la visualizzazione degli importi propri che escludono
        /// gli articoli alternativi, opzionali ed esistenti di tipo incluso.
        /// </summary>
        [IgnoreDataMember]
        public bool HasImportiPropriWithRights
        {
            // Same price gate as the totals. HasImportiPropri alone does not show the own amounts
            // when ShowPrices is false.
            get { return HasImportiPropri && ShowPrices; }
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Public constructor.
        /// </summary>
        public RptOffertaSettings()
        {
            // These defaults are the values a new report gets. ReadXmlDb repeats many of them as
            // fallbacks for missing elements, so change both places together.
            try
            {
                HasPosizione = true;
                HasCodice = true;
                HasModello = true;
                HasDescTipo = true;
                HasFornitore = true;
                HasDatiTecnici = true;
                HasDatiTecniciKw = true;
                HasDatiTecniciPesiVolumi = true;
                HasAccessoriInclusi = true;
                HasDescrizBreve = true;
                HasDescrizCompleta = true;
                HasImmagine = true;
                // 125 is also the fallback ReadXmlDb uses for ImageSize and ImageSizeAcc.
                ImageSize = 125;
                HasPncAlias = true;
                HasItemSeparatorLines = true;


                HasPosizioneAcc = true;
                HasCodiceAcc = true;
                HasModelloAcc = true;
                HasDescTipoAcc = true;
                HasFornitoreAcc = true;
                HasDatiTecniciAcc = true;
                HasDescrizBreveAcc = true;
                HasDescrizCompletaAcc = true;
                HasImmagineAcc = true;
                ImageSizeAcc = 125;
                HasPncAliasAcc = true;
                HasItemSeparatorLinesAcc = true;

                HasImg1PrimaPagina = true;
                HasImg2PrimaPagina = true;

                HasData = true;
                // 1 puts the date in the footer, and 1 for PositionCliente puts the customer data
                // there, following the documented values of these properties.
                PositionData = 1;
                HasCliente = true;
                PositionCliente = 1;

                HasTestoApertura = true;
                HasTestoChiusura = true;

                HasArticoliEsistenti = true;
                HasArticoliOpzionali = true;
                HasArticoliAlternativi = true;

                // Off by default, and ReadXmlDb uses the same value when the element is absent.
                HasIvaArrotondata = false;

                HasTotaleTecnico = true;
                // Off by default. ReadXmlDb also falls back to false.
                HasTotaleTecnicoEsistenti = false;

                HasCondizioniVendita = true;
                HasNote = true;
                HasInterruzionePaginaZone = true;
                HasInterruzionePaginaPosizione = true;

                ColoreLineaHex = "#121212";
                ColoreSfondoTitoliHex = "#111111";

                HasKeepTogether = true;
                HasPageBreakPrimaSecondaPagina = true;

                HasPageBreakAfterCondition = true;
                HasFirstPage = true;

                HasNotKeepTogetherOnTecnicalFeatures = true;

                Font = "Tahoma";
                HasForceDDMMYYYYDateFormat = true;
                IncludeIncreaseInPriceList = false;
                IncludeSubArea = false;
                AutoscaleEnabled = true;
                HasTitle = true;
                HasSubject = true;
                UseUpperCaseForShortDesc = false;
                EnableThirdParties = true;
                // Null means no watermark. ReadXmlDb also gives null when the element is absent.
                Watermark = null;
                PageInformationLocation = PanelInfoPosition.Footer;
                AgreementOnReportLayout = false;
                PdfOnReportLayout = false;

                HasPrezzoVendita = true;
                HasPrezzoVenditaAcc = true;
                HasPrezzoConSconto = true;
                HasCostiAggiuntivi = true;
                HasTotale = true;
                HasTotaleIvato = true;
                HasTotalePrezzoPosizione = true;
                HasTotalePrezzoZone = true;
                HasTotaliZone = true;
                HasPrezziArticolo = true;
                HasScontiUniti = true;
                // Off by default, unlike HasScontiUniti. ReadXmlDb keeps that when the element is
                // absent.
                HasScontiSeparati = false;
                HasImportiPropri = true;
                // Off by default. ReadXmlDb keeps false when the element is absent.
                HasAreaDiscount = false;

                OfferLabelField = CodeLabelFieldName.Offerta;
                // Empty rather than null, so the label text is always a string on a new instance.
                OfferLabelCustomText = string.Empty;
                OfferCodeField = CodeFieldName.Codice;
                PdfImageQuality = PdfImageQuality.Medium;
                BrandFieldStyle = BrandFieldStyle.Nessuno;
                // Off by default. ReadXmlDb keeps false when the element is absent.
                ShowAlternativeAreaTotal = false;
            }
            catch (Exception ex)
            {
                // Substring(6) drops the first six characters of the full type name. For
                // iQuoteReport.RptOffertaSettings the logged name is Report.RptOffertaSettings. A
                // type whose full name is shorter than six characters would throw here, inside the
                // catch.
                new WriteLog().WriteToLog(base.GetType().ToString().Substring(6), "", ex, 1, true);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Serializza in xml tutte le variabili.
        /// </summary>
        /// <returns>Una stringa xml contenente tutte le variabili della classe.</returns>
        public string WriteXmlDb()
        {
            // Writes every [DataMember] property. The rights flags and the WithRights properties
            // are excluded by IgnoreDataMember.
            try
            {
                // The contract is taken from the runtime type. A derived instance is written with
                // its own contract, and ReadXmlDb must be called on the same type to read it back.
                DataContractSerializer dcr = new DataContractSerializer(base.GetType());
                StringBuilder sb = new StringBuilder();

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.Encoding = Encoding.UTF8;
                settings.CloseOutput = false;
                // With CheckCharacters on, a string member holding a character not allowed in XML
                // makes the write throw. WriteXmlDb then logs and returns null.
                settings.CheckCharacters = true;

                // The writer must be disposed before the StringBuilder is read. Disposing flushes
                // the buffered output, so the return stays outside the using block.
                using (XmlWriter writer = XmlWriter.Create(sb, settings))
                {
                    // Puts an XML declaration before the contract element.
                    writer.WriteStartDocument();
                    dcr.WriteObject(writer, this);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Same type-name trimming as in the constructor. The exception is swallowed after
                // logging.
                new WriteLog().WriteToLog(base.GetType().ToString().Substring(6), "", ex, 1, true);
                // Callers must handle null. It is the only failure signal; the exception is only
                // logged.
                return null;
            }
        }

        /// <summary>
        /// Deserializza da xml tutte le variabili.
        /// </summary>
        /// <param name="xml">Stringa xml contenente tutte le variabili della classe.</param>
        public void ReadXmlDb(string xml)
        {
            try
            {
                // Every assignment comes after ReadObject. If the XML is null, malformed or not a
                // contract of this type, the exception is caught and logged and no member is
                // changed. The instance keeps the values it had before the call.
                using (System.IO.StringReader reader = new System.IO.StringReader(xml))
                {
                    // DataContractSerializer reads members in contract order, alphabetical by
                    // default. Elements out of that order in hand-edited XML can be skipped and
                    // then read as missing.
                    var xmlReader = System.Xml.XmlReader.Create(reader);

                    // base.GetType() is the runtime type. For a derived instance the serializer
                    // expects that type's contract, and the cast below still succeeds because it
                    // targets the base class.
                    DataContractSerializer dcr = new DataContractSerializer(base.GetType());
                    // DataContractSerializer builds the result without running the constructor.
                    // Any member missing from the XML therefore comes back as the type's default:
                    // false, 0, null, or the enum's zero value. The xml.Contains checks below
                    // exist so that options missing from older saved settings get the same values
                    // a new instance gets. Members read without such a check take false, 0 or null
                    // when absent.
                    RptOffertaSettings optSettings = (RptOffertaSettings)dcr.ReadObject(xmlReader);

                    // The presence test is an ordinal, case-sensitive substring search over the
                    // whole XML text, element values included. It is true whenever the name
                    // appears anywhere. That includes longer names that contain it, such as
                    // HasItemSeparatorLinesAcc, and user text such as OfferLabelCustomText. Before
                    // adding a member, check that its name does not contain, and is not contained
                    // in, a name already tested here.
                    HasItemSeparatorLines = (xml.Contains("HasItemSeparatorLines")) ? optSettings.HasItemSeparatorLines : true;
                    // No presence check. If the element is absent this becomes false, even though
                    // the constructor default is true.
                    HasPosizione = optSettings.HasPosizione;
                    HasCodice = optSettings.HasCodice;
                    // "HasDescTipo" is also found inside "HasDescTipoAcc". The fallback to true
                    // applies only when neither name appears in the text.
                    HasDescTipo = xml.Contains("HasDescTipo") ? optSettings.HasDescTipo : true;
                    HasModello = optSettings.HasModello;
                    HasFornitore = optSettings.HasFornitore;
                    HasDatiTecnici = optSettings.HasDatiTecnici;
                    HasDatiTecniciKw = xml.Contains("HasDatiTecniciKw") ? optSettings.HasDatiTecniciKw : true;
                    HasDatiTecniciPesiVolumi = xml.Contains("HasDatiTecniciPesiVolumi") ? optSettings.HasDatiTecniciPesiVolumi : true;
                    HasAccessoriInclusi = xml.Contains("HasAccessoriInclusi") ? optSettings.HasAccessoriInclusi : true;
                    HasDescrizBreve = optSettings.HasDescrizBreve;
                    HasDescrizCompleta = optSettings.HasDescrizCompleta;
                    HasImmagine = optSettings.HasImmagine;
                    // "ImageSize" is also found inside "ImageSizeAcc". So this takes the
                    // deserialized ImageSize, possibly 0, when only ImageSizeAcc is present.
                    ImageSize = xml.Contains("ImageSize") ? optSettings.ImageSize : 125;

                    // Falls back to true rather than to the item value, matching the constructor
                    // default.
                    HasItemSeparatorLinesAcc = (xml.Contains("HasItemSeparatorLinesAcc")) ? optSettings.HasItemSeparatorLinesAcc : true;
                    // When an accessory option is absent, it takes the saved value of the matching
                    // item option from the same XML. This keeps accessories printed like items for
                    // settings saved before the accessory options existed. It reads optSettings,
                    // not this instance, so moving these lines above or below the item assignments
                    // does not change the result.
                    HasPosizioneAcc = xml.Contains("HasPosizioneAcc") ? optSettings.HasPosizioneAcc : optSettings.HasPosizione;
                    HasCodiceAcc = xml.Contains("HasCodiceAcc") ? optSettings.HasCodiceAcc : optSettings.HasCodice;
                    HasModelloAcc = xml.Contains("HasModelloAcc") ? optSettings.HasModelloAcc : optSettings.HasModello;
                    HasDescTipoAcc = xml.Contains("HasDescTipoAcc") ? optSettings.HasDescTipoAcc : optSettings.HasDescTipo;
                    HasFornitoreAcc = xml.Contains("HasFornitoreAcc") ? optSettings.HasFornitoreAcc : optSettings.HasFornitore;
                    HasDatiTecniciAcc = xml.Contains("HasDatiTecniciAcc") ? optSettings.HasDatiTecniciAcc : optSettings.HasDatiTecnici;
                    HasDescrizBreveAcc = xml.Contains("HasDescrizBreveAcc") ? optSettings.HasDescrizBreveAcc : optSettings.HasDescrizBreve;
                    HasDescrizCompletaAcc = xml.Contains("HasDescrizCompletaAcc") ? optSettings.HasDescrizCompletaAcc : optSettings.HasDescrizCompleta;
                    HasImmagineAcc = xml.Contains("HasImmagineAcc") ? optSettings.HasImmagineAcc : optSettings.HasImmagine;
                    // Unlike the other accessory options, a missing ImageSizeAcc falls back to
                    // 125, the constructor value, not to the saved ImageSize.
                    ImageSizeAcc = xml.Contains("ImageSizeAcc") ? optSettings.ImageSizeAcc : 125;
                    HasPncAliasAcc = xml.Contains("HasPncAliasAcc") ? optSettings.HasPncAliasAcc : optSettings.HasPncAlias;
                    // A missing accessory sell-price option follows the item sell-price option
                    // saved in the same XML.
                    HasPrezzoVenditaAcc = xml.Contains("HasPrezzoVenditaAcc") ? optSettings.HasPrezzoVenditaAcc : optSettings.HasPrezzoVendita;

                    HasPncAlias = optSettings.HasPncAlias;

                    HasImg1PrimaPagina = optSettings.HasImg1PrimaPagina;
                    HasImg2PrimaPagina = optSettings.HasImg2PrimaPagina;

                    HasData = optSettings.HasData;
                    // The position is copied as is, with no check that it is one of the documented
                    // values 0, 1 or 2.
                    PositionData = optSettings.PositionData;
                    HasCliente = optSettings.HasCliente;
                    PositionCliente = optSettings.PositionCliente;

                    HasTestoApertura = optSettings.HasTestoApertura;
                    HasTestoChiusura = optSettings.HasTestoChiusura;

                    HasArticoliEsistenti = optSettings.HasArticoliEsistenti;
                    // Missing in older settings means shown. This matches the constructor default
                    // of true.
                    HasArticoliOpzionali = xml.Contains("HasArticoliOpzionali") ? optSettings.HasArticoliOpzionali : true;
                    HasArticoliAlternativi = xml.Contains("HasArticoliAlternativi") ? optSettings.HasArticoliAlternativi : true;

                    // Missing means false, as in the constructor.
                    HasIvaArrotondata = xml.Contains("HasIvaArrotondata") ? optSettings.HasIvaArrotondata : false;

                    HasTotaleTecnico = optSettings.HasTotaleTecnico;
                    // Missing means false, as in the constructor.
                    HasTotaleTecnicoEsistenti = xml.Contains("HasTotaleTecnicoEsistenti") ? optSettings.HasTotaleTecnicoEsistenti : false;

                    HasCondizioniVendita = optSettings.HasCondizioniVendita;
                    HasNote = optSettings.HasNote;
                    HasInterruzionePaginaZone = optSettings.HasInterruzionePaginaZone;
                    HasInterruzionePaginaPosizione = optSettings.HasInterruzionePaginaPosizione;

                    // The colours have no fallback. Settings without these elements leave both
                    // colours null, not the constructor's values.
                    ColoreLineaHex = optSettings.ColoreLineaHex;
                    ColoreSfondoTitoliHex = optSettings.ColoreSfondoTitoliHex;

                    HasKeepTogether = optSettings.HasKeepTogether;
                    HasPageBreakPrimaSecondaPagina = optSettings.HasPageBreakPrimaSecondaPagina;

                    // Missing means true, as in the constructor.
                    HasPageBreakAfterCondition = xml.Contains("HasPageBreakAfterCondition") ? optSettings.HasPageBreakAfterCondition : true;
                    HasFirstPage = optSettings.HasFirstPage;
                    HasNotKeepTogetherOnTecnicalFeatures = optSettings.HasNotKeepTogetherOnTecnicalFeatures;

                    // A missing or nil Font element deserializes to null. The coalesce restores
                    // the constructor default, so Font is never null after a successful read.
                    Font = optSettings.Font ?? "Tahoma";
                    HasForceDDMMYYYYDateFormat = optSettings.HasForceDDMMYYYYDateFormat;
                    IncludeIncreaseInPriceList = optSettings.IncludeIncreaseInPriceList;
                    IncludeSubArea = optSettings.IncludeSubArea;
                    // Missing means true, as in the constructor.
                    AutoscaleEnabled = (xml.Contains("AutoscaleEnabled")) ? optSettings.AutoscaleEnabled : true;
                    HasTitle = xml.Contains("HasTitle") ? optSettings.HasTitle : true;
                    HasSubject = (xml.Contains("HasSubject")) ? optSettings.HasSubject : true;
                    UseUpperCaseForShortDesc = (xml.Contains("UseUpperCaseForShortDesc")) ? optSettings.UseUpperCaseForShortDesc : false;
                    EnableThirdParties = (xml.Contains("EnableThirdParties")) ? optSettings.EnableThirdParties : true;
                    // A missing Watermark stays null. A present but empty element gives whatever
                    // the serializer produces for an empty byte array.
                    Watermark = (xml.Contains("Watermark")) ? optSettings.Watermark : null;
                    AgreementOnReportLayout = (xml.Contains("AgreementOnReportLayout")) ? optSettings.AgreementOnReportLayout : false;
                    PdfOnReportLayout = (xml.Contains("PdfOnReportLayout")) ? optSettings.PdfOnReportLayout : false;

                    HasPrezzoVendita = optSettings.HasPrezzoVendita;
                    HasPrezzoConSconto = optSettings.HasPrezzoConSconto;
                    HasScontiUniti = optSettings.HasScontiUniti;
                    // Missing means false, as in the constructor.
                    HasScontiSeparati = xml.Contains("HasScontiSeparati") ? optSettings.HasScontiSeparati : false;
                    HasImportiPropri = optSettings.HasImportiPropri;
                    HasTotalePrezzoPosizione = optSettings.HasTotalePrezzoPosizione;
                    HasTotalePrezzoZone = optSettings.HasTotalePrezzoZone;
                    // Missing means false, as in the constructor.
                    HasAreaDiscount = xml.Contains("HasAreaDiscount") ? optSettings.HasAreaDiscount : false;
                    HasTotaliZone = optSettings.HasTotaliZone;
                    HasPrezziArticolo = optSettings.HasPrezziArticolo;
                    HasTotale = optSettings.HasTotale;
                    HasTotaleIvato = optSettings.HasTotaleIvato;
                    // Missing means true, as in the constructor.
                    HasCostiAggiuntivi = xml.Contains("HasCostiAggiuntivi") ? optSettings.HasCostiAggiuntivi : true;
                    OfferCodeField = xml.Contains("OfferCodeField") ? optSettings.OfferCodeField : CodeFieldName.Codice;
                    PdfImageQuality = xml.Contains("PdfImageQuality") ? optSettings.PdfImageQuality : PdfImageQuality.Medium;
                    OfferLabelField = xml.Contains("OfferLabelField") ? optSettings.OfferLabelField : CodeLabelFieldName.Offerta;
                    // Missing means an empty string, as in the constructor, so the custom label is
                    // not null after reading an old setting.
                    OfferLabelCustomText = xml.Contains("OfferLabelCustomText") ? optSettings.OfferLabelCustomText : string.Empty;
                    // The constructor does not assign this property. A new instance holds the
                    // enum's zero value, while reading settings without the element sets
                    // TOSPosition.None.
                    TOSPositionField = xml.Contains("TOSPositionField") ? optSettings.TOSPositionField : TOSPosition.None;
                    BrandFieldStyle = xml.Contains("BrandFieldStyle") ? optSettings.BrandFieldStyle : BrandFieldStyle.Nessuno;
                    // Missing means Footer, as in the constructor.
                    PageInformationLocation = xml.Contains("PageInformationLocation") ? optSettings.PageInformationLocation : PanelInfoPosition.Footer;
                    // Missing means false, as in the constructor.
                    ShowAlternativeAreaTotal = xml.Contains("ShowAlternativeAreaTotal") ? optSettings.ShowAlternativeAreaTotal : false;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. Callers cannot tell a failed read from a
                // successful one except by the unchanged values.
                new WriteLog().WriteToLog(base.GetType().ToString().Substring(6), "", ex, 1, true);
            }
        }
        #endregion
    }
}
