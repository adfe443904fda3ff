namespace velsaVex.Models
{
    /// <summary>tipo di appartenenza proprietà articolo</summary>
    public enum TipoAppartenenzaProprieta : int
    {
        /// <summary>non definito</summary>
        Nessuno = 0,
        /// <summary>testata</summary>
        TestataOfferta = 1,
        /// <summary>dettaglio</summary>
        RigaOfferta = 2
    }




    /// <summary>tipo Cad</summary>
    public enum TipoCad : int
    {
        /// <summary>tipo cad</summary>
        AutoCAD = 0,
        /// <summary>
        /// Indefinito is 2, not 0, so an unset field reads as AutoCAD.
        /// </summary>
        Revit = 1,
        /// <summary>non definito</summary>
        Indefinito = 2,
        /// <summary>Names callers use for the DWG-file CAD (AutoCAD).</summary>
        AutoCad = AutoCAD,
        Dwg = AutoCAD,
        Cad2D = AutoCAD,
        Inventor = AutoCAD,
        Articoli = 3
    }

    /// <summary>tipo arrotondamento</summary>
    public enum TipoArrotondamento : int
    {
        /// <summary>tipo arrotondamento</summary>
        Arrotondato = 0,
        /// <summary>
        /// Arrotondato is 0 and is the default when nothing is set.
        /// </summary>
        Reale = 1
    }
    /// <summary>
    /// TicketState
    /// </summary>
    public enum TicketState : int
    {
        /// <summary>stato del ticket</summary>
        Open = 0,
        /// <summary>
        /// Values increase as the ticket moves forward, with Open as the default.
        /// </summary>
        InProgress = 1,
        Fixed = 2
    }

    /// <summary>
    /// TicketProduct
    /// </summary>
    public enum TicketProduct : int
    {
        /// <summary>ticket product</summary>
        iQuoteCadApp = 0,
        /// <summary>
        /// Explicit codes. A new product should take the next free number, 5.
        /// </summary>
        iQuoteCadOem = 1,
        iQuoteLiveUpdate = 2,
        iQuoteWebClient = 3,
        iQuoteWin = 4
    }

    /// <summary>
    /// TICKET TYPE
    /// </summary>
    public enum TicketType : int
    {
        /// <summary>ticket type</summary>
        Bug= 0,
        /// <summary>
        /// An unset type reads as Bug.
        /// </summary>
        Wish = 1
    }

    /// <summary>
    /// TICKET PRIORITY
    /// </summary>
    public enum TicketPriority : int
    {
        /// <summary>ticket priority</summary>
        Critical = 0,
        /// <summary>
        /// A lower number means a higher priority, so an ascending sort lists Critical first.
        /// </summary>
        Normal = 1,
        Minor =2
    }

    /// <summary>
    /// Accessory type
    /// </summary>
    public enum RowType: int
    {
        /// <summary>
        /// normal accessory
        /// </summary>
        Accessory=0,
        /// <summary>
        /// special accessory (orange)
        /// </summary>
        Accessory_Special = 1,
        /// <summary>
        /// optional accessory
        /// </summary>
        Accessory_Optional = 2,
        /// <summary>
        /// alternative accessory
        /// </summary>
        Accessory_Alternative = 3,
        /// <summary>
        /// existing item
        /// </summary>
        Item_Existing = 4,
        /// <summary>
        /// shelf
        /// </summary>
        Shelf = 5,
        /// <summary>
        /// The numbers are not grouped by kind, so item, accessory and shelf kinds are mixed across
        /// the range. Check them by explicit value, never by range.
        /// </summary>
        Unknown = 6,
        /// <summary>
        /// existing accessory
        /// </summary>
        Accessory_Existing = 7,
        /// <summary>
        /// special optional accressory
        /// </summary>
        Accessory_Optional_Special = 8,
        /// <summary>
        /// alternative item
        /// </summary>
        Item_Alternative = 9,
        /// <summary>
        /// special alternative item
        /// </summary>
        Item_Alternative_Special = 10,
        /// <summary>
        /// item
        /// </summary>
        Item = 11,
        /// <summary>
        ///optional item
        /// </summary>
        Item_Optional = 12,
        /// <summary>
        /// special optional item
        /// </summary>
        Item_Optional_Special = 13,
        /// <summary>
        /// special alternative accessory
        /// </summary>
        Accessory_Alternative_Special = 14,
        /// <summary>
        /// special item
        /// </summary>
        Item_Special = 15,
        /// <summary>
        /// note
        /// </summary>
        Note =16,
        /// <summary>
        /// area
        /// </summary>
        Area = 17,
        /// <summary>
        /// shelf special
        /// </summary>
        Shelf_Special =18,
        /// <summary>
        /// shelf optional
        /// </summary>
        Shelf_Optional=19,
        /// <summary>
        /// shelf alterntive
        /// </summary>
        Shelf_Alternative = 20,
        /// <summary>
        /// shelf existing (should not exist in the web, cad suggested)
        /// </summary>
        Shelf_Existing= 21,
        /// <summary>
        /// shelf optional special
        /// </summary>
        Shelf_Optional_Special = 22,
        /// <summary>
        /// shelf alternative special
        /// </summary>
        Shelf_Alternative_Special = 23,
        /// <summary>
        /// configuration (not really a row)
        /// </summary>
        Configuration = 24,
        /// <summary>
        /// accessory adding cost row (normally displayed inside default panel container (not accessories)
        /// </summary>
        Accessory_AddingCost = 25,
        /// <summary>Row kinds the offer export reads from ProQuote; an option is an optional item.</summary>
        RigaComplessa, Modello, Testo, Titolo, Sottotitolo, Separatore, Sconto, Maggiorazione, Spesa, Trasporto, Servizio, Totale,
        Opzione = Item_Optional,
        WorkInHouse_Existing = 38, Materials_Existing = 39, MaterialResume_Existing = 40


    }
    /// <summary>used in color</summary>
    public enum RowTypeLight
    {
        /// <summary>
        /// Members without a value count 0 to 3. A member added after AddingCost without a value
        /// would get -1 and equal Other, so give every new member an explicit value.
        /// </summary>
        Normal,
        Optional,
        Alternative,
        Existing,
        Other = -1,
        AddingCost = -2
        
    }

    /// <summary>
    /// tipo sorgente listino
    /// </summary>
    public enum ListinoSourceType : int
    {
        /// <summary>
        /// System is 0, so an unset field reads as System.
        /// </summary>
        System, Custom
    }
    /// <summary>Tipo articolo: normale od asterisco?</summary>
    public enum TipoArticolo : int { Articolo, Sezione, Indefinito, Simple = Articolo, Gruppo = Sezione, Navigazione = Sezione, Prodotto = Articolo };
    /// <summary>iquote tipo accessorio</summary>
    public enum TipoAccessorio : int
    {
        /// <summary>
        /// Numbering starts at 1, so default(TipoAccessorio) is 0, which matches no named member.
        /// </summary>
        Padre = 1,
        /// <summary>
        /// fisso (lui indica normale)
        /// </summary>
        Fisso = 2,
        TraslabileAngoloFisso = 3,
        Libero = 4,
        Invisibile = 5,
        TraslabileAngoloZero = 6,
        /// <summary>opposto</summary>
        Opposto = 7
    };
    /// <summary>verso scaffale</summary>
    public enum VersoScaffale : int
    {
        /// <summary>
        /// Starts at 1 like TipoAccessorio. A zero value means the field was never set.
        /// </summary>
        Allineato = 1,
        OrarioAngolo1 = 2,
        OrarioAngolo2 = 3,
        AntiorarioAngolo1 = 4,
        AntiorarioAngolo2 = 5,
    }
    /// <summary>usoValoriAmmissibili proprieta</summary>
    public enum UsoValoriAmmissibili : int
    {
        /// <summary>
        /// Bit 0 means obligatory and bit 1 means multiple. For example ObbligatorioMultiplo is 1 +
        /// 2 = 3.
        /// </summary>
        FacoltativoSingolo = 0,
        ObbligatorioSingolo = 1,
        FacoltativoMultiplo = 2,
        ObbligatorioMultiplo = 3
    }
    /// <summary>tipo proprieta</summary>
    public enum ValueTypes : int
    {
        /// <summary>
        /// Explicit codes, so reordering members does not change what a stored type means.
        /// </summary>
        TypeString = 0,
        TypeDouble = 1,
        TypeInt = 2,
        TypeDate = 3,
        TypeBool = 4,
        /// <summary>The name callers use for TypeString.</summary>
        TypeStr = TypeString,
        /// <summary>Kinds the library import gives connection properties (0 in its lists is List); Text and Html are its older names.</summary>
        List = 5,
        Value = 6,
        Text = List,
        Html = Value,
        TypeValueLocalizzato,
        TypeNull,
        TypeFixedList
    }
    /// <summary>tipo permesso</summary>
    public enum TipoPermesso : int
    {
        /// <summary>
        /// Grant is 0, so an unset permission reads as Grant.
        /// </summary>
        Grant = 0,
        Revoke = 1
    }
    /// <summary>tipo sottoTipoArticolo</summary>
    public enum SottotipoArticolo
    {
        /// <summary>
        /// Bit values that combine by addition. For example WallMountedHood is 1 + 2 = 3 and
        /// FloorGrateCentralCustom is 16 + 8 + 4 = 28. There is no Flags attribute, so a
        /// combination with no named member prints as a bare number.
        /// </summary>
        Nothing = 0,
        Hood = 1,
        WallMounted = 2,
        WallMountedHood = 1 + 2,
        Custom = 4,
        CustomHood = 4 + 1,
        CustomWallMountedHood = 4 + 2 + 1,
        FloorGrate = 8,
        Central = 16,
        FloorGrateCentralStandard = 8 + 16,
        FloorGrateCentralCustom = 16 + 8 + 4,
        Lateral = 32,
        FloorGrateLateralStandard = 32 + 8,
        FloorGrateLateralPointCustom = 32 + 8 + 4
    }
    /// <summary>TIPO PREFERENZA SERVER</summary>
    public enum TipoPreferenzaServer : int
    {
        /// <summary>Valuta</summary>
        Valuta = 1,
        /// <summary>
        /// Numbering starts at 1, so 0 is not a valid preference.
        /// </summary>
        RemoteDataPath = 2
    }
    /// <summary>Tipo Brand LogFiles</summary>
    public enum TipoBrand : int
    {
        /// <summary>System</summary>
        System = 0,
        /// <summary>
        /// Explicit values let members be added anywhere without changing stored numbers.
        /// </summary>
        Custom = 1,
        SystemGroup = 2,
        Invisible = 3,
        Articoli = 4
    }
    /// <summary>
    /// FILTRO SULLA DATA
    /// </summary>
    public enum FilterDateType: int
    {
        /// <summary>
        /// Implicit values 0 to 3. Add new filters only at the end.
        /// </summary>
        OfferCreateDate,
        OfferModDate,
        RowCreateDate,
        RowModDate


    }

    /// <summary>
    /// operation type for undelete grid (accessory tables)
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// Implicit values 0 to 5. Reordering changes any stored operation number.
        /// </summary>
        Copy,
        Erase,
        UnErase,
        Rotate,
        CopyRotate,
        Paste
    }

    /// <summary>
    /// internal or external booklets
    /// </summary>
    public enum InternoEsterno
    {
        /// <summary>
        /// Interno is 0, so the default is internal.
        /// </summary>
        Interno,
        Esterno
    }

}
