/*
 * Exports quotes read through axSql into one document file per quote inside a new subfolder of the
 * chosen export folder. The form's text boxes and folders are checked first, before any control is
 * disabled, so each early return leaves the form usable. After connecting, every quote row is
 * mapped into an OffertaTestata. Rows with no code, no language or an unmapped or Invalido status
 * are skipped, and the rest get pricing lists, item rows and attachments. Each kept offer goes
 * through DataExchange to a file, and progress goes to the logSource log file and a progress bar
 * updated through Invoke and DoEvents.
 */
using velsaVex.DataExchange;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Text;
using velsaVex.Models;
using System.Collections.Concurrent;
using System.Linq;
using velsaVex;
using System.IO.Packaging;
using EmbeddedResources;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        /// <summary>
        /// Runs on the calling thread and keeps the window responsive only through the
        /// Application.DoEvents calls spread through the loop. Controls are re-enabled only on a
        /// connection error or when the quote query returned rows.
        /// </summary>
        public void ExportOffersFromPQ()
        {
            string strMessage = "";

            // ClientNameTextBox and OfferNameTextBox are passed to Connect_ProQuote below, so both
            // must be filled before any connection is tried.
            if (string.IsNullOrEmpty(ClientNameTextBox.Text))
            {
                DialogResult result = MessageBox.Show(MsgResources.ProQuoteUsernameMessage);
                return;
            }

            if (string.IsNullOrEmpty(OfferNameTextBox.Text))
            {
                DialogResult result = MessageBox.Show(MsgResources.ProQuotePasswordMessage);
                return;
            }

            // QuoteCodeTextBox holds the base export folder; it must already exist, since only the
            // subfolder below is created.
            if (!Directory.Exists(QuoteCodeTextBox.Text))
            {
                DialogResult result = MessageBox.Show(MsgResources.ExportFolderNotFound);
                return;
            }

            // The subfolder name comes from a resource format filled with the OfferNameTextBox
            // text and is placed inside the base folder.
            string subfolder = Path.Combine(QuoteCodeTextBox.Text, string.Format(Resource1.MsgExportOfferAppendSubdirectoryName, OfferNameTextBox.Text));

            try
            {
                // CreateDirectory creates every missing level and does nothing if the folder
                // exists; any failure, such as invalid characters or denied access, shows the
                // folder message and stops.
                DirectoryInfo directoryInfo = Directory.CreateDirectory(subfolder);
            }
            catch(Exception e)
            {
                DialogResult result = MessageBox.Show(MsgResources.ExportFolderNotFound);
                return;
            }

            // alternateFolderTextBox is the root under which each quote's attachment folder is
            // looked up later, so it is required here.
            if (string.IsNullOrEmpty(alternateFolderTextBox.Text))
            {
                DialogResult result = MessageBox.Show(MsgResources.ConfiguratorFontMessage);
                return;
            }            

            try
            {
                // Existence is checked again after creation; an exception from the check is
                // treated the same as a missing folder.
                if (!Directory.Exists(subfolder))
                {
                    DialogResult result = MessageBox.Show(MsgResources.ExportFolderNotFound);
                    return;
                }
            }
            catch
            {
                MessageBox.Show(MsgResources.ExportFolderNotFound);
                return;
            }

            // From here the form is disabled, and every later exit path is expected to call
            // EnableAllControls.
            DisableAllControls();

            string connectProQuoteError = "";

            // With SelectAllCheckBox checked the last two connection arguments are null; otherwise
            // the description and password text boxes are sent.
            if (SelectAllCheckBox.Checked == true)
            {
                connectProQuoteError = axSql.Connect_ProQuote(ClientNameTextBox.Text, OfferNameTextBox.Text, null, null);
            }
            else
            {
                connectProQuoteError = axSql.Connect_ProQuote(ClientNameTextBox.Text, OfferNameTextBox.Text, textBoxDescription.Text, passwordTextBox.Text);
            }

            // Connect_ProQuote reports success with an empty string; any other text is shown as
            // the error and the export stops with the controls restored.
            if (connectProQuoteError != "")
            {
                DialogResult result = MessageBox.Show(connectProQuoteError);
                EnableAllControls();
                return;
            }

            // The quote query returns one row per quote; each row becomes one exported offer.
            DataTable table = axSql.getTable(Resource1.ProQuoteQuoteSelectQuery);

            if (table != null)
            {
                if (table.Rows.Count > 0)
                {
                    // Maximum equals the row count and the value is increased once per row, so the
                    // bar ends full even when rows are skipped.
                    exportProgressBar.Invoke((Action)(() => exportProgressBar.Maximum = table.Rows.Count));
                    exportProgressBar.Invoke((Action)(() => exportProgressBar.Value = 0));
                    exportProgressBar.Invoke(() => exportProgressBar.Refresh());

                    Application.DoEvents();
                    // The log name is formatted from the current time, using the culture with LCID
                    // 1040, plus a tag; the path is kept in the logSource field that every
                    // AppendLog call below writes to.
                    logSource = Path.Combine(QuoteCodeTextBox.Text, string.Format(Resource1.OfferExportErrorLogFileName, DateTime.Now.ToString(Resource1.OfferExportErrorLogDateFormat, CultureInfo.GetCultureInfo(1040)), Resource1.ProQuoteExportMessageTagText));
                    // File.Create empties any file of the same name, and Close releases the handle
                    // so the later appends can open it.
                    File.Create(logSource).Close();

                    foreach (DataRow row in table.Rows)
                    {
                        // The bar is advanced before any skip check, so skipped quotes still count
                        // toward the total.
                        exportProgressBar.Invoke((Action)(() => exportProgressBar.Value++));
                        exportProgressBar.Invoke(() => exportProgressBar.Refresh());

                        // Field<long> throws if ID_QUOTE is DBNull or not stored as a long, which
                        // would end the whole export.
                        long idQuote = row.Field<long>("ID_QUOTE");

                        // A new Guid is made on every run, so exporting the same quote twice gives
                        // two different Ids.
                        OffertaTestata offerta = new OffertaTestata
                        {
                            Id = Guid.NewGuid(),
                            FromPQ = true,
                            Descrizione = ToNullableString(row["DES"]),
                            Codice = ToNullableString(row["QUOTENO"]),
                        };

                        #region Log Errori

                        // A quote without a code is logged by its ID_QUOTE and skipped, because
                        // the code is needed for the file name and the attachment folder path.
                        if (string.IsNullOrEmpty(offerta.Codice))
                        {
                            strMessage = string.Format(Resource1.ProQuoteExportOfferNullCodiceLogMessage, idQuote);
                            ImportValidator.AppendLog(logSource, strMessage, false);
                            exportProgressBar.Invoke(() => exportProgressBar.Refresh());
                            Application.DoEvents();
                            continue;
                        }

                        // Trim(' ') removes only spaces, so tabs or line breaks around the code
                        // are kept.
                        offerta.Codice = offerta.Codice.Trim(' ');

                        // A DBNull LNG gives no language, so the quote is logged and skipped below.
                        offerta.RifLanguage = row["LNG"] == DBNull.Value ? null : FindLingua(Convert.ToInt64(row["LNG"]));
                        if (offerta.RifLanguage == null)
                        {
                            strMessage = string.Format(Resource1.ProQuoteExportLanguageMappingNotExistsMessage, idQuote, offerta.Codice);
                            ImportValidator.AppendLog(logSource, strMessage, false);
                            exportProgressBar.Invoke(() => exportProgressBar.Refresh());
                            Application.DoEvents();
                            continue;
                        }

                        // Status and revision are read through column names stored in resources
                        // rather than fixed strings.
                        Stato? pqStatus = ParseStato(row[Resource1.ProQuoteStatusColumnName]);
                        double? decRev = ToNullableDouble(row[Resource1.ProQuoteRevisionColumnName]);

                        // An unmapped status is logged and skipped, while Invalido is skipped with
                        // no log entry at all.
                        if (pqStatus == null)
                        {
                            strMessage = string.Format(Resource1.ProQuoteExportOfferStatusMappingNotExistsMessage, idQuote, offerta.Codice);
                            ImportValidator.AppendLog(logSource, strMessage, false);
                            exportProgressBar.Invoke(() => exportProgressBar.Refresh());
                            Application.DoEvents();
                            continue;
                        }
                        else if (pqStatus == Stato.Invalido)
                        {
                            exportProgressBar.Invoke(() => exportProgressBar.Refresh());
                            Application.DoEvents();
                            continue;
                        }

                        #endregion

                        // descr becomes the base of the output file name.
                        string descr = offerta.Codice;
                        // A ProntaPerInviare quote is stored as Revisionata with a revision
                        // number, and its file name carries the revision, for example code Q1 and
                        // revision 3 fill the resource format with "Q1" and "3".
                        if (pqStatus == Stato.ProntaPerInviare)
                        {
                            offerta.Status = Stato.Revisionata;
                            try
                            {
                                Byte revSequenza;
                                // TryParse leaves revSequenza at 0 whenever parsing fails, so a missing
                                // revision ("-1"), a fractional one such as 2.5 or anything above
                                // 255 becomes revision 0, while 3 becomes 3.
                                Byte.TryParse((decRev == null ? "-1" : decRev.ToString()), out revSequenza);
                                offerta.RevSequenza = revSequenza;
                            }
                            catch { }

                            // A missing revision shows as "?" in the file name, while RevSequenza
                            // is 0 in that case.
                            descr = string.Format(Resource1.ProQuoteExportAppendRevisionByOfferCode, offerta.Codice, (decRev == null ? "?" : decRev.ToString()));
                        }
                        else
                        {
                            // Any other valid status is copied as read, and the file name is the
                            // bare code.
                            offerta.Status = pqStatus;
                            descr = offerta.Codice;
                        }

                        // A start message is logged only for quotes that passed every skip check.
                        strMessage = string.Format(Resource1.ProQuoteExportOfferExportStartSuccessfullyLogMessageWithCode, offerta.Codice);
                        ImportValidator.AppendLog(logSource, strMessage, false);
                        // Missing creation or revision dates fall back to DateTime.Now, so those
                        // values depend on when the export runs.
                        DateTime? dCreazione = ParseNullableDate(row["CREATEDTIME"]);
                        DateTime? dRevisione = ParseNullableDate(row["REVISIONDATE"]);
                        offerta.DataCreazione = dCreazione == null ? DateTime.Now : dCreazione.Value;
                        offerta.DataModifica = dRevisione == null ? DateTime.Now : dRevisione.Value;
                        // Each of these text columns is passed through ExtractSecondPart before
                        // being stored in the matching Def property.
                        offerta.Destinazione = ExtractSecondPart(ToNullableString(row["SHIPTOTEXT"]));
                        offerta.DefPorto = ExtractSecondPart(ToNullableString(row["SHIPMETHODTEXT"]));
                        offerta.DefTrasporto = ExtractSecondPart(ToNullableString(row["TRANSPTEXT"]));
                        offerta.DefImballo = ExtractSecondPart(ToNullableString(row["PACKAGINGTEXT"]));
                        offerta.DefPagamento = ExtractSecondPart(ToNullableString(row["PAYTEXT"]));
                        offerta.DefResa = ExtractSecondPart(ToNullableString(row["DELIVERTERMSTEXT"]));
                        offerta.DefConsegna = ExtractSecondPart(ToNullableString(row["DELIVERYTERMSTEXT"]));
                        offerta.DefGaranzia = ExtractSecondPart(ToNullableString(row["WARRANTYTEXT"]));
                        offerta.DefInstallazione = ExtractSecondPart(ToNullableString(row["INSTALLTEXT"]));
                        offerta.DefPersonalizz1 = ExtractSecondPart(ToNullableString(row["CUSTOM1TEXT"]));
                        offerta.DefPersonalizz2 = ExtractSecondPart(ToNullableString(row["CUSTOM2TEXT"]));
                        offerta.DefPersonalizz3 = ExtractSecondPart(ToNullableString(row["CUSTOM3TEXT"]));
                        offerta.DefPersonalizz4 = ExtractSecondPart(ToNullableString(row["CUSTOM4TEXT"]));
                        offerta.DefOneriBancari = ExtractSecondPart(ToNullableString(row["BANKINGTEXT"]));
                        offerta.DefSupervisione = ExtractSecondPart(ToNullableString(row["DEFSUPERVISIONTEXT"]));
                        offerta.DefRicambistica = ExtractSecondPart(ToNullableString(row["USERFIELD11"]));
                        offerta.DefAlimentazione = ExtractSecondPart(ToNullableString(row["DEFALIMENTAZIONETEXT"]));
                        offerta.Defvalidita = ExtractSecondPart(ToNullableString(row["USERFIELD14"]));
                        offerta.DefTipoPrezzo = ExtractSecondPart(ToNullableString(row["USERFIELD15"]));
                        offerta.DefLavoroRichiesto = ExtractSecondPart(ToNullableString(row["USERFIELD16"]));
                        offerta.DefOperatore = ExtractSecondPart(ToNullableString(row["USERFIELD17"]));
                        offerta.DefCommerciale = ExtractSecondPart(ToNullableString(row["USERFIELD18"]));
                        string aper_plain_text = ToNullableString(row["HEADTEXT"]);
                        string chius_plain_text = ToNullableString(row["FOOTTEXT"]);
                        // Header and footer texts are wrapped in RCDATA.
                        aper_plain_text = "<RCDATA>" + aper_plain_text + "</RCDATA>";
                        chius_plain_text = "<RCDATA>" + chius_plain_text + "</RCDATA>";
                        offerta.TestoApertura = aper_plain_text;
                        offerta.TestoChiusura = chius_plain_text;
                        offerta.AliquotaIva = ToNullableDouble(row["TAXPERC"]);
                        offerta.Scontovendita1 = ToNullableDouble(row["GLOBALDISC1"]);
                        offerta.Scontovendita2 = ToNullableDouble(row["GLOBALDISC2"]);
                        offerta.Scontovendita3 = ToNullableDouble(row["GLOBALDISC3"]);
                        offerta.Maggiorazione = ToNullableDouble(row["GLOBALSURCHARGE"]);
                        offerta.Importo = ToNullableDouble(row["TOTALNET"]);
                        offerta.ImportoCosto = ToNullableDouble(row["TOTALCOST"]);
                        offerta.ScontoCassa = ToNullableDouble(row["CASHDISCOUNT"]);
                        offerta.DataLimite = ParseNullableDate(row["VALIDITYDATE"]);
                        offerta.Annotazioni = ToNullableString(row["NOTE"]);
                        // The same two code columns are passed again to ParseListiniOfferta
                        // further down.
                        offerta.AnaCliente = ParseAnagrafica(ToNullableString(row[Resource1.ProQuoteAnagraficaCodiceDomainName]));
                        offerta.AnaClienteIndirizzo = ParseAddressXml(ToNullableString(row[Resource1.ProQuotePuntoConsegnaCodiceDomainName]));

                        // When only a delivery address was parsed, an Anagrafica holding just a
                        // fresh Id is created so the address has an owner to point to.
                        if (offerta.AnaCliente == null)
                        {
                            if (!(offerta.AnaClienteIndirizzo == null))
                            {
                                offerta.AnaCliente = new Anagrafica() { Id = Guid.NewGuid() };
                            }
                        }

                        if (offerta.AnaClienteIndirizzo != null)
                        {
                            // The address is linked back to the client; when both are null nothing
                            // is set.
                            offerta.AnaClienteIndirizzo.Anagrafica = offerta.AnaCliente;
                        }

                        // An unknown currency falls back to "LIT"; if that lookup also returns
                        // null, Valuta stays null.
                        Valuta valuta = FindValuta(ToNullableString(row["CURRENCY"]));
                        if (valuta == null)
                        {
                            valuta = FindValuta("LIT");
                        }
                        offerta.Valuta = valuta;

                        offerta.StatoOfferta = ToStatoOfferta(row["QUOTESTATUS"]);
                        offerta.StatoOffertaDescr = ToNullableString(row["QUOTESTATUSTEXT"]);
                        // A null UseAutoNum? value counts as false, and AutoNumZone is then left
                        // unset.
                        if(ToNullableBool(row["UseAutoNum?"]).GetValueOrDefault())
                        {
                            offerta.AutoNumZone = AutoNum.PrefissoEProgressivo;
                        }

                        string UMValue = velsaVex.Resource1.UMConfigurationTemplate;
                        // The fixed Guid gives every exported offer the same configuration Id,
                        // whose value comes from the shared UM template resource.
                        offerta.RifConfigurazioneUnitaMisura = new ConfigurazioneUnitaMisura
                        {
                            Id = new Guid("3f784c65-ddd6-4214-8a42-526910d07c55"),
                            Descrizione = Resource1.DefaultUMConfiguration_ProQuote,
                            Valore = UMValue
                        };
                        offerta.DestCountryIsoCode = ToNullableString(row["DEFPROQCLIENTCOUNTRYCODE"]);
                        // Both rounding settings come from the ROUNDDECIMALS column; when a getter
                        // returns null the defaults 0.01 and 2 are used.
                        offerta.ArrotondaDecimali = (GetArrotondaDecimali(ToNullableString(row["ROUNDDECIMALS"]))).GetValueOrDefault(0.01);
                        offerta.VisibilitaDecimali = (GetVisibilitaDecimali(ToNullableString(row["ROUNDDECIMALS"]))).GetValueOrDefault(2);
                        offerta.ValutaCambio = ToNullableDouble(row["EXCHANGERATE"]);

                        // Costs are looked up by the quote's ID_QUOTE passed as a string.
                        var costiAgg = ParseCostiAggiuntivi(ToNullableString(row["ID_QUOTE"]));

                        // Each cost gets a back-reference to the offer; a null or empty result
                        // leaves CostiAggiuntivi unset.
                        if (costiAgg != null)
                        {
                            if (costiAgg.Count > 0)
                            {
                                offerta.CostiAggiuntivi = costiAgg;
                                foreach (var c in offerta.CostiAggiuntivi)
                                {
                                    c.Offerta = offerta;
                                }
                                offerta.CostiAggiuntivi = costiAgg;
                            }
                        }

                        #region LISTINI

                        // This query runs once per quote and is not formatted with the quote id;
                        // the client and delivery codes are passed to ParseListiniOfferta together
                        // with its result.
                        DataTable dtListini = axSql.getTable(Resource1.ProQuoteOrderSelectQuery);
                        if (dtListini != null)
                        {
                            if (dtListini.Rows != null && dtListini.Rows.Count > 0)
                            {
                                List<ListinoOfferta> listini = ParseListiniOfferta(ToNullableString(row[Resource1.ProQuoteAnagraficaCodiceDomainName]), ToNullableString(row[Resource1.ProQuotePuntoConsegnaCodiceDomainName]), dtListini);
                                if (listini != null)
                                {
                                    if (listini.Count > 0)
                                    {
                                        // Lists are linked back to the offer and attached only
                                        // when at least one was parsed.
                                        foreach (var listino in listini)
                                        {
                                            listino.Offerta = offerta;
                                        }
                                        offerta.Listini = listini;
                                    }
                                }
                            }
                        }
                        #endregion


                        // Unlike the list query, the item query is formatted with idQuote, so it
                        // returns only this quote's items.
                        DataTable dtRighe = axSql.getTable(string.Format(Resource1.ProQuoteQuoteItemSelectQuery, idQuote));
                        List<OffertaRiga> righe = new List<OffertaRiga>();
                        var currPos = 0;
                        // currPos starts at 0 and is passed by ref, so GetRigheRec can advance one
                        // position counter that persists across its calls while filling righe.
                        GetRigheRec(offerta, dtRighe, null, -1, null, null, righe, ref currPos, idQuote);

                        offerta.Righe = righe;

                        // The attachment folder is the alternate root, then two fixed resource
                        // subfolders, then the trimmed quote code.
                        var pathWhereExportFolderToManageQuoteAttachments = Path.Combine(alternateFolderTextBox.Text, Resource1.RemoteQuoteExportMainDirectoryName, Resource1.RemoteQuoteExportOffersSubfolderName, offerta.Codice);
                        if (Directory.Exists(pathWhereExportFolderToManageQuoteAttachments))
                        {
                            LoadAttachments(offerta, pathWhereExportFolderToManageQuoteAttachments);
                        }
                        // The exchange object is filled from the finished offer by
                        // CreaDataExchange before it is written.
                        DataExchange dx = new DataExchange(DataExchangeType.OffertaTestata);
                        CreaDataExchange(offerta, dx);


                        // The output path joins the subfolder and descr with a literal backslash
                        // and the document extension from resources.
                        string _fullFileNameToSave = string.Format("{0}\\{1}.{2}", subfolder, descr, Resource1.viqDocumentFileExtension);

                        dx.WriteXml(_fullFileNameToSave, false, "", "", "");

                        // The folder is added to the file just written, so this step has to come
                        // after WriteXml.
                        if (Directory.Exists(pathWhereExportFolderToManageQuoteAttachments))
                        {
                            ImportValidator.AddDirectoryToArchive(_fullFileNameToSave, pathWhereExportFolderToManageQuoteAttachments);
                        }

                        // The end message closes the start message logged above, so a start
                        // without an end in the log marks the quote being exported when an
                        // exception stopped the run.
                        strMessage = string.Format(Resource1.ProQuoteExportOfferExportEndSuccessfullyLogMessageWithCode, offerta.Codice);
                        ImportValidator.AppendLog(logSource, strMessage, false);
                    }
                }
            }

            // The completion message and re-enabling happen only when the quote query returned at
            // least one row.
            if (table != null && table.Rows != null)
            {
                if (table.Rows.Count > 0)
                {
                    DialogResult result = MessageBox.Show(Resource1.MsgConversionComplete + subfolder);
                    EnableAllControls();
                }
            }
        }
    }
}
