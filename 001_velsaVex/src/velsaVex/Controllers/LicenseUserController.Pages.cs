using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the WebForms pages call on the licences.</summary>
    public partial class LicenseUserController : ControllerBase<LicenseUser>
    {
        /// <summary>The licences of the licence group the user owns.</summary>
        internal List<LicenseUser> GetUserLicenseUsers(Guid userId)
        {
            return db.LicensesUsers.Include(l => l.GroupMembership)
                .Where(l => l.GroupMembership != null && l.GroupMembership.RifUser_Id == userId)
                .ToList();
        }
            /// <summary>The licence with this id, with its group and the group's owner; null when there is none.</summary>
        internal LicenseUser GetLicenseUserById(Guid id)
        {
            return db.LicensesUsers.Include(l => l.GroupMembership.RifUser).FirstOrDefault(l => l.Id == id);
        }

        /// <summary>The licence with this id; null when there is none.</summary>
        internal LicenseUser GetLicenseUser(Guid id)
        {
            return GetLicenseUserById(id);
        }

        /// <summary>The licence with this hardware serial number, with its group; null when there is none.</summary>
        internal LicenseUser FindLicenseUserBySerial(string serialNumber)
        {
            return db.LicensesUsers.Include(l => l.GroupMembership).FirstOrDefault(l => l.SerialNumber == serialNumber);
        }

        /// <summary>
        /// The licences of the groups owned by the users under this customer administrator, with group and owner.
        /// </summary>
        internal List<LicenseUser> GetChildLicenseUsers(Guid parentUserId)
        {
            return db.LicensesUsers.Include(l => l.GroupMembership.RifUser)
                .Where(l => l.GroupMembership != null && l.GroupMembership.RifUser.Parent_Id == parentUserId)
                .ToList();
        }

        /// <summary>Hardware keys in store: licences with a serial number that belong to no group.</summary>
        internal int CountUnassignedLicenses()
        {
            return db.LicensesUsers.Count(l => l.GroupMembership_Id == null && l.SerialNumber != null && l.SerialNumber != "");
        }

        /// <summary>The serial number of a hardware key in store (see CountUnassignedLicenses); null when none is left.</summary>
        internal string FindSerialNumberWithGroup()
        {
            return db.LicensesUsers.Where(l => l.GroupMembership_Id == null && l.SerialNumber != null && l.SerialNumber != "")
                .OrderBy(l => l.SerialNumber).Select(l => l.SerialNumber).FirstOrDefault();
        }

        /// <summary>True when the licence group has a licence that is active and not expired.</summary>
        internal bool HasActiveLicense(Guid groupId)
        {
            DateTime now = DateTime.UtcNow;
            return db.LicensesUsers.Any(l => l.GroupMembership_Id == groupId && l.Stato == StatoLicenza.Attiva
                && (l.DataScadenza == null || l.DataScadenza >= now));
        }

        /// <summary>
        /// Inserts a licence. A hardware key taken from the store (its serial number already on a licence without
        /// group) is given to the group instead: that licence takes the new values.
        /// </summary>
        public IHttpActionResult PostLicenseUser(Guid id, LicenseUser record)
        {
            try
            {
                UseTrackedGroup(record);
                LicenseUser stored = string.IsNullOrEmpty(record.SerialNumber) ? null
                    : db.LicensesUsers.FirstOrDefault(l => l.SerialNumber == record.SerialNumber && l.GroupMembership_Id == null);
                if (stored == null)
                    return _PostRecord(record);

                record.Id = stored.Id;
                return _PutRecord(stored.Id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8803, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 8803);
            }
        }

        /// <summary>Updates a licence.</summary>
        public IHttpActionResult PutLicenseUser(Guid id, LicenseUser record)
        {
            try
            {
                UseTrackedGroup(record);
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 8804, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 8804);
            }
        }

        /// <summary>Deletes a licence.</summary>
        internal IHttpActionResult DeleteLicenseUser(Guid id)
        {
            return DeleteRecord(id);
        }

        /// <summary>Frees the machine a software serial was last used on: its licences keep the serial but no machine.</summary>
        internal void ClearTemporaryUserLicense(string temporarySN)
        {
            foreach (var licence in db.LicensesUsers.Where(l => l.TemporarySN == temporarySN).ToList())
                licence.IDMacchina = null;
            db.SaveChanges();
        }

        /// <summary>The group a page set on the licence, as this context knows it (the foreign key follows it).</summary>
        private void UseTrackedGroup(LicenseUser record)
        {
            if (record.GroupMembership == null) return;
            record.GroupMembership_Id = record.GroupMembership.Id;
            record.GroupMembership = db.LicensesGroups.Find(record.GroupMembership.Id);
        }
    }
}
