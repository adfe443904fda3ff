/*
 * Code-behind for the role administration page: it creates, edits and deletes roles and assigns
 * their permissions through a popup holding a name box and a selectable permission grid. A token
 * rotated on every postback flags resubmitted requests so the OK handler can ignore them. Opening
 * the popup for a role stores its id in a hidden field, which drives both the permission query and
 * whether OK inserts or updates. Each save or delete ends by redirecting to the same URL, so the
 * page reloads with fresh data and an empty popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Http;
using DevExpress.Web;
using velsaVex.Models;
using velsaVex.Controllers;
using static velsaVex.BLL.OfferteTestataBLL;

namespace velsaVex.Administration
{
	public class Roles : BaseClass
	{
		/// <summary>
		/// Set by Page_Load before any click handler runs; true when the posted ViewState token
		/// does not match the one in Session.
		/// </summary>
		public bool IsPageRefresh = false;

		protected ASPxGridView GridRuoli;
		/// <summary>
		/// Holds the Guid of the role being edited as text; empty means the popup is creating a new
		/// role.
		/// </summary>
		protected HiddenField IdEditedObject;
		protected ASPxPopupControl AddEditWindow;
		protected ASPxTextBox TextBoxName;
		protected ASPxGridView GridPermissions;
		protected System.Web.UI.WebControls.Button ButtonOK;
		protected System.Web.UI.WebControls.Button Cancel;
		protected ObjectDataSource RolesDataSource;
		protected ObjectDataSource PermissionsDataSource;

        protected void Page_Init(object sender, EventArgs e)
		{
		}

        protected void Page_Load(object sender, EventArgs e)
        {
            // On first load the same new Guid goes into ViewState and Session; every later
            // postback compares the two and then issues a new one.
            if (!IsPostBack)
            {
                ViewState["PageToken"] = Guid.NewGuid().ToString();
                Session["PageToken"] = ViewState["PageToken"].ToString();
            }
            else
            {
                try
                {
                    // A browser resending an older post carries an earlier ViewState token, which
                    // no longer equals the rotated Session value.
                    if (ViewState["PageToken"].ToString() != Session["PageToken"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    Session["PageToken"] = Guid.NewGuid().ToString();
                    ViewState["PageToken"] = Session["PageToken"].ToString();
                }
                catch
                {
                    // A missing ViewState or Session entry makes ToString throw, and that case is
                    // also treated as a refresh.
                    IsPageRefresh = true;
                }
            }

			// Pressing Enter in the form posts back through the OK button.
			Page.Form.DefaultButton = this.ButtonOK.UniqueID;
        }

		/// <summary>
		/// A name is accepted when it has at least two characters and, if CheckLogName is true, no
		/// existing role already uses it; only the duplicate case shows an alert.
		/// </summary>
		public bool ValidateTextBoxes(bool CheckLogName)
		{
			bool result;
			if (string.IsNullOrEmpty(this.TextBoxName.Text) || (this.TextBoxName.Text != null && this.TextBoxName.Text.Length < 2))
			{
				result = false;
			}
            else if (CheckLogName && new RuoloController().DescriptionExists(this.TextBoxName.Text))
            {
				ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "RoleNameExists", "<script type='text/javascript'>alert('" + Resources.velsaVexResource.RoleNameExists + "')</script>", false);
				result = false;
            }
            else
            {
				result = true;
            }
			return result;
		}

		protected void ButtonOK_Click(object sender, EventArgs e)
		{
			// A detected refresh does nothing, so a resubmitted form cannot insert the same role
			// twice.
			if (this.IsPageRefresh)
			{
			}
			else
			{
				bool rolloInsufficiente = false;
				LoginUser u = this.Session["UTENZA_RESULT"] as LoginUser;
				// Saving requires a logged-in user whose permission list contains this code;
				// otherwise only the alert is sent.
				if (u == null || !u.ElencoPermessi.Contains("RESETPASSWORD"))
				{
					rolloInsufficiente = true;
				}
				if (rolloInsufficiente)
				{
					ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script type='text/javascript'>alert('" + Resources.velsaVexResource.NotAuthorized + "')</script>", false);
				}
				else
				{
					// Grid keys come back as boxed objects; SetPermissions casts each one to Guid.
					List<object> selectedPermissionIds = this.GridPermissions.GetSelectedFieldValues(new string[]
					{
						"Id"
					});
					RuoloController ruoloController = new RuoloController();
					TenantController tenantController = new TenantController();
					// An empty hidden field means a new role, which is checked for a duplicate
					// name, tied to the tenant named in Session and saved with Guid.Empty as its
					// id.
					if (string.IsNullOrEmpty(this.IdEditedObject.Value))
					{
						if (this.ValidateTextBoxes(true))
						{
							Ruolo ruolo = new Ruolo();
							ruolo.Descrizione = this.TextBoxName.Text;
							ruolo.Tenant = tenantController.FindTenantByDescription((this.Session["CodTenantUtenza"] != null) ? this.Session["CodTenantUtenza"].ToString() : null);
							this.SetPermissions(ruolo, selectedPermissionIds);
							ruoloController.PostRuolo(Guid.Empty, ruolo);
							// ClearValues redirects, so the return that follows is only reached if
							// the redirect does not end the request.
							this.ClearValues();
							return;
						}
					}
					if (!string.IsNullOrEmpty(this.IdEditedObject.Value))
					{
						Ruolo editedRole = this.GetEditedObject(this.IdEditedObject.Value);
						bool checkname = false;
						// The duplicate-name check runs only when the name changed, so saving a
						// role under its own name does not fail against itself.
						if (editedRole.Descrizione != this.TextBoxName.Text)
						{
							checkname = true;
						}
						if (this.ValidateTextBoxes(checkname))
						{
							editedRole.Descrizione = this.TextBoxName.Text;
							editedRole.Tenant = tenantController.FindTenantByDescription((this.Session["CodTenantUtenza"] != null) ? this.Session["CodTenantUtenza"].ToString() : null);
							this.SetPermissions(editedRole, selectedPermissionIds);
							ruoloController.PutRuolo(editedRole.Id, editedRole);
							this.ClearValues();
							return;
						}
					}
				}
			}
		}

        /// <summary>
        /// Returns null when Id is not a valid Guid or no role from the data source has that id.
        /// </summary>
        public Ruolo GetEditedObject(string Id)
        {
            Guid guid;
            try
            {
                guid = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return (from profile in ((List<Ruolo>)this.RolesDataSource.Select())
                    where profile.Id == guid
                    select profile).FirstOrDefault<Ruolo>();
        }

        /// <summary>
        /// Replaces the role's permission list with one entry per selected id, reusing the existing
        /// link for permissions the role already has so their identity is kept, and building new
        /// links for the rest.
        /// </summary>
        public void SetPermissions(Ruolo ruolo, List<object> selectedPermissionIds)
        {
            PermessoController permessoController = new PermessoController();
            List<Permesso> source = permessoController.GetFilteredPermessi(true);
            PermessoRuoloController permessoRuoloController = new PermessoRuoloController();
            List<PermessoRuolo> itemsToCheck = permessoRuoloController.ListPermessiByRuolo(ruolo.Id);
            ruolo.Permessi = new List<PermessoRuolo>();
            using (List<object>.Enumerator enumerator = selectedPermissionIds.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    object el = enumerator.Current;
                    PermessoRuolo pr = (from x in itemsToCheck
                                        where x.Permesso.Id == (Guid)el
                                        select x).FirstOrDefault<PermessoRuolo>();
                    if (pr != null)
                    {
                        ruolo.Permessi.Add(pr);
                    }
                    else
                    {
                        // The permission is looked up in the filtered list; an id not found there
                        // leaves Permesso null.
                        ruolo.Permessi.Add(new PermessoRuolo
                        {
                            Ruolo = ruolo,
                            Permesso = (from p in source
                                        where p.Id == (Guid)el
                                        select p).FirstOrDefault<Models.Permesso>()
                        });
                    }
                }
            }
        }

		protected void PopupButton_Click(object sender, EventArgs e)
		{
			if (sender as LinkButton != null)
			{
				LinkButton button = (LinkButton)sender;
				// CommandName carries the role's Guid; a value that is not a Guid makes the Guid
				// constructor throw.
				if (!string.IsNullOrEmpty(button.CommandName))
				{
					this.AddEditWindow.ShowOnPageLoad = true;
					if (this.RolesDataSource != null)
					{
						Ruolo ruolo = (from profile in ((List<Ruolo>)this.RolesDataSource.Select())
									   where profile.Id == new Guid(button.CommandName)
									   select profile).FirstOrDefault<Ruolo>();
						if (ruolo != null)
						{
							// The id must be stored before the permission query, because
							// PermissionsDataSource_Selecting reads it to fill idRuolo.
							this.IdEditedObject.Value = ruolo.Id.ToString();
							List<PermessoWithGrantRevoke> permessi = this.PermissionsDataSource.Select() as List<PermessoWithGrantRevoke>;
							// The grid is bound first so the rows exist when rows whose Grant flag
							// is true are selected by key.
							this.GridPermissions.DataBind();
							(from x in permessi
							 where x.Grant
							 select x).ToList<PermessoWithGrantRevoke>().ForEach(delegate (PermessoWithGrantRevoke x)
							 {
								 this.GridPermissions.Selection.SelectRowByKey(x.Id);
							 });
							this.TextBoxName.Text = ruolo.Descrizione;
						}
					}
				}
			}
		}

        protected void Cancel_Click(object sender, EventArgs e)
        {
            this.ClearValues();
            this.AddEditWindow.ShowOnPageLoad = false;
        }

		/// <summary>
		/// Redirecting to the same URL ends the request and reloads the page, dropping the posted
		/// form state.
		/// </summary>
		public void ClearValues()
		{
			this.IdEditedObject.Value = null;
			this.TextBoxName.Text = "";
			this.AddEditWindow.ShowOnPageLoad = false;
			base.Response.Redirect(base.Request.RawUrl);
		}

		protected void btnDelete_Click(object sender, EventArgs e)
		{
			bool rolloInsufficiente = false;
			LoginUser u = this.Session["UTENZA_RESULT"] as LoginUser;
			if (u == null || !u.ElencoPermessi.Contains("RESETPASSWORD"))
			{
				rolloInsufficiente = true;
			}
			if (rolloInsufficiente)
			{
				ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script type='text/javascript'>alert('" + Resources.velsaVexResource.NotAuthorized + "')</script>", false);
			}
			else
			{
				if (sender as LinkButton != null)
				{
					LinkButton button = (LinkButton)sender;
					if (!string.IsNullOrEmpty(button.CommandName))
					{
						// The redirect stays outside this try because Response.Redirect ends the
						// request by throwing, and the catch below would turn that into a
						// delete-error alert.
						try
						{
							RuoloController ruoloController = new RuoloController();
							ruoloController.DeleteRuoloCascade(new Guid(button.CommandName));
						}
						catch (Exception)
						{
							ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script type='text/javascript'>alert('" + Resources.velsaVexResource.DeleteError + "')</script>", false);
							return;
						}
						// The list is reloaded after a successful delete.
						base.Response.Redirect(base.Request.RawUrl);
					}
				}
			}
		}

		protected void ButtonNew_Click(object sender, EventArgs e)
		{
			bool rolloInsufficiente = false;
			LoginUser u = this.Session["UTENZA_RESULT"] as LoginUser;
			if (u == null || !u.ElencoPermessi.Contains("RESETPASSWORD"))
			{
				rolloInsufficiente = true;
			}
			if (rolloInsufficiente)
			{
				ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script type='text/javascript'>alert('" + Resources.velsaVexResource.NotAuthorized + "')</script>", false);
			}
			else
			{
				// Clearing the id first makes a later OK click take the insert path.
				this.IdEditedObject.Value = null;
				this.AddEditWindow.ShowOnPageLoad = true;
			}
		}

		protected void PermissionsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
		{
			// With no role being edited, idRuolo is not set here and keeps whatever value the data
			// source parameter already has.
			if (!string.IsNullOrEmpty(this.IdEditedObject.Value))
			{
				e.InputParameters["idRuolo"] = new Guid(this.IdEditedObject.Value);
			}
		}
	}
}
