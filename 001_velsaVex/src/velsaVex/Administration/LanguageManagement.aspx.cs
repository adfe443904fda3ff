/*
 * Lets an administrator choose which languages the server offers. The choice is saved as a
 * pipe-joined preference, and the page then queues and processes a terminate job that carries a
 * language code. Page_Load detects resubmitted posts with a token kept in both ViewState and
 * Session. It hides the save button while an unfinished terminate job exists and reselects granted
 * languages in the grid from stored preferences. RegisterRequiresRaiseEvent records which button
 * posted back, and Page_Load uses that to decide whether to reload. LoadPreferenze puts the
 * preference list in Session, and the save path reads it back from there.
 */
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Helper;
using velsaVex.Models;
using Resources;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;
using System.Web.UI;

namespace velsaVex.Administration
{
    public partial class LanguageManagement : BaseClass
    {
        /// <summary>
        /// Set by Page_Load when the posted token no longer matches the session token;
        /// ButtonSave_Click then reloads instead of saving.
        /// </summary>
        public bool IsPageRefresh { get; set; } = false;
        public bool NotFirstTime { get; set; } = false;
        protected void Page_Init(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// ID of the button that raised this postback, or null when the control was not a Button or
        /// the request counted as a refresh.
        /// </summary>
        public string ButtonID { get; set; }

        /// <summary>
        /// Only Button controls set ButtonID, and only while IsPageRefresh is false; any other path
        /// falls through and clears it.
        /// </summary>
        public override void RegisterRequiresRaiseEvent(IPostBackEventHandler control)
        {
            base.RegisterRequiresRaiseEvent(control);

            if (control is System.Web.UI.WebControls.Button)
            {
                if (!IsPageRefresh)
                {
                    System.Web.UI.WebControls.Button b = (System.Web.UI.WebControls.Button)control;

                    ButtonID = b.ID;
                    return;
                }
            }
            ButtonID = null;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // The first request creates a token shared by ViewState and Session. Every postback
            // compares the two copies and then rotates both, so a page posted a second time
            // carries an outdated token.
            if (!this.IsPostBack)
            {
                this.ViewState["BasePage_TransactionID"] = Guid.NewGuid().ToString();
                Session["BasePage_TransactionID"] = this.ViewState["BasePage_TransactionID"].ToString();
            }
            else
            {
                try
                {
                    // Example: the page renders with token T1 and a post rotates the session token
                    // to T2; resubmitting that same T1 page gives T1 != T2, so IsPageRefresh
                    // becomes true.
                    if (this.ViewState["BasePage_TransactionID"].ToString() != Session["BasePage_TransactionID"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    Session["BasePage_TransactionID"] = Guid.NewGuid().ToString();
                    this.ViewState["BasePage_TransactionID"] = Session["BasePage_TransactionID"].ToString();
                }
                catch
                {
                    // A missing token in ViewState or Session throws on ToString, and that case is
                    // treated as a refresh.
                    IsPageRefresh = true;
                }
            }

            // The server type is looked up through LoginController once, then cached in Session
            // for later requests.
            TipoServer? tipoServer = null;
            if (Session["ServerType"] != null)
                tipoServer = (TipoServer)Session["ServerType"];
            else
            {
                LoginController ctrLogin = new LoginController();
                tipoServer = ctrLogin.GetServerType();
                Session["ServerType"] = tipoServer;
            }
            // The redirect passes endResponse false, so the request keeps running, but the else
            // branch keeps the page logic from executing.
            if (Session["UserID"] != null || tipoServer == TipoServer.DranedexCloudServer)
                Response.Redirect(String.Format("{0}/default/login", ConfigurationManager.AppSettings["VirtualPath"]), false);
            else
            {
                #region Controllo se un Job è in stato termine. In questo caso non to toti i perchè sicuramente il server è in uscita

                using (IQuoteContext ctx = new IQuoteContext())
                {
                    // Any terminate job whose status is not yet Terminate hides ButtonSave;
                    // ButtonSave_Click hides it the same way after queuing one.
                    var lastJobTerm = ctx.Jobs.FirstOrDefault(x => x.JobType.JobName.Equals(JobType.TYPE_TERMINATE, StringComparison.OrdinalIgnoreCase) && x.JobStatus != JobStatus.Terminate);
                    if (lastJobTerm != null)
                    {
                        ButtonSave.Visible = false;
                    }
                    else
                        ButtonSave.Visible = true;
                }
                #endregion

                // Cancel skips reloading the grid, because its handler redirects to the same URL
                // anyway.
                if (ButtonID == "ButtonCancel")
                    return;

                // The grid is reloaded on refreshes, on the first load and other postbacks with no
                // recorded button, and after ButtonSaveAndConfig.
                if (IsPageRefresh)
                {
                    LoadPreferenze();
                }

                if (String.IsNullOrEmpty(ButtonID))
                {
                    LoadPreferenze();
                }

                if (ButtonID == "ButtonSaveAndConfig")
                {
                    LoadPreferenze();
                }
                // Pressing Enter in the form submits ButtonSave.
                this.Page.Form.DefaultButton = ButtonSave.UniqueID;
            }
        }

        /// <summary>
        /// Only when GetOrphanPreferenze returns at least one entry does this bind the grid, select
        /// every language row with Grant set and store the list in Session; with a null or empty
        /// list, both grid and Session are left untouched.
        /// </summary>
        public void LoadPreferenze()
        {
            PreferenzeUtenteController ctrPreferenze = new PreferenzeUtenteController();
            var preferenze = ctrPreferenze.GetOrphanPreferenze();
            if (preferenze != null)
            {
                if (preferenze.Count > 0)
                {
                    var linguaWGR = LanguagesDataSource.Select() as List<OfferteTestataBLL.LinguaWithGrantRevoke>;
                    // Binding first creates the rows, so SelectRowByKey can find them by Id.
                    GridLanguages.DataBind();
                    linguaWGR.Where(x => x.Grant).ToList().ForEach(z => { GridLanguages.Selection.SelectRowByKey(z.Id); });

                    Session["PreferenzeUtente"] = preferenze;
                }
            }
        }

        public bool CanSavePreferenze()
        {
            List<PreferenzeUtente> lstPreferenzeUtente = new List<PreferenzeUtente>();

            if (Session["PreferenzeUtente"] != null)
            {
                if (Session["PreferenzeUtente"] is List<PreferenzeUtente>)
                {
                    lstPreferenzeUtente = (List<PreferenzeUtente>)Session["PreferenzeUtente"];
                }
            }

            return true;
        }

        /// <summary>
        /// Empties NewPath, copies OldPath into it and then deletes OldPath. Returns false when
        /// NewPath is missing or the copy fails, and true when OldPath is missing, since there is
        /// nothing to move. NewPath is emptied before the copy starts, so its earlier content is
        /// lost even if the copy then fails.
        /// </summary>
        public bool MoveLibraryPathFiles(string OldPath, string NewPath)
        {
            if (Directory.Exists(NewPath) == false)
            {
                return false;
            }

            if (Directory.Exists(OldPath) == false)
            {
                return true;
            }

            bool bRes;
            try
            {
                // Elimino tutti i files dentro la cartella dove copio i files
                DirectoryInfo diNewPath = new DirectoryInfo(NewPath);
                foreach (FileInfo file in diNewPath.GetFiles()) file.Delete();
                foreach (DirectoryInfo subDirectory in diNewPath.GetDirectories()) subDirectory.Delete(true);

                bRes = DirectoryCopy(OldPath, NewPath, true);
            }
            catch (Exception)
            {
                return false;
            }

            if (bRes)
            {
                DirectoryInfo directory = new DirectoryInfo(OldPath);
                try
                {
                    // A failed delete of the old folder is swallowed, and the move still returns
                    // true because the data is already in NewPath.
                    directory.Delete(true);
                }
                catch (Exception)
                {

                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recursive copy that returns false instead of throwing on any error, including a missing
        /// source. CopyTo with overwrite false throws if a target file exists, which yields false,
        /// and files copied before that point stay in place.
        /// </summary>
        public bool DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            try
            {
                // Get the subdirectories for the specified directory.
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);

                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: "
                        + sourceDirName);
                }

                DirectoryInfo[] dirs = dir.GetDirectories();
                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = Path.Combine(destDirName, file.Name);
                    file.CopyTo(temppath, false);
                }

                // If copying subdirectories, copy them and their contents to new location.
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = Path.Combine(destDirName, subdir.Name);
                        // A failure anywhere in a subtree stops the walk, and false propagates up
                        // to the first caller.
                        if (!DirectoryCopy(subdir.FullName, temppath, copySubDirs))
                            return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the grid selection under SERVER_LINGUE_PREFERENZA. An entry already in the
        /// session list is updated with Put; otherwise a new entry is posted with Guid.Empty as id.
        /// Either call throwing registers a client-side jsError script and returns false.
        /// </summary>
        public bool SavePreferenze()
        {
            var controller = new PreferenzeUtenteController();

            List<PreferenzeUtente> lstPreferenzeUtente = new List<PreferenzeUtente>();

            if (Session["PreferenzeUtente"] != null)
            {
                if (Session["PreferenzeUtente"] is List<PreferenzeUtente>)
                {
                    lstPreferenzeUtente = (List<PreferenzeUtente>)Session["PreferenzeUtente"];
                }
            }

            #region Salvataggio delle lingue

            PreferenzeUtente ptrPreferenzaLingua = lstPreferenzeUtente.Where(z => z.Chiave == PreferenzeUtente.SERVER_LINGUE_PREFERENZA).FirstOrDefault();

            if (ptrPreferenzaLingua != null)
            {
                ptrPreferenzaLingua.Valore = this.CreateListaLingueDownloadString();
                try
                {
                    var response = controller.PutPreferenzeUtente(ptrPreferenzaLingua.Id, ptrPreferenzaLingua);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                                           "jsError('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }
            else
            {
                ptrPreferenzaLingua = new PreferenzeUtente()
                {
                    Chiave = PreferenzeUtente.SERVER_LINGUE_PREFERENZA,
                };
                ptrPreferenzaLingua.Valore = this.CreateListaLingueDownloadString();
                try
                {
                    IHttpActionResult response = controller.PostPreferenzeUtente(Guid.Empty, ptrPreferenzaLingua);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                                           "jsError('" + Resources.velsaVexResource.SaveError + "');", true);
                    return false;
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Takes every Lingua record whose Id is among the grid's selected Id values and joins
        /// their DescrizioneBreve with "|". For example, selected rows ITA and ENG give "ITA|ENG",
        /// in GetRecords order, not selection order.
        /// </summary>
        public string CreateListaLingueDownloadString()
        {
            LinguaController ctrLingua = new LinguaController();
            var Lingue = ctrLingua.GetRecords().ToList();

            var arrLId = GridLanguages.GetSelectedFieldValues("Id");
            var sbListaLingueFilesString = Lingue.Where(x => arrLId.Contains(x.Id)).Select(x => x.DescrizioneBreve).ToList();
            return string.Join("|", sbListaLingueFilesString);
        }

        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            // A resubmitted post only rereads server preferences and reselects the grid, so the
            // save and the terminate job do not run twice.
            if (IsPageRefresh)
            {
                IQuoteContext ctx = new IQuoteContext();
                ctx.ReadPreferenzeServer();
                LoadPreferenze();
                return;
            }
            List<PreferenzeUtente> lstPreferenzeUtente = new List<PreferenzeUtente>();

            if (Session["PreferenzeUtente"] != null)
            {
                if (Session["PreferenzeUtente"] is List<PreferenzeUtente>)
                {
                    lstPreferenzeUtente = (List<PreferenzeUtente>)Session["PreferenzeUtente"];
                }
            }

            // The code is read from the session list before saving, so it holds the previously
            // stored value rather than the new selection. It falls back to "ENG" when the entry is
            // absent or empty.
            string sCodiceLingua = lstPreferenzeUtente.FirstOrDefault(x => x.Chiave.Equals(PreferenzeUtente.SERVER_LINGUE_PREFERENZA, StringComparison.OrdinalIgnoreCase))?.Valore;
            if (String.IsNullOrEmpty(sCodiceLingua))
                sCodiceLingua = "ENG";

            if (!CanSavePreferenze())
                return;

            // After a successful save the preferences are reread and the grid reloaded. A
            // terminate job is queued and processed only when a LoggedUser is in Session.
            if (SavePreferenze())
            {
                IQuoteContext ctx = new IQuoteContext();
                ctx.ReadPreferenzeServer();
                LoadPreferenze();
                LoginUser user = (LoginUser)Session["LoggedUser"];
                if (user != null)
                {
                    JobController ctrJobServer = new JobController(new IQuoteContext(), user.LogName);
                    ctrJobServer.AddNewJob(JobType.TYPE_TERMINATE, new List<object>() { sCodiceLingua }, true);
                    JobController.ProcessJobQueue();

                    // Hidden to match Page_Load, which keeps it hidden while the terminate job is
                    // unfinished.
                    ButtonSave.Visible = false;
                }
            }
        }

        protected void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Redirecting to the same URL starts a fresh GET, so unsaved grid selections are
            // discarded.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Data rows get a fixed 10-pixel height; header and other row types keep their defaults.
        /// </summary>
        protected void GridLanguages_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridViewTableRowEventArgs e)
        {
            if (e.RowType == DevExpress.Web.GridViewRowType.Data)
            {
                e.Row.Height = System.Web.UI.WebControls.Unit.Pixel(10);
            }
        }
    }
}
