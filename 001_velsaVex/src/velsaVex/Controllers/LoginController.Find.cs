using System;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class LoginController : ControllerBase<LoginUser>
    {
        /// <summary>
        /// The user with this id; null when there is none.
        /// </summary>
        internal LoginUser FindLoginUserById(Guid id)
        {
            return db.LoginUsers.FirstOrDefault(u => u.Id == id);
        }
    }
}
