/*
 * Holds the non-designer logic of an offer export form. It reads an address from a small XML
 * fragment into a distribution address, and gathers an offer header and the records hanging off it
 * into a DataExchange container. It also builds an offer's attachment list from the files in a
 * folder. CreaDataExchange flattens the rows' nested properties, CAD handles and links into the
 * container's flat lists through AppendAll, then detaches the rows from the header. The rest wires
 * folder pickers and enable/disable toggles for controls whose layout and event hookups are set in
 * InitializeComponent.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Xml;
using EmbeddedResources;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        /// <summary>
        /// Returns an AnagraficaIndirizzo of type Distribuzione built from the child elements of
        /// the fragment's first node, or null when no field ends up with text.
        /// </summary>
        private AnagraficaIndirizzo ParseAddressXml(string xml)
        {
            // estrae le informazioni dal indirizzo dell'anagrafica
            string intestazione = null;
            // Each field stays null unless its element appears, so an absent element and an
            // element with empty text both count as empty in the final check.
            string nominativo = null;
            string indirizzo = null;
            string cap = null;
            string localita = null;
            string sigla = null;
            string provincia = null;
            string nazione = null;
            string annotazioni = null;
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not resolve external references such as DTDs or
                // external entities.
                doc.XmlResolver = null;
                try
                {
                    // A parse error is swallowed, so malformed input never throws from here.
                    doc.LoadXml(xml);
                }
                catch
                {

                }
                if (doc != null && doc.ChildNodes != null && doc.ChildNodes.Count > 0)
                {
                    // Only direct children of the first node are read and deeper elements are
                    // ignored; if an element name repeats, the later value overwrites the earlier
                    // one.
                    foreach (XmlNode node in doc.ChildNodes[0])
                    {
                        // Names match case-insensitively, so "CAP" and "cap" both fill cap, and
                        // unknown elements are skipped.
                        switch (node.Name.ToLower())
                        {
                            case "intestazione":
                                intestazione = node.InnerText.Trim();
                                // Each value is trimmed, then cut to its field limit: 50 here, 255
                                // for indirizzo, 25 for cap, 5 for sigla, 1000 for annotazioni.
                                // For example, a 60-character intestazione keeps its first 50
                                // characters.
                                if (intestazione.Length > 50) intestazione = intestazione.Substring(0, 50);
                                break;
                            case "nominativo":
                                nominativo = node.InnerText.Trim();
                                if (nominativo.Length > 50) nominativo = nominativo.Substring(0, 50);
                                break;
                            case "indirizzo":
                                indirizzo = node.InnerText.Trim();
                                if (indirizzo.Length > 255) indirizzo = indirizzo.Substring(0, 255);
                                break;
                            case "cap":
                                cap = node.InnerText.Trim();
                                if (cap.Length > 25) cap = cap.Substring(0, 25);
                                break;
                            case "localita":
                                localita = node.InnerText.Trim();
                                if (localita.Length > 50) localita = localita.Substring(0, 50);
                                break;
                            case "sigla":
                                sigla = node.InnerText.Trim();
                                if (sigla.Length > 5) sigla = sigla.Substring(0, 5);
                                break;
                            case "provincia":
                                provincia = node.InnerText.Trim();
                                if (provincia.Length > 50) provincia = provincia.Substring(0, 50);
                                break;
                            case "nazione":
                                nazione = node.InnerText.Trim();
                                if (nazione.Length > 50) nazione = nazione.Substring(0, 50);
                                break;
                            case "annotazioni":
                                annotazioni = node.InnerText.Trim();
                                if (annotazioni.Length > 1000) annotazioni = annotazioni.Substring(0, 1000);
                                break;
                        }
                    }
                }
            }
            // Whitespace-only text became empty after Trim, so a fragment such as <a><cap>
            // </cap></a> yields null, as do null or empty input.
            if (!string.IsNullOrEmpty(intestazione)
                || !string.IsNullOrEmpty(nominativo)
                || !string.IsNullOrEmpty(indirizzo)
                || !string.IsNullOrEmpty(cap)
                || !string.IsNullOrEmpty(localita)
                || !string.IsNullOrEmpty(sigla)
                || !string.IsNullOrEmpty(provincia)
                || !string.IsNullOrEmpty(nazione)
                || !string.IsNullOrEmpty(annotazioni))
            {
                return new AnagraficaIndirizzo()
                {
                    Intestazione = intestazione,
                    Nominativo = nominativo,
                    Indirizzo = indirizzo,
                    Cap = cap,
                    Localita = localita,
                    Sigla = sigla,
                    Provincia = provincia,
                    Nazione = nazione,
                    Annotazioni = annotazioni,
                    Type = TipoIndirizzo.Distribuzione
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Loads one offer into de and returns its code, which is read before the rows are
        /// detached. Header, client and client address are appended to de's lists. The cost,
        /// property, attachment, price list, permission and row lists are assigned, not appended.
        /// </summary>
        public string CreaDataExchange(OffertaTestata ot, DataExchange de)
        {
            // Estraggo il codice
            string codice = ot.Codice;
            // ANAGRAFICHE
            de.OffertaTestata.Lista.Add(ot);
            // No duplicate check is made; calling this for two offers with the same client adds
            // that client twice.
            if (ot.AnaCliente != null) de.Anagrafica.Lista.Add(ot.AnaCliente);
            if (ot.AnaClienteIndirizzo != null) de.AnagraficaIndirizzo.Lista.Add(ot.AnaClienteIndirizzo);

            // These assignments make de's lists the same objects as the offer's, discarding
            // whatever de held before; a null on the offer leaves a null list in de.
            de.CostoAggiuntivo.Lista = ot.CostiAggiuntivi;
            de.ProprietaIstanzaTestataOfferta.Lista = ot.Proprieta;
            de.Allegato.Lista = ot.Allegati;
            de.ListinoOfferta.Lista = ot.Listini;
            de.PermessoUtenteOfferta.Lista = ot.PermessiUtente;
            de.OffertaRiga.Lista = ot.Righe;
            // COUNTRY
            if (ot.CountryFrom != null) de.Country.Lista.Add(ot.CountryFrom);
            // CONFIG UNITA MISURA
            if (ot.RifConfigurazioneUnitaMisura != null) de.ConfigurazioneUnitaMisura.Lista.Add(ot.RifConfigurazioneUnitaMisura);
            // Per-row children, and the children of each row's links, are copied into de's flat
            // lists so they sit beside the rows rather than under them.
            if (ot.Righe != null)
            {
                foreach (OffertaRiga ori in ot.Righe)
                {
                    AppendAll(de.ProprietaIstanzaRigaOfferta.Lista, ori.Proprieta);
                    AppendAll(de.CadHandleRigaOfferta.Lista, ori.CadHandles);
                    // Suppliers go into the same Anagrafica list as the client, one entry per row,
                    // so a supplier used on three rows appears three times.
                    if (ori.RifFornitore != null) de.Anagrafica.Lista.Add(ori.RifFornitore);
                    AppendAll(de.AllacciamentoRigaOfferta.Lista, ori.Allacciamenti);
                    if (ori.Allacciamenti != null)
                    {
                        foreach (AllacciamentoRigaOfferta rigaPadre in ori.Allacciamenti)
                        {
                            AppendAll(de.CadHandleAllacciamento.Lista, rigaPadre.CadHandles);
                            AppendAll(de.ProprietaIstanzaAllacciamentoRigaOfferta.Lista, rigaPadre.Proprieta);
                        }
                    }
                }
            }

            // The header loses its row reference, but de.OffertaRiga.Lista still points to the
            // same list, so the rows remain in de.
            ot.Righe = null;
            return codice;
        }

        /// <summary>
        /// Adds every item of source to target in order; a null source adds nothing.
        /// </summary>
        private static void AppendAll<T>(ICollection<T> target, IEnumerable<T> source)
        {
            if (source == null) return;
            foreach (T item in source) target.Add(item);
        }

        private void BrowseFolderClick(object sender, EventArgs e)
        {
            FolderBrowserDialog fdbSave = new FolderBrowserDialog();
            if (fdbSave.ShowDialog() == DialogResult.OK)
            {
                // On OK the chosen path replaces the text box contents; on cancel the text is left
                // unchanged.
                QuoteCodeTextBox.Text = fdbSave.SelectedPath;
            }
        }

        private void UseWindowsAuthCheckedChanged(object sender, EventArgs e)
        {
            // Checking the box disables the four fields below it and unchecking enables them;
            // InitializeComponent starts the box checked with those fields disabled, so the two
            // agree at startup.
            textBoxDescription.Enabled = !SelectAllCheckBox.Checked;
            passwordTextBox.Enabled = !SelectAllCheckBox.Checked;
            labelDescription.Enabled = !SelectAllCheckBox.Checked;
            labelName.Enabled = !SelectAllCheckBox.Checked;
        }

        private void BrowseAlternateFolderClick(object sender, EventArgs e)
        {
            FolderBrowserDialog fdbSave = new FolderBrowserDialog();
            if (fdbSave.ShowDialog() == DialogResult.OK)
            {
                alternateFolderTextBox.Text = fdbSave.SelectedPath;
            }
        }

        /// <summary>
        /// Replaces oft.Allegati with one attachment per file found in cartella. Errors are logged
        /// rather than thrown.
        /// </summary>
        private void LoadAttachments(OffertaTestata oft, string cartella)
        {
            // Costruzione della lista degli allegati di una offerta
            try
            {
                // The list is created before listing the folder, so after a failure it holds only
                // the files added before the error.
                oft.Allegati = new List<Allegato>();
                // Estraggo i file all'interno della cartella indicata
                string[] arquivos = Directory.GetFiles(cartella);
                foreach (string nomeFile in arquivos)
                {
                    FileInfo fi = new FileInfo(nomeFile);
                    // Each attachment points back to the same offer through both Offerta and
                    // OffertaAllegatoFolder, and records the file size in bytes and its last write
                    // time in UTC.
                    Allegato allegato = new Allegato()
                    {
                        TipoAllegato = TipoAllegato.Nessuno,
                        Filename = Path.GetFileName(nomeFile),
                        FileSize = fi.Length,
                        Offerta = oft,
                        OffertaAllegatoFolder = oft,
                        DataModifica = fi.LastWriteTimeUtc
                    };
                    oft.Allegati.Add(allegato);
                }
            }
            catch (Exception e)
            {
                // Failures such as a missing folder end here and are reported with the offer code
                // through ImportValidator.AppendLog.
                string messaggio = string.Format("Errore durate la preparazione dell'allegato per l'offerta codice {0}. Errore: {1}",
                    oft.Codice,
                    e.Message);
                ImportValidator.AppendLog(logSource, messaggio, false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on explicit disposal, not when running from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProQuoteOfferExport));
            this.QuoteCodeTextBox = new System.Windows.Forms.TextBox();
            this.folderPathLabel = new System.Windows.Forms.Label();
            this.exportProgressBar = new System.Windows.Forms.ProgressBar();
            this.exportButton = new System.Windows.Forms.Button();
            this.labelFolder = new System.Windows.Forms.Label();
            this.ClientNameTextBox = new System.Windows.Forms.TextBox();
            this.labelCode = new System.Windows.Forms.Label();
            this.OfferNameTextBox = new System.Windows.Forms.TextBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.SelectAllCheckBox = new System.Windows.Forms.CheckBox();
            this.IncludeOptionsCheckBox = new System.Windows.Forms.CheckBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.browseAlternateFolderButton = new System.Windows.Forms.Button();
            this.alternateFolderTextBox = new System.Windows.Forms.TextBox();
            this.alternateFolderLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // txtCartellaExport
            this.QuoteCodeTextBox.Location = new System.Drawing.Point(109, 75);
            this.QuoteCodeTextBox.Name = "txtCartellaExport";
            this.QuoteCodeTextBox.Size = new System.Drawing.Size(421, 20);
            this.QuoteCodeTextBox.TabIndex = 7;
            // lblCartellaExport
            this.folderPathLabel.AutoSize = true;
            this.folderPathLabel.Location = new System.Drawing.Point(12, 82);
            this.folderPathLabel.Name = "lblCartellaExport";
            this.folderPathLabel.Size = new System.Drawing.Size(92, 13);
            this.folderPathLabel.TabIndex = 8;
            this.folderPathLabel.Text = "Cartella Dati XML";
            // progressBarGenerale
            this.exportProgressBar.Location = new System.Drawing.Point(19, 292);
            this.exportProgressBar.Name = "progressBarGenerale";
            this.exportProgressBar.Size = new System.Drawing.Size(534, 23);
            this.exportProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.exportProgressBar.TabIndex = 9;
            this.exportProgressBar.Visible = false;
            // btnEsporta
            this.exportButton.Location = new System.Drawing.Point(206, 255);
            this.exportButton.Name = "btnEsporta";
            this.exportButton.Size = new System.Drawing.Size(177, 31);
            this.exportButton.TabIndex = 11;
            this.exportButton.Text = "Esporta Offerte";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.ExportButtonClick);
            // lblDataBase
            this.labelFolder.AutoSize = true;
            this.labelFolder.Location = new System.Drawing.Point(12, 30);
            this.labelFolder.Name = "lblDataBase";
            this.labelFolder.Size = new System.Drawing.Size(66, 13);
            this.labelFolder.TabIndex = 2;
            this.labelFolder.Text = "DataBase: ";
            // dbdDataBase
            this.ClientNameTextBox.Location = new System.Drawing.Point(109, 23);
            this.ClientNameTextBox.Name = "dbdDataBase";
            this.ClientNameTextBox.Size = new System.Drawing.Size(450, 20);
            this.ClientNameTextBox.TabIndex = 1;
            // lblUsername
            this.labelCode.AutoSize = true;
            this.labelCode.Location = new System.Drawing.Point(12, 56);
            this.labelCode.Name = "lblUsername";
            this.labelCode.Size = new System.Drawing.Size(84, 13);
            this.labelCode.TabIndex = 4;
            this.labelCode.Text = "Indirizzo Server";
            // txtIP
            this.OfferNameTextBox.Location = new System.Drawing.Point(109, 49);
            this.OfferNameTextBox.Name = "txtIP";
            this.OfferNameTextBox.Size = new System.Drawing.Size(450, 20);
            this.OfferNameTextBox.TabIndex = 3;
            this.OfferNameTextBox.Text = "127.0.0.1";
            // txtPassword
            this.passwordTextBox.Enabled = false;
            this.passwordTextBox.Location = new System.Drawing.Point(129, 217);
            this.passwordTextBox.Name = "txtPassword";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(201, 20);
            this.passwordTextBox.TabIndex = 14;
            this.passwordTextBox.Text = "";
            // txtUsername
            this.textBoxDescription.Enabled = false;
            this.textBoxDescription.Location = new System.Drawing.Point(129, 191);
            this.textBoxDescription.Name = "txtUsername";
            this.textBoxDescription.Size = new System.Drawing.Size(201, 20);
            this.textBoxDescription.TabIndex = 12;
            this.textBoxDescription.Text = "sa";
            // lblPassword
            this.labelName.AutoSize = true;
            this.labelName.Enabled = false;
            this.labelName.Location = new System.Drawing.Point(42, 224);
            this.labelName.Name = "lblPassword";
            this.labelName.Size = new System.Drawing.Size(53, 13);
            this.labelName.TabIndex = 15;
            this.labelName.Text = "Password";
            // lblIP
            this.labelDescription.AutoSize = true;
            this.labelDescription.Enabled = false;
            this.labelDescription.Location = new System.Drawing.Point(42, 198);
            this.labelDescription.Name = "lblIP";
            this.labelDescription.Size = new System.Drawing.Size(55, 13);
            this.labelDescription.TabIndex = 13;
            this.labelDescription.Text = "DB Name";
            // chkExcelFile
            this.SelectAllCheckBox.AutoSize = true;
            this.SelectAllCheckBox.Checked = true;
            this.SelectAllCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SelectAllCheckBox.Location = new System.Drawing.Point(15, 168);
            this.SelectAllCheckBox.Name = "chkExcelFile";
            this.SelectAllCheckBox.Size = new System.Drawing.Size(131, 17);
            this.SelectAllCheckBox.TabIndex = 16;
            this.SelectAllCheckBox.Text = "Crea Archivio XML/ADX";
            this.SelectAllCheckBox.UseVisualStyleBackColor = true;
            this.SelectAllCheckBox.CheckedChanged += new System.EventHandler(this.UseWindowsAuthCheckedChanged);
            // chkInviaDatiAIQuote
            this.IncludeOptionsCheckBox.AutoSize = true;
            this.IncludeOptionsCheckBox.Location = new System.Drawing.Point(15, 141);
            this.IncludeOptionsCheckBox.Name = "chkInviaDatiAIQuote";
            this.IncludeOptionsCheckBox.Size = new System.Drawing.Size(102, 17);
            this.IncludeOptionsCheckBox.TabIndex = 18;
            this.IncludeOptionsCheckBox.Text = "Invia Dati a iQ";
            this.IncludeOptionsCheckBox.UseVisualStyleBackColor = true;
            // btnSfogliaFile
            this.browseButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.browseButton.Location = new System.Drawing.Point(533, 75);
            this.browseButton.Name = "btnSfogliaFile";
            this.browseButton.Size = new System.Drawing.Size(26, 20);
            this.browseButton.TabIndex = 20;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.BrowseFolderClick);
            // btnCartellaOffertaAllegati
            this.browseAlternateFolderButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.browseAlternateFolderButton.Location = new System.Drawing.Point(533, 101);
            this.browseAlternateFolderButton.Name = "btnCartellaOffertaAllegati";
            this.browseAlternateFolderButton.Size = new System.Drawing.Size(26, 20);
            this.browseAlternateFolderButton.TabIndex = 23;
            this.browseAlternateFolderButton.Text = "...";
            this.browseAlternateFolderButton.UseVisualStyleBackColor = true;
            this.browseAlternateFolderButton.Click += new System.EventHandler(this.BrowseAlternateFolderClick);
            // txtIqOffertaAllegatoFolder
            this.alternateFolderTextBox.Location = new System.Drawing.Point(109, 101);
            this.alternateFolderTextBox.Name = "txtIqOffertaAllegatoFolder";
            this.alternateFolderTextBox.Size = new System.Drawing.Size(421, 20);
            this.alternateFolderTextBox.TabIndex = 21;
            // lblIqOffertaAllegatoFolder
            this.alternateFolderLabel.AutoSize = true;
            this.alternateFolderLabel.Location = new System.Drawing.Point(12, 108);
            this.alternateFolderLabel.Name = "lblIqOffertaAllegatoFolder";
            this.alternateFolderLabel.Size = new System.Drawing.Size(98, 13);
            this.alternateFolderLabel.TabIndex = 22;
            this.alternateFolderLabel.Text = "Cart.Offerta.Allegati";
            // frmProQuoteOfferExport
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 330);
            this.Controls.Add(this.browseAlternateFolderButton);
            this.Controls.Add(this.alternateFolderTextBox);
            this.Controls.Add(this.alternateFolderLabel);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.IncludeOptionsCheckBox);
            this.Controls.Add(this.SelectAllCheckBox);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.exportProgressBar);
            this.Controls.Add(this.QuoteCodeTextBox);
            this.Controls.Add(this.folderPathLabel);
            this.Controls.Add(this.OfferNameTextBox);
            this.Controls.Add(this.labelCode);
            this.Controls.Add(this.ClientNameTextBox);
            this.Controls.Add(this.labelFolder);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmProQuoteOfferExport";
            this.Text = "Esportazione Offerte Solo 3d Explorer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Each of these helpers disables one input so it cannot be edited; none re-enables it.
        /// </summary>
        private void DisableTitleTextBox()
        {
            ClientNameTextBox.Enabled = false;
        }

        private void DisableSubtitleTextBox()
        {
            OfferNameTextBox.Enabled = false;
        }

        private void DisableFolderPathTextBox()
        {
            QuoteCodeTextBox.Enabled = false;
        }

        /// <summary>
        /// Disables the "Invia Dati a iQ" checkbox, leaving its current checked state unchanged.
        /// </summary>
        private void DisableExportOptionCheckBox()
        {
            IncludeOptionsCheckBox.Enabled = false;
        }
    }
}
