/*
 * Plain result object, not derived from TabellaBase, bundling a login's user, license check
 * outcome, result text and EULA version; every property is NotMapped.
 */
using velsaVex.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class LoginLicense
    {
        public LoginLicense()
        {
        }

        [NotMapped]
        public LoginUser User { get; set; }
        [NotMapped]
        public LicenseResult LicenzaValida { get; set; }
        [NotMapped]
        public string Result { get; set; }
        [NotMapped]
        public string EulaVersion { get; set; }
    }
}
