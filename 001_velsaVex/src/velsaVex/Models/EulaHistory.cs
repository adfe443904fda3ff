/*
 * Records one EULA acceptance: the serial number, machine, machine user, log name and EULA
 * version, with two acceptance timestamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security;
using System.Security.Cryptography;

namespace velsaVex.Models
{
    public class EulaHistory:TabellaBase
    {
        #region Proprietà lib

        #endregion

        #region Proprietà generiche

        [MaxLength(15)]
        public string SerialNumber { get; set; }

        [MaxLength(255)]
        public string MachineName { get; set; }

        [MaxLength(255)]
        public string MachineUser { get; set; }

        [MaxLength(303)]
        public string LogName { get; set; }

        [MaxLength(10)]
        public string EulaVersion { get; set;}

        /// <summary>
        /// Two separate timestamps are stored, and nothing in this class sets them or ties one to
        /// the other.
        /// </summary>
        public DateTime AcceptanceDateLocal { get; set; }

        public DateTime AcceptanceDateServer { get; set; }

        #endregion

        #region Collection

        #endregion

    }
}
