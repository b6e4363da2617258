/*
 * Full-screen stop page, kept out of the back stack, that tells the user why the app cannot
 * continue. It fills a header, a message and an optional button from the ForceUpdate intent extra
 * and from flags in the shared Settings instance. The checks run in a fixed order, so later ones
 * overwrite earlier text. ForceUpdate sets update text first, then a connection failure replaces
 * it. Without a connection failure, the DNS result and then the jailbreak result may replace it,
 * so the jailbreak text wins when both fail.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Android.Graphics;
using System;
using Environment = System.Environment;

namespace AndroidMobileBanking
{
    [Activity(Label = "", NoHistory = true, Theme = "@style/NoTitleNoActionBar")]
    public class DeadendActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            // Window features must be requested before SetContentView, otherwise Android throws.
            RequestWindowFeature(WindowFeatures.NoTitle);
            View layout = this.LayoutInflater.Inflate(Resource.Layout.activity_deadend, null, false);
            layout.SetBackgroundColor(Color.Black);
            this.SetContentView(Resource.Layout.activity_deadend);
            this.Window.SetSoftInputMode(SoftInput.StateHidden);
            TextView headerText = FindViewById<TextView>(Resource.Id.deadend_header);
            TextView deadendText = FindViewById<TextView>(Resource.Id.deadend_reason);
            Button deadendButton = FindViewById<Button>(Resource.Id.deadend_button);
            // The button starts hidden and is shown only for the update and connection-error
            // cases.
            deadendButton.Visibility = ViewStates.Gone;
            // A missing extra reads as false, so a plain launch skips the update branch.
            if (Intent.GetBooleanExtra("ForceUpdate", false) == true) {
                string versionString = this.Resources.GetString(Resource.String.version_num);
                string iOSVersionString = Settings.Instance.CurrentSupportedVersion;
                headerText.Text = "Update Required";
                deadendText.Text = "AppVersion: " + versionString + Environment.NewLine + "Current Supported Version: " + iOSVersionString;
                deadendButton.Visibility = ViewStates.Visible;
                deadendButton.Text = "Update";
                // The market: scheme opens the store listing for this package; when no app can
                // handle it, StartActivity throws and the toast is shown instead.
                deadendButton.Click += (sender, e) => {
                    try {
                        var uri = Android.Net.Uri.Parse("market://details?id=" + this.PackageName);
                        var intent = new Intent(Intent.ActionView, uri);
                        this.StartActivity(intent);
                    }
                    catch (Exception) {
                        Toast.MakeText(this, "Google Play Store Unavailable. Tap login icon to continue.", ToastLength.Long).Show();
                    }
                };
            }
            else {
                // Outside the update case the button restarts the splash flow, and Finish closes
                // this page so it is not left behind.
                deadendButton.Click += (sender, e) => {
                    this.StartActivity(typeof(LoadingSplashActivity));
                    this.Finish();
                };
            }
        
            // Settings flags are strings compared to exact literals, so any other value such as
            // "True" counts as not set; this branch only replaces text, leaving the button's
            // handler and caption from the branch above.
            if (Settings.Instance.ConnectionFail == "true") {
                headerText.Text = "Connection Error";
                deadendText.Text = "Please check your internet connection and try again. If the issue continues, please contact your bank representative.";
                deadendButton.Visibility = ViewStates.Visible;
            }
            else {
                if (Settings.Instance.DNSCheckResult == "fail") {
                    headerText.Text = "DNS Error";
                    deadendText.Text = "It has been determined that your DNS may be compromised. You will be unable to use the app until this situation is rectified.";
                }

                // The jailbreak result is only consulted when the check is switched "on", and it
                // runs after the DNS check so its text takes precedence.
                if (Settings.Instance.JailbreakCheck == "on") {
                    if (Settings.Instance.JailbreakCheckResult == "fail") {
                        headerText.Text = "Jailbroken";
                        deadendText.Text = "It has been determined that your device may be jailbroken. You will be unable to use the app until this situation is rectified.";
                    }
                }
            }
        }
    }
}
