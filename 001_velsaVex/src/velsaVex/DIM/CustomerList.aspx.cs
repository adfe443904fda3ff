/*
 * Shows a customer list page where a link button opens a popup with one customer's master data and
 * main address, looked up by the Guid carried in the button's CommandName. The click handler fills
 * the popup labels, then rebinds the login users grid. A second button closes the popup, and
 * ClearValues drops a session entry keyed by the page's SessionGuid and resets the hidden fields.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;

using DevExpress.Web;
using DevExpress.Web.Data;

using velsaVex.Administration;
using velsaVex.Models;
using velsaVex.Controllers;

namespace velsaVex.DIM
{
    /// <summary>
    /// The protected fields are bound to the same-named server controls in the page markup, so
    /// renaming one requires the matching control ID to change too.
    /// </summary>
    public class CustomerList : BaseClass
    {
        protected ASPxGridView GridViewLoginUsers;
        protected ASPxPopupControl PopupAnagraficaWindow;
        protected System.Web.UI.WebControls.Label TextAnaClienteRagioneSociale;
        protected System.Web.UI.WebControls.Label TextWebSite;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNominativo;
        protected System.Web.UI.WebControls.Label TextAnaClienteEmail;
        protected System.Web.UI.WebControls.Label AnaClienteIndirizzoIndirizzo;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoCap;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoLocalita;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoProvincia;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoSigla;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNazione;
        protected System.Web.UI.WebControls.Label TextAnaClienteTelefono;
        protected System.Web.UI.WebControls.Label TextAnaClienteTelefax;
        protected System.Web.UI.WebControls.Button AnagraficaOk;
        /// <summary>
        /// These hidden fields carry values across postbacks. ClearValues is the only code shown
        /// that resets them.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject2;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject3;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject4;
        protected System.Web.UI.WebControls.HiddenField SessionGuid;
        protected System.Web.UI.WebControls.ObjectDataSource LoginUsersAndBrandsDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Handles link buttons whose CommandName holds the customer id as Guid text. It fills the
        /// popup labels only when a customer is found, but it always rebinds the grid unless it
        /// returns early on a bad sender or id.
        /// </summary>
        protected void DatiAnagraficiButton_Click(object sender, EventArgs e)
        {
            // Events from any other control type are ignored.
            if (!(sender is System.Web.UI.WebControls.LinkButton button)) return;

            Guid? id = null;
            try
            {
                // The Guid constructor throws on null or malformed text. The empty catch leaves id
                // null, so a CommandName such as "abc" makes the handler return without showing
                // anything.
                id = new Guid(button.CommandName);
            }
            catch { }

            // An all-zero Guid is rejected as well, like an unparsable one.
            if (!id.HasValue || id.Value == Guid.Empty)
                return;

            AnagraficaController ac = new AnagraficaController();
            var anagrafica = ac.FindAnagraficaById(id.Value);

            if (anagrafica != null)
            {
                PopupAnagraficaWindow.ShowOnPageLoad = true;

                TextAnaClienteEmail.Text = anagrafica.Email;
                TextAnaClienteRagioneSociale.Text = anagrafica.Ragionesociale;

                TextWebSite.Text = anagrafica.Website;
                TextAnaClienteTelefax.Text = anagrafica.Telefax;
                TextAnaClienteTelefono.Text = anagrafica.Telefono;

                // The address labels are blanked before the lookup, so a customer without a main
                // address does not keep the address shown for the previous customer through view
                // state.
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
                        // Only the first Principale address is shown. If there is none, the
                        // address labels stay empty.
                        var indirizzo = anagrafica.Indirizzi.Where(c => c.Type == TipoIndirizzo.Principale).FirstOrDefault();
                        if (indirizzo != null)
                        {
                            TextAnaClienteIndirizzoCap.Text = indirizzo.Cap;
                            TextAnaClienteIndirizzoLocalita.Text = indirizzo.Localita;

                            // Without a country, the country label stays empty.
                            if (indirizzo.RifCountry != null)
                            {
                                TextAnaClienteIndirizzoNazione.Text = indirizzo.RifCountry.Descrizione;
                            }

                            TextAnaClienteIndirizzoNominativo.Text = indirizzo.Nominativo;
                            TextAnaClienteIndirizzoProvincia.Text = indirizzo.Provincia;
                            TextAnaClienteIndirizzoSigla.Text = indirizzo.Sigla;
                            AnaClienteIndirizzoIndirizzo.Text = indirizzo.Indirizzo;
                        }
                    }
                }
            }

            // This runs whether or not a customer was found.
            GridViewLoginUsers.DataBind();
        }

        protected void AnagraficaOk_Click(object sender, EventArgs e)
        {
            // The popup only hides on the next render. The labels keep their text until another
            // customer is opened.
            PopupAnagraficaWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// The session entry is cleared before SessionGuid is emptied, because its key is a
        /// string-table name plus SessionGuid.Value. With the steps reversed, the key would no
        /// longer include that value and the entry would stay in session.
        /// </summary>
        public void ClearValues()
        {
            HttpContext.Current.Session[ResourceStrings.StringTable.GetParameterName(939804) + SessionGuid.Value] = null;

            IdEditedObject.Value = null;
            IdEditedObject2.Value = null;
            IdEditedObject3.Value = null;
            IdEditedObject4.Value = null;
            SessionGuid.Value = null;
        }

    }
}
