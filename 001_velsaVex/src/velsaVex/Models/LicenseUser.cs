/*
 * Entity for one licensed seat: a hardware serial in SerialNumber, a temporary software serial
 * with its own expiry in TemporarySN, an application type, a state and an expiry, plus an optional
 * link to the owning LicenseGroup. NotMapped members in the region hold display strings and colors
 * for list views and are not stored.
 */
using velsaVex.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;

namespace velsaVex.Models
{
    public class LicenseUser : TabellaBase
    {
        public LicenseUser()
        {
        }

        /// <summary>
        /// The limit of 15 also binds values set through HardwareSerialNumber, since that property
        /// stores into this one.
        /// </summary>
        [MaxLength(15)]
        public string SerialNumber { get; set; }
        public TipoSoftware? TipoApplicazione { get; set; }
        public StatoLicenza? Stato { get; set; }
        public DateTime? DataScadenza { get; set; }
        [MaxLength(15)]
        public string TemporarySN { get; set; }
        public DateTime? ScadenzaTemporarySN { get; set; }
        /// <summary>The names callers use for SerialNumber (hardware key) and TemporarySN (software serial).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string HardwareSerialNumber { get => SerialNumber; set => SerialNumber = value; }
        /// <summary>
        /// Reads and writes TemporarySN directly, so both always hold the same value; JsonIgnore
        /// keeps Newtonsoft.Json from writing the serial a second time under this name.
        /// </summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string SoftwareSerialNumber { get => TemporarySN; set => TemporarySN = value; }
        [ForeignKey(nameof(GroupMembership))]
        public Guid? GroupMembership_Id { get; set; }
        public virtual LicenseGroup GroupMembership { get; set; }
        public string Note { get; set; }
        [MaxLength()]
        public string IDMacchina { get; set; }

        #region campi per la DataIndex del DIM
        /// <summary>
        /// Computed from DataScadenza on each read, unlike DataScadenzaForDIM below, which must be
        /// set by the caller.
        /// </summary>
        [NotMapped]
        public string DateForDim { get { return DataScadenza == null ? null : string.Format("{0:dd/MM/yyyy HH:mm:ss}", DataScadenza);  } }

        [NotMapped]
        public string DataScadenzaForDIM { get; set; }
        [NotMapped]
        public string ScadenzaTemporarySNForDIM { get; set; }
        [NotMapped]
        public string HWStateForDIM { get; set; }
        [NotMapped]
        public string SWStateForDIM { get; set; }
        [NotMapped]
        public string ModulesForDIM { get; set; }
        [NotMapped]
        public string NoteForDIM { get; set; }
        [NotMapped]
        public Color HWStateColorForDIM { get; set; }
        [NotMapped]
        public Color SWStateColorForDIM { get; set; }
        #endregion

    }
}
