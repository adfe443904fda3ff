/*
 * Code-behind for a page that shows connection data in a grid. Its only logic rotates a
 * ViewState/Session token on each postback to flag resubmitted posts in IsPageRefresh.
 */
using System;

namespace velsaVex.Administration
{
    public partial class ConnectionsList : BaseClass
    {
        public bool IsPageRefresh = false;

        #region Methods

        #region Page

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState[nameof(IsPageRefresh)] = Guid.NewGuid().ToString();
                Session[nameof(IsPageRefresh)] = ViewState[nameof(IsPageRefresh)].ToString();
            }
            else
            {
                try
                {
                    // A missing ViewState or Session token throws here and falls into the catch,
                    // so it counts as a refresh.
                    if (ViewState[nameof(IsPageRefresh)].ToString() != Session[nameof(IsPageRefresh)].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    Session[nameof(IsPageRefresh)] = Guid.NewGuid().ToString();
                    ViewState[nameof(IsPageRefresh)] = Session[nameof(IsPageRefresh)].ToString();
                }
                catch
                {
                    IsPageRefresh = true;
                }
            }
        }
        #endregion Page


        #endregion Methods
    }
}
