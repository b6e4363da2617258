/*
 * Builds the pre-login slide-out menu from an inflated layout and colours it from the app settings
 * and dark mode. It wires a login item and five contact items to the host activity. For each item
 * it checks whether the host is LoginActivity and otherwise treats it as LogoutActivity, then
 * calls HideMenu. Up to three custom links are read from XML settings strings. Each link opens
 * directly when IsFriendlyDomain accepts its URL and otherwise asks for confirmation first. The
 * HideMenu callback comes from the host, except when the framework recreates the fragment, in
 * which case the fragment hides itself.
 */
using System;
using System.Xml;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;
using MobileBanking = AndroidMobileBanking;

namespace AndroidMobileBanking {
    /// <summary>
    /// Every item's click handler ends by calling HideMenu, so the menu closes after any choice.
    /// </summary>
    public class MenuBeforeLoginFragment : Fragment {
        /// <summary>
        /// Holds the inflated root view once OnCreateView has run.
        /// </summary>
        View mainView { get; set; }

        /// <summary>
        /// Close action called by the back-arrow button, the item handlers and the custom links.
        /// </summary>
        Action HideMenu { get; set; }
        public MenuBeforeLoginFragment(Action hide) {
            HideMenu = hide;
        }

        // Used by the framework when it recreates the fragment; the host's callback is not
        // available then, so the menu hides its own fragment.
        public MenuBeforeLoginFragment() {
            // This hides the fragment instead of removing it, so the "menu" tag still finds it.
            // The host's ShowMenu then adds nothing on a later tap.
            HideMenu = () => FragmentManager.BeginTransaction().Hide(this).Commit();
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            View v = null;

            try {
                // Inflation is tried a second time after a forced garbage collection. If the
                // second attempt also throws, the exception leaves OnCreateView.
                v = inflater.Inflate(Resource.Layout.before_login_menu, container, false);
            }
            catch (Exception) {
                System.GC.Collect();
                v = inflater.Inflate(Resource.Layout.before_login_menu, container, false);
            }

            // Dark mode overrides the configured menu background with a fixed dark grey.
            if (Colors.IsDarkMode) {
                v.SetBackgroundColor(AndroidMobileBanking.ParseColor("#2d2e2d"));
            } else {
                v.SetBackgroundColor(AndroidMobileBanking.ParseColor(MobileBanking.Settings.Instance.MenuBackgroundColor));
            }

            mainView = v;

            ImageView bank_logo = v.FindViewById<ImageView>(Resource.Id.reg_bankLogo);
            Bitmap btmp = AndroidMobileBanking.StringToBitmap(MobileBanking.Settings.Instance.BankLogoMenu);
            BitmapDrawable bmd = new BitmapDrawable(Resources, btmp);
            bank_logo.SetImageDrawable(bmd);
            // The logo strip uses the header background colour rather than the menu colour.
            bank_logo.SetBackgroundColor(AndroidMobileBanking.ParseColor(MobileBanking.Settings.Instance.HeaderBackgroundColor));

            ImageButton closeMenuButton = v.FindViewById<ImageButton>(Resource.Id.bla_imageButton1);
            closeMenuButton.Click += (sender, e) => HideMenu();
            // HeaderIconsLight chooses the white arrow. Like every Boolean.Parse setting here, it
            // must be "true" or "false" in any case.
            if (Boolean.Parse(MobileBanking.Settings.Instance.HeaderIconsLight)) {
                closeMenuButton.SetImageResource(Resource.Drawable.arrow_left_white_24dp);
            } else {
                closeMenuButton.SetImageResource(Resource.Drawable.arrow_left_black_24dp);
            }

            ImageView ivLogIn = v.FindViewById<ImageView>(Resource.Id.RelativeLayout16);
            TextView tvLogIn = v.FindViewById<TextView>(Resource.Id.RelativeLayout17);
            Button btnLogIn = v.FindViewById<Button>(Resource.Id.RelativeLayout18);
            // The login item asks the host activity to go to its login screen, then closes the
            // menu.
            btnLogIn.Click += (sender, e) => {
                if (Activity.GetType() == typeof (LoginActivity)) {
                    ((LoginActivity)Activity).ShowLoginScreen();
                } else {
                    ((LogoutActivity)Activity).ShowLoginScreen();
                }
                HideMenu();
            };

            ImageView ivLocations = v.FindViewById<ImageView>(Resource.Id.RelativeLayout19);
            TextView tvLocations = v.FindViewById<TextView>(Resource.Id.RelativeLayout20);
            Button btnLocations = v.FindViewById<Button>(Resource.Id.RelativeLayout21);
            // The contact items each pass one of the five tab keys that ShowContactScreen handles:
            // locations, phoneNumbers, contactUs, atm and aboutUs.
            btnLocations.Click += (sender, e) => {
                if (Activity.GetType() == typeof (LoginActivity)) {
                    ((LoginActivity)Activity).ShowContactScreen("locations");
                } else {
                    ((LogoutActivity)Activity).ShowContactScreen("locations");
                }
                HideMenu();
            };

            ImageView ivPhone = v.FindViewById<ImageView>(Resource.Id.RelativeLayout22);
            TextView tvPhone = v.FindViewById<TextView>(Resource.Id.RelativeLayout23);
            Button btnPhone = v.FindViewById<Button>(Resource.Id.RelativeLayout24);
            btnPhone.Click += (sender, e) => {
                if (Activity.GetType() == typeof (LoginActivity)) {
                    ((LoginActivity)Activity).ShowContactScreen("phoneNumbers");
                } else {
                    ((LogoutActivity)Activity).ShowContactScreen("phoneNumbers");
                }
                HideMenu();
            };

            ImageView ivMail = v.FindViewById<ImageView>(Resource.Id.RelativeLayout25);
            TextView tvMail = v.FindViewById<TextView>(Resource.Id.RelativeLayout26);
            Button btnMail = v.FindViewById<Button>(Resource.Id.RelativeLayout27);
            btnMail.Click += (sender, e) => {
                if (Activity.GetType() == typeof (LoginActivity)) {
                    ((LoginActivity)Activity).ShowContactScreen("contactUs");
                } else {
                    ((LogoutActivity)Activity).ShowContactScreen("contactUs");
                }
                HideMenu();
            };

            ImageView ivAtm = v.FindViewById<ImageView>(Resource.Id.RelativeLayout28);
            TextView tvAtm = v.FindViewById<TextView>(Resource.Id.RelativeLayout29);
            Button btnAtm = v.FindViewById<Button>(Resource.Id.RelativeLayout30);
            btnAtm.Click += (sender, e) => {
                if (Activity.GetType() == typeof (LoginActivity)) {
                    ((LoginActivity)Activity).ShowContactScreen("atm");
                } else {
                    ((LogoutActivity)Activity).ShowContactScreen("atm");
                }
                HideMenu();
            };

            ImageView ivInfo = v.FindViewById<ImageView>(Resource.Id.RelativeLayout31);
            TextView tvInfo = v.FindViewById<TextView>(Resource.Id.RelativeLayout32);
            Button btnInfo = v.FindViewById<Button>(Resource.Id.RelativeLayout33);
            btnInfo.Click += (sender, e) => {
                if (Activity.GetType() == typeof (LoginActivity)) {
                    ((LoginActivity)Activity).ShowContactScreen("aboutUs");
                } else {
                    ((LogoutActivity)Activity).ShowContactScreen("aboutUs");
                }
                HideMenu();
            };

            // One XmlDocument is reused for all three links. Each LoadXml replaces its previous
            // content, and each link copies its url into its own local before the next load.
            var doc = new XmlDocument();
            string showBeforeLogin;
            string icon;
            string title;

            TextView tvCustomLink1 = v.FindViewById<TextView>(Resource.Id.RelativeLayout35);
            // An empty or whitespace setting skips all setup for that link, so the row keeps what
            // the layout file defines. Otherwise the string must be XML with a customlink root and
            // showbeforelogin, icon, title and url children. If any child is missing,
            // SelectSingleNode returns null and reading InnerText throws.
            if (!String.IsNullOrWhiteSpace(MobileBanking.Settings.Instance.CustomLink1)) {
                doc.LoadXml(MobileBanking.Settings.Instance.CustomLink1);
                showBeforeLogin = doc.SelectSingleNode("customlink/showbeforelogin").InnerText;
                icon = doc.SelectSingleNode("customlink/icon").InnerText;
                title = doc.SelectSingleNode("customlink/title").InnerText;
                string url1 = doc.SelectSingleNode("customlink/url").InnerText;

                RelativeLayout layout1 = v.FindViewById<RelativeLayout>(Resource.Id.customLinkRelativeLayout1);
                // Only the exact text "False" hides the row. "false" or "FALSE" leaves it visible,
                // which differs from Boolean.Parse used elsewhere.
                if (showBeforeLogin == "False") {
                    layout1.Visibility = ViewStates.Gone;
                }
                ImageView ivCustomLink1 = v.FindViewById<ImageView>(Resource.Id.RelativeLayout34);
                // The icon name is mapped to a drawable through GetIconResource.
                ivCustomLink1.SetImageResource(AndroidMobileBanking.GetIconResource(icon));

                tvCustomLink1.Text = title;

                Button btnCustomLink1 = v.FindViewById<Button>(Resource.Id.RelativeLayout36);
                // URLs that IsFriendlyDomain accepts open in a viewer without a prompt. Any other
                // URL shows the configured warning text and opens only after Yes.
                btnCustomLink1.Click += delegate {
                    if (AndroidMobileBanking.IsFriendlyDomain(url1)) {
                        Android.Net.Uri uri = Android.Net.Uri.Parse(url1);
                        Intent intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                        HideMenu();
                    } else {
                        // Uses Activity as the dialog context. No just closes the dialog and
                        // leaves the menu open.
                        new AlertDialog.Builder(Activity).SetTitle("External Link").SetMessage(MobileBanking.Settings.Instance.ExternalLinkWarningText).SetPositiveButton("Yes", (sender, args) => {
                            try {
                                Android.Net.Uri uri = Android.Net.Uri.Parse(url1);
                                Intent intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                                HideMenu();
                            } catch {
                                // A failure to parse or start the link shows a toast, and the menu
                                // stays open because HideMenu is skipped.
                                Toast.MakeText(Activity, "Error opening link.", ToastLength.Long).Show();
                            }
                        }).SetNegativeButton("No", (sender, args) => {

                        }).Show();
                    }
                };
            }

            TextView tvCustomLink2 = v.FindViewById<TextView>(Resource.Id.RelativeLayout38);
            // Same handling as the first custom link, using the second setting and its own layout
            // ids.
            if (!String.IsNullOrWhiteSpace(MobileBanking.Settings.Instance.CustomLink2)) {
                doc.LoadXml(MobileBanking.Settings.Instance.CustomLink2);
                showBeforeLogin = doc.SelectSingleNode("customlink/showbeforelogin").InnerText;
                icon = doc.SelectSingleNode("customlink/icon").InnerText;
                title = doc.SelectSingleNode("customlink/title").InnerText;
                string url2 = doc.SelectSingleNode("customlink/url").InnerText;

                RelativeLayout layout2 = v.FindViewById<RelativeLayout>(Resource.Id.customLinkRelativeLayout2);
                if (showBeforeLogin == "False") {
                    layout2.Visibility = ViewStates.Gone;
                }
                ImageView ivCustomLink2 = v.FindViewById<ImageView>(Resource.Id.RelativeLayout37);
                ivCustomLink2.SetImageResource(AndroidMobileBanking.GetIconResource(icon));

                tvCustomLink2.Text = title;

                Button btnCustomLink2 = v.FindViewById<Button>(Resource.Id.RelativeLayout39);
                btnCustomLink2.Click += delegate {
                    if (AndroidMobileBanking.IsFriendlyDomain(url2)) {
                        Android.Net.Uri uri = Android.Net.Uri.Parse(url2);
                        Intent intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                        HideMenu();
                    } else {
                        new AlertDialog.Builder(Activity).SetTitle("External Link").SetMessage(MobileBanking.Settings.Instance.ExternalLinkWarningText).SetPositiveButton("Yes", (sender, args) => {
                            try {
                                Android.Net.Uri uri = Android.Net.Uri.Parse(url2);
                                Intent intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                                HideMenu();
                            } catch {
                                Toast.MakeText(Activity, "Error opening link.", ToastLength.Long).Show();
                            }
                        }).SetNegativeButton("No", (sender, args) => {

                        }).Show();
                    }
                };
            }

            TextView tvCustomLink3 = v.FindViewById<TextView>(Resource.Id.RelativeLayout41);
            // Same handling as the first custom link, using the third setting and its own layout
            // ids.
            if (!String.IsNullOrWhiteSpace(MobileBanking.Settings.Instance.CustomLink3)) {
                doc.LoadXml(MobileBanking.Settings.Instance.CustomLink3);
                showBeforeLogin = doc.SelectSingleNode("customlink/showbeforelogin").InnerText;
                icon = doc.SelectSingleNode("customlink/icon").InnerText;
                title = doc.SelectSingleNode("customlink/title").InnerText;
                string url3 = doc.SelectSingleNode("customlink/url").InnerText;

                RelativeLayout layout3 = v.FindViewById<RelativeLayout>(Resource.Id.customLinkRelativeLayout3);
                if (showBeforeLogin == "False") {
                    layout3.Visibility = ViewStates.Gone;
                }
                ImageView ivCustomLink3 = v.FindViewById<ImageView>(Resource.Id.RelativeLayout40);
                ivCustomLink3.SetImageResource(AndroidMobileBanking.GetIconResource(icon));

                tvCustomLink3.Text = title;

                Button btnCustomLink3 = v.FindViewById<Button>(Resource.Id.RelativeLayout42);
                btnCustomLink3.Click += delegate {
                    if (AndroidMobileBanking.IsFriendlyDomain(url3)) {
                        Android.Net.Uri uri = Android.Net.Uri.Parse(url3);
                        Intent intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                        HideMenu();
                    } else {
                        new AlertDialog.Builder(Activity).SetTitle("External Link").SetMessage(MobileBanking.Settings.Instance.ExternalLinkWarningText).SetPositiveButton("Yes", (sender, args) => {
                            try {
                                Android.Net.Uri uri = Android.Net.Uri.Parse(url3);
                                Intent intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                                HideMenu();
                            } catch {
                                Toast.MakeText(Activity, "Error opening link.", ToastLength.Long).Show();
                            }
                        }).SetNegativeButton("No", (sender, args) => {

                        }).Show();
                    }
                };
            }


            // Light icons are used when MenuIconsLight is true or dark mode is on, matching the
            // dark background set earlier. All three custom-link titles are recoloured even when
            // their setting was empty.
            if (Boolean.Parse(MobileBanking.Settings.Instance.MenuIconsLight) || Colors.IsDarkMode) {
                Color lightColor = AndroidMobileBanking.ParseColor("#cbc9c9");
                Color dividerColor = AndroidMobileBanking.ParseColor("#fafafa");
                tvLogIn.SetTextColor(lightColor);
                tvLocations.SetTextColor(lightColor);
                tvPhone.SetTextColor(lightColor);
                tvMail.SetTextColor(lightColor);
                tvAtm.SetTextColor(lightColor);
                tvInfo.SetTextColor(lightColor);
                tvInfo.SetTextColor(lightColor);
                tvCustomLink1.SetTextColor(lightColor);
                tvCustomLink2.SetTextColor(lightColor);
                tvCustomLink3.SetTextColor(lightColor);

                ivLogIn.SetImageResource(Resource.Drawable.ic_lock_open_white_24dp);
                ivLocations.SetImageResource(Resource.Drawable.ic_pin_drop_white_24dp);
                ivPhone.SetImageResource(Resource.Drawable.ic_phone_white_24dp);
                ivMail.SetImageResource(Resource.Drawable.email);
                ivAtm.SetImageResource(Resource.Drawable.logo_without_text_white_weight);
                ivInfo.SetImageResource(Resource.Drawable.ic_info_white_24dp);
            } else {
                // Without light icons and outside dark mode, the text is dark grey and the icons
                // are black.
                Color darkColor = AndroidMobileBanking.ParseColor("#333333");
                Color dividerColor = AndroidMobileBanking.ParseColor("#000000");

                tvLogIn.SetTextColor(darkColor);
                tvLocations.SetTextColor(darkColor);
                tvPhone.SetTextColor(darkColor);
                tvMail.SetTextColor(darkColor);
                tvAtm.SetTextColor(darkColor);
                tvInfo.SetTextColor(darkColor);
                tvInfo.SetTextColor(darkColor);
                tvCustomLink1.SetTextColor(darkColor);
                tvCustomLink2.SetTextColor(darkColor);
                tvCustomLink3.SetTextColor(darkColor);

                ivLogIn.SetImageResource(Resource.Drawable.ic_lock_open_black_24dp);
                ivLocations.SetImageResource(Resource.Drawable.ic_pin_drop_black_24dp);
                ivPhone.SetImageResource(Resource.Drawable.ic_phone_black_24dp);
                ivMail.SetImageResource(Resource.Drawable.email_black);
                ivAtm.SetImageResource(Resource.Drawable.logo_without_text_black_weight);
                ivInfo.SetImageResource(Resource.Drawable.ic_info_black_24dp);
            }


            return v;
        }
    }
}
