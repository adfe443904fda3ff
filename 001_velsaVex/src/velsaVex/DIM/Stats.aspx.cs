/*
 * Backs a statistics page that shows one of several database views in a grid. On load it fetches
 * the views available for the database name kept in session, and sends the user to the licence
 * page when there are none. A grid callback saves the view picked in the combo box to session and
 * rebuilds the grid's columns.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using velsaVex.Controllers;
using velsaVex.BLL;
using DevExpress.Web;
using velsaVex.Enums;
using velsaVex.Models;
using System.Web.Http;
using static velsaVex.BLL.iQuoteCloudUtilsBLL;
using System.Data.SqlClient;
using System.Data.Entity;

namespace velsaVex.DIM
{
    public partial class Stats : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            iQuoteCloudUtilsBLL CloudUtils = new iQuoteCloudUtilsBLL();
            // The session entry may be missing, and then null is passed on to GetViewsList.
            var SessionDatabaseEntity = Session[velsaVexUtility.KeyEnumDatabaseConnected] == null ? null : Session[velsaVexUtility.KeyEnumDatabaseConnected].ToString();
            var ViewsList = CloudUtils.GetViewsList(SessionDatabaseEntity);
            // A null list and an empty list are treated the same.
            if (ViewsList == null || ViewsList.Count == 0)
            {
                // Passing true ends the request, so nothing else in the page lifecycle runs for
                // this user.
                Response.Redirect(string.Format("{0}DIM/Licenze.aspx", System.Configuration.ConfigurationManager.AppSettings["Domain"]), true);
            }
        }

        protected void GridViewGeneric_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            // The chosen view is saved in session before the grid is bound again.
            Session["StatsView_SelectedView"] = Views.Value;
            var t = DTSource.Select();

            // Views can have different columns, so the old columns are cleared and auto-generation
            // rebuilds them from whatever the new binding returns.
            GridViewGeneric.Columns.Clear();
            GridViewGeneric.AutoGenerateColumns = true;
            GridViewGeneric.DataBind();
        }
    }
}
