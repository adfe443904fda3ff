/*
 * Encrypts short ASCII strings with RSA into lowercase hex and decrypts them back, and also cuts a
 * fixed-width string into five fields. FtpUpload first pads the bytes with zeros to a multiple of
 * 8. It then encrypts them with OAEP under one of two public keys and hex-encodes the result.
 * FtpDownload hex-decodes its input, decrypts it with the private key field and drops the zero
 * bytes. Each call reads the static key strings into a new provider.
 */
using velsaVex.DataExchange;
using System;
using System.Text;
using System.Linq;
using System.Data.Entity;

namespace velsaVex.Clients.Util
{
    public class FtpManagement
    {
        public FtpManagement()
        { }

        /// <summary>
        /// Key material in the XML form that FromXmlString reads; Encrypt picks one of the first
        /// two by isBackoffice, while Decrypt loads rsaPrivateKey on every call.
        /// </summary>
        private static string rsaKey = "<RSA_PUBLIC_KEY_XML>";
        private static string rsaKeyBackoffice = "<RSA_BACKOFFICE_PUBLIC_KEY_XML>";
        private static string rsaPrivateKey = "<RSA_PRIVATE_KEY_XML>";

        public static string FtpUpload(string phrase, bool isBackoffice = false)
        {
            return Encrypt(phrase, isBackoffice);
        }
        private static string Encrypt(string Phrase, bool isBackoffice = false)
        {
            string encryptedPhrase = "";
            using (var RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                // ASCII turns each character outside 0-127 into '?', so such text does not come
                // back unchanged.
                var ByteConverter = System.Text.Encoding.ASCII;
                byte[] phraseByte = ByteConverter.GetBytes(Phrase);
                int numZeros;
                // Rounds the length up to the next multiple of 8: 13 bytes give (13/8 + 1) * 8 =
                // 16, so bytes 13-15 are zero; an empty phrase stays at length 0.
                if (phraseByte.Length % 8 == 0)
                    numZeros = phraseByte.Length; // no need to add anymore zeros
                else
                    numZeros = (((phraseByte.Length / 8) + 1) * 8);
                byte[] newPhraseBytes = new byte[numZeros];
                for (int i = 0; i < phraseByte.Length; i++)
                {
                    newPhraseBytes[i] = phraseByte[i];
                }
                for (int i = phraseByte.Length; i < newPhraseBytes.Length; i++)
                {
                    newPhraseBytes[i] = 0;
                }
                if (isBackoffice)
                    RSA.FromXmlString(rsaKeyBackoffice);
                else
                    RSA.FromXmlString(rsaKey);
                // true selects OAEP padding, which Decrypt must match; input longer than the key's
                // OAEP limit throws CryptographicException, which is not caught here.
                encryptedPhrase = ByteArrayToString(RSA.Encrypt(newPhraseBytes, true));

            }

            return encryptedPhrase;
        }

        public static string FtpDownload(string Phrase, bool isBackoffice = false)
        {
            return Decrypt(Phrase, isBackoffice);
        }
        private static string Decrypt(string Phrase, bool isBackoffice = false)
        {
            string decryptedPhrase = "";
            // Null or empty input yields null here, and that null is passed on to RSA.Decrypt.
            byte[] decryptByte = GetBytes(Phrase);
            using (var RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                RSA.FromXmlString(rsaPrivateKey);
                byte[] decryptedByte = RSA.Decrypt(decryptByte, true);

                // Trimming after each append removes every zero byte, not only the trailing
                // padding: the bytes 'a', 0, 'b' give "ab".
                foreach (var b in decryptedByte)
                {
                    decryptedPhrase += Convert.ToChar(b);
                    decryptedPhrase = decryptedPhrase.TrimEnd('\0');
                }
            }
            return decryptedPhrase;
        }

        #region conversion
        /// <summary>
        /// Writes two lowercase hex digits per byte, high nibble first; the do-while runs twice
        /// (count 0, then 1), and the second pass uses the low nibble, so 0x3C becomes "3c"; null
        /// gives an empty string.
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            if (ba == null)
                return "";

            StringBuilder hex = new StringBuilder();
            for (int j = 0; j < ba.Length; j++)
            {
                var x = (ba[j] >> 4) & 0xf;
                int count = 0;
                do
                {
                    if ((0 <= x) && (x <= 9))
                        hex.Append((char)('0' + x));
                    else
                        hex.Append((char)('a' + (x - 10)));
                    x = ba[j] & 0xf;
                }
                while (count++ < 1);
            }

            return hex.ToString();
        }
        /// <summary>
        /// Reverses ByteArrayToString by parsing each pair that starts at an even index as base 16,
        /// so "3c0a" gives {0x3C, 0x0A}; an odd length makes the last Substring throw.
        /// </summary>
        private static byte[] GetBytes(string Phrase)
        {
            if (Phrase == null || Phrase.Equals(""))
                return null;

            return Enumerable.Range(0, Phrase.Length)
                            .Where(x => x % 2 == 0)
                            .Select(x => Convert.ToByte(Phrase.Substring(x, 2), 16))
                            .ToArray();
        }
        #endregion

        /// <summary>
        /// Cuts the phrase at fixed offsets into parts of 12, 4, 2 and 2 characters, plus the
        /// remainder from index 20, which is empty when the length is exactly 20.
        /// </summary>
        internal static object[] SplitPhraseParts(string phrase)
        {
            object[] objs = new object[5];
            // A null phrase or one shorter than 20 characters throws inside the try; the error is
            // logged and the array comes back with null in every part not set before the failure.
            try
            {
                objs[0] = phrase.Substring(0, 12);
                objs[1] = phrase.Substring(12, 4);
                objs[2] = phrase.Substring(16, 2);
                objs[3] = phrase.Substring(18, 2);
                if (phrase.Length > 18)
                    objs[4] = phrase.Substring(20);
                else
                    objs[4] = "";

            }
            catch (Exception ex)
            {
                var wlog = new DataExchangeWriteLog
                {
                    ErrorMessage = ex.Message
                };
                wlog.WriteLogEntry();
            }
            return objs;
        }
    }
}
