/*
 * Holds the licence controller's three constructors, which hand a default setup, a tenant name or
 * a given context to the base, and a private check for whether a serial number is already in use.
 */
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class LicenseUserController : ControllerBase<LicenseUser>
    {
        #region Construct

        public LicenseUserController() : base() { }
        public LicenseUserController(string tenantName) : base(tenantName) { }
        public LicenseUserController(velsaVex.DAL.IQuoteContext db) : base(db) { }

        #endregion

        /// <summary>
        /// True when a licence has this serial number (hardware or software).
        /// </summary>
        private bool SN_Exists(string serialNumber)
        {
            // A match in either column counts, so a value stored only as a temporary serial also
            // reports as existing.
            return db.LicensesUsers.Any(l => l.SerialNumber == serialNumber || l.TemporarySN == serialNumber);
        }
    }
}
