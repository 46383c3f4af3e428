/*
 * Turns a string into Base64 AES ciphertext and back, with key and IV both derived by PBKDF2 from
 * a fixed passphrase and salt, so the same input always yields the same output and either method
 * can reverse the other. Decrypt reports any failure as an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ZaltaLin.Service.Helper.Utilities
{
    public class JsonEncryption
    {
        /// <summary>
        /// Null input throws from Encoding.GetBytes, as there is no try here, unlike Decrypt.
        /// </summary>
        public static string Encrypt(string clearText)
        {
            string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
            // Text is encoded as UTF-16, so Decrypt must decode with Encoding.Unicode too.
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            byte[] salt = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };
            using (Aes encryptor = Aes.Create())
            {
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, salt);
                // Key and IV are successive bytes from one derivation stream: the first 32 give an
                // AES-256 key, the next 16 the IV; Decrypt must read them in the same order to get
                // the same values.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the stream writes the final padded block, so the MemoryStream
                        // must not be read before this.
                        cs.Close();
                    }
                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }
            return clearText;
        }

        public static string Decrypt(string cipherText)
        {
            try
            {
                string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
                // Form and URL decoding turn '+' into a space; putting them back lets Base64 text
                // that passed through such decoding still parse.
                cipherText = cipherText.Replace(" ", "+");
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                byte[] salt = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c };
                using (Aes encryptor = Aes.Create())
                {
                    Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(EncryptionKey, salt);
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(cipherBytes, 0, cipherBytes.Length);
                            cs.Close();
                        }
                        cipherText = Encoding.Unicode.GetString(ms.ToArray());
                    }
                }
                return cipherText;
            }
            catch (Exception)
            {
                // Invalid Base64, a wrong key or bad padding, and null input all end here as an
                // empty string.
                return "";
            }
        }
    }
}
