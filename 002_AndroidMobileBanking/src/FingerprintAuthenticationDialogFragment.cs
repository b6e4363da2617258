/*
 * Dialog that runs a fingerprint scan through FingerprintUiHelper and reports success to its
 * owner. The owner must call SetCryptoObject and assign Success before the dialog resumes.
 * OnResume passes the stored crypto object to StartListening, and OnPause stops listening so the
 * sensor is released while the dialog is hidden. When the helper reports a match, OnAuthenticated
 * runs Success and then dismisses the dialog. OnAttach casts the host to LoginActivity, so showing
 * the dialog from any other activity throws InvalidCastException.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using Android.Hardware.Fingerprints;
using static Android.Hardware.Fingerprints.FingerprintManager;

namespace AndroidMobileBanking
{
    public class FingerprintAuthenticationDialogFragment : DialogFragment, FingerprintUiHelper.Callback
    {
        private View mFingerprintContent;
        private CryptoObject mCryptoObject;
        private FingerprintUiHelper mFingerprintUiHelper;
        private LoginActivity loginActivity;
        public Action Success { get; set; }
        private FingerprintUiHelper.FingerprintUiHelperBuilder mFingerprintUiHelperBuilder;
        private Android.Views.InputMethods.InputMethodManager mInputMethodManager;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // Retaining the instance keeps the crypto object, helper and Success action across
            // configuration changes such as rotation.
            RetainInstance = true;
            SetStyle(DialogFragmentStyle.Normal, 16974393);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            Dialog.SetTitle("Sign in");
            View v = inflater.Inflate(Resource.Layout.fingerprint_dialog_container, container, false);
            mInputMethodManager = (Android.Views.InputMethods.InputMethodManager)this.Context.GetSystemService("input_method");
            this.mFingerprintContent = v.FindViewById(Resource.Id.fingerprint_container);
            FingerprintManager fingerprintManager = (FingerprintManager)this.Context.GetSystemService("fingerprint");
            mFingerprintUiHelperBuilder = new FingerprintUiHelper.FingerprintUiHelperBuilder(fingerprintManager);
            mFingerprintUiHelper = mFingerprintUiHelperBuilder.Build((ImageView)v.FindViewById(Resource.Id.fingerprint_icon), (TextView)v.FindViewById(Resource.Id.fingerprint_status), this);
            return v;
        }

        public override void OnResume() {
            base.OnResume();
            // mFingerprintUiHelper is built in OnCreateView, which the fragment lifecycle always
            // runs before OnResume.
            this.mFingerprintUiHelper.StartListening(this.mCryptoObject);
        }

        public override void OnPause() {
            base.OnPause();
            this.mFingerprintUiHelper.StopListening();
        }

        public override void OnAttach(Activity activity) {
            base.OnAttach(activity);
            this.loginActivity = (LoginActivity)activity;
        }

        public void SetCryptoObject(FingerprintManager.CryptoObject cryptoObject) {
            this.mCryptoObject = cryptoObject;
        }

        public void OnAuthenticated() {
            // Success is invoked without a null check, so it must be assigned before a match
            // arrives.
            this.Success();
            this.Dismiss();
        }

        /// <summary>
        /// Errors are not acted on here, so the dialog stays open after a helper error.
        /// </summary>
        public void OnError() {
        }
    }
}
