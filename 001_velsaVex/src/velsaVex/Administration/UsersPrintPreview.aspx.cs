/*
 * Loads report labels for the session language, passing null when none is set, and gets login
 * users through OfferteTestataBLL. It builds a users report with ReportUtilities and opens it in
 * the web document viewer. An exception while opening the report is caught, so the page still
 * renders.
 */
using velsaVex.BLL;
using velsaVex.Helper;
using iQuoteReport.Structure;
using System;
using System.Web.UI;

namespace velsaVex.Administration
{
    public partial class UsersPrintPreview : System.Web.UI.Page
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            if (Session["UserID"] != null)
            {
                if (Session["UserUFFICIO"] != null)
                {
                    bool Ufficio = (bool)Session["UserUFFICIO"];
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utils utility = new Utils();
            utility.LoadEtichetteReport(Session["Language"] != null ? Session["Language"].ToString() : null);

            OfferteTestataBLL bllOfferte = new OfferteTestataBLL();
            var UsersList = bllOfferte.GetLoginUsers(true, false);
            var util = new ReportUtilities(utility);
            var rptUsers = util.CreateReportWebUsers(UsersList);
            try
            {
                ASPxWebDocumentViewer1.OpenReport(rptUsers);
            }
            catch (Exception)
            {

            }
        }
    }
}
