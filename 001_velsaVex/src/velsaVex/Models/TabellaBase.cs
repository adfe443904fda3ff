#region

using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Linq;
using System.Text;

#endregion

namespace velsaVex.Models
{
    /// <summary>
    /// Base of every entity. It supplies the Guid primary key and a matching pair of
    /// Encrypt/Decrypt helpers.
    /// </summary>
    public class TabellaBase
    {
        #region fields

        private System.Guid _Id;

        #endregion fields
        #region constructors
        public TabellaBase()
        {
        }


        #endregion constructors

        #region properties

        #region Id
        /// <summary>
        /// Proprietà che specifica la chiave primaria della tabella. Settando
        /// la proprietà DatabaseGenerated a Identity si tratta di una chiave primaria generata e gestita automaticamente dal framework
        /// per cui non sarà necessario specificare manualmente l'ID quando viene creato un nuovo elemento da inserire nel database
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.DatabaseGenerated(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity)]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }
        #endregion Id

        #endregion properties

        #region internal authomatism

        #region Encryption/Decryption
        /// <summary>
        /// Text is encoded as UTF-16 (Encoding.Unicode) and encrypted with RC2, using a key and IV
        /// read as Base64 from two parameters. The result is returned as Base64. Decrypt must use
        /// the same parameters and encoding to round-trip. Example: 5 characters give 10 bytes,
        /// which are padded to 16 bytes and become 24 Base64 characters. A null input throws in
        /// GetBytes.
        /// </summary>
        internal static string Encrypt(string plainText)
        {
            System.Security.Cryptography.RC2CryptoServiceProvider cryptoProvider = new System.Security.Cryptography.RC2CryptoServiceProvider();

            // Get the key and IV from the string table.
            System.Security.Cryptography.ICryptoTransform transform = cryptoProvider.CreateEncryptor(System.Convert.FromBase64String(ArticleImport.StringTable.GetParameterName(929597)), System.Convert.FromBase64String(ArticleImport.StringTable.GetParameterName(929622)));

            // Once the CryptoStream wraps ms it is cleared, and disposing the CryptoStream closes
            // it. The finally block only disposes a stream that was never cleared.
            System.IO.MemoryStream ms = null;
            try
            {
                ms = new System.IO.MemoryStream();

                // Encrypt the plainText into an array of bytes and write those bytes to the memory stream.
                using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(
                    ms, transform, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    byte[] plainBytes = System.Text.Encoding.Unicode.GetBytes(plainText);
                    cs.Write(plainBytes, 0, plainBytes.Length);
                    // FlushFinalBlock writes the padded last block. Reading ms before this would
                    // lose the final bytes.
                    cs.FlushFinalBlock();
                    byte[] cipherBytes = ms.ToArray();
                    ms = null;
                    return System.Convert.ToBase64String(cipherBytes);
                }
            }
            finally
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
            }
        }




        internal static string Decrypt(string cipherText)
        {
            // Null or empty input is returned unchanged, so stored empty values pass through
            // without a Base64 or crypto step.
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }
            System.Security.Cryptography.RC2CryptoServiceProvider cryptoProvider = new System.Security.Cryptography.RC2CryptoServiceProvider();

            // Get the key and IV from the string table.
            System.Security.Cryptography.ICryptoTransform transform = cryptoProvider.CreateDecryptor(System.Convert.FromBase64String(ArticleImport.StringTable.GetParameterName(929597)), System.Convert.FromBase64String(ArticleImport.StringTable.GetParameterName(929622)));

            System.IO.MemoryStream ms = null;
            try
            {
                // Input that is not Base64 throws FormatException here. A wrong key or damaged
                // data throws CryptographicException while the padding is read.
                ms = new System.IO.MemoryStream(System.Convert.FromBase64String(cipherText));

                // Read the ciphertext into array of bytes and then write to the memory stream
                using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, transform, System.Security.Cryptography.CryptoStreamMode.Read))
                {
                    // From this point the CryptoStream owns ms and disposes it at the end of the
                    // using block.
                    ms = null;
                    System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
                    int val;
                    // Bytes are read one at a time until ReadByte returns -1 at the end of the
                    // decrypted stream.
                    do
                    {
                        val = cs.ReadByte();
                        if (val != -1)
                        {
                            bytes.Add(System.Convert.ToByte(val));
                        }
                    }
                    while (val != -1);
                    // Must match the Encoding.Unicode used in Encrypt, otherwise the text comes
                    // back garbled.
                    return System.Text.Encoding.Unicode.GetString(bytes.ToArray());
                }
            }
            finally
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
            }
        }
        #endregion Encryption/Decryption

        #endregion internal authomatism
    }

}
