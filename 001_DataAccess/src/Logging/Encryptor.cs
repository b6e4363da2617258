/*
 * Encrypts and decrypts text with DES and returns Base64 output for the logging code. Each
 * encryption call builds a fresh provider with a new random IV and a key from GetKey, then records
 * that IV in the IV property. DecryptString needs that IV back and the same key text. With no key
 * text, GetKey falls back to the lower-cased TransactionManager.UserName, so a default-constructed
 * instance decrypts only what was encrypted under the same user name.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DataAccess.Logging
{
    public class Encryptor
    {
        private string _keycode;
        /// <summary>
        /// Base64 of the IV from the most recent encryption on this instance; every encryption call
        /// overwrites it.
        /// </summary>
        public string IV { get; private set; }

        public Encryptor() { }
        public Encryptor(string keycode)
        {
            _keycode = keycode;
        }

        private DESCryptoServiceProvider GetCryptoServiceProvider()
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // A new random IV per provider means encrypting the same text twice gives different
            // output.
            des.GenerateIV();
            des.Key = GetKey();

            return des;
        }

        public string EncryptString(string text)
        {
            using (DESCryptoServiceProvider des = GetCryptoServiceProvider())
            {
                byte[] bytesToEncrypt = Encoding.UTF8.GetBytes(text);
                IV = Convert.ToBase64String(des.IV);
               
                // Output has the form IV:{base64 IV}{base64 ciphertext}, so the IV travels with
                // the data.
                return GetIVString(des.IV) + "{" + Convert.ToBase64String(EncryptBytes(des, bytesToEncrypt)) + "}";
            }
        }

        public string EncryptStringUndecorated(string text)
        {
            using (DESCryptoServiceProvider des = GetCryptoServiceProvider())
            {
                byte[] bytesToEncrypt = Encoding.UTF8.GetBytes(text);
                IV = Convert.ToBase64String(des.IV);

                // Only the ciphertext is returned, so the caller must read IV right after this
                // call to decrypt later.
                var tempText = Convert.ToBase64String(EncryptBytes(des, bytesToEncrypt));
                TransactionManager.LogInfo("temptext = '" + tempText + "'");
                return tempText;
            }
        }

        private byte[] EncryptBytes(DESCryptoServiceProvider des, byte[] bytesToEncrypt)
        {
            using (MemoryStream encryptStream = new MemoryStream())
            {
                using (CryptoStream encryptStreamCrypto = new CryptoStream(
                            encryptStream, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    encryptStreamCrypto.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
                    // FlushFinalBlock writes the last padded block; reading the stream before it
                    // would miss the trailing bytes.
                    encryptStreamCrypto.FlushFinalBlock();

                    return encryptStream.ToArray();
                }
            }
        }

        private string GetIVString(byte[] iv)
        {
            return "IV:{" + Convert.ToBase64String(iv) + "}";
        }

        private byte[] GetKey()
        {
            if (string.IsNullOrEmpty(_keycode))
            {
                // GetKey stores the normalized 8-character text back in _keycode, so later calls
                // on this instance reuse it.
                _keycode = TransactionManager.UserName.ToLower();                
            }

            // make it to be 8 chars only
            if (_keycode.Length > 8)
            {
                // Longer text is cut to its first 8 characters, e.g. "longusername" becomes
                // "longuser".
                _keycode = _keycode.Substring(0, 8);
            }
            else if (_keycode.Length < 8)
            {
                // Shorter text is padded with spaces, e.g. "abc" becomes "abc" followed by five
                // spaces.
                _keycode = _keycode.PadRight(8, ' ');
            }            

            // DES needs an 8-byte key, and these 8 characters give that only when each encodes to
            // one UTF-8 byte.
            return Encoding.UTF8.GetBytes(_keycode);
        }

        public string DecryptString(string encryptedText, string iv)
        {
            try
            {
                byte[] bytesToDecrypt;
                // Spaces are turned back into '+', so Base64 whose '+' characters became spaces,
                // as URL form decoding does, still parses.
                var tempText = encryptedText.Replace(" ", "+");

                TransactionManager.LogInfo("temptext = '" + tempText + "'");
                bytesToDecrypt = Convert.FromBase64String(tempText);

                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                {
                    des.IV = Convert.FromBase64String(iv);
                    des.Key = GetKey();

                    using (MemoryStream decryptStream = new MemoryStream())
                    {
                        using (CryptoStream decryptStreamCrypto = new CryptoStream(
                            decryptStream, des.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            decryptStreamCrypto.Write(bytesToDecrypt, 0, bytesToDecrypt.Length);
                            decryptStreamCrypto.FlushFinalBlock();

                            return Encoding.UTF8.GetString(decryptStream.ToArray());
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                TransactionManager.LogException(ex);
                // Any failure, such as bad Base64, a wrong key or IV, or bad padding, is logged,
                // and the input text is returned unchanged instead of an error.
                return encryptedText;
            }
        }
    }
}
