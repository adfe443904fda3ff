/*
 * Drives a page for pending brand requests: a grid of requests, a popup with a requester's contact
 * data, a popup to forward a request to another manager, and a popup of price lists that can be
 * granted or revoked for a workgroup and brand. Opening the price-list popup stores the workgroup,
 * brand and request ids in hidden fields. It also stores the loaded list in Session under a key
 * made from a fresh SessionGuid. Page loads and grid callbacks rebind from that session list, and
 * callbacks flip each entry's Grant flag in memory. The OK button then writes the grants and
 * revocations to the database. ClearValues resets the shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Models;
using velsaVex.BLL;
using velsaVex.Enums;
using velsaVex.Administration;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using DevExpress.Xpo;
using System.Drawing;
using velsaVex.Controllers;
using System.Net.Http;
using System.Web.UI.WebControls;
using DevExpress.Web;

namespace velsaVex.DIM
{
    public partial class Enabled : BaseClass
    {
        protected void Page_Init(Object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string eventTarget = this.Page.Request.Params.Get("__EVENTTARGET");

            // The session entry exists only while the price-list popup is open, since
            // ListiniButton_Click creates it and ClearValues nulls it; otherwise the grid is not
            // bound here.
            if (Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] is List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)
            {
                // Rebinds on normal postbacks and on callbacks whose target is not a custom
                // callback. Custom callbacks are left to GridListini_CustomCallback, which binds
                // after changing Grant. A callback with no __EVENTTARGET is not bound here.
                if (!IsCallback || (IsCallback && eventTarget != null && !eventTarget.Contains("CustomCallback")))
                {
                    List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke> listini = (List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value];
                    GridListini.DataSource = listini;
                    GridListini.DataBind();
                }
            }
        }

        protected void GridBrand_DataBound(Object sender, EventArgs e)
        {
        }

        protected void DatiAnagraficiButton_Click(Object sender, EventArgs e)
        {
            // Only a LinkButton carries the record id in CommandName; any other sender is ignored.
            if (!(sender is LinkButton))
            {
                return;
            }
            LinkButton link = (LinkButton)sender;

            Guid? Id = null;
            // A CommandName that is not a GUID leaves Id null, so the method returns at the next
            // check without opening the popup.
            try { Id = new Guid(link.CommandName); } catch { }

            if (!Id.HasValue) return;
            if (Id == Guid.Empty) return;

            Anagrafica anagrafica = null;
            AnagraficaController dataController = new AnagraficaController();
            anagrafica = dataController.FindAnagraficaById(Id.Value);

            if (anagrafica != null)
            {
                PopupAnagraficaWindow.ShowOnPageLoad = true;

                TextAnaClienteEmail.Text = anagrafica.Email;
                TextAnaClienteRagioneSociale.Text = anagrafica.Ragionesociale;
                TextWebSite.Text = anagrafica.Website;
                TextAnaClienteTelefax.Text = anagrafica.Telefax;
                TextAnaClienteTelefono.Text = anagrafica.Telefono;

                // Address labels are blanked first, so a customer with no main address does not
                // show the address of the previously viewed customer.
                TextAnaClienteIndirizzoCap.Text = string.Empty;
                TextAnaClienteIndirizzoLocalita.Text = string.Empty;
                TextAnaClienteIndirizzoNazione.Text = string.Empty;
                TextAnaClienteIndirizzoNominativo.Text = string.Empty;
                TextAnaClienteIndirizzoProvincia.Text = string.Empty;
                TextAnaClienteIndirizzoSigla.Text = string.Empty;
                AnaClienteIndirizzoIndirizzo.Text = string.Empty;

                if (anagrafica.Indirizzi != null)
                {
                    if (anagrafica.Indirizzi.Count > 0)
                    {
                        // Only the first address of type Principale is shown; any other addresses
                        // are ignored.
                        AnagraficaIndirizzo anagraficaIndirizzo = anagrafica.Indirizzi.Where(c => c.Type == TipoIndirizzo.Principale).FirstOrDefault();
                        if (anagraficaIndirizzo != null)
                        {
                            TextAnaClienteIndirizzoCap.Text = anagraficaIndirizzo.Cap;
                            TextAnaClienteIndirizzoLocalita.Text = anagraficaIndirizzo.Localita;
                            // The country label stays blank when the address has no linked
                            // country.
                            if (anagraficaIndirizzo.RifCountry != null)
                            {
                                TextAnaClienteIndirizzoNazione.Text = anagraficaIndirizzo.RifCountry.Descrizione;
                            }
                            TextAnaClienteIndirizzoNominativo.Text = anagraficaIndirizzo.Nominativo;
                            AnaClienteIndirizzoIndirizzo.Text = anagraficaIndirizzo.Indirizzo;
                            TextAnaClienteIndirizzoProvincia.Text = anagraficaIndirizzo.Provincia;
                            TextAnaClienteIndirizzoSigla.Text = anagraficaIndirizzo.Sigla;
                        }
                    }
                }
            }
        }

        protected void AnagraficaOk_Click(Object sender, EventArgs e)
        {
            // Only hides the contact popup; no state is stored for it, so nothing else needs
            // resetting.
            PopupAnagraficaWindow.ShowOnPageLoad = false;
        }

        protected void ListsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // The query is cancelled unless both the workgroup id (IdEditedObject) and the brand
            // id (IdEditedObject2) are set. Each id that is present is still passed as a
            // parameter.
            if (string.IsNullOrEmpty(IdEditedObject.Value) || string.IsNullOrEmpty(IdEditedObject2.Value)) e.Cancel = true;
            if (!string.IsNullOrEmpty(IdEditedObject.Value)) e.InputParameters["WorkgroupId"] = new Guid(IdEditedObject.Value);
            if (!string.IsNullOrEmpty(IdEditedObject2.Value)) e.InputParameters["BrandId"] = new Guid(IdEditedObject2.Value);
        }

        protected void ListiniButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton link = (LinkButton)sender;

                // The link must carry both BrandId and WorkgroupId attributes; the request id
                // comes from CommandName.
                if ((link.Attributes["BrandId"] == null) || (link.Attributes["WorkgroupId"] == null)) return;

                Guid BrandId = Guid.Empty;
                Guid WorkgroupId = Guid.Empty;
                Guid RichiestaBrandId = Guid.Empty;
                string BrandName = null;
                // The three parses share one try, so the first bad value stops the rest. For
                // example, an invalid BrandId leaves all three as Guid.Empty, and the check below
                // returns.
                try
                {
                    BrandId = new Guid(link.Attributes["BrandId"]);
                    WorkgroupId = new Guid(link.Attributes["WorkgroupId"]);
                    RichiestaBrandId = new Guid(link.CommandName);
                }
                catch { }

                if (link.Attributes["BrandName"] != null) BrandName = link.Attributes["BrandName"].ToString();

                if ((BrandId == Guid.Empty) || (WorkgroupId == Guid.Empty) || (RichiestaBrandId == Guid.Empty))
                    return;

                PopupListiniWindow.ShowOnPageLoad = true;

                // The hidden fields keep the selection across postbacks. ListsDataSource_Selecting
                // reads IdEditedObject and IdEditedObject2, and ButtonOKListini_Click reads
                // IdEditedObject3.
                LabelBrandName.Text = BrandName;
                IdEditedObject.Value = WorkgroupId.ToString();
                IdEditedObject2.Value = BrandId.ToString();
                IdEditedObject3.Value = RichiestaBrandId.ToString();
                // A new key is made each time the popup opens, so this opening's working list is
                // stored apart from any list kept under an earlier key.
                SessionGuid.Value = Guid.NewGuid().ToString();
                // The session copy is the list later edited by GridListini_CustomCallback and
                // applied by ButtonOKListini_Click.
                Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] = (List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)ListsDataSource.Select();
                GridListini.DataSource = (List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)ListsDataSource.Select();
                GridListini.DataBind();

            }
        }

        protected void CheckBoxListino_CheckedChanged(object sender, EventArgs e)
        {
        }

        public void ClearValues()
        {
            // The session entry is removed before SessionGuid is emptied, because the key is built
            // from SessionGuid's current value. Emptying it first would target a different key.
            Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] = null;
            PopupInoltaWindow.ShowOnPageLoad = false;
            PopupListiniWindow.ShowOnPageLoad = false;
            IdEditedObject.Value = null;
            IdEditedObject2.Value = null;
            IdEditedObject3.Value = null;
            IdEditedObject4.Value = null;
            IdEditedObject6.Value = null;
            SessionGuid.Value = null;


            // Rebinding the pending grid shows any request removed by ButtonOKListini_Click.
            GridPendingRequests.DataBind();
        }

        protected void ButtonCancelListini_Click(Object sender, EventArgs e)
        {
            ClearValues();
        }


        protected void ButtonOKListini_Click(Object sender, EventArgs e)
        {
            // Nothing is written unless the popup's working list is still in Session under the
            // current key.
            if (Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] != null)
            {
                if (Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] is List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)
                {
                    List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke> lista = (List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value];

                    TenantListinoController tenantListinoController = new TenantListinoController();
                    TenantController tenantController = new TenantController();
                    ListinoController listinoController = new ListinoController();
                    WorkgroupTenantListinoController dataController = new WorkgroupTenantListinoController();
                    WorkgroupController workgroupController = new WorkgroupController();
                    RichiestaBrandController richiestaBrandController = new RichiestaBrandController();

                    // The request in IdEditedObject3 must exist before any price list is changed.
                    // A missing or unparsable id shows SaveError, resets the page and applies
                    // nothing.
                    try
                    {
                        Guid RichiestaBrandId = new Guid(IdEditedObject3.Value.ToString());
                        RichiestaBrand richiestaBrand = richiestaBrandController.GetRequestById(RichiestaBrandId);
                        if (richiestaBrand == null)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                            ClearValues();
                            return;
                        }
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        ClearValues();
                        return;
                    }

                    

                    if (lista !=null)
                    {
                        if (lista.Count >0)
                        {
                            // Each entry is handled by its stored link id and Grant flag. With a
                            // link id and Grant false, the link is deleted. With no link id, Grant
                            // true and a WorkgroupId, a link is created. A linked entry still
                            // granted, or an unlinked entry not granted, is left unchanged.
                            foreach(velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke listino in lista)
                            { 
                                if (listino.Listino != null)
                                {
                                    // WorkgroupTenantListinoId marks a price list already assigned
                                    // to the workgroup.
                                    if ((listino.WorkgroupTenantListinoId != null) && (listino.WorkgroupTenantListinoId != Guid.Empty))
                                    {
                                        if (listino.Grant == false)
                                        {
                                            WorkgroupTenantListino wgListino = dataController.GetById((Guid)listino.WorkgroupTenantListinoId);
                                            if (wgListino != null)
                                            {
                                                // A failed delete shows the exception text, encoded
                                                // for a JavaScript string, and resets the page, but
                                                // the loop goes on with the remaining entries.
                                                try { dataController.DeleteRecord(wgListino.Id); }
                                                catch (Exception abEx)
                                                {
                                                    string strEx = abEx.Message;
                                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + HttpUtility.JavaScriptStringEncode(strEx) + "')", true);
                                                    ClearValues();
                                                }
                                            }
                                        }
                                    }

                                    if ((listino.Listino != null) && (listino.WorkgroupTenantListinoId == null))
                                    {
                                        //Verifico se il listino è stato concesso e se la concessione appartiene ad un Workgroup
                                        if (listino.Grant == true && listino.WorkgroupId != null)
                                        {
                                            WorkgroupTenantListino wtl = new WorkgroupTenantListino();
                                            // The price list and workgroup are reloaded from the
                                            // database, and nothing is created if either is gone.
                                            Listino listino_concesso = listinoController.GetListinoById(listino.Listino.Id);
                                            Workgroup workgroup = workgroupController.FindWorkgroup((Guid)listino.WorkgroupId);

                                            if (listino_concesso != null && workgroup != null)
                                            {
                                                // The tenant is found by matching its description to
                                                // the Codute value in Session.
                                                Tenant tenant = tenantController.FindTenantByDescription(Session["Codute"]?.ToString());

                                                // An existing tenant/price-list link is reused; a
                                                // new one is posted only when none exists, so each
                                                // tenant gets one link per price list.
                                                TenantListino tenant_listino = tenantListinoController.FindTenantListinoByTenantAndListino(tenant.Id, listino_concesso.Id);

                                                if (tenant_listino == null)
                                                {
                                                    tenant_listino = new TenantListino();
                                                    tenant_listino.Tenant = tenant;
                                                    tenant_listino.Listino = listino_concesso;
                                                    var resultInsertTL = tenantListinoController.PostTenantListino(Guid.Empty, tenant_listino);
                                                }

                                                wtl.TenantListino = tenant_listino;
                                                wtl.Workgroup = workgroup;


                                                // The insert is skipped when the workgroup already
                                                // has this price list, so repeated OKs do not create
                                                // duplicates.
                                                if (dataController.FindByWorkgroupAndListino(wtl.Workgroup.Id, wtl.TenantListino.Listino.Id) == null)
                                                {
                                                    dataController.PostWorkgroupTenantListino(Guid.Empty, wtl);
                                                    // An Id still empty after posting is treated as a
                                                    // failed insert, which shows InsertError and resets
                                                    // the page.
                                                    if (wtl.Id == Guid.Empty)
                                                    {
                                                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InsertError + "')", true);
                                                        ClearValues();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            

                            // After the changes, the request is checked again. If the requesting
                            // user's workgroup no longer has any price list of the requested
                            // brand, the request is deleted.
                            if (IdEditedObject3.Value != null)
                            {
                                Guid RichiestaBrandId = Guid.Empty;

                                try { RichiestaBrandId = new Guid(IdEditedObject3.Value.ToString()); } catch { }
                                if (RichiestaBrandId != Guid.Empty)
                                {
                                    RichiestaBrand richiestaBrand = richiestaBrandController.GetRequestById(RichiestaBrandId);
                                    if (richiestaBrand != null)
                                    {
                                        if (richiestaBrand.RifUser != null)
                                        {
                                            if (richiestaBrand.RifBrand != null)
                                            {
                                                UserAnagraficaWorkgroupController userAnagraficaWorkfgroupController = new UserAnagraficaWorkgroupController();

                                                // The workgroup record is looked up with the request
                                                // user's id.
                                                UserAnagraficaWorkgroup uw = userAnagraficaWorkfgroupController.FindWorkgroupById(richiestaBrand.RifUser.Id);
                                                if (uw != null)
                                                {
                                                    if (uw.RifWorkgroup != null)
                                                    {
                                                        List<WorkgroupTenantListino> wtl = dataController.GetByBrandAndWorkgroup(richiestaBrand.RifBrand.Id, uw.RifWorkgroup.Id);
                                                        // Either a null or an empty result counts as no
                                                        // remaining price lists for this brand and
                                                        // workgroup.
                                                        if (wtl == null || (wtl != null && wtl.Count == 0))
                                                        {
                                                            // A failed delete is ignored; the RequestDeleted
                                                            // message is still shown and the pending grid
                                                            // rebound.
                                                            try { richiestaBrandController.DeleteRecord(richiestaBrand.Id); }
                                                            catch { }

                                                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.RequestDeleted + "')", true);
                                                            GridPendingRequests.DataBind();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs on every path that reaches here, so the popups close and the session list is
            // dropped even when nothing was written.
            ClearValues();
        }



        /// <summary>
        /// Maps a price-list expiry value to a display colour. Null gives orange, an unparsable
        /// value gives black, a date not yet passed gives green and a past date gives red. Since
        /// DateTime.Now includes the time, a date-only value for today parses to midnight and
        /// already gives red after midnight.
        /// </summary>
        public System.Drawing.Color IsListinoScaduto(object Data)
        {
            if (Data == null) return System.Drawing.Color.Orange;
            DateTime? dataListino = null;
            try { dataListino = DateTime.Parse(Data.ToString()); } catch { }
            if (dataListino != null)
            {
                DateTime dataOggi = DateTime.Now;
                if (dataOggi <= dataListino)
                {
                    return Color.Green;
                }
                else
                {
                    return Color.Red;
                }
            }


            return Color.Black;
        }

        /// <summary>
        /// Expects parameters shaped as "COMMAND|listinoId". CONCEDI sets Grant to true and REVOCA
        /// sets it to false on the matching entry in the session list. Nothing is saved to the
        /// database until ButtonOKListini_Click.
        /// </summary>
        protected void GridListini_CustomCallback(object sender, DevExpress.Web.ASPxGridViewCustomCallbackEventArgs e)
        {
            if (Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] is List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)
            {
                List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke> listini =
                    (List<velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke>)Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value];

                
                if (e.Parameters == null) return;
                string[] arayComandi = e.Parameters.Split('|');

                // Only exactly two parts are handled; for example "CONCEDI|id|x" or a string
                // without '|' is ignored.
                if (arayComandi.Count() == 2)
                {
                    if (arayComandi[1] != "")
                    {
                        // The entry is matched by the price list's own Id. A second part that is
                        // not a GUID makes Guid.Parse throw.
                        velsaVex.BLL.OfferteTestataBLL.ListinoWithGrantRevoke listino = listini.Where(c => c.Listino != null &&
                            c.Listino.Id == Guid.Parse(arayComandi[1])).FirstOrDefault();

                        if (listino != null)
                        {
                            // Any command other than CONCEDI or REVOCA leaves Grant unchanged, but
                            // the grid is still rebound below.
                            if (arayComandi[0] == "CONCEDI")
                            {
                                // Per concedere
                                listino.Grant = true;
                            }
                            if (arayComandi[0] == "REVOCA")
                            {
                                // Per revocare
                                listino.Grant = false;
                            }


                            // The same list object is stored back under the same key, and the grid
                            // is rebound so the row shows the new state.
                            Session["DimensionalEnabledListinoWithGrantRevoke" + SessionGuid.Value] = listini;
                            GridListini.DataSource = listini;
                            GridListini.DataBind();
                        }
                    }
                }
            }
        }

        protected void CheckBoxListino_Load(object sender, EventArgs e)
        {
            // A checkbox with no value reads its posted state from the form, so its checked state
            // is restored on postbacks.
            ASPxCheckBox checkBox = (ASPxCheckBox)sender;
            if (checkBox.Value == null)
            {
                ((IPostBackDataHandler)sender).LoadPostData(null, Request.Form);
            }
            // The checkbox sits in a grid row template, so its naming container gives the row's
            // data item. The client handler is built to call CheckedChanged with that row's Id.
            GridViewDataItemTemplateContainer container = (GridViewDataItemTemplateContainer)checkBox.NamingContainer;
            object guid = DataBinder.Eval(container.DataItem, "Id");
            checkBox.ClientSideEvents.CheckedChanged = string.Format("function(s, e) {{ CheckedChanged(s, '{0}'); }}", DataBinder.Eval(container.DataItem, "Id"));
        }

        protected void GridPendingRequests_DataBound(Object sender, EventArgs e)
        {
            // Without a LoginUser in Session, the column visibility is left as declared.
            if (!(Session["LoggedUser"] is LoginUser))
            {
                return;
            }

            LoginUser loginUser = (LoginUser)Session["LoggedUser"];
            if (sender is ASPxGridView)
            {
                bool isVisible = false;
                // The forward and contact-data columns are shown only to BrandManagerApice and
                // BrandManagerAdministrator users.
                if (loginUser.Tipo == TipoUser.BrandManagerApice || loginUser.Tipo == TipoUser.BrandManagerAdministrator)
                {
                    isVisible = true;
                }

                ((ASPxGridView)sender).Columns["ColumnInoltra"].Visible = isVisible;
                ((ASPxGridView)sender).Columns["ColumnDatiAnagrafici"].Visible = isVisible;
            }


        }

        /// <summary>
        /// True only when the row id, the session's SelectedDivisioneId and the manager id all
        /// parse to non-empty GUIDs and GetManagersForBrand returns at least one user.
        /// </summary>
        public bool IsForwardButtonVisible(Object Id, Object RifManagerId)
        {
            if (Id == null) return false;

            Guid IdGuid = Guid.Empty;
            Guid SelectedDivisioneId = Guid.Empty;
            Guid RifManagerIdGuid = Guid.Empty;

            // The parses share one try, so a missing SelectedDivisioneId in Session throws on
            // ToString and also leaves the manager id empty; the result is then false.
            try
            {
                IdGuid = new Guid(Id.ToString());
                SelectedDivisioneId = new Guid(Session["SelectedDivisioneId"].ToString());
                RifManagerIdGuid = new Guid(RifManagerId.ToString());
            }
            catch { }

            if (IdGuid != Guid.Empty)
            {
                if (SelectedDivisioneId != Guid.Empty)
                {
                    if (RifManagerIdGuid != Guid.Empty)
                    {
                        OfferteTestataBLL manager = new OfferteTestataBLL();
                        List<LoginUser> users = manager.GetManagersForBrand(IdGuid, SelectedDivisioneId, RifManagerIdGuid);
                        if (users != null)
                        {
                            if (users.Count > 0)
                            {
                                return true;
                            }
                        }

                        return false;
                    } 
                }
            }

            return false;
        }

        protected void PopupButton_Click(Object sender, EventArgs e)
        {
            // CommandName holds the request id. An empty one opens nothing, but the request
            // counters below are still reloaded.
            if (sender is LinkButton)
            {
                LinkButton link = (LinkButton)sender;
                if (!string.IsNullOrEmpty(link.CommandName))
                {
                    PopupInoltaWindow.ShowOnPageLoad = true;

                    if (RequestsDataSource != null)
                    {
                        RichiestaBrandController dataController = new RichiestaBrandController();
                        RichiestaBrand richiestaBrand = dataController.GetRequestById(new Guid(link.CommandName));
                        if (richiestaBrand != null)
                        {
                            if ((richiestaBrand.RifBrand != null) && (richiestaBrand.RifManager != null))
                            { 
                                // The request, brand and current manager ids are stored for
                                // OkManager_Click and ManagersDataSource_Selecting. They are set
                                // only when the request has both a brand and a manager.
                                IdEditedObject3.Value = richiestaBrand.Id.ToString();
                                IdEditedObject4.Value = richiestaBrand.RifBrand.Id.ToString();
                                IdEditedObject6.Value = richiestaBrand.RifManager.Id.ToString();

                                // The manager list is selected and the combobox bound after the
                                // hidden fields are set, so ManagersDataSource_Selecting can read
                                // them.
                                var result = ManagersDataSource.Select();
                                ComboboxManager.DataBind();
                            }
                        }
                    }
                }
            }

            // Runs on every click, whether or not the popup was filled.
            LoadRequestsCounters();
        }

        protected void ManagersDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // Each parameter is set only when its hidden field is filled by PopupButton_Click;
            // otherwise the data source's declared default applies.
            if (!string.IsNullOrEmpty(IdEditedObject4.Value))
                e.InputParameters["BrandId"] = new Guid(IdEditedObject4.Value);

            if (!string.IsNullOrEmpty(IdEditedObject6.Value))
                e.InputParameters["RifManagerId"] = new Guid(IdEditedObject6.Value);
        }


        /// <summary>
        /// Refreshes the request counters on the master page, only when the page uses
        /// velsaVex.DIM.MasterPage.
        /// </summary>
        public void LoadRequestsCounters()
        {
            if (Master != null)
            {
                if (this.Master is velsaVex.DIM.MasterPage)
                {
                    ((velsaVex.DIM.MasterPage)this.Master).LoadRequestsCounters();
                }
            }
        }

        /// <summary>
        /// Assigns the request in IdEditedObject3 to the manager chosen in the combobox, saves it
        /// and resets the page.
        /// </summary>
        protected void OkManager_Click(Object sender, EventArgs e)
        {
            RichiestaBrandController dataController = new RichiestaBrandController();

            if (string.IsNullOrEmpty(IdEditedObject3.Value)) return;
            if (!string.IsNullOrEmpty(IdEditedObject3.Value))
            {
                RichiestaBrand richiestaBrand = GetEditedObject(IdEditedObject3.Value);
                if (ComboboxManager.SelectedItem != null)
                {
                    if (ComboboxManager.SelectedItem.Value != null)
                    {
                        LoginController loginController = new LoginController();
                        LoginUser manager = loginController.FindLoginUserById(new Guid(ComboboxManager.SelectedItem.Value.ToString()));
                        // If the request or chosen user is not found, the method returns silently
                        // with the popup still in its current state.
                        if (richiestaBrand != null && manager != null)
                        {
                            richiestaBrand.RifManager = manager;
                            dataController.PutRichiestaBrand(richiestaBrand.Id, richiestaBrand);
                            ComboboxManager.SelectedItem = null;
                            ClearValues();
                            return;
                        }
                        return;
                    }
                }

                // Reached only when no manager item or value is selected; asks the user to choose
                // a recipient.
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('" + Resources.velsaVexResource.SelectRecipient + "');", true);
            }
        }

        protected void CancelManager_Click(Object sender, EventArgs e)
        {
            // ClearValues empties the hidden fields and the session list used by both popups.
            ClearValues();
            PopupInoltaWindow.ShowOnPageLoad = false;
        }



        /// <summary>
        /// Returns null for an id that is not a GUID, otherwise whatever the request controller
        /// finds for it.
        /// </summary>
        public RichiestaBrand GetEditedObject(string Id)
        {
            Guid _id;

            try { _id = new Guid(Id); }
            catch { return null; }


            RichiestaBrandController dataController = new RichiestaBrandController();
            return dataController.GetRequestById(_id);
        }
    }
}
