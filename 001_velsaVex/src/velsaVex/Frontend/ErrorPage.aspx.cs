/*
 * Code-behind for the error page, whose load handler performs no work.
 */
using velsaVex.BLL;
using iQuoteResources;
using System;

namespace velsaVex.Frontend
{
    public partial class ErrorPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          
        }
    }
}
