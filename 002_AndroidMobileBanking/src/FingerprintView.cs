/*
 * Compound view that shows a fingerprint or biometric icon and starts authentication as soon as it
 * is built. On Android Q and later it uses the system BiometricPrompt. On older versions it
 * creates a keystore key and cipher through FingerprintHelper and shows
 * FingerprintAuthenticationDialogFragment with that cipher as the crypto object. Both paths end by
 * calling OnFingerprintAuthenticated(true), which the host must assign before any success arrives.
 * Tapping the icon starts the prompt or dialog again.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Hardware.Fingerprint;
using Android.Hardware.Fingerprints;
using static Android.Hardware.Fingerprints.FingerprintManager;
using Android.Graphics;
using Android.Hardware.Biometrics;
using Android.OS;
using Android.Content.PM;

namespace AndroidMobileBanking
{
    public class FingerprintView : LinearLayout
    {
        /// <summary>
        /// Invoked without a null check on every successful authentication.
        /// </summary>
        public Action<bool> OnFingerprintAuthenticated;
        private FingerprintHelper fingerprintModule;
        private FingerprintAuthenticationDialogFragment mFragment;
        private Context cntx { get; set; }

        public FingerprintView(Context con) : base(con) {
            Initialize(con);
        }

        public FingerprintView(Context context, IAttributeSet attrs) :
                base(context, attrs) {
            Initialize(context);
        }

        public FingerprintView(Context context, IAttributeSet attrs, int defStyle) :
                base(context, attrs, defStyle) {
            Initialize(context);
        }

        private void Initialize(Context con) {
            cntx = con;
            View inflatedView = LayoutInflater.From(con).Inflate(Resource.Layout.fingerprint_layout, this, true);
            // Tracks the fingerprint hardware feature and, from Android Q on, the face feature;
            // both stay false when there is no PackageManager.
            bool available = false;
            bool available2 = false;
            PackageManager pm = cntx.PackageManager;
            if (pm != null) {
                available = pm.HasSystemFeature(PackageManager.FeatureFingerprint);
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q) {
                    available2 = pm.HasSystemFeature(PackageManager.FeatureFace);
                }
            }
            ImageView fingerprintImg = inflatedView.FindViewById<ImageView>(Resource.Id.imageViewFingerprint);
            // Boolean.Parse throws unless the setting reads "true" or "false", ignoring case and
            // surrounding spaces.
            if (Boolean.Parse(Settings.Instance.LoginIconsLight) == true) {
                fingerprintImg.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.fingerprint_light));
                // Only a face-only device gets the biometric icon: with face true and fingerprint
                // false it shows biometric_light, while a device with both keeps the fingerprint
                // icon.
                if (available2 == true && available == false) {
                    fingerprintImg.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.biometric_light));
                }
            }
            else {
                fingerprintImg.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.fingerprint_dark));
                if (available2 == true && available == false) {
                    fingerprintImg.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.biometric_dark));
                }
            }

            // The prompt opens once during construction and again on every tap.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q) {
                fingerprintImg.Click += delegate {
                    PromptForBiometricAuthentication();
                };
                PromptForBiometricAuthentication();
            }
            else {
                fingerprintImg.Click += delegate {
                    // The context is cast to an Activity, so the view must be created with an
                    // activity context.
                    mFragment.Show(((Android.App.Activity)con).FragmentManager, "myFragment");
                };
                this.fingerprintModule = new FingerprintHelper();
                // The key is regenerated on every construction, so InitCipher always works with a
                // fresh key.
                this.fingerprintModule.CreateKey();
                mFragment = new FingerprintAuthenticationDialogFragment();
                // The dialog reports success through this view's Success method, which adds a
                // toast before notifying the host.
                mFragment.Success = Success;
                // The dialog opens automatically only when the cipher could be initialised;
                // otherwise the user gets an explanatory alert.
                if (this.fingerprintModule.InitCipher()) {
                    mFragment.SetCryptoObject(new CryptoObject(this.fingerprintModule.mCipher));
                    mFragment.Show(((Android.App.Activity)con).FragmentManager, "myFragment");
                }
                else {
                    new Android.App.AlertDialog.Builder(con)
                    .SetTitle("Authentication Not Available").SetMessage("Authentication is unavailable on this device. You must register at least one finger print to authenticate.")
                    .SetPositiveButton("Ok", delegate (object sender, Android.Content.DialogClickEventArgs e) {
                    }).Show();
                }
            }
        }

        public void PromptForBiometricAuthentication() {
            BiometricPrompt prompt = new BiometricPrompt.Builder(this.Context).SetTitle("Authenticate").
                SetNegativeButton("Cancel", Android.App.Application.Context.MainExecutor, new NegativeListener(null)).SetConfirmationRequired(false).Build();

            var callback = new BiometricAuthenticationCallback();
            // Only success is forwarded to the host; failures and errors produce no call.
            callback.AuthenticationComplete += () =>
            {
                OnFingerprintAuthenticated(true);
            };
            // Callbacks are delivered on the application's main thread.
            prompt.Authenticate(new CancellationSignal(),
                   Android.App.Application.Context.MainExecutor, callback);
        }

        public void Success() {
            var toast = Toast.MakeText(cntx, "Authenticated!", ToastLength.Long);
            toast.Show();
            OnFingerprintAuthenticated(true);
        }
    }

    /// <summary>
    /// Adapts BiometricPrompt results to a plain action: a match runs AuthenticationComplete, while
    /// a non-matching attempt only reaches the base implementation.
    /// </summary>
    class BiometricAuthenticationCallback : Android.Hardware.Biometrics.BiometricPrompt.AuthenticationCallback
    {
        public System.Action AuthenticationComplete { get; set; }

        public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result) {
            // AuthenticationComplete is called without a null check, so it must be set before
            // authenticating.
            AuthenticationComplete();
        }

        public override void OnAuthenticationFailed() {
            base.OnAuthenticationFailed();
        }
    }

    /// <summary>
    /// Turns the prompt's negative-button click into an optional action; with a null action the
    /// click does nothing.
    /// </summary>
    class NegativeListener : Java.Lang.Object, IDialogInterfaceOnClickListener
    {
        private System.Action OnCancel { get; set; }

        public NegativeListener(System.Action onCancel) {
            OnCancel = onCancel;
        }

        public void OnClick(IDialogInterface dialog, [GeneratedEnum] int which) {
            if (OnCancel != null) {
                OnCancel();
            }
        }
    }
}
