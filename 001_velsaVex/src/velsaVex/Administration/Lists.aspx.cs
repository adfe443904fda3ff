/*
 * Code-behind for an administration page that lists information types in a DevExpress grid.
 * Page_Load keeps the same ViewState/Session token pair to flag repeated postbacks, and
 * GetLocalizedDescription turns a stored value into a localized label.
 */
namespace velsaVex.Administration
{
    using DevExpress.Web;
    using velsaVex.Controllers;
    using velsaVex.Enums;
    using velsaVex.Models;
    using System;
    using System.Web.UI;

    public class Lists : BaseClass
    {
        public bool IsPageRefresh;

        protected ASPxGridView GridTipoInformazione;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected System.Web.UI.WebControls.ObjectDataSource InformationTypesDataSource;

        public Lists()
        {
        }

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ViewState["Token"] = Guid.NewGuid().ToString();
                Session["Token"] = this.ViewState["Token"].ToString();
            }
            else
            {
                try
                {
                    if (this.ViewState["Token"].ToString() != Session["Token"].ToString())
                    {
                        this.IsPageRefresh = true;
                    }

                    Session["Token"] = Guid.NewGuid().ToString();
                    this.ViewState["Token"] = Session["Token"].ToString();
                }
                catch (Exception)
                {
                    // A missing token counts as a refresh, and both tokens are reissued so the
                    // next postback can pass the check.
                    this.IsPageRefresh = true;
                    Session["Token"] = Guid.NewGuid().ToString();
                    this.ViewState["Token"] = Session["Token"].ToString();
                }
            }
        }

        /// <summary>
        /// Looks up a global resource whose key is a fixed prefix plus the value's text, so 3 looks
        /// up the prefix followed by 3. A missing entry returns an empty string; a null argument
        /// throws on ToString.
        /// </summary>
        public string GetLocalizedDescription(object StringValue)
        {
            string Indice = StringValue.ToString();
            object resource = GetGlobalResourceObject("iQuote_DBResource", "iQT_E_" + Indice);
            if (resource != null)
            {
                return resource.ToString();
            }
            else
            {
                return "";
            }

        }
    }
}
