/*
 * Maps short connection codes to ConnectionType values and back; the two switches pair the same 25
 * codes with the same values, so a listed code sent through both comes back in lowercase, e.g.
 * "DE1" gives Drain1 and then "de1".
 */
namespace velsaVex.Models
{
    public static class ConnectionTypeExtensions
    {
        /// <summary>
        /// Called as a plain static method rather than an extension, since the parameter has no
        /// this modifier.
        /// </summary>
        public static ConnectionType FromConnectionTypeCode(string connectionType)
        {
            // Lowercasing makes the match case-insensitive; a null argument throws a
            // NullReferenceException here, before any case is checked. Each case compares the
            // whole string, so "de1" reaches Drain1 and never Drain.
            switch (connectionType.ToLower())
            {
                case "co":
                    return ConnectionType.Coldwater;
                case "cmp":
                    return ConnectionType.Compressedair;
                case "con":
                    return ConnectionType.Condensation;
                // "conn" and every unlisted code both give Connection, so the text of an
                // unrecognised code is lost: "xyz" comes back from ToConnectionTypeCode as "conn".
                case "conn":
                    return ConnectionType.Connection;
                case "dec":
                    return ConnectionType.Decalccoldwater;
                case "deh":
                    return ConnectionType.Decalchotwater;
                case "de":
                    return ConnectionType.Drain;
                case "de1":
                    return ConnectionType.Drain1;
                case "de2":
                    return ConnectionType.Drain2;
                case "el1":
                    return ConnectionType.Electricity1;
                case "el2":
                    return ConnectionType.Electricity2;
                case "el3":
                    return ConnectionType.Electricity3;
                case "fms":
                    return ConnectionType.Fms;
                case "fum":
                    return ConnectionType.Fumesoutlet;
                case "gas":
                    return ConnectionType.Gas;
                case "ho":
                    return ConnectionType.Hotwater;
                case "ic":
                    return ConnectionType.Interconnection;
                case "rgi":
                    return ConnectionType.Refgasin;
                case "rgo":
                    return ConnectionType.Refgasout;
                case "rli":
                    return ConnectionType.Refliquidin;
                case "rlo":
                    return ConnectionType.Refliquidout;
                case "rwi":
                    return ConnectionType.Refwaterin;
                case "rwo":
                    return ConnectionType.Refwaterout;
                case "st":
                    return ConnectionType.Steam;
                case "ven":
                    return ConnectionType.Ventilation;
                // Empty strings and codes with extra spaces also land here, because no trimming is
                // done before the comparison.
                default:
                    return ConnectionType.Connection;
            }
         }

        /// <summary>
        /// Returns a lowercase code for each of the 25 listed values, so its output is accepted by
        /// FromConnectionTypeCode unchanged.
        /// </summary>
        public static string ToConnectionTypeCode(this ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Coldwater:
                    return "co";

                case ConnectionType.Compressedair:
                    return "cmp";

                case ConnectionType.Condensation:
                    return "con";

                // Connection is also what FromConnectionTypeCode returns for unknown codes, so
                // this output cannot tell a real "conn" from that fallback.
                case ConnectionType.Connection:
                    return "conn";

                case ConnectionType.Decalccoldwater:
                    return "dec";

                case ConnectionType.Decalchotwater:
                    return "deh";

                case ConnectionType.Drain:
                    return "de";

                case ConnectionType.Drain1:
                    return "de1";

                case ConnectionType.Drain2:
                    return "de2";

                case ConnectionType.Electricity1:
                    return "el1";

                case ConnectionType.Electricity2:
                    return "el2";

                case ConnectionType.Electricity3:
                    return "el3";

                case ConnectionType.Fms:
                    return "fms";

                case ConnectionType.Fumesoutlet:
                    return "fum";

                case ConnectionType.Gas:
                    return "gas";

                case ConnectionType.Hotwater:
                    return "ho";

                case ConnectionType.Interconnection:
                    return "ic";

                case ConnectionType.Refgasin:
                    return "rgi";

                case ConnectionType.Refgasout:
                    return "rgo";

                case ConnectionType.Refliquidin:
                    return "rli";

                case ConnectionType.Refliquidout:
                    return "rlo";

                case ConnectionType.Refwaterin:
                    return "rwi";

                case ConnectionType.Refwaterout:
                    return "rwo";

                case ConnectionType.Steam:
                    return "st";

                case ConnectionType.Ventilation:
                    return "ven";
            }
            // Reached only for ConnectionType values with no case above, for example a number cast
            // to the enum that names no member; callers then get null instead of a code.
            return null;
        }
    }
}
