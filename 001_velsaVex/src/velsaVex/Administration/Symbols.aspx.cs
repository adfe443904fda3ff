/*
 * Manages the CAD block (.dwg) and image (.png) files of one symbol, picked by the Id query
 * string. Uploading takes three steps. PopupButton_Click stores the row's language and the symbol
 * name in session and opens the popup. The upload control then saves the file to a temporary
 * folder under the symbol name through AddUploadedFiles and records that name in session. Finally
 * ButtonOK_Click moves it into the drawings or images repository under the language subfolder.
 * Delete and download find files by grid row Id. A token kept in both view state and session marks
 * repeated postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Web.Internal;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Administration
{
    public partial class Symbols : BaseClass
    {
        public OfferteTestataBLL.TipoDescrizione? TipoCorrente = null;
        /// <summary>
        /// Symbol Id parsed in Page_Init and reused by Button_Load and DownloadFileButton_Click to
        /// load the symbol again; it stays Guid.Empty until that parse succeeds.
        /// </summary>
        public Guid IdCorrente = Guid.Empty;
        /// <summary>
        /// Set to true by Page_Load when the posted view state token no longer matches the session
        /// token.
        /// </summary>
        public bool IsPageRefresh = false;

        protected Label TitleLabel;
        protected ASPxGridView GridDescrizioni;

        protected HiddenField IdEditedProprietaDescrizione;
        protected HiddenField IdEditedValoreLocalizzatoDescrizione;
        protected HiddenField IdEditedTipoAllacciamentoDescrizione;

        protected ASPxPopupControl AddEditWindow;
        protected ASPxUploadControl UploadControl;
        protected Label LabelFilesToUpload, LabelUploadFileError;
        protected Button ButtonOK, Cancel;

        protected ObjectDataSource SymbolFilesDataSource, LanguagesDataSource;

        public Symbols()
        {

        }

        /// <summary>
        /// Any failure here leads to the error page through the catch: a missing or malformed Id,
        /// or a lookup that throws.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(Request.QueryString["Id"]))
                {
                    ErrorRedirect();
                }
                // A value that is not a GUID makes this constructor throw FormatException, which
                // the catch below handles.
                IdCorrente = new Guid(Request.QueryString["Id"]);
                var controller = new AllacciamentoSimboloController();
                var allacciamentoSimbolo = controller.FindRecordWithRelations(IdCorrente);
                // If the lookup returns null, reading Simbolo throws, and the catch turns that
                // into a redirect as well.
                TitleLabel.Text = Resources.velsaVexResource.FileForSymbol + " " + allacciamentoSimbolo.Simbolo;
            }
            catch
            {
                this.ErrorRedirect();
            }
        }

        public void ErrorRedirect()
        {
            // The target URL is the AppRootPath application setting, a slash, and the Error_Page
            // value from the base class.
            Response.Redirect(ConfigurationManager.AppSettings["AppRootPath"] + "/" + Error_Page);
        }

        /// <summary>
        /// On the first GET a new token goes into both view state and session. On each postback the
        /// posted view state token is compared with the session one. Resending an older post after
        /// a later postback has rotated the session token makes them differ. If either entry is
        /// missing, for example after the session expires, ToString throws and the postback also
        /// counts as a refresh.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState["viewStateContentVers"] = Guid.NewGuid().ToString();
                Session["sessionContentVers"] = ViewState["viewStateContentVers"].ToString();
            }
            else
            {
                try
                {
                    if (ViewState["viewStateContentVers"].ToString() != Session["sessionContentVers"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    // Both stores are rotated to a fresh token on every postback, so a given
                    // posted token matches only once.
                    Session["sessionContentVers"] = Guid.NewGuid().ToString();
                    ViewState["viewStateContentVers"] = Session["sessionContentVers"].ToString();
                }
                catch (Exception)
                {
                    IsPageRefresh = true;
                }
            }
            // Pressing Enter anywhere in the form submits through the OK button.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        /// <summary>
        /// Gestione del click sul pulsante OK del popup di upload file per i Simboli
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // AddUploadedFiles sets this key; without it nothing has been uploaded, and the method
            // returns without reloading the page.
            string fileName = Session["fileName"]?.ToString();
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // Short language description stored by PopupButton_Click; it becomes the subfolder
            // below the drawings or images folder.
            string fileLanguage = Session["SymbolFileLanguage"].ToString();
            string baseTmpPath = string.Format(pathTmpFiles, IQuoteContext.LibPath);
            try
            {
                //Assicuriamoci che esista il percorso dell'applicativo
                string mapPath = System.IO.Path.Combine(IQuoteContext.LibPath, CProjectSettings.RepositoryRootPath, CProjectSettings.RepositoryPersonalizzazioniPath, CProjectSettings.RepositoryBlockName);
                // The extension check ignores case. For example, "S12.DWG" goes to
                // LibPath/RepositoryRootPath/RepositoryPersonalizzazioniPath/RepositoryBlockName/RepositoryBlockDrawingsName/<language>/S12.DWG.
                // Any other extension goes to the images folder instead.
                if (System.IO.Path.GetExtension(fileName).Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                {
                    mapPath = System.IO.Path.Combine(mapPath, CProjectSettings.RepositoryBlockDrawingsName);
                }
                else
                {
                    mapPath = System.IO.Path.Combine(mapPath, CProjectSettings.RepositoryBlockImagesName);
                }
                mapPath = System.IO.Path.Combine(mapPath, fileLanguage, fileName);
                //Crea la directory se non esistente
                if (!Directory.Exists(System.IO.Path.GetDirectoryName(mapPath)))
                {
                    System.IO.DirectoryInfo Repository = System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(mapPath));
                }
                // Copy with overwrite replaces an existing file of the same name, and the
                // temporary copy is then removed. Errors are swallowed, so success and failure end
                // in the same reload.
                System.IO.File.Copy(System.IO.Path.Combine(baseTmpPath, fileName), mapPath, true);
                System.IO.File.Delete(System.IO.Path.Combine(baseTmpPath, fileName));
            }
            catch (Exception)
            {
            }
            // The redirect in ClearValues ends this request.
            ClearValues();
        }

        /// <summary>
        /// The button's CommandName carries the grid row Id, which picks the matching row from the
        /// data source's list.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is Button buttonSender)
            {
                var selectedSimboloFile = ((List<OfferteTestataBLL.AllacciamentoSimboloFile>)SymbolFilesDataSource.Select()).FirstOrDefault(cc => cc.Id == new System.Guid(buttonSender.CommandName));
                Session["SymbolFileLanguage"] = selectedSimboloFile.Lingua.DescrizioneBreve;
                // A button with ID "ButtonBlock" limits the upload to .dwg; every other button
                // limits it to .png.
                if (buttonSender.ID.Equals("ButtonBlock", StringComparison.OrdinalIgnoreCase))
                {
                    UploadControl.ValidationSettings.AllowedFileExtensions = new string[] { ".dwg" };
                }
                else
                {
                    UploadControl.ValidationSettings.AllowedFileExtensions = new string[] { ".png" };
                }

                // AddUploadedFiles reads this name to rename the uploaded file.
                Session["symbolName"] = selectedSimboloFile.Simbolo;
                AddEditWindow.ShowOnPageLoad = true;
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Redirects to the same URL so the browser makes a fresh GET, which drops popup and
        /// postback state. Response.Redirect(string) also ends the current response.
        /// </summary>
        public void ClearValues()
        {
            AddEditWindow.ShowOnPageLoad = false;
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Gestione click sul pulsante di cancellazione del file allegato al simbolo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // CommandName carries the row Id. The block file is removed from the drawings folder
            // and the image from the images folder, both under the row's language, each only when
            // the row names a file. Errors are ignored, and the page reloads even when the sender
            // is not a LinkButton.
            if (sender is LinkButton linkButton)
            {
                if (!string.IsNullOrEmpty(linkButton.CommandName))
                {
                    var selectedSimboloFile = ((List<OfferteTestataBLL.AllacciamentoSimboloFile>)SymbolFilesDataSource.Select()).FirstOrDefault(cc => cc.Id == new System.Guid(linkButton.CommandName));
                    string languageFileExtension = selectedSimboloFile.Lingua.DescrizioneBreve;
                    try
                    {
                        //...cancellazione del file del blocco
                        if (!string.IsNullOrEmpty(selectedSimboloFile.Blocco))
                        {
                            File.Delete(System.IO.Path.Combine(IQuoteContext.LibPath, CProjectSettings.RepositoryRootPath, CProjectSettings.RepositoryPersonalizzazioniPath, CProjectSettings.RepositoryBlockName, CProjectSettings.RepositoryBlockDrawingsName, languageFileExtension, selectedSimboloFile.Blocco));
                        }
                        //...cancellazione del file dell'immagine
                        if (!string.IsNullOrEmpty(selectedSimboloFile.Immagine))
                        {
                            File.Delete(System.IO.Path.Combine(IQuoteContext.LibPath, CProjectSettings.RepositoryRootPath, CProjectSettings.RepositoryPersonalizzazioniPath, CProjectSettings.RepositoryBlockName, CProjectSettings.RepositoryBlockImagesName, languageFileExtension, selectedSimboloFile.Immagine));
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
            ClearValues();
        }
        /// <summary>
        /// Creates the temporary folder if needed and points the control's temporary folder there
        /// only when the folder exists; otherwise the control keeps its own setting.
        /// </summary>
        protected void UploadControl_Load(object sender, EventArgs e)
        {
            var offertaTestataBll = new OfferteTestataBLL();
            string baseTmpPath = string.Format(pathTmpFiles, IQuoteContext.LibPath);
            if (!System.IO.Directory.Exists(baseTmpPath))
            {
                try
                {
                    System.IO.DirectoryInfo Repository = System.IO.Directory.CreateDirectory(baseTmpPath);
                }
                catch
                {
                }
            }
            if (System.IO.Directory.Exists(baseTmpPath))
            {
                UploadControl.AdvancedModeSettings.TemporaryFolder = baseTmpPath;
            }
        }

        /// <summary>
        /// Gestione del completamento dell'upload del file del Simbolo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // The message built by AddUploadedFiles goes back to the client as callback data.
            ASPxUploadControl uploadControl = sender as ASPxUploadControl;
            string data = AddUploadedFiles(uploadControl.UploadedFiles);
            e.CallbackData = data;
        }

        /// <summary>
        /// Returns an empty message when no files arrive. Otherwise each file is saved in the
        /// temporary folder under the symbol name with its own extension. For example, symbol "S12"
        /// and upload "plan.DWG" give "S12.DWG". The comparison ignores case, so "s12.dwg" keeps
        /// its name.
        /// </summary>
        public string AddUploadedFiles(UploadedFile[] uploadedFiles)
        {
            string SuccessMessage = "";
            if (uploadedFiles.Length == 0)
            {
                return SuccessMessage;
            }
            var offertaTestataBll = new OfferteTestataBLL();
            string baseTmpPath = string.Format(pathTmpFiles, IQuoteContext.LibPath);
            if (!System.IO.Directory.Exists(baseTmpPath))
            {
                try
                {
                    System.IO.DirectoryInfo Repository = System.IO.Directory.CreateDirectory(baseTmpPath);
                }
                catch (Exception ex)
                {
                    // Failing to create the folder only sets the message; the check below then
                    // skips saving.
                    SuccessMessage = ERROR_MESSAGE_Begin + ex.Message;
                }
            }
            
            //Carico il file
            if (System.IO.Directory.Exists(baseTmpPath))
            {
                foreach (UploadedFile item in uploadedFiles)
                {
                    try
                    {
                        //...rinomino il file (sterile) e salvo il file
                        string FileName = item.FileName;
                        //...verifico che il nome del file corrisponda al simbolo selezionato
                        var fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(FileName);
                        // Session symbolName is set by PopupButton_Click before the popup opens.
                        if (!fileNameWithoutExtension.Equals(Session["symbolName"].ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            FileName = Session["symbolName"]?.ToString() + System.IO.Path.GetExtension(FileName);
                        }

                        // WriteAllBytes overwrites a temporary file of the same name.
                        System.IO.File.WriteAllBytes(string.Format(pathTmpFile, baseTmpPath, FileName), item.FileBytes);
                        // With several files, each one overwrites this key, so ButtonOK_Click
                        // moves only the last one. The returned message also describes only the
                        // last file.
                        Session["fileName"] = FileName;
                        SuccessMessage = "File: " + item.ContentLength.ToString() + " bytes" + " - " + FileName + ERROR_MESSAGE_Begin;
                    }
                    catch (Exception eee)
                    {
                        // An error on one file replaces the message, but the loop goes on with the
                        // remaining files.
                        SuccessMessage = ERROR_MESSAGE_Begin + eee.Message;
                    }
                }
            }

            return SuccessMessage;
        }

        /// <summary>
        /// Restituisce se il file di un simbolo è modificabile
        /// </summary>
        /// <param name="Level"></param>
        /// <returns></returns>
        public bool IsNotReadOnly(object Level)
        {
            // A null level counts as System, which always yields false. Tenant yields false only
            // while the cachedTenanted session entry exists. Any other level yields true.
            var currentLevel = TipoLivello.System;
            if (Level != null)
            {
                currentLevel = (TipoLivello)Level;
            }

            if (currentLevel == TipoLivello.System)
            {
                return false;
            }
            else if (currentLevel == TipoLivello.Tenant)
            {
                if (Session["cachedTenanted"] != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Restituisce se il file di un simbolo è scaricabile
        /// </summary>
        /// <param name="ImageName"></param>
        /// <returns></returns>
        public bool IsDownloadable(object ImageName)
        {
            // Any non-null value counts, including an empty string.
            if (ImageName != null )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gestione dello stato (visibile o meno) dei pulsanti di file allegato ai Simboli
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Button_Load(object sender, EventArgs e)
        {
            // Hides the sender button when the symbol is System level, or Tenant level while
            // cachedTenanted is in session; otherwise visibility is left unchanged. The symbol is
            // loaded again on each button's load.
            if (sender == null)
            {
                return;
            }
            var senderButton = (LinkButton)sender;

            //...ricava il livello del simbolo
            var _controller = new AllacciamentoSimboloController();
            // If no record is found the level is null, and neither branch hides the button.
            TipoLivello? _level = _controller.FindRecordWithRelations(this.IdCorrente)?.Level;
            if (_level == TipoLivello.System)
            {
                senderButton.Visible = false;
            }
            else if (_level == TipoLivello.Tenant)
            {
                if (Session["cachedTenanted"] != null)
                {
                    senderButton.Visible = false;
                }
            }
        }

        /// <summary>
        /// Gestione del download del file allegato ai Simboli
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DownloadFileButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton linkButton = (LinkButton)sender;

                //...ricava l'Id del simbolofile al quale il file corrisponde
                var dataKey = ((GridViewDataItemTemplateContainer)linkButton.NamingContainer).KeyValue;
                if (!string.IsNullOrEmpty(dataKey?.ToString()))
                {
                    //...ricava il simbolo
                    var _controller = new AllacciamentoSimboloController();
                    var _allacciamentoSimbolo = _controller.FindRecordWithRelations(this.IdCorrente);

                    //...seleziona il repository per il download in funzione del tipo di file (blocco o immagine)
                    FileCategory fileCategory = FileCategory.Pictures;
                    // "DownloadBlockLink" selects CAD blocks; every other link selects pictures.
                    if (linkButton.ID.Equals("DownloadBlockLink", StringComparison.OrdinalIgnoreCase))
                    {
                        fileCategory = FileCategory.CadBlocks;
                    }

                    var _controller1 = new MediaController();
                    // Going by its use here, Item1 of the result tells whether the media exists
                    // and Item2 gives its full path.
                    var fileCorrente = _controller1.FindLocalizedFile(new Guid(dataKey.ToString()), _allacciamentoSimbolo.Simbolo, fileCategory);
                    if (fileCorrente != null)
                    {
                        if (fileCorrente.Item1) //...esiste il media in questione
                        {
                            //...se è valida la stringa del percorso del media
                            if (!string.IsNullOrEmpty(fileCorrente.Item2))
                            {
                                // pulisco lo stream di eventuali tag lasciati dal CMS.
                                Response.Clear();
                                // This content type together with the attachment header makes the
                                // browser save the file instead of showing it.
                                Response.ContentType = "application/force-download";
                                Response.AppendHeader("content-disposition", "attachment; filename=" + Path.GetFileName(fileCorrente.Item2));
                                Response.TransmitFile(fileCorrente.Item2);
                                // Ending the response stops the page markup from being appended
                                // after the file bytes.
                                Response.End();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gestisce il click sul pulsante di esportazione dei file dei simboli
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Export is handed to the controller. No redirect or message follows, so the page
            // simply posts back.
            var _controller = new AllacciamentoSimboloController();
            _controller.ExportSymbolFiles();
        }
    }
}
