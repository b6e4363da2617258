/*
 * Prepares an AES key in the Android Keystore and a cipher bound to it, for use as a fingerprint
 * crypto object. The constructor only obtains the keystore, the key generator and the cipher.
 * CreateKey must run before InitCipher, which loads the key under the same alias and initialises
 * the cipher for encryption. Checked exceptions are rethrown as RuntimeException, except for a
 * permanently invalidated key, which InitCipher reports as false. Callers read the public mCipher
 * after InitCipher returns true.
 */
using Android.Content;
using Android.Content.PM;
using Android.Hardware.Biometrics;
using Android.OS;
using Android.Widget;
using AndroidX.Core.Content;
using Java.Security;
using Javax.Crypto;

namespace AndroidMobileBanking
{
    public class FingerprintHelper
    {
        private KeyStore mKeyStore;
        private KeyGenerator mKeyGenerator;
        /// <summary>
        /// Alias under which CreateKey stores the key and InitCipher looks it up; both must use the
        /// same value.
        /// </summary>
        private static readonly string KEY_NAME = "AndroidKeystore";
        public Cipher mCipher;

        public FingerprintHelper() {
            this.mKeyStore = ProvidesKeystore();
            this.mKeyGenerator = ProvidesKeyGenerator();
            this.mCipher = ProvidesCipher(this.mKeyStore);
        }

        public Java.Security.KeyStore ProvidesKeystore() {
            try {
                return KeyStore.GetInstance("AndroidKeyStore");
            }
            catch (KeyStoreException e) {
                throw new Java.Lang.RuntimeException("Failed to get an instance of KeyStore", e);
            }
        }

        public Javax.Crypto.KeyGenerator ProvidesKeyGenerator() {
            try {
                return Javax.Crypto.KeyGenerator.GetInstance("AES", "AndroidKeyStore");
            }
            catch (NoSuchAlgorithmException e) {
                throw new Java.Lang.RuntimeException("Failed to get an instance of KeyGenerator", e);
            }
            catch (NoSuchProviderException e) {
                throw new Java.Lang.RuntimeException("Failed to get an instance of KeyGenerator", e);
            }
        }

        public Cipher ProvidesCipher(KeyStore keyStore) {
            try {
                // The transformation must match the CBC block mode and PKCS7 padding the key is
                // generated with in CreateKey, or the keystore rejects the key at Init.
                return Cipher.GetInstance("AES/CBC/PKCS7Padding");
            }
            catch (NoSuchAlgorithmException e) {
                throw new Java.Lang.RuntimeException("Failed to get an instance of Cipher", e);
            }
            catch (NoSuchPaddingException e) {
                throw new Java.Lang.RuntimeException("Failed to get an instance of Cipher", e);
            }
        }

        public void CreateKey() {
            try {
                // The AndroidKeyStore must be loaded before use; it takes no stream or password
                // because keys live in the system store.
                mKeyStore.Load(null);
                // User authentication is required, so the key only becomes usable after a
                // successful scan. Generation can fail when no authentication is enrolled, and
                // that failure is rethrown below.
                mKeyGenerator.Init(new Android.Security.Keystore.KeyGenParameterSpec.Builder(KEY_NAME, Android.Security.Keystore.KeyStorePurpose.Encrypt | Android.Security.Keystore.KeyStorePurpose.Decrypt)
                        .SetBlockModes(Android.Security.Keystore.KeyProperties.BlockModeCbc)
                        .SetUserAuthenticationRequired(true)
                        .SetEncryptionPaddings(
                                Android.Security.Keystore.KeyProperties.EncryptionPaddingPkcs7)
                        .Build());
                // Each call generates a new key under the alias, replacing any key stored earlier.
                mKeyGenerator.GenerateKey();
            }
            catch (NoSuchAlgorithmException e) {
                throw new Java.Lang.RuntimeException(e);
            }
            catch (Java.Security.InvalidAlgorithmParameterException e) {
                throw new Java.Lang.RuntimeException(e);
            }
            catch (Java.Security.Cert.CertificateException e) {
                throw new Java.Lang.RuntimeException(e);
            }
            catch (Java.IO.IOException e) {
                throw new Java.Lang.RuntimeException(e);
            }
        }

        public bool InitCipher() {
            try {
                mKeyStore.Load(null);
                var test = mKeyStore.GetKey(KEY_NAME, null);
                // In encrypt mode with no IV supplied, the cipher creates its own random IV.
                mCipher.Init(CipherMode.EncryptMode, test);
                return true;
            }
            catch (Android.Security.Keystore.KeyPermanentlyInvalidatedException) {
                return false;
            }
            catch (KeyStoreException e) {
                throw new Java.Lang.RuntimeException("Failed to init Cipher", e);
            }
            catch (Java.Security.Cert.CertificateException e) {
                throw new Java.Lang.RuntimeException("Failed to init Cipher", e);
            }
            catch (UnrecoverableKeyException e) {
                throw new Java.Lang.RuntimeException("Failed to init Cipher", e);
            }
            catch (Java.IO.IOException e) {
                throw new Java.Lang.RuntimeException("Failed to init Cipher", e);
            }
            catch (NoSuchAlgorithmException e) {
                throw new Java.Lang.RuntimeException("Failed to init Cipher", e);
            }
            catch (InvalidKeyException e) {
                throw new Java.Lang.RuntimeException("Failed to init Cipher", e);
            }
        }
    }
}
