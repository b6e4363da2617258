using Android.OS;
using Android.Widget;
using Android.Hardware.Fingerprints;
using Java.Lang;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Runs one fingerprint scan for the pre-Android-10 sign-in dialog. It starts the scan on the
    /// FingerprintManager, shows the progress in the dialog's icon and status text, and reports
    /// the outcome to the dialog through Callback.
    /// </summary>
    public class FingerprintUiHelper : FingerprintManager.AuthenticationCallback
    {
        /// <summary>
        /// What the dialog hears back: a recognised finger, or a scan that ended with an error.
        /// </summary>
        public interface Callback
        {
            void OnAuthenticated();
            void OnError();
        }

        /// <summary>
        /// Holds the FingerprintManager so the dialog can build a helper once its views exist.
        /// </summary>
        public class FingerprintUiHelperBuilder
        {
            private readonly FingerprintManager mFingerprintManager;

            public FingerprintUiHelperBuilder(FingerprintManager fingerprintManager) {
                mFingerprintManager = fingerprintManager;
            }

            public FingerprintUiHelper Build(ImageView icon, TextView errorTextView, Callback callback) {
                return new FingerprintUiHelper(mFingerprintManager, icon, errorTextView, callback);
            }
        }

        private readonly FingerprintManager mFingerprintManager;
        private readonly ImageView mIcon;
        private readonly TextView mErrorTextView;
        private readonly Callback mCallback;
        private CancellationSignal mCancellationSignal;
        /// <summary>
        /// Set while StopListening cancels the scan, so the error the cancel raises is not shown.
        /// </summary>
        private bool mSelfCancelled;

        private FingerprintUiHelper(FingerprintManager fingerprintManager, ImageView icon, TextView errorTextView, Callback callback) {
            mFingerprintManager = fingerprintManager;
            mIcon = icon;
            mErrorTextView = errorTextView;
            mCallback = callback;
        }

        public void StartListening(FingerprintManager.CryptoObject cryptoObject) {
            mCancellationSignal = new CancellationSignal();
            mSelfCancelled = false;
            mErrorTextView.Text = "Touch sensor";
            mFingerprintManager.Authenticate(cryptoObject, mCancellationSignal, FingerprintAuthenticationFlags.None, this, null);
        }

        public void StopListening() {
            if (mCancellationSignal != null) {
                mSelfCancelled = true;
                mCancellationSignal.Cancel();
                mCancellationSignal = null;
            }
        }

        public override void OnAuthenticationSucceeded(FingerprintManager.AuthenticationResult result) {
            mCancellationSignal = null;
            mIcon.SetImageResource(Resource.Drawable.checkmark);
            mErrorTextView.Text = "Fingerprint recognized";
            mCallback.OnAuthenticated();
        }

        public override void OnAuthenticationFailed() {
            // The finger was read but not recognised; the scan goes on.
            mErrorTextView.Text = "Fingerprint not recognized. Try again.";
        }

        public override void OnAuthenticationError(FingerprintState errorCode, ICharSequence errString) {
            mCancellationSignal = null;
            if (mSelfCancelled) {
                return;
            }
            mErrorTextView.Text = errString == null ? "Fingerprint authentication failed." : errString.ToString();
            mCallback.OnError();
        }
    }
}
