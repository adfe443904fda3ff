/*
 * Manages the per-language descriptions of one owner record chosen by the query string. The owner
 * is a property, a localized value or a connection type, depending on TipoDescrizione. Page_Init
 * reads BaseId and Type into IdCorrente and TipoCorrente and sets the title. Page_Load then
 * rotates a token kept in both ViewState and Session, so a resubmitted postback is flagged in
 * IsPageRefresh. PopupButton_Click and ButtonNew_Click fill the popup, and its hidden ID field
 * decides whether ButtonOK_Click inserts or updates. Saves pass through ValidateTextBoxes and a
 * TrySetLingua method, and successful saves, cancels and deletes end with a redirect to the same
 * URL.
 */
using static velsaVex.BLL.OfferteTestataBLL;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
	public partial class Descriptions : BaseClass
	{
		/// <summary>
		/// Set in Page_Init only when the Type query-string number matches a defined
		/// TipoDescrizione member. Every handler branches on it, so a member other than the three
		/// handled ones makes the type-specific branches skip.
		/// </summary>
		public TipoDescrizione? TipoCorrente;
		/// <summary>
		/// Identifier parsed from BaseId for the record whose descriptions are edited. It is the
		/// owner passed to the TrySetLingua methods and to the language-uniqueness checks in
		/// ValidateTextBoxes.
		/// </summary>
		public Guid IdCorrente;
		/// <summary>
		/// Set in Page_Load when the postback's token does not match the session token;
		/// ButtonOK_Click returns at once while it is true.
		/// </summary>
		public bool IsPageRefresh;

		#region Page Events

		/// <summary>
		/// Page_Init event
		/// </summary>
		protected void Page_Init(object sender, EventArgs e)
		{
			// Both BaseId and Type must be present, otherwise ErrorRedirect is called before
			// parsing. A non-numeric Type or a malformed BaseId makes int.Parse or the Guid
			// constructor throw, and the catch below sends the user to the error page.
			try
			{
				#region Input Validation

				// Valid Id
				if(string.IsNullOrEmpty(Request.QueryString["BaseId"]) || string.IsNullOrEmpty(Request.QueryString["Type"]))
					ErrorRedirect();

				int intType = int.Parse(Request.QueryString["Type"]);
				IdCorrente = new Guid(Request.QueryString["BaseId"]);

				// A number that names no TipoDescrizione member goes to the error page instead of
				// being cast into TipoCorrente.
				if(!Enum.IsDefined(typeof(TipoDescrizione),intType))
					ErrorRedirect();
				else
					TipoCorrente = (TipoDescrizione)intType;
				#endregion

				// The title names the owner by a field that differs per type: InternalName,
				// DescrizioneBase or Codice. If the lookup returns null, the label is left
				// unchanged.
				if(TipoCorrente == TipoDescrizione.Proprieta)
				{
					Proprieta objProprieta = new ProprietaController().FindWithStrValue(IdCorrente);
					if(objProprieta != null)
						this.TitleLabel.Text = string.Format("{0} '{1}' {2}", Resources.velsaVexResource.DescriptionsFor, objProprieta.InternalName, Resources.velsaVexResource.Property);
				}

				if(TipoCorrente == TipoDescrizione.ValoreLocalizzato)
				{
					ValoreLocalizzato Valore = new ValoreLocalizzatoController().FindLocalizzatoById(IdCorrente);
					if(Valore != null)
						this.TitleLabel.Text = string.Format("{0} '{1}' {2}", Resources.velsaVexResource.DescriptionsFor, Valore.DescrizioneBase, Resources.velsaVexResource.String);
				}

				if(TipoCorrente == TipoDescrizione.TipoAllacciamento)
				{
					TipoAllacciamento tipoAllacciamento = new TipoAllacciamentoController().FindById(IdCorrente);
					if(tipoAllacciamento != null)
						this.TitleLabel.Text = string.Format("{0} '{1}' {2}", Resources.velsaVexResource.DescriptionsFor, tipoAllacciamento.Codice, Resources.velsaVexResource.ConnectionType);
			
				}
			}
			catch
			{
				ErrorRedirect();
			}
		}

		/// <summary>
		/// Builds the error page address by appending Error.Aspx directly to the SiteURL
		/// application setting, with no separator added in between.
		/// </summary>
		public void ErrorRedirect()
		{
			Response.Redirect(ConfigurationManager.AppSettings["SiteURL"] + "Error.Aspx");
		}

		/// <summary>
		/// Page_Load
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			// Page_Load runs after Page_Init and before the button click handlers, so
			// IsPageRefresh is settled before ButtonOK_Click reads it. On the first request a new
			// Guid token is stored in both ViewState and Session.
			if (!IsPostBack)
			{
				this.ViewState["DoubleClickPreventToken"] = Guid.NewGuid().ToString();
				Session["DoubleClickPreventToken"] = this.ViewState["DoubleClickPreventToken"].ToString();
			}
			else
			{
				try
				{
					// Example: the first request stores token A in both places. A postback
					// carrying A matches, and both move to B. If that same postback is
					// resubmitted, its ViewState still holds A while Session holds B, so it is
					// marked as a refresh.
					if (this.ViewState["DoubleClickPreventToken"].ToString() != Session["DoubleClickPreventToken"].ToString())
					{
						IsPageRefresh = true;
					}
					// The token rotates on every postback, matching or not, so only the most
					// recently rendered page carries the token Session expects.
					Session["DoubleClickPreventToken"] = Guid.NewGuid().ToString();
					this.ViewState["DoubleClickPreventToken"] = Session["DoubleClickPreventToken"].ToString();
				}
				catch
				{
					// A missing ViewState or Session entry makes ToString throw on null, and that
					// is treated as a refresh too, for example after the session has expired.
					IsPageRefresh = true;
				}
			}
			// Pressing Enter in the form submits through ButtonOK.
			Page.Form.DefaultButton = ButtonOK.UniqueID;
		}
		#endregion

		/// <summary>
		/// Returns false and registers an alert when the description text box is empty. When
		/// checklanguage is true, it also returns false if IdCorrente already has a description in
		/// LanguageId for the given Type. The owner checked is always IdCorrente, not a parameter,
		/// and a Type with no branch passes on the empty check alone.
		/// </summary>
		public bool ValidateTextBoxes(bool checklanguage, TipoDescrizione? Type, Guid LanguageId)
		{
			string Description = this.TextBoxDescription.Text;

			/// STRING
			bool NessunaDescrizioneStr = String.IsNullOrEmpty(Description);
			if (NessunaDescrizioneStr)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
				this,
				this.GetType(),
				Resources.velsaVexResource.Error,
				"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.InsertADescription + "</div>",
				true);

				return false;
			}

			// Callers pass true for inserts and for edits that change the language. An edit that
			// keeps its language is therefore not rejected for matching its own stored row.
			if (checklanguage)
			{
				if (Type == TipoDescrizione.Proprieta && new ProprietaDescrizioneController().ExistsForProprietaAndLingua(IdCorrente, LanguageId))
				{
					global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.DescriptionInLanguageExists + "</div>",
					true);

					return false;
				}

				if (Type == TipoDescrizione.ValoreLocalizzato && new ValoreLocalizzatoDescrizioneController().ExistsForValoreAndLingua(IdCorrente, LanguageId))
				{
					global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					 this,
					 this.GetType(),
					 Resources.velsaVexResource.Error,
					 "<div class=\"alert alert-danger\">" + Resources.velsaVexResource.DescriptionInLanguageExists + "</div>",
					 true);

					return false;
				}

				if (Type == TipoDescrizione.TipoAllacciamento && new TipoAllacciamentoDescrizioneController().ExistsForTipoAndLingua(IdCorrente, LanguageId))
				{
					global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.DescriptionInLanguageExists + "</div>",
					true);

					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// ButtonOK_Click
		/// Add - Edit Functions
		/// </summary>
		protected void ButtonOK_Click(object sender, EventArgs e)
		{
			// Stops a refreshed or double-submitted postback from repeating the insert or update.
			if (IsPageRefresh)
				return;

			bool checklanguage = false;

			Guid idlingua;
			// The selected language value must parse as a Guid. No selection, or a value that does
			// not parse, shows the save error and nothing is written.
			try
			{
				if (ComboboxLingua.SelectedItem != null && ComboboxLingua.SelectedItem.Value != null)
					idlingua = new Guid(ComboboxLingua.SelectedItem.Value.ToString());
				else
				{
					global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
							this,
							this.GetType(),
							Resources.velsaVexResource.Error,
							"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.SaveError + "</div>",
							true);
					return;
				}
			}
			catch
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
							this,
							this.GetType(),
							Resources.velsaVexResource.Error,
							"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.SaveError + "</div>",
							true);
				return;
			}

			// An empty hidden ID means insert and a filled one means edit. If insert validation
			// fails, the else-if is skipped as well, because the hidden field is still empty.
			if (TipoCorrente == TipoDescrizione.Proprieta)
			{
				ProprietaDescrizione ProprietaDescrizioneRecord;
				ProprietaDescrizioneController objProprietaDescrizioneController = new ProprietaDescrizioneController();

				if (String.IsNullOrEmpty(IdEditedProprietaDescrizione.Value) && ValidateTextBoxes(true, TipoCorrente, idlingua))
				{
					ProprietaDescrizioneRecord = new ProprietaDescrizione();
					ProprietaDescrizioneRecord.Descrizione = this.TextBoxDescription.Text;
					if (TrySetLinguaEProprieta(ProprietaDescrizioneRecord, idlingua, IdCorrente))
					{
						// After a successful write, ClearValues redirects to the same URL, which
						// ends this request.
						objProprietaDescrizioneController.PostProprietaDescrizione(Guid.Empty, ProprietaDescrizioneRecord);

						ClearValues();
					}
				}
				else if (!String.IsNullOrEmpty(IdEditedProprietaDescrizione.Value))
				{
					// The edited row is reloaded from the store by the hidden ID. An unparseable
					// or unknown ID shows the save error and stops.
					ProprietaDescrizioneRecord = GetEditedProprietaDescrizione(IdEditedProprietaDescrizione.Value);
					if (ProprietaDescrizioneRecord == null)
					{
						global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
						this,
						this.GetType(),
						Resources.velsaVexResource.Error,
						"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.SaveError + "</div>",
						true);
						return;
					}
					// Example: a row stored in one language and resubmitted in another sets
					// checklanguage. ValidateTextBoxes then rejects the change if the target
					// language already has a description for this property.
					if (ProprietaDescrizioneRecord.Lingua.Id != idlingua)
						checklanguage = true;

					if (ValidateTextBoxes(checklanguage, TipoCorrente, idlingua))
					{
						ProprietaDescrizioneRecord.Descrizione = this.TextBoxDescription.Text;
						if (TrySetLinguaEProprieta(ProprietaDescrizioneRecord, idlingua, IdCorrente))
						{
							objProprietaDescrizioneController.PutProprietaDescrizione(ProprietaDescrizioneRecord.Id, ProprietaDescrizioneRecord);
							ClearValues();
						}
					}
				}
			}

			// Same insert-or-edit flow as for properties, using the localized-value controller and
			// IdEditedValoreLocalizzatoDescrizione.
			if (TipoCorrente == TipoDescrizione.ValoreLocalizzato)
			{
				ValoreLocalizzatoDescrizione ValoreLocalizzatoDescrizioneRecord;
				ValoreLocalizzatoDescrizioneController objValoreLocalizzatoDescrizioneController = new ValoreLocalizzatoDescrizioneController();

				if (String.IsNullOrEmpty(IdEditedValoreLocalizzatoDescrizione.Value) && ValidateTextBoxes(true, TipoCorrente, idlingua))
				{
					ValoreLocalizzatoDescrizioneRecord = new ValoreLocalizzatoDescrizione();
					ValoreLocalizzatoDescrizioneRecord.Descrizione = this.TextBoxDescription.Text;
					if (TrySetLinguaEValoreLocalizzato(ValoreLocalizzatoDescrizioneRecord, idlingua, IdCorrente))
					{
						var risultato = objValoreLocalizzatoDescrizioneController.PostValoreLocalizzatoDescrizione(Guid.Empty, ValoreLocalizzatoDescrizioneRecord);

						ClearValues();
					}
				}
				else if (!String.IsNullOrEmpty(IdEditedValoreLocalizzatoDescrizione.Value))
				{
					ValoreLocalizzatoDescrizioneRecord = GetEditedValoreLocalizzatoDescrizione(IdEditedValoreLocalizzatoDescrizione.Value);
					if (ValoreLocalizzatoDescrizioneRecord == null)
					{
						global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
						this,
						this.GetType(),
						Resources.velsaVexResource.Error,
						"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.SaveError + "</div>",
						true);
						return;
					}
					if (ValoreLocalizzatoDescrizioneRecord.Lingua.Id != idlingua)
						checklanguage = true;

					if (ValidateTextBoxes(checklanguage, TipoCorrente, idlingua))
					{
						ValoreLocalizzatoDescrizioneRecord.Descrizione = this.TextBoxDescription.Text;
						if (TrySetLinguaEValoreLocalizzato(ValoreLocalizzatoDescrizioneRecord, idlingua, IdCorrente))
						{
							objValoreLocalizzatoDescrizioneController.PutValoreLocalizzatoDescrizione(ValoreLocalizzatoDescrizioneRecord.Id, ValoreLocalizzatoDescrizioneRecord);
							
							ClearValues();
						}
					}
				}
			}

			// Same flow for connection types. Here the language lives in RifLanguage and the owner
			// in RifTipoAllacciamento, and the hidden field is
			// IdEditedTipoAllacciamentoDescrizione.
			if (TipoCorrente == TipoDescrizione.TipoAllacciamento)
			{
				TipoAllacciamentoDescrizione tipoAllacciamentoDescrizioneRecord;
				TipoAllacciamentoDescrizioneController objTipoAllacciamentoDescrizioneController = new TipoAllacciamentoDescrizioneController();

				if (String.IsNullOrEmpty(IdEditedTipoAllacciamentoDescrizione.Value) && ValidateTextBoxes(true, TipoCorrente, idlingua))
				{
					tipoAllacciamentoDescrizioneRecord = new TipoAllacciamentoDescrizione();
					tipoAllacciamentoDescrizioneRecord.Descrizione = this.TextBoxDescription.Text;
					if (TrySetLinguaETipoAllacciamento(tipoAllacciamentoDescrizioneRecord, idlingua, IdCorrente))
					{
						var risultato = objTipoAllacciamentoDescrizioneController.PostTipoAllacciamentoDescrizione(Guid.Empty, tipoAllacciamentoDescrizioneRecord);

						ClearValues();
					}
				}
				else if (!String.IsNullOrEmpty(IdEditedTipoAllacciamentoDescrizione.Value))
				{
					tipoAllacciamentoDescrizioneRecord = GetEditedTipoAllacciamentoDescrizione(IdEditedTipoAllacciamentoDescrizione.Value);
					if (tipoAllacciamentoDescrizioneRecord == null)
					{
						global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
						this,
						this.GetType(),
						Resources.velsaVexResource.Error,
						"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.SaveError + "</div>",
						true);
						return;
					}
					if (tipoAllacciamentoDescrizioneRecord.RifLanguage.Id != idlingua)
						checklanguage = true;

					if (ValidateTextBoxes(checklanguage, TipoCorrente, idlingua))
					{
						tipoAllacciamentoDescrizioneRecord.Descrizione = this.TextBoxDescription.Text;
						if (TrySetLinguaETipoAllacciamento(tipoAllacciamentoDescrizioneRecord, idlingua, IdCorrente))
						{
							var risultato = objTipoAllacciamentoDescrizioneController.PutTipoAllacciamentoDescrizione(tipoAllacciamentoDescrizioneRecord.Id, tipoAllacciamentoDescrizioneRecord);

							ClearValues();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null instead of throwing when Id is not a valid Guid; otherwise it returns the
		/// controller's lookup result. ButtonOK_Click treats a null from either path as a missing
		/// row.
		/// </summary>
		public ProprietaDescrizione GetEditedProprietaDescrizione(string Id)
		{
			Guid kk;
			try
			{
				kk = new Guid(Id);
			}
			catch
			{
				return null;
			}

			ProprietaDescrizioneController objProprietaDescrizioneController = new ProprietaDescrizioneController();
			return objProprietaDescrizioneController.GetByIdWithRelated(kk);
		}

		/// <summary>
		/// Same pattern as for property descriptions, reading through GetDescrizioneById.
		/// </summary>
		public ValoreLocalizzatoDescrizione GetEditedValoreLocalizzatoDescrizione(string Id)
		{
			Guid kk;
			try
			{
				kk = new Guid(Id);
			}
			catch
			{
				return null;
			}

			ValoreLocalizzatoDescrizioneController objValoreLocalizzatoDescrizioneController = new ValoreLocalizzatoDescrizioneController();
			return objValoreLocalizzatoDescrizioneController.GetDescrizioneById(kk);
		}
		
		/// <summary>
		/// Same pattern for connection-type descriptions, reading through FindWithRelations.
		/// </summary>
		public TipoAllacciamentoDescrizione GetEditedTipoAllacciamentoDescrizione(string Id)
		{
			Guid kk;
			try
			{
				kk = new Guid(Id);
			}
			catch
			{
				return null;
			}

			TipoAllacciamentoDescrizioneController objTipoAllacciamentoDescrizioneController = new TipoAllacciamentoDescrizioneController();
			return objTipoAllacciamentoDescrizioneController.FindWithRelations(kk);
		}

		/// <summary>
		/// Attaches the language and the property to pd before it is saved. The language must be
		/// one of the entries from LanguagesDataSource, and the Select result is cast to
		/// List&lt;Lingua&gt;, so the source must return that type. An unknown language shows an
		/// alert and returns false. An unknown property redirects to the error page.
		/// </summary>
		public bool TrySetLinguaEProprieta(ProprietaDescrizione pd, Guid LinguaId, Guid ProprietaId)
		{
			// Lingua
			List<Lingua> _linguaList = (List<Lingua>)LanguagesDataSource.Select();
			pd.Lingua = _linguaList.Where(m => m.Id == LinguaId).FirstOrDefault();
			if (pd.Lingua == null)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.LanguageDoesNotExists + "</div>",
					true);

				return false;
			}

			// Proprietà
			ProprietaController PropC = new ProprietaController();
			pd.Proprieta = PropC.FindWithStrValue(ProprietaId);
			PropC = null;

			if (pd.Proprieta == null)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.PropertyDoesNotExists + "</div>",
					true);

				Response.Redirect(string.Format("{0}Error.Aspx", ConfigurationManager.AppSettings["SiteURL"]));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same checks for a localized value: the language comes from LanguagesDataSource and the
		/// value from FindLocalizzatoById. An unknown value redirects to the error page.
		/// </summary>
		public bool TrySetLinguaEValoreLocalizzato(ValoreLocalizzatoDescrizione vld, Guid LinguaId, Guid ValoreLocalizzatoId)
		{
			// Lingua
			List<Lingua> _linguaList = (List<Lingua>)LanguagesDataSource.Select();
			vld.Lingua = _linguaList.Where(m => m.Id == LinguaId).FirstOrDefault();
			if (vld.Lingua == null)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.LanguageDoesNotExists + "</div>",
					true);

				return false;
			}

			// Valore
			ValoreLocalizzatoController VlC = new ValoreLocalizzatoController();
			vld.Valore = VlC.FindLocalizzatoById(ValoreLocalizzatoId);
			VlC = null;

			if (vld.Valore == null)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.ValueDoesNotExists + "</div>",
					true);

				Response.Redirect(string.Format("{0}Error.Aspx", ConfigurationManager.AppSettings["SiteURL"]));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Same checks for connection types, filling RifLanguage and RifTipoAllacciamento.
		/// </summary>
		public bool TrySetLinguaETipoAllacciamento(TipoAllacciamentoDescrizione tad, Guid LinguaId, Guid TipoAllacciamentoId)
		{
			// Lingua
			List<Lingua> _linguaList = (List<Lingua>)LanguagesDataSource.Select();
			tad.RifLanguage = _linguaList.Where(m => m.Id == LinguaId).FirstOrDefault();
			if (tad.RifLanguage == null)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.LanguageDoesNotExists + "</div>",
					true);

				return false;
			}

			// Tipo allacciamento
			TipoAllacciamentoController TiC = new TipoAllacciamentoController();
			tad.RifTipoAllacciamento = TiC.FindById(TipoAllacciamentoId);
			TiC = null;

			if (tad.RifTipoAllacciamento == null)
			{
				global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
					this,
					this.GetType(),
					Resources.velsaVexResource.Error,
					"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.ValueDoesNotExists + "</div>",
					true);

				Response.Redirect(string.Format("{0}Error.Aspx", ConfigurationManager.AppSettings["SiteURL"]));
				return false;
			}

			return true;
		}

		/// <summary>
		/// PopupButton_Click
		/// Edit function
		/// </summary>
		protected void PopupButton_Click(object sender, EventArgs e)
		{
			// Each row's link button carries the description ID in CommandName. A non-LinkButton
			// sender or an empty CommandName leaves the popup closed.
			if (sender is LinkButton)
			{
				LinkButton tempLinkButton = (LinkButton)sender;
				if (!String.IsNullOrEmpty(tempLinkButton.CommandName))
				{
					this.AddEditWindow.ShowOnPageLoad = true;

					List<Lingua> _linguaList = (List<Lingua>)LanguagesDataSource.Select();

					if (TipoCorrente == TipoDescrizione.Proprieta)
					{
						List <DescriptionWithRifOggettoId> _descrizioni = (List <DescriptionWithRifOggettoId>)DescriptionsDataSource.Select();

						// The Guid constructor throws on a malformed CommandName, and nothing in
						// this handler catches it.
						ProprietaDescrizione TemporaryAgent = new ProprietaDescrizioneController().GetByIdWithRelated(new Guid(tempLinkButton.CommandName));
						if (TemporaryAgent != null)
						{
							IdEditedProprietaDescrizione.Value = TemporaryAgent.Id.ToString();
							TextBoxDescription.Text = TemporaryAgent.Descrizione;
							// The combo index is the language's position in the
							// LanguagesDataSource list, so this relies on the combo listing
							// languages in the same order. First throws if the row's language is
							// not in that list.
							int indexlingua = _linguaList.IndexOf(_linguaList.First(g => g.Id == TemporaryAgent.Lingua.Id));
							ComboboxLingua.SelectedIndex = indexlingua;
						}
					}

					if (TipoCorrente == TipoDescrizione.ValoreLocalizzato)
					{
						List<DescriptionWithRifOggettoId> _descrizioni = (List<DescriptionWithRifOggettoId>)DescriptionsDataSource.Select();

						ValoreLocalizzatoDescrizione TemporaryAgent = new ValoreLocalizzatoDescrizioneController().GetDescrizioneById(new Guid(tempLinkButton.CommandName));
						if (TemporaryAgent != null)
						{
							IdEditedValoreLocalizzatoDescrizione.Value = TemporaryAgent.Id.ToString();
							TextBoxDescription.Text = TemporaryAgent.Descrizione;
							int indexlingua = _linguaList.IndexOf(_linguaList.First(g => g.Id == TemporaryAgent.Lingua.Id));
							ComboboxLingua.SelectedIndex = indexlingua;
						}
					}

					if (TipoCorrente == TipoDescrizione.TipoAllacciamento)
					{
						List<DescriptionWithRifOggettoId> _descrizioni = (List<DescriptionWithRifOggettoId>)DescriptionsDataSource.Select();

						TipoAllacciamentoDescrizione TemporaryAgent = new TipoAllacciamentoDescrizioneController().FindWithRelations(new Guid(tempLinkButton.CommandName));
						if (TemporaryAgent != null)
						{
							IdEditedTipoAllacciamentoDescrizione.Value = TemporaryAgent.Id.ToString();
							TextBoxDescription.Text = TemporaryAgent.Descrizione;
							int indexlingua = _linguaList.IndexOf(_linguaList.First(g => g.Id == TemporaryAgent.RifLanguage.Id));
							ComboboxLingua.SelectedIndex = indexlingua;
						}
					}
				}
			}
		}

		/// <summary>
		/// Cancel_Click
		/// Cancel the add - edit
		/// </summary>
		protected void Cancel_Click(object sender, EventArgs e)
		{
			// Resets the popup through ClearValues, which also reloads the page.
			this.ClearValues();
			this.AddEditWindow.ShowOnPageLoad = false;
		}

		/// <summary>
		/// Clears the hidden ID for the current type and resets the text and language. It then
		/// redirects to Request.RawUrl, so the page comes back as a plain request with a fresh
		/// token and no postback left to resubmit.
		/// </summary>
		public void ClearValues()
		{
			if (TipoCorrente == TipoDescrizione.Proprieta)
				this.IdEditedProprietaDescrizione.Value = null;

			if (TipoCorrente == TipoDescrizione.ValoreLocalizzato)
				this.IdEditedValoreLocalizzatoDescrizione.Value = null;

			if (TipoCorrente == TipoDescrizione.TipoAllacciamento)
				this.IdEditedValoreLocalizzatoDescrizione.Value = null;

			this.TextBoxDescription.Text = "";
			this.ComboboxLingua.SelectedIndex = 0;

			this.AddEditWindow.ShowOnPageLoad = false;
			Response.Redirect(Request.RawUrl);
		}

		/// <summary>
		/// btnDelete_Click
		/// Delete function
		/// </summary>
		protected void btnDelete_Click(object sender, EventArgs e)
		{
			// The CommandName parse happens inside each try, so a malformed ID is reported the
			// same way as a failed delete. In every case the page then reloads from
			// Request.RawUrl.
			if (sender is LinkButton)
			{
				LinkButton tempLinkButton = (LinkButton)sender;
				if (!String.IsNullOrEmpty(tempLinkButton.CommandName))
				{
					if (TipoCorrente == TipoDescrizione.Proprieta)
					{
						try
						{
							new ProprietaDescrizioneController().DeleteRecord(new Guid(tempLinkButton.CommandName));
						}
						catch (Exception)
						{
							global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
							this,
							this.GetType(),
							Resources.velsaVexResource.Error,
							"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.DeleteError + "</div>",
							true);
						}
						Response.Redirect(Request.RawUrl);
					}

					if (TipoCorrente == TipoDescrizione.ValoreLocalizzato)
					{
						try
						{
							new ValoreLocalizzatoDescrizioneController().DeleteRecord(new Guid(tempLinkButton.CommandName));
						}
						catch (Exception)
						{
							global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
							this,
							this.GetType(),
							Resources.velsaVexResource.Error,
							"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.DeleteError + "</div>",
							true);
						}
						Response.Redirect(Request.RawUrl);
					}

					if (TipoCorrente == TipoDescrizione.TipoAllacciamento)
					{
						try
						{
							new TipoAllacciamentoDescrizioneController().DeleteRecord(new Guid(tempLinkButton.CommandName));
						}
						catch (Exception)
						{
							global::System.Web.UI.ScriptManager.RegisterClientScriptBlock(
							this,
							this.GetType(),
							Resources.velsaVexResource.Error,
							"<div class=\"alert alert-danger\">" + Resources.velsaVexResource.DeleteError + "</div>",
							true);
						}
						Response.Redirect(Request.RawUrl);
					}
				}
			}
		}

		/// <summary>
		/// ButtonNew_Click
		/// </summary>
		protected void ButtonNew_Click(object sender, EventArgs e)
		{
			// Clearing all three hidden IDs makes the next ButtonOK_Click take the insert path,
			// whatever the current type.
			this.IdEditedProprietaDescrizione.Value = null;
			this.IdEditedValoreLocalizzatoDescrizione.Value = null;
			this.IdEditedTipoAllacciamentoDescrizione.Value = null;
			TextBoxDescription.Text = "";
			this.ComboboxLingua.SelectedIndex = 0;
			this.AddEditWindow.ShowOnPageLoad = true;
		}
	}
}
