/*
 * Code-behind for a page that lists requests in a DevExpress grid and shows a customer's registry
 * details in a popup. A link in the grid sends its record id through CommandName.
 * DatiAnagraficiButton_Click loads that record through AnagraficaController, fills the popup
 * labels and opens the popup. AnagraficaOk_Click closes it again. GridPendingRequests_DataBound
 * shows or hides a delete column based on the logged-in user's type, and GetLocalizedDescription
 * turns a request status into a resource string for display.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using DevExpress.Web;

namespace velsaVex.DIM
{
    public class Refused : velsaVex.Administration.BaseClass
    {
        protected DevExpress.Web.ASPxGridView GridPendingRequests;
        /// <summary>
        /// Its ShowOnPageLoad flag is the only thing that opens or closes the popup.
        /// DatiAnagraficiButton_Click sets it to true and AnagraficaOk_Click sets it to false.
        /// </summary>
        protected DevExpress.Web.ASPxPopupControl PopupAnagraficaWindow;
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
        protected System.Web.UI.WebControls.ObjectDataSource RequestsDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void GridBrand_DataBound(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Works only when the sender is a LinkButton whose CommandName holds the record's Guid.
        /// Any other sender does nothing.
        /// </summary>
        protected void DatiAnagraficiButton_Click(object sender, EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                LinkButton pLink = (System.Web.UI.WebControls.LinkButton)sender;
                Guid? iIdAnagrafica = null;

                // A CommandName that is not a valid Guid, such as "abc", throws inside the
                // constructor. That exception is swallowed, so iIdAnagrafica stays null and the
                // next check returns without showing anything.
                try
                {
                    iIdAnagrafica = new Guid(pLink.CommandName);
                }
                catch
                {
                   
                }


                // Guid.Empty is rejected along with a failed parse, so the controller is never
                // asked for an empty id. Because of this check, the `?? Guid.Empty` fallback below
                // is never reached.
                if (iIdAnagrafica == null || iIdAnagrafica == Guid.Empty) return;



                velsaVex.Controllers.AnagraficaController anagraficaCtrl = new Controllers.AnagraficaController();
                velsaVex.Models.Anagrafica anagrafica = anagraficaCtrl.FindAnagraficaById(iIdAnagrafica ?? Guid.Empty);

                // When no record matches, the popup stays closed and the labels keep their old
                // contents.
                if (anagrafica != null)
                {
                    // Setting this flag makes the popup appear when the page renders after this
                    // postback.
                    this.PopupAnagraficaWindow.ShowOnPageLoad = true;

                    this.TextAnaClienteEmail.Text = anagrafica.Email;
                    this.TextAnaClienteRagioneSociale.Text = anagrafica.Ragionesociale;
                    this.TextWebSite.Text = anagrafica.Website;
                    this.TextAnaClienteTelefax.Text = anagrafica.Telefax;
                    this.TextAnaClienteTelefono.Text = anagrafica.Telefono;

                    // Every address label is blanked first. Otherwise a record without a usable
                    // principal address would show the address left over from the previous lookup.
                    this.TextAnaClienteIndirizzoCap.Text = string.Empty;
                    this.TextAnaClienteIndirizzoLocalita.Text = string.Empty;
                    this.TextAnaClienteIndirizzoNazione.Text = string.Empty;
                    this.TextAnaClienteIndirizzoNominativo.Text = string.Empty;
                    this.TextAnaClienteIndirizzoProvincia.Text = string.Empty;
                    this.TextAnaClienteIndirizzoSigla.Text = string.Empty;
                    this.AnaClienteIndirizzoIndirizzo.Text = string.Empty;

                    if (anagrafica.Indirizzi != null)
                    {

                        if (anagrafica.Indirizzi.Count > 0)
                        {
                            // Only the first Principale address is shown. If there is none, the
                            // address labels stay empty.
                            var anagraficaIndirizzo = anagrafica.Indirizzi.Where(c => c.Type == Models.TipoIndirizzo.Principale).FirstOrDefault();

                            if (anagraficaIndirizzo != null)
                            {
                                this.TextAnaClienteIndirizzoCap.Text = anagraficaIndirizzo.Cap;
                                this.TextAnaClienteIndirizzoLocalita.Text = anagraficaIndirizzo.Localita;
                                // Without a country reference the Nazione label stays at the empty
                                // text set above.
                                if (anagraficaIndirizzo.RifCountry != null)
                                {
                                    this.TextAnaClienteIndirizzoNazione.Text = anagraficaIndirizzo.RifCountry.Descrizione;
                                }
                                this.TextAnaClienteIndirizzoNominativo.Text = anagraficaIndirizzo.Nominativo;
                                this.TextAnaClienteIndirizzoProvincia.Text = anagraficaIndirizzo.Provincia;
                                this.TextAnaClienteIndirizzoSigla.Text = anagraficaIndirizzo.Sigla;
                                this.AnaClienteIndirizzoIndirizzo.Text = anagraficaIndirizzo.Indirizzo;
                            }

                        }

                    }



                }
            }
        }

        /// <summary>
        /// Only hides the popup. The label texts are left as they are until the next lookup
        /// overwrites them.
        /// </summary>
        protected void AnagraficaOk_Click(object sender, EventArgs e)
        {
            this.PopupAnagraficaWindow.ShowOnPageLoad = false;
        }

        protected void GridPendingRequests_DataBound(object sender, EventArgs e)
        {
            // If the session holds no LoginUser, the column's visibility is not changed here.
            if (Session[strings.LoginUserTag] is velsaVex.Models.LoginUser)
            {
                velsaVex.Models.LoginUser iLoginUser = (velsaVex.Models.LoginUser)Session[strings.LoginUserTag];

                if (sender is DevExpress.Web.ASPxGridView)
                {
                    // Only BrandManagerApice and BrandManagerAdministrator users see the
                    // ColumnColClienteLMGTDelete column. Every other user type has it hidden on
                    // each data bind.
                    bool iLMGTuser = false;
                    if (iLoginUser.Tipo == Enums.TipoUser.BrandManagerApice || iLoginUser.Tipo == Enums.TipoUser.BrandManagerAdministrator)
                    {
                        iLMGTuser = true;
                    }
                    ((DevExpress.Web.ASPxGridView)sender).Columns["ColumnColClienteLMGTDelete"].Visible = iLMGTuser;
                }
            }
        }

        /// <summary>
        /// Returns the "Refused" string from the Richieste resources only when stato is
        /// StatoRichiesta.Rifiutato. Any other value, including null, gets the "Request" string. If
        /// the resource lookup returns null, the `?.` makes the result null instead of throwing.
        /// </summary>
        public string GetLocalizedDescription(object stato)
        {
            if ((stato as Enums.StatoRichiesta?) == Enums.StatoRichiesta.Rifiutato)
            {
                return this.GetGlobalResourceObject("Richieste", "Refused")?.ToString();
            }
            else
            {
                return this.GetGlobalResourceObject("Richieste", "Request")?.ToString();
            }

        }
    }
}
