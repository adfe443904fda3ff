using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        public List<LoginUser> GetLoginUsers(bool includeWorkgroups, bool includeLastAccessInfo)
        {
            LoginController lc = new LoginController();

            var users = lc.RetrieveLoginUsers(includeWorkgroups, includeLastAccessInfo);
            if (users != null)
            {
                // The user with Guid.Empty as its id is the system user and is kept out of the
                // returned list.
                var systemUser = users.Where(item => item.Id == Guid.Empty).FirstOrDefault();
                if (systemUser != null)
                {
                    bool foundUser = users.Remove(systemUser);
                }
            }
            return users;
        }

        /// <summary>
        /// Defaults to no workgroups but includes last-access information.
        /// </summary>
        public List<LoginUser> GetLoginUsers()
        {
            return GetLoginUsers(false, true);
        }
    }
}
