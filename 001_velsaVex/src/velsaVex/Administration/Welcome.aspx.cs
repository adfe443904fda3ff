/*
 * Administration welcome page whose code-behind adds nothing to BaseClass; its init and load
 * handlers are empty.
 */
using System;

namespace velsaVex.Administration
{
    public partial class Welcome : BaseClass
    {
        public bool IsPageRefresh = false;
        protected void Page_Init(object sender, EventArgs e)
        {

        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
