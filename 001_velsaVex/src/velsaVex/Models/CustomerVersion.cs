/*
 * Holds a serial with client and backoffice Version values and an integer database version.
 */
using System;

namespace velsaVex.Models
{
    public class CustomerVersion
    {
        public string serial { get; set; }
        public Version client { get; set; }
        public Version backoffice { get; set; }
        public int DatabaseVersion { get; set; }
    }
}
