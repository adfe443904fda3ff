/*
 * Entity for a group of licenses owned by one LoginUser, holding its type, state, expiry,
 * grace-period count, help-desk data and CAD and Revit version numbers, with the LicenseUser rows
 * that point back to it through GroupMembership. Properties marked NotMapped are not stored and
 * carry display text for lists.
 */
using velsaVex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace velsaVex.Models
{
    public class LicenseGroup : TabellaBase
    {
        public LicenseGroup()
        {
        }

        [ForeignKey(nameof(RifUser))]
        public Guid? RifUser_Id { get; set; }
        public virtual LoginUser RifUser { get; set; }
        public TipoLicenza? TipoLicenza { get; set; }
        public StatoLicenza? Stato { get; set; }
        public DateTime? DataScadenza { get; set; }
        public int? NumGracePeriod { get; set; }
        [InverseProperty(nameof(LicenseUser.GroupMembership))]
        public List<LicenseUser> LicenzeUtente { get; set; }
        public bool? HelpDeskAttivo { get; set; }
        public DateTime? ScadenzaHelpDesk { get; set; }

        public int VersioneCAD { get; set; }
        public int VersioneRevit { get; set; }
        /// <summary>
        /// Static, so one map from tenant id to tenant name is shared by every LicenseGroup
        /// instance.
        /// </summary>
        [NotMapped]
        public static Dictionary<Guid, string> CloudTenants { get; set; }
        [NotMapped]
        public string TenantName
        {
            get
            {
                // Falls back in steps: with no user or no tenant id it gives null; when the static
                // CloudTenants map is set and holds the id, it gives the mapped name; otherwise it
                // gives the Guid as text.
                return RifUser?.CloudTenant_Id != null ? CloudTenants != null && CloudTenants.ContainsKey(RifUser.CloudTenant_Id.Value) ? CloudTenants[RifUser.CloudTenant_Id.Value] : RifUser.CloudTenant_Id.ToString() : null;
            }
        }
        public int? AddIn { get; set; }
        /// <summary>
        /// Pattern dd/MM/yyyy HH:mm:ss uses a 24-hour clock; null when there is no expiry date.
        /// </summary>
        [NotMapped]
        public string DateForDim { get { return DataScadenza == null ? null : string.Format("{0:dd/MM/yyyy HH:mm:ss}", DataScadenza);  } }

        [NotMapped]
        public string DataScadenzaForDIM {  get; set; }
        [NotMapped]
        public string TipoLicenzaForDIM { get; set; }
        [NotMapped]
        public string StatoForDIM { get; set; }
        [NotMapped]
        public string NumberOfLicenses { get; set; }
        [NotMapped]
        public Color StateColor { get; set; }
        [NotMapped]
        public string NextLicenseToExpire { get; set; }
    }
}
