/*
 * Builds a serial number from a translated prefix plus eight random characters from a translated
 * alphabet, retrying until SN_Exists finds no match.
 */
using velsaVex.Models;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Hosting;

namespace velsaVex.Controllers
{
    public partial class LicenseUserController : ControllerBase<LicenseUser>
    {
        public String CreateNewSerialNumber()
        {
            String newSn = $"{Translator.GetString(158)}{GenerateSerialSegment()}";

            //Make sure serial number doesn't already exists
            var exists = SN_Exists(newSn);
            // No retry limit; the loop ends only when a candidate is unused.
            while (exists)
            {
                newSn = $"{Translator.GetString(158)}{GenerateSerialSegment()}";
                exists = SN_Exists(newSn);
            }
            return newSn;
        }

        private String GenerateSerialSegment()
        {
            var alphabet = Translator.GetString(159);
            var chars = new char[8];

            using (var rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    // Each character is drawn separately, so characters may repeat.
                    chars[i] = alphabet[NextIndex(rng, alphabet.Length)];
                }
            }

            return new string(chars);
        }

        private static int NextIndex(RandomNumberGenerator rng, int length)
        {
            var buffer = new byte[4];
            uint range = (uint)length;
            // Limit is the largest multiple of range, and higher values are redrawn so every index
            // is equally likely. Example: range 10 gives limit 4294967290, rejecting six values.
            // An empty alphabet makes range zero and throws.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            uint value;
            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);
            return (int)(value % range);
        }
    }
}
