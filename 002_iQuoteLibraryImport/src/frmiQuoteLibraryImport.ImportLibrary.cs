/*
 * Imports a library from a SQL database into one exchange file per category. It first checks the
 * form's inputs and opens a connection. It then reads every category row and builds a fresh
 * DataExchange for it, holding a brand, its articles, their language descriptions, article
 * connections with their properties, accessory links, a navigation tree and one price list. Each
 * category's exchange is validated and, when valid, written as a JSON file named after the
 * category, with picture, drawing and technical files attached from folders under the path in
 * LogTextBox. One timestamped log file collects messages from every category, and two flags
 * gathered across the loop decide which closing dialogs appear.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using EmbeddedResources;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace iQuoteLibraryImport
{
    public partial class frmiQuoteLibraryImport : Form
    {
        /// <summary>
        /// Each early return among the input checks happens before DisableAllControls, so those
        /// paths need no re-enabling.
        /// </summary>
        private void ImportLibrary()
        {
            // The four checks run in order and stop at the first failure with a resource message:
            // data source, service and log path must be non-empty, and the output folder must
            // already exist.
            if (string.IsNullOrEmpty(DataSourceTextBox.Text)) {
                DialogResult dialogResult = MessageBox.Show(StringResources.GetString(888));
                return;
            }

            if (string.IsNullOrEmpty(ServiceTextBox.Text))
            {
                DialogResult dialogResult = MessageBox.Show(StringResources.GetString(925));
                return;
            }

            // Unlike the other checks this one tests the file system, so a folder name that is
            // typed but does not exist is rejected here.
            if (!Directory.Exists(FilePathTextBox.Text))
            {
                MessageBox.Show(StringResources.GetString(966));
                return;
            }

            // The value of LogTextBox is later used as the root of the pdm folders that supply the
            // picture, drawing and technical files, not only as a required field.
            if (string.IsNullOrEmpty(LogTextBox.Text))
            {
                DialogResult dialogResult = MessageBox.Show(StringResources.GetString(22660));
                return;
            }

            // From here on every exit must call EnableAllControls, as the connection failure
            // branch and the last line of the method do.
            DisableAllControls();

            string connstring = "";

            // With OverwriteCheckBox checked, the server and password boxes are ignored and null
            // is passed for both.
            if (OverwriteCheckBox.Checked)
                connstring = SqlAccess.Connect_ProQuote(DataSourceTextBox.Text, ServiceTextBox.Text, null, null);
            else
                connstring = SqlAccess.Connect_ProQuote(DataSourceTextBox.Text, ServiceTextBox.Text, ServerTextBox.Text, PasswordTextBox.Text);

            // Connect_ProQuote yields an empty string on success; any other value is treated as an
            // error text, shown as is, and ends the import.
            if (connstring != "")
            {
                DialogResult dialogResult = MessageBox.Show(connstring);

                EnableAllControls();

                return;
            }

            // The language description table is read once for the whole run and later filtered in
            // memory per item, instead of querying the database for each article.
            DataTable dtLanguages = SqlAccess.getTable(StringResources.GetString(22727));

            //Recupero da PQ tutte le informazioni sulle eventuali Categorie
            DataTable dtCategory = SqlAccess.getTable(StringResources.GetString(23647));
            // When the category query returns null or no rows, no log file is created and control
            // goes straight to EnableAllControls.
            if (dtCategory != null)
            {
                if (dtCategory.Rows.Count > 0)
                {
                    // The bar counts categories, not items: with 3 category rows Maximum becomes
                    // 3, and each finished category adds one whatever its outcome.
                    ImportProgressBar.Invoke(new Action(() => ImportProgressBar.Maximum = dtCategory.Rows.Count));
                    ImportProgressBar.Invoke(new Action(() => ImportProgressBar.Value = 0));
                    ImportProgressBar.Invoke(new Action(() => ImportProgressBar.Refresh()));

                    // DoEvents lets the form repaint and process messages between the long
                    // synchronous database calls.
                    System.Windows.Forms.Application.DoEvents();

                    // Path.Combine gets a single element, so the log path is just the output
                    // folder text plus the formatted file name, with the timestamp formatted under
                    // a fixed culture; the folder text must end with a separator for the log to
                    // land inside it.
                    string FilePath = Path.Combine(new string[] { FilePathTextBox.Text + string.Format(StringResources.GetString(1218), DateTime.Now.ToString(StringResources.GetString(15251),
                        CultureInfo.GetCultureInfo(1040)), StringResources.GetString(1272)) });

                    //creo file di log vuoto
                    File.Create(FilePath).Close();

                    // bErrorMsg is never reset between categories, so one failed category is
                    // enough to trigger the log prompt at the end.
                    bool bErrorMsg = false;
                    // bImportOk is likewise shared, so one written category triggers the
                    // completion message, and both dialogs can appear after the same run.
                    bool bImportOk = false;

                    //PQ Category
                    foreach (DataRow drCategory in dtCategory.Rows) {

                        // A new DataExchange per category keeps each JSON file self-contained, and
                        // it limits the code lookups for accessories and prices below to this
                        // category's articles.
                        DataExchange de = new DataExchange(DataExchangeType.Tartufo_Json);

                        //Id Category
                        long IdCategory = drCategory.Field<long>("A");

                        //Descrizione Category
                        string DescrizioneCategory = ToStringOrNull(drCategory["F"]);

                        // Ids are fresh GUIDs on every run, so importing the same category twice
                        // yields different brand, article and link ids.
                        Guid IdBrand = Guid.NewGuid();

                        // The brand stands for the category: its description is also used as the
                        // label, and every article, navigation header and price list of this
                        // exchange points to it by object and by id.
                        Brand brand = new Brand {
                            Descrizione = DescrizioneCategory,
                            DisattivaFiltri = false,
                            FileLogo = null,
                            FiltroLingua = false,
                            Id = IdBrand,
                            Tipo = TipoBrand.Articoli,
                            Tipo_Condivisione = TipoCondivisioneBrand.Nessuno,
                            LastUpdateVersion = 1,
                            Label = DescrizioneCategory
                        };

                        //Aggiungo il Brand creato
                        de.Brands.Lista.Add(brand);

                        // The category header goes into the log before its items, so the item
                        // errors logged later follow the category they belong to.
                        string strImportLog = string.Format(StringResources.GetString(23744), DescrizioneCategory);

                        ImportValidator.AppendLog(FilePath, strImportLog, true);

                        // Items are fetched per category by formatting the category id from column
                        // A into the query text.
                        DataTable dtListItem = SqlAccess.getTable(string.Format(StringResources.GetString(23783), IdCategory));

                        // The article, connection and accessory steps all depend on this table
                        // having rows; a category without items still gets its tree and price list
                        // processed below.
                        if (dtListItem != null) {
                            if (dtListItem.Rows.Count > 0) { 

                                //PQ ListItem
                                foreach (DataRow drListItem in dtListItem.Rows) {

                                    //Id ListItem
                                    long IdListItem = drListItem.Field<long>("A");

                                    Guid IdArticolo = Guid.NewGuid();

                                    // Columns are read by their letter names; the three packaging
                                    // dimensions all come from column AC, read with the indexes 0,
                                    // 1 and 2.
                                    Articolo articolo = new Articolo {
                                        Id = IdArticolo,
                                        Codice = ToStringOrNull(drListItem["G"]),
                                        Modello = ToStringOrNull(drListItem["H"]),   
                                        Status = ParseStato(drListItem["I"]),
                                        Dataupdate = ToNullableDateTime(drListItem["J"]),
                                        CodPnc = ToStringOrNull(drListItem["M"]),

                                        Peso = ToNullableDouble(drListItem["O"]),
                                        Volume = ToNullableDouble(drListItem["P"]),
                                        Larghezza = ToNullableLong(drListItem["Q"]),
                                        Altezza = ToNullableLong(drListItem["R"]),
                                        Profondita = ToNullableLong(drListItem["S"]),
                                        KwGas = ToNullableDouble(drListItem["T"]),
                                        KwElettrico = ToNullableDouble(drListItem["U"]),
                                        KwVapore = ToNullableDouble(drListItem["V"]),
                                        KwRefrigerante = ToNullableDouble(drListItem["W"]),

                                        Filephoto = GetFilePhotoOrFileDwgName(ToStringOrNull(drListItem["X"])),
                                        Filedwg = GetFilePhotoOrFileDwgName(ToStringOrNull(drListItem["Y"])),
                                        PesoImballo = ToNullableDouble(drListItem["AA"]),
                                        VolumeImballo = ToNullableDouble(drListItem["AB"]),

                                        LarghezzaImballo = ParseSemicolonField(drListItem["AC"], 0),
                                        AltezzaImballo = ParseSemicolonField(drListItem["AC"], 1),
                                        ProfonditaImballo = ParseSemicolonField(drListItem["AC"], 2),

                                        RefRevisione = null,
                                        RifBrand = brand,
                                        RifBrand_Id = brand.Id,

                                        Type = TipoArticolo.Simple,
                                        LastUpdateVersion = 1
                                    };                               

                                    // An article with an empty code is logged and skipped
                                    // completely, so its descriptions and connections are never
                                    // read; the code is also the key that the accessory and price
                                    // matching use later.
                                    if (!string.IsNullOrEmpty(articolo.Codice))
                                    {
                                        // With ExtraOptionCheckBox checked, each record goes
                                        // through a CheckIf method against what is already
                                        // collected; when unchecked, records are added without
                                        // that check.
                                        if (ExtraOptionCheckBox.Checked)
                                        {
                                            // A rejected article continues to the next item, which
                                            // skips its descriptions and connections just as a
                                            // missing code does.
                                            if (CheckIfArticleToAdd(de.Articolo.Lista, articolo, FilePath, drListItem.Field<long>("D")))
                                            {
                                                //FILL ARTICOLO
                                                articolo.RifFornitore = GetFornitoreFromPQ(ToStringOrNull(drListItem[StringResources.GetString(5643)]), de.Anagrafica.Lista);

                                                // The supplier is resolved against this exchange's
                                                // Anagrafica list, and its Id is read at once.
                                                articolo.RifFornitore_Id = articolo.RifFornitore.Id;
                                                
                                                de.Articolo.Lista.Add(articolo);                                                                                              
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                        else { 
                                        
                                            //FILL ARTICOLO
                                            articolo.RifFornitore = GetFornitoreFromPQ(ToStringOrNull(drListItem[StringResources.GetString(5643)]), de.Anagrafica.Lista);

                                            articolo.RifFornitore_Id = articolo.RifFornitore.Id;

                                            // Without the option there is no duplicate check, so
                                            // two items with the same code are both added, and
                                            // later lookups by code take the first one.
                                            de.Articolo.Lista.Add(articolo);
                                        }
                                    }
                                    else
                                    {
                                        // Column D serves as the record's application id in this
                                        // message, as in the other log lines of this method.
                                        string strArticleCodeError = string.Format("Articolo ApplicationID: {0} non importato perchè non ha codice.", drListItem.Field<long>("D"));

                                        ImportValidator.AppendLog(FilePath, strArticleCodeError, false);
                                        continue;
                                    }

                                    // Descriptions are picked from the preloaded table by matching
                                    // column F5 to the item id: item 57 selects the rows where F5
                                    // = '57'. The id is a long, so the quoted filter needs no
                                    // escaping.
                                    DataRow[] drListItemDescription = dtLanguages.Select(string.Format("F5 = '{0}'", IdListItem));

                                    foreach (DataRow drListItemDescr in drListItemDescription) {
                                        // A row whose language id finds no match in FindLingua is
                                        // dropped without a log entry.
                                        Lingua language = FindLingua(Convert.ToInt64(drListItemDescr[StringResources.GetString(27046)]));

                                        if (language != null) {

                                            Guid IdArticDescr = Guid.NewGuid();

                                            ArticoloDescrizione ad = new ArticoloDescrizione {
                                                Id = IdArticDescr,
                                                DescrizBreve = ToStringOrNull(drListItemDescr[StringResources.GetString(5776)]),
                                                DescrizCompleta = ToStringOrNull(drListItemDescr[StringResources.GetString(5860)]),
                                                Filetechnics = ToStringOrNull(drListItemDescr[StringResources.GetString(6308)]),
                                                Status = ParseStato(drListItemDescr["I"]),
                                                Dataupdate = ToNullableDateTime(drListItemDescr["J"]),

                                                RifLanguage = language,
                                                RifLanguage_Id = language.Id,
                                                RifArticolo = articolo,
                                                RifArticolo_Id = articolo.Id,
                                                LastUpdateVersion = 1
                                            };

                                            if (ExtraOptionCheckBox.Checked)
                                            {
                                                // A rejected description is only left out; the
                                                // article stays in the exchange.
                                                if (CheckIfArticleDescriptionToAdd(de.ArticoloDescrizione.Lista, ad, FilePath, drListItemDescr.Field<long>("D")))
                                                {
                                                    de.ArticoloDescrizione.Lista.Add(ad);
                                                }
                                            }
                                            else { 
                                                de.ArticoloDescrizione.Lista.Add(ad);
                                            }                                            
                                        }                                        
                                    }
                                                                        
                                    //PQLibraryItemLink
                                    System.Collections.Generic.List<ConnectionRow> allacciamenti = ParseXmlRecords(ToStringOrNull(drListItem["N"]));
                                    // Connections are parsed from the XML text in column N; a null
                                    // or empty list simply means the item has none.
                                    if (allacciamenti != null) {
                                        if (allacciamenti.Count > 0)
                                        {
                                            foreach (ConnectionRow allaccModel in allacciamenti)
                                            {
                                                // The bare braces below only group the assignments;
                                                // they declare no locals.
                                                AllacciamentoArticolo allacciamento = new AllacciamentoArticolo();
                                                {
                                                    allacciamento.Id = Guid.NewGuid(); 
                                                    allacciamento.Articolo = articolo;
                                                    allacciamento.Articolo_Id = articolo.Id;
                                                    allacciamento.Stato = Stato.Attivo;
                                                    // LastUpdateVersion stays null for connections and
                                                    // their properties, unlike the version 1 used for
                                                    // brands, articles and price lists.
                                                    allacciamento.LastUpdateVersion = null;
                                                }

                                                // The connection type is looked up from
                                                // ListAllacciamento by the source reference in
                                                // LongValueTwo, through a helper shared with
                                                // frmProQuoteOfferExport; when nothing matches, the
                                                // id stays null.
                                                allacciamento.Allacciamento = frmProQuoteOfferExport.GetIQAllacciamentoFromPQRifId(ListAllacciamento, allaccModel.LongValueTwo);
                                                allacciamento.Allacciamento_Id = allacciamento.Allacciamento?.Id;

                                                //Recupero se ci sono proprietà per l'allacciamento selezionato
                                                if (allacciamento.Allacciamento != null)
                                                {
                                                    // Where followed by ToList never returns null, so
                                                    // the check below always passes and each connection
                                                    // with a found type gets a property list, possibly
                                                    // empty.
                                                    var item = ListProprietaTipoAllacciamento.Where(i => i.TipoAllacciamento.Id == allacciamento.Allacciamento.Type.Id).ToList();

                                                    if (item != null)
                                                    {
                                                        allacciamento.Proprieta = new System.Collections.Generic.List<ProprietaIstanzaAllacciamentoArticolo>();

                                                        foreach (ProprietaTipoAllacciamento ProprietaTipoAllacciamento in item) {

                                                            // Each property instance gets its own GUID and
                                                            // points back to its connection both by object and
                                                            // by id.
                                                            ProprietaIstanzaAllacciamentoArticolo proprietaIstanzatoArticolo = new ProprietaIstanzaAllacciamentoArticolo();
                                                            {
                                                                proprietaIstanzatoArticolo.Id = Guid.NewGuid();
                                                                proprietaIstanzatoArticolo.Proprieta = ProprietaTipoAllacciamento.Proprieta;
                                                                proprietaIstanzatoArticolo.Proprieta_Id = ProprietaTipoAllacciamento.Proprieta.Id;
                                                                proprietaIstanzatoArticolo.AllacciamentoArticolo = allacciamento;
                                                                proprietaIstanzatoArticolo.AllacciamentoArticolo_Id = allacciamento.Id;
                                                                proprietaIstanzatoArticolo.Status = Stato.Attivo;
                                                                proprietaIstanzatoArticolo.LastUpdateVersion = null;

                                                                proprietaIstanzatoArticolo.ValueType = ProprietaTipoAllacciamento.Proprieta.ValueType;

                                                                string valueStr = null;
                                                                double? valueDouble = null;
                                                                // Each property definition is mapped by its
                                                                // InternalName to one of the ten text fields or two
                                                                // number fields of the parsed row. Two different
                                                                // names both read TextValueSeven, and a name that
                                                                // matches none leaves both values null.
                                                                string internalName = ProprietaTipoAllacciamento.Proprieta.InternalName;

                                                                if (internalName == StringResources.GetString(17292))
                                                                    valueStr = allaccModel.TextValueOne;
                                                                else if (internalName == StringResources.GetString(17355))
                                                                    valueStr = allaccModel.TextValueTwo;
                                                                else if (internalName == StringResources.GetString(17338))
                                                                    valueStr = allaccModel.TextValueThree;
                                                                else if (internalName == StringResources.GetString(17405))
                                                                    valueStr = allaccModel.TextValueFour;
                                                                else if (internalName == StringResources.GetString(27096))
                                                                    valueStr = allaccModel.TextValueFive;
                                                                else if (internalName == StringResources.GetString(17460))
                                                                    valueStr = allaccModel.TextValueSix;
                                                                else if (internalName == StringResources.GetString(17493) || internalName == StringResources.GetString(17575))
                                                                    valueStr = allaccModel.TextValueSeven;
                                                                else if (internalName == StringResources.GetString(17548))
                                                                    valueStr = allaccModel.TextValueEight;
                                                                else if (internalName == StringResources.GetString(17604))
                                                                    valueStr = allaccModel.TextValueNine;
                                                                else if (internalName == StringResources.GetString(17636))
                                                                    valueStr = allaccModel.TextValueTen;
                                                                else if (internalName == StringResources.GetString(16009))
                                                                    valueDouble = allaccModel.DoubleValueOne;
                                                                else if (internalName == StringResources.GetString(17537))
                                                                    valueDouble = allaccModel.DoubleValueTwo;

                                                                // The chosen value goes to a helper shared with
                                                                // frmProQuoteOfferExport; at most one of valueStr
                                                                // and valueDouble is non-null, and the last two
                                                                // arguments are null in this call.
                                                                frmProQuoteOfferExport.SetValuesOnProprietaIstanzaAllacciamentoArticolo(proprietaIstanzatoArticolo, valueStr, valueDouble, null, null);

                                                                allacciamento.Proprieta.Add(proprietaIstanzatoArticolo);
                                                            }
                                                        }

                                                    }
                                                    // This Add sits inside the non-null type branch, so
                                                    // a connection whose type was not found never
                                                    // reaches the exchange.
                                                    de.AllacciamentoArticolo.Lista.Add(allacciamento);

                                                    if (allacciamento.Proprieta != null) {
                                                        if (allacciamento.Proprieta.Count > 0) {
                                                            // Each property instance is attached to its
                                                            // connection and also goes into the exchange's own
                                                            // list, and its StrValue, when set, goes into
                                                            // ValoreLocalizzato.
                                                            foreach (ProprietaIstanzaAllacciamentoArticolo Proprieta in allacciamento.Proprieta) {

                                                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(Proprieta);

                                                                if (Proprieta.StrValue != null)
                                                                {                                                                
                                                                    //Recupero ValoreLocalizzato per proprietà
                                                                    de.ValoreLocalizzato.Lista.Add(Proprieta.StrValue);
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }

                                //PQListitemLink
                                DataTable dtItemLinkItem = SqlAccess.getTable(string.Format(StringResources.GetString(27121), IdCategory));
                                // Accessory links are read after all items of the category,
                                // because both ends are resolved against the articles already
                                // added to de.
                                if (dtItemLinkItem != null) {
                                    if(dtItemLinkItem.Rows.Count > 0) {

                                        //ListItemLink
                                        foreach (DataRow drItemLinkItem in dtItemLinkItem.Rows) {

                                            // Both ends are matched by brand and code: column G
                                            // gives the accessory code and AI3 the main article
                                            // code. Each FirstOrDefault runs twice, once for the
                                            // object and once for its id.
                                            Guid IdAccessorio = Guid.NewGuid();

                                            ArticoloLegameAccessorio ala = new ArticoloLegameAccessorio {
                                                Id = IdAccessorio,
                                                Quantita = ToNullableByte(drItemLinkItem["AI4"]),
                                                Status = ParseStato(drItemLinkItem["I"]),
                                                Dataupdate = ToNullableDateTime(drItemLinkItem["J"]),

                                                RifAccessorio = de.Articolo.Lista.FirstOrDefault(i => i.RifBrand_Id == IdBrand && i.Codice == ToStringOrNull(drItemLinkItem["G"])),
                                                RifAccessorio_Id = (de.Articolo.Lista.FirstOrDefault(i => i.RifBrand_Id == IdBrand && i.Codice == ToStringOrNull(drItemLinkItem["G"])))?.Id,
                                                RifArticolo = de.Articolo.Lista.FirstOrDefault(i => i.RifBrand_Id == IdBrand && i.Codice == ToStringOrNull(drItemLinkItem["AI3"])),
                                                RifArticolo_Id = (de.Articolo.Lista.FirstOrDefault(i => i.RifBrand_Id == IdBrand && i.Codice == ToStringOrNull(drItemLinkItem["AI3"])))?.Id,
                                                AllowAddQty = true,
                                                LastUpdateVersion = 1
                                            };

                                            // A link with either end missing is logged and
                                            // skipped. This covers items rejected above as well as
                                            // codes not present in this category.
                                            if ((ala.RifArticolo == null) || (ala.RifAccessorio == null))
                                            {
                                                string AccessoryErrorText = string.Format("Accessorio ApplicationID: {0} non importato perchè ", drItemLinkItem.Field<long>("D"));

                                                // bComma joins the two reasons. With both ends
                                                // missing the text reads "...perchè l'Articolo
                                                // ApplicationID: 12 non è presente nell'XML.,
                                                // l'Accessorio ApplicationID: 34 ...". The ids in
                                                // the message come from AI1 and AI2, not from the
                                                // code columns used for matching.
                                                bool bComma = false;

                                                if (ala.RifArticolo == null) {
                                                    AccessoryErrorText += string.Format("l'Articolo ApplicationID: {0} non è presente nell'XML.", drItemLinkItem["AI1"]);
                                                    bComma = true;
                                                }

                                                if (ala.RifAccessorio == null) {
                                                    AccessoryErrorText += string.Format("{0}l'Accessorio ApplicationID: {1} non è presente nell'XML.", (bComma ? ", " : null), drItemLinkItem["AI2"]);
                                                }
                                                ImportValidator.AppendLog(FilePath, AccessoryErrorText, false);
                                                continue;
                                            }

                                            if (ExtraOptionCheckBox.Checked)
                                            {
                                                // A rejected link is only left out and, unlike a
                                                // rejected price list, does not set bErrorMsg.
                                                if (CheckIfItemAccessoryToAdd(de.ArticoloLegameAccessorio.Lista, ala, FilePath, drItemLinkItem.Field<long>("D")))
                                                {
                                                    de.ArticoloLegameAccessorio.Lista.Add(ala);
                                                }
                                            }
                                            else {                                                 
                                                de.ArticoloLegameAccessorio.Lista.Add(ala);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //PQTree
                        DataTable dtTreeHeader = SqlAccess.getTable(string.Format(StringResources.GetString(32159), IdCategory));

                        // navTestata stays null when the category has no tree rows, and the price
                        // list below then gets a null Albero and Albero_Id.
                        NavigazioneTestata navTestata = null;

                        if (dtTreeHeader != null)
                        {
                            if (dtTreeHeader.Rows.Count > 0)
                            {
                                Guid Id_Nav_Testata = Guid.NewGuid();
                                navTestata = new NavigazioneTestata
                                {
                                    Id = Id_Nav_Testata, 
                                    Brand = brand,
                                    Brand_Id = brand.Id,
                                    LastUpdateVersion = 1
                                };

                                de.NavigazioneTestata.Lista.Add(navTestata);

                                // The tree starts from column E of the first header row, with both
                                // trailing arguments null; ImportNavigationTree is given this
                                // category's exchange and the new header.
                                ImportNavigationTree(de, navTestata, dtTreeHeader.Rows[0].Field<long>("E"), null, null);

                                //FILTER DATA
                                if (ExtraOptionCheckBox.Checked)
                                {
                                    // The cleanup runs only after the whole tree is built, so it
                                    // can check the nodes against the final article and
                                    // description lists; without the option, nodes are kept as
                                    // built.
                                    RemoveNotValidNavigations(de.Navigazione.Lista, de.Articolo.Lista, de.ArticoloDescrizione.Lista, FilePath);
                                }
                            }
                        }
                        //PQPriceExportCav
                        DataTable dtCavPrice = SqlAccess.getTable(string.Format(StringResources.GetString(32945), IdCategory));
                        // Only the first price row of the category is used; any further rows are
                        // ignored.
                        if (dtCavPrice != null)
                        {
                            if (dtCavPrice.Rows.Count > 0)
                            {
                                //Prezzo listino esistente            
                                DataRow drPriceCav = dtCavPrice.Rows[0];

                                //Collego a IQ Valuta l'attuale valuta di PQ
                                Valuta valuta = FindValuta(ToStringOrNull(drPriceCav["AF"]));

                                Guid IdListino = Guid.NewGuid();

                                // The price list links to the brand and, when present, to the
                                // navigation header, and its type is always net price.
                                Listino listino = new Listino {
                                    Id = IdListino,
                                    Descrizione = ToStringOrNull(drPriceCav["F"]),
                                    Dataupdate = ToNullableDateTime(drPriceCav["J"]),
                                    Status = ParseStato(drPriceCav["I"]),
                                    PathLibrary = ToStringOrNull(drPriceCav["AG"]),
                                    Etichetta = ToStringOrNull(drPriceCav["AH"]),
                                    TipoListino = TipoListino.Prezzo_Netto,
                                    Valuta = valuta,
                                    RifIdBrand = brand,
                                    RifIdBrand_Id = brand.Id,
                                    Albero = navTestata,
                                    Albero_Id = navTestata?.Id,
                                    LastUpdateVersion = 1                                        
                                };

                                if (string.IsNullOrEmpty(listino.Descrizione))
                                {
                                    string PriceListDescriptionError = string.Format("Listino ApplicationID: {0} non importato per mancanza della descrizione.", drPriceCav.Field<long>("D"));
                                    ImportValidator.AppendLog(FilePath, PriceListDescriptionError, false);
                                    // A rejected price list, here or below, skips only this
                                    // category's price rows and sets bErrorMsg. The rest of the
                                    // category is still validated and written.
                                    bErrorMsg = true;
                                }
                                else if (ExtraOptionCheckBox.Checked)
                                {
                                    // A price list rejected by the check sets bErrorMsg, so the
                                    // log prompt appears at the end of the run.
                                    if (CheckIfPriceListToAdd(de.Listino.Lista, listino, FilePath, drPriceCav.Field<long>("D")))
                                    {
                                        de.Listino.Lista.Add(listino);
                                    }
                                    else {                                        
                                        bErrorMsg = true;
                                    }                                        
                                }
                                else {
                                    de.Listino.Lista.Add(listino);
                                }
                                                                    
                                //PQQPriceExportCavRows
                                DataTable dtPriceCavRow = SqlAccess.getTable(string.Format(StringResources.GetString(35018), drPriceCav["AA1"]));                                    

                                // Contains is the only gate for the price rows and covers both
                                // rejections above; the rows query, keyed by the list's AA1 value,
                                // still runs first.
                                if (de.Listino.Lista.Contains(listino))
                                foreach (DataRow drPriceCavRow in dtPriceCavRow.Rows)
                                {
                                    // Prices are matched by code alone among this category's
                                    // articles; a row whose code matches no imported article is
                                    // dropped without a log entry.
                                    Articolo articPrice = de.Articolo.Lista.FirstOrDefault(i => i.Codice == ToStringOrNull(drPriceCavRow["G"]));
                                    if (articPrice != null)
                                    {
                                        PrezzoListino pl = new PrezzoListino {
                                            Id = Guid.NewGuid(),
                                            Prezzo = ToNullableDouble(drPriceCavRow["AA2"]),
                                            Listino = listino,
                                            Listino_Id = listino.Id,
                                            Articolo = articPrice,
                                            Articolo_Id = articPrice.Id,
                                            LastUpdateVersion = 1,
                                            Status = Stato.Attivo
                                        };

                                        if (ExtraOptionCheckBox.Checked)
                                        {
                                            // A rejected price is only left out; bErrorMsg stays
                                            // unchanged.
                                            if (CheckIfPriceListPriceToAdd(de.PrezzoListino.Lista, pl, FilePath))
                                            {
                                                de.PrezzoListino.Lista.Add(pl);
                                            }
                                        }
                                        else {
                                            de.PrezzoListino.Lista.Add(pl);
                                        }                                            
                                    }
                                }
                            }
                        }

                        // Create directory if not exist
                        DirectoryInfo di = Directory.CreateDirectory(FilePathTextBox.Text);

                        // Validation decides whether anything of the category is written: on
                        // failure no JSON file and no attachments are produced, and only bErrorMsg
                        // records it.
                        if (ImportValidator.ValidateExchangeContents(de, FilePath)) {

                            // The JSON file is named after the category description in the output
                            // folder, and the brand description and id passed along belong to that
                            // same category.
                            System.IO.MemoryStream ms = de.WriteXml(Path.Combine(FilePathTextBox.Text, DescrizioneCategory + ".json"), false, "", "", "", brand.Descrizione, brand.Id, false, null);

                            // FilePhotoPath is the path of the JSON file just written, which the
                            // three calls below attach files to.
                            string FilePhotoPath = Path.Combine(FilePathTextBox.Text, DescrizioneCategory + ".json");

                            // Attachment folders sit under the log path as pdm, listitems, kind, a
                            // resource folder, then the category; a missing folder is skipped, and
                            // the mode passed is 0 for pictures, 1 for drawings and 2 for
                            // technical files.
                            string dirPath = Path.Combine(new string[] { LogTextBox.Text, @"pdm", @"listitems", @"pictures", StringResources.GetString(36327), DescrizioneCategory });
                            if (Directory.Exists(dirPath))
                                ImportValidator.AddFilesToArchiveByMode(FilePhotoPath, dirPath, 0);

                            dirPath = Path.Combine(new string[] { LogTextBox.Text, @"pdm", @"listitems", @"filedwg", StringResources.GetString(36327), DescrizioneCategory });
                            if (Directory.Exists(dirPath))
                                ImportValidator.AddFilesToArchiveByMode(FilePhotoPath, dirPath, 1);

                            dirPath = Path.Combine(new string[] { LogTextBox.Text, @"pdm", @"listitems", @"technics", StringResources.GetString(36327), DescrizioneCategory });
                            if (Directory.Exists(dirPath))
                                ImportValidator.AddFilesToArchiveByMode(FilePhotoPath, dirPath, 2);

                            // The success line is logged only after writing and attaching are
                            // done.
                            strImportLog = string.Format(StringResources.GetString(36372), DescrizioneCategory);
                            ImportValidator.AppendLog(FilePath, strImportLog, false);

                            bImportOk = true;
                        }
                        else {
                            bErrorMsg = true;
                        }

                        // The bar grows once per category, whether it was written or failed.
                        ImportProgressBar.Invoke(new Action(() => ImportProgressBar.Value++));
                        ImportProgressBar.Invoke(new Action(() => ImportProgressBar.Refresh()));

                        System.Windows.Forms.Application.DoEvents();
                    }

                    // After any failed category the user is asked whether to open the log.
                    if (bErrorMsg)
                    {                      
                        DialogResult dr = MessageBox.Show(StringResources.GetString(36419), StringResources.GetString(9768), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                        if (dr == DialogResult.Yes)
                        {
                            try {    
                                // Process.Start on the file path opens the log with its associated
                                // application; if that throws, the path is shown instead.
                                Process process = Process.Start(FilePath);
                            }
                            catch {
                                MessageBox.Show(string.Format(StringResources.GetString(9783), FilePath));
                            }
                        }
                    }
                    else {                        
                        // Without failures the log is read back, and if it contains a given marker
                        // text the user is offered to open it. Every error on this path is
                        // swallowed.
                        try
                        {
                            string strFile = File.ReadAllText(FilePath);

                            if (!string.IsNullOrEmpty(strFile))
                            {
                                if (strFile.Contains(StringResources.GetString(36621))) {
                                    DialogResult dr = MessageBox.Show(StringResources.GetString(36640), StringResources.GetString(9768), MessageBoxButtons.YesNo);
                                    if (dr == DialogResult.Yes)
                                    {
                                        try {
                                            Process process = Process.Start(FilePath);
                                        }
                                        catch{}
                                    }                                        
                                }
                            }
                        }
                        catch{ }
                    }

                    // Shown whenever at least one category was written, even after the error
                    // prompt above.
                    if (bImportOk) {
                        DialogResult dr = MessageBox.Show(string.Format(StringResources.GetString(36786), FilePathTextBox.Text));
                    }
                } //if (dtCategory.Rows.Count > 0)
            }

            // Reached on every path past the connection check, including when there were no
            // categories.
            EnableAllControls();
        }
    }
}
