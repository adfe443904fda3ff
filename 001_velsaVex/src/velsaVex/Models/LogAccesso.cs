/*
 * Entity recording one access against a LicenseUser: when it happened, whether it fell in the
 * grace period, the caller's IP, user and machine names, and the server and client version
 * strings. Text columns marked MaxLength with no argument are given the maximum length.
 */
using velsaVex.Enums;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace velsaVex.Models
{
    public class LogAccesso : TabellaBase
    {
        public LogAccesso() { }

        [ForeignKey(nameof(RifLicenseUser))]
        public Guid? RifLicenseUser_Id { get; set; }
        public virtual LicenseUser RifLicenseUser { get; set; }
        public DateTime? DataAccesso { get; set; }
        public bool InGracePeriod { get; set; }
        public string IdUserLocalTemp { get; set; }
        [MaxLength()]
        public string IPChiamante { get; set; }
        [MaxLength()]
        public string NomeUtente { get; set; }
        [MaxLength()]
        public string NomeMacchina { get; set; }
        [MaxLength()]
        public string Utente_iQuote { get; set; }
        [MaxLength(15)]
        public string VersioneServer { get; set; }
        [MaxLength(15)]
        public string VersioneClient { get; set; }
        public int? TipoApplicazione {  get; set; }
    }
}
