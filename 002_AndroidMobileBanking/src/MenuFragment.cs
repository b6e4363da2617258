/*
 * Builds the side navigation menu for the logged-in screen. It inflates the menu layout and
 * colours it from Settings and dark mode. It hides feature rows the user has no permission for,
 * and wires each row's button to the two callbacks supplied at construction. Screens are never
 * switched here: a row click passes a MenuFragmentType to ShowFragment and usually then calls
 * HideMenu, while up to three configurable custom links open URLs through a view intent.
 * OnCreateView must store the inflated view in mainView before ShowFragmentAsSelected runs,
 * because that method and UnselectAll find every row through it. The host activity is cast to
 * LoggedInActivity, whose currentFragmentType decides the highlighted row and whose alertDialog
 * field receives each dialog shown here.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using DataAccess;
using System;
using System.Xml;
using AndroidMobileBanking;
using AndroidX.Fragment.App;
using Android.Net;
using Utilities = AndroidMobileBanking.AndroidMobileBanking;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Both constructor callbacks are invoked from click handlers without a null check, so a null
    /// callback makes the matching click throw NullReferenceException.
    /// </summary>
    public class MenuFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Root of the inflated menu layout; it is null until OnCreateView assigns it, so
        /// ShowFragmentAsSelected and UnselectAll only work after that point.
        /// </summary>
        View mainView { get; set; }
        /// <summary>
        /// HideMenu and ShowFragment are the only way this menu affects the rest of the app; the
        /// host supplies both and decides what they do.
        /// </summary>
        Action HideMenu { get; set; }
        Action<MenuFragmentTypes.MenuFragmentType> ShowFragment { get; set; }
        /// <summary>
        /// Background for the highlighted row, read from Settings when the instance is created;
        /// ShowFragmentAsSelected overwrites it with a fixed grey whenever dark mode is on, and the
        /// field keeps that value for the rest of this instance's life.
        /// </summary>
        Color selectedItemColor = Utilities.ParseColor(Settings.Instance.MenuItemSelectedColor);
        /// <summary>
        /// Only stores the callbacks; all view work waits until OnCreateView.
        /// </summary>
        public MenuFragment(Action hide, Action<MenuFragmentTypes.MenuFragmentType> show)
        {
            HideMenu = hide;
            ShowFragment = show;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Fills the menu in a fixed order: background and header, permission-filtered feature
        /// rows, the three custom links and their divider, Settings/About/Logout, label colours,
        /// then the highlight of the current screen.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            // A failed first inflate is retried exactly once after a forced garbage collection; if
            // the retry also throws, the exception leaves OnCreateView.
            try
            {
                // Passing false for attachToRoot returns the layout unattached, leaving the
                // fragment machinery to add it to container.
                view = inflater.Inflate(Resource.Layout.menu_fragment_layout, container, false);
            }
            catch (Exception)
            {
                GC.Collect();
                view = inflater.Inflate(Resource.Layout.menu_fragment_layout, container, false);
            }//Bug in android "Failed to allocate a 13932716 byte allocation". Likely error when creating backgroundlayout

            // Dark mode overrides the configured menu background with a fixed dark colour instead
            // of Settings.MenuBackgroundColor.
            if (Colors.IsDarkMode)
            {
                view.SetBackgroundColor(Utilities.ParseColor("#2d2e2d"));
            }
            else
            {
                view.SetBackgroundColor(Utilities.ParseColor(Settings.Instance.MenuBackgroundColor));
            }
            // Must be set before the first ShowFragmentAsSelected call below, which reaches every
            // row through mainView.
            mainView = view;
            var menuImage = view.FindViewById<ImageView>(Resource.Id.menuImage);
            // Any failure while decoding or applying the logo is logged and swallowed, so the
            // image view keeps whatever the layout gave it; the header background colour below is
            // applied either way.
            try
            {
                Bitmap bitmap = Utilities.StringToBitmap(Settings.Instance.BankLogoMenu);
                BitmapDrawable thumbnail = new BitmapDrawable(Resources, bitmap);
                menuImage.SetImageDrawable(thumbnail);
            }
            catch (Exception e)
            {
                TransactionManager.LogException(e);
            }
            // The logo area uses the header colour, not the menu background, so it keeps that
            // colour in both light and dark mode.
            menuImage.SetBackgroundColor(Utilities.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var backbutton = view.FindViewById<ImageButton>(Resource.Id.backbutton);
            // The back button only hides the menu; it never asks for a different screen.
            backbutton.Click += (a, c) => { HideMenu(); };
            // bool.Parse accepts only True or False, case-insensitive and with surrounding
            // whitespace allowed; any other value, or null, throws and aborts view creation.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backbutton.SetImageResource(Resource.Drawable.ic_arrow_back_light);
            }
            else
            {
                backbutton.SetImageResource(Resource.Drawable.ic_arrow_back_dark);
            }
            // Highlights the row for the activity's current screen; the cast throws
            // InvalidCastException if the hosting activity is not a LoggedInActivity.
            ShowFragmentAsSelected(((LoggedInActivity)Activity).currentFragmentType);
            TextView labelShortcuts = view.FindViewById<TextView>(Resource.Id.labelShortcuts);
            Button btnShortcuts = view.FindViewById<Button>(Resource.Id.btnShortcuts);
            // Shortcuts has no permission check, so this method never hides its row.
            btnShortcuts.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts); HideMenu(); };

            // Each feature row below follows one pattern: its button sends a MenuFragmentType to
            // ShowFragment and then calls HideMenu, and the whole row is set to Gone when the
            // matching Permissions check returns false. A hidden row keeps its handler but cannot
            // be tapped.
            RelativeLayout layoutAccounts = view.FindViewById<RelativeLayout>(Resource.Id.layoutAccounts);
            TextView labelAccounts = view.FindViewById<TextView>(Resource.Id.labelAccounts);
            Button btnAccounts = view.FindViewById<Button>(Resource.Id.btnAccounts);
            btnAccounts.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Accounts); HideMenu(); };
            // A row left visible here keeps the layout's visibility; this method only ever hides
            // rows, it never makes them visible.
            if (!Permissions.HasAccountPermission())
            {
                layoutAccounts.Visibility = ViewStates.Gone;
            }
            RelativeLayout layoutTransfers = view.FindViewById<RelativeLayout>(Resource.Id.layoutTransfers);
            TextView labelTransfers = view.FindViewById<TextView>(Resource.Id.labelTransfers);
            Button btnTransfers = view.FindViewById<Button>(Resource.Id.btnTransfers);
            btnTransfers.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Transfers); HideMenu(); };
            if (!Permissions.HasTransferPermission())
            {
                layoutTransfers.Visibility = ViewStates.Gone;
            }

            RelativeLayout layoutDeposits = view.FindViewById<RelativeLayout>(Resource.Id.layoutDeposits);
            TextView labelDeposits = view.FindViewById<TextView>(Resource.Id.labelDeposits);
            Button btnDeposits = view.FindViewById<Button>(Resource.Id.btnDeposits);
            btnDeposits.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Deposits); HideMenu(); };
            if (!Permissions.HasDepositPermission())
            {
                layoutDeposits.Visibility = ViewStates.Gone;
            }
            RelativeLayout layoutBillPay = view.FindViewById<RelativeLayout>(Resource.Id.layoutBillPay);
            TextView labelBillPay = view.FindViewById<TextView>(Resource.Id.labelBillPay);
            Button btnBillPay = view.FindViewById<Button>(Resource.Id.btnBillPay);
            // This handler calls only ShowFragment; HideMenu is not called here.
            btnBillPay.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.BillPay); };
            if (!Permissions.HasBillPayPermission())
            {
                layoutBillPay.Visibility = ViewStates.Gone;
            }
            RelativeLayout layoutCardControl = view.FindViewById<RelativeLayout>(Resource.Id.layoutCardControl);
            TextView labelCardControl = view.FindViewById<TextView>(Resource.Id.labelCardControl);
            Button btnCardControl = view.FindViewById<Button>(Resource.Id.btnCardControl);
            btnCardControl.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.CardControl); HideMenu(); };
            if (!Permissions.HasCardControlPermission())
            {
                layoutCardControl.Visibility = ViewStates.Gone;
            }

            RelativeLayout layoutDocuments = view.FindViewById<RelativeLayout>(Resource.Id.layoutDocuments);
            TextView labelDocuments = view.FindViewById<TextView>(Resource.Id.labelDocuments);
            Button btnDocuments = view.FindViewById<Button>(Resource.Id.btnDocuments);
            btnDocuments.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Documents); HideMenu(); };
            if (!Permissions.HasDocumentsPermission())
            {
                layoutDocuments.Visibility = ViewStates.Gone;
            }

            RelativeLayout layoutMoneyDesktop = view.FindViewById<RelativeLayout>(Resource.Id.layoutMoneyDesktop);
            TextView labelMoneyDesktop = view.FindViewById<TextView>(Resource.Id.labelMoneyDesktop);
            // The caption comes from TransactionManager.SessionData when the view is created
            // rather than from the layout text.
            labelMoneyDesktop.Text = TransactionManager.SessionData.MoneyDesktopDisplayName;
            Button btnMoneyDesktop = view.FindViewById<Button>(Resource.Id.btnMoneyDesktop);
            
            btnMoneyDesktop.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.MoneyDesktop); HideMenu(); };
            if (!Permissions.HasMoneyDeskopPermission())
            {
                layoutMoneyDesktop.Visibility = ViewStates.Gone;
            }

            RelativeLayout layoutP2p = view.FindViewById<RelativeLayout>(Resource.Id.layoutP2p);
            TextView labelP2p = view.FindViewById<TextView>(Resource.Id.labelP2p);
            // Like the MoneyDesktop row, the P2p caption is read from session data at view
            // creation.
            labelP2p.Text = TransactionManager.SessionData.P2PDisplayName;
            Button btnP2p = view.FindViewById<Button>(Resource.Id.btnP2p);
            btnP2p.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.P2p); HideMenu(); };
            if (!Permissions.HasP2PPermission())
            {
                layoutP2p.Visibility = ViewStates.Gone;
            }
            RelativeLayout layoutMessages = view.FindViewById<RelativeLayout>(Resource.Id.layoutMessages);
            TextView labelMessages = view.FindViewById<TextView>(Resource.Id.labelMessages);
            Button btnMessages = view.FindViewById<Button>(Resource.Id.btnMessages);
            btnMessages.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Messages); HideMenu(); };
            if (!Permissions.HasMessagesPermission())
            {
                layoutMessages.Visibility = ViewStates.Gone;
            }

            RelativeLayout layoutEalerts = view.FindViewById<RelativeLayout>(Resource.Id.layoutEalerts);
            TextView labelEalerts = view.FindViewById<TextView>(Resource.Id.labelEalerts);
            Button btnEalerts = view.FindViewById<Button>(Resource.Id.btnEalerts);
            // The eAlerts row is laid out as layoutEalerts; its icon view is imageEbills, which
            // ShowFragmentAsSelected and UnselectAll use as well.
            btnEalerts.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.eAlerts); HideMenu(); };
            if (!Permissions.HaseAlertsPermission())
            {
                layoutEalerts.Visibility = ViewStates.Gone;
            }
            RelativeLayout layoutAuthorize = view.FindViewById<RelativeLayout>(Resource.Id.layoutAuthorize);
            TextView labelAuthorize = view.FindViewById<TextView>(Resource.Id.labelAuthorize);
            Button btnAuthorize = view.FindViewById<Button>(Resource.Id.btnAuthorize);
            btnAuthorize.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Authorize); HideMenu(); };
            if (!Permissions.HasAuthorizePermission())
            {
                layoutAuthorize.Visibility = ViewStates.Gone;
            }
            RelativeLayout layoutUserAdmin = view.FindViewById<RelativeLayout>(Resource.Id.layoutUserAdmin);
            TextView labelUserAdmin = view.FindViewById<TextView>(Resource.Id.labelUserAdmin);
            Button btnUserAdmin = view.FindViewById<Button>(Resource.Id.btnUserAdmin);
            btnUserAdmin.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.UserAdmin); HideMenu(); };
            if (!Permissions.HasUserAdministrationPermission())
            {
                layoutUserAdmin.Visibility = ViewStates.Gone;
            }


            // Custom link 1 is read from an XML string in Settings whose customlink element holds
            // showafterlogin, icon, title and url children. The four reads run in that order, so
            // when LoadXml fails or a node is missing, the remaining values keep their empty
            // defaults. A missing node makes SelectSingleNode return null and InnerText throw. The
            // error is only logged.
            XmlDocument xmlCustomLink1 = new XmlDocument();
            string showAfterLoginCustomLink = "";
            string customIconImagePath = "";
            string customMenuNameCustomLink = "";
            string customURLLink1 = "";
            try
            {
                // Example: XML holding showafterlogin and icon but no title node throws at the
                // title read, so title and url both stay empty while the icon name is kept.
                xmlCustomLink1.LoadXml(Settings.Instance.CustomLink1);
                showAfterLoginCustomLink = xmlCustomLink1.SelectSingleNode("customlink/showafterlogin").InnerText;
                customIconImagePath = xmlCustomLink1.SelectSingleNode("customlink/icon").InnerText;
                customMenuNameCustomLink = xmlCustomLink1.SelectSingleNode("customlink/title").InnerText;
                customURLLink1 = xmlCustomLink1.SelectSingleNode("customlink/url").InnerText;
            }
            catch (Exception e)
            {
                TransactionManager.LogException(e);
            }

            RelativeLayout layoutCustomLink1 = view.FindViewById<RelativeLayout>(Resource.Id.layoutCustomLink1);
            // The row is hidden only when the text equals "False" exactly, ordinal and
            // case-sensitive; an empty value after a parse failure, or "false" in lower case,
            // leaves the row visible.
            if (showAfterLoginCustomLink == "False") 
            {
                layoutCustomLink1.Visibility = ViewStates.Gone;
            }
            ImageView customImageView1 = view.FindViewById<ImageView>(Resource.Id.customImageICON1);
            // The icon name is passed on even when it stayed empty; mapping it to a drawable id is
            // left to GetIconResource.
            customImageView1.SetImageResource(Utilities.GetIconResource(customIconImagePath));
            TextView customText1 = view.FindViewById<TextView>(Resource.Id.customTextICON1);
            customText1.Text = customMenuNameCustomLink;
            Button btnCustomLink1 = view.FindViewById<Button>(Resource.Id.btnCustom1);
            // The handler captures customURLLink1, which is only assigned in the parsing block
            // above, so a click always uses the parsed URL, or an empty string if parsing never
            // reached it. A URL accepted by IsFriendlyDomain opens at once; any other first shows
            // a Yes/No dialog with the configured warning text.
            btnCustomLink1.Click += delegate(object a, EventArgs c)
            {
                if (Utilities.IsFriendlyDomain(customURLLink1))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(customURLLink1);
                    // ActionView with the parsed Uri lets Android choose the app that opens the
                    // link.
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                    HideMenu();
                }
                else
                {
                    ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetTitle("External Link")
                        .SetMessage(Settings.Instance.ExternalLinkWarningText)
                        .SetPositiveButton("Yes", (e, v) =>
                        {
                            // In the confirmed path, a failure to start the activity becomes a
                            // long toast, and the menu stays open because HideMenu is skipped.
                            try
                            {
                                Android.Net.Uri uri = Android.Net.Uri.Parse(customURLLink1);
                                Intent intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                                HideMenu();
                            }
                            catch
                            {
                                Toast.MakeText(Activity, "Error opening link.", ToastLength.Long).Show();
                            }
                        })
                        .SetNegativeButton("No", (by, cb) => { }).Show();
                }
            };

            // Link 2 gets its own URL variable because its click handler captures it. The shared
            // showafterlogin, icon and title variables are reset instead, since they are read only
            // synchronously here. Without the reset, a link 2 XML that fails to parse would
            // inherit link 1's visibility flag, icon and caption.
            string customURLLink2 = "";
            XmlDocument xmlCustomLink2 = new XmlDocument();
            showAfterLoginCustomLink = "";
            customIconImagePath = "";
            customMenuNameCustomLink = "";
            try
            {
                xmlCustomLink2.LoadXml(Settings.Instance.CustomLink2);
                showAfterLoginCustomLink = xmlCustomLink2.SelectSingleNode("customlink/showafterlogin").InnerText;
                customIconImagePath = xmlCustomLink2.SelectSingleNode("customlink/icon").InnerText;
                customMenuNameCustomLink = xmlCustomLink2.SelectSingleNode("customlink/title").InnerText;
                customURLLink2 = xmlCustomLink2.SelectSingleNode("customlink/url").InnerText;
            }
            catch (Exception e)
            {
                TransactionManager.LogException(e);
            }
            RelativeLayout layoutCustomLink2 = view.FindViewById<RelativeLayout>(Resource.Id.layoutCustomLink2);
            if (showAfterLoginCustomLink == "False")
            {
                layoutCustomLink2.Visibility = ViewStates.Gone;
            }
            ImageView customImageView2 = view.FindViewById<ImageView>(Resource.Id.customImageICON2);
            customImageView2.SetImageResource(Utilities.GetIconResource(customIconImagePath));
            TextView customText2 = view.FindViewById<TextView>(Resource.Id.customTextICON2);
            customText2.Text = customMenuNameCustomLink;
            Button btnCustomLink2 = view.FindViewById<Button>(Resource.Id.btnCustom2);
            // Same behaviour as link 1's handler, but bound to customURLLink2.
            btnCustomLink2.Click += delegate (object a, EventArgs c)
            {
                if (Utilities.IsFriendlyDomain(customURLLink2))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(customURLLink2);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                    HideMenu();
                }
                else
                {
                    ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetTitle("External Link")
                        .SetMessage(Settings.Instance.ExternalLinkWarningText)
                        .SetPositiveButton("Yes", (e, v) =>
                        {
                            try
                            {
                                Android.Net.Uri uri = Android.Net.Uri.Parse(customURLLink2);
                                Intent intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                                HideMenu();
                            }
                            catch
                            {
                                Toast.MakeText(Activity, "Error opening link.", ToastLength.Long).Show();
                            }
                        })
                        .SetNegativeButton("No", (by, cb) => { }).Show();
                }
            };

            // Link 3 repeats the same parse, visibility, icon and click steps with its own
            // settings string and URL variable; the shared variables are reset again for the same
            // reason as for link 2.
            string customURLLink3 = "";
            XmlDocument xmlCustomLink3 = new XmlDocument();
            showAfterLoginCustomLink = "";
            customIconImagePath = "";
            customMenuNameCustomLink = "";
            try
            {
                xmlCustomLink3.LoadXml(Settings.Instance.CustomLink3);
                showAfterLoginCustomLink = xmlCustomLink3.SelectSingleNode("customlink/showafterlogin").InnerText;
                customIconImagePath = xmlCustomLink3.SelectSingleNode("customlink/icon").InnerText;
                customMenuNameCustomLink = xmlCustomLink3.SelectSingleNode("customlink/title").InnerText;
                customURLLink3 = xmlCustomLink3.SelectSingleNode("customlink/url").InnerText;
            }
            catch (Exception e)
            {
                TransactionManager.LogException(e);
            }
            RelativeLayout layoutCustomLink3 = view.FindViewById<RelativeLayout>(Resource.Id.layoutCustomLink3);
            if (showAfterLoginCustomLink == "False")
            {
                layoutCustomLink3.Visibility = ViewStates.Gone;
            }
            ImageView customImageView3 = view.FindViewById<ImageView>(Resource.Id.customImageICON3);
            customImageView3.SetImageResource(Utilities.GetIconResource(customIconImagePath));
            TextView customText3 = view.FindViewById<TextView>(Resource.Id.customTextICON3);
            customText3.Text = customMenuNameCustomLink;
            Button btnCustomLink3 = view.FindViewById<Button>(Resource.Id.btnCustom3);
            // Same behaviour as link 1's handler, but bound to customURLLink3.
            btnCustomLink3.Click += delegate (object a, EventArgs c)
            {
                if (Utilities.IsFriendlyDomain(customURLLink3))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(customURLLink3);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                    HideMenu();
                }
                else
                {
                    ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetTitle("External Link")
                        .SetMessage(Settings.Instance.ExternalLinkWarningText)
                        .SetPositiveButton("Yes", (e, v) =>
                        {
                            try
                            {
                                Android.Net.Uri uri = Android.Net.Uri.Parse(customURLLink3);
                                Intent intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                                HideMenu();
                            }
                            catch
                            {
                                Toast.MakeText(Activity, "Error opening link.", ToastLength.Long).Show();
                            }
                        })
                        .SetNegativeButton("No", (by, cb) => { }).Show();
                }
            };

            // The divider above the custom links is hidden only when all three custom rows ended
            // up Gone; a single visible link keeps it.
            if (layoutCustomLink1.Visibility == ViewStates.Gone &&
                layoutCustomLink2.Visibility == ViewStates.Gone && 
                layoutCustomLink3.Visibility == ViewStates.Gone)
            {
                view.FindViewById<ImageView>(Resource.Id.imageLinksDivider).Visibility = ViewStates.Gone;
            }

            TextView labelSettings = view.FindViewById<TextView>(Resource.Id.labelSettings);
            Button btnSettings = view.FindViewById<Button>(Resource.Id.btnSettings);
            // Settings and About Us have no permission check; like the feature rows, they request
            // their screen and then hide the menu.
            btnSettings.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.Settings); HideMenu(); };
            TextView labelAboutUs = view.FindViewById<TextView>(Resource.Id.labelAboutUs);
            Button btnAboutUs = view.FindViewById<Button>(Resource.Id.btnAboutUs);
            btnAboutUs.Click += (a, c) => { ShowFragment(MenuFragmentTypes.MenuFragmentType.AboutUs); HideMenu(); };

            TextView labelLogout = view.FindViewById<TextView>(Resource.Id.labelLogout);
            Button btnLogout = view.FindViewById<Button>(Resource.Id.btnLogout);
            // Logout asks for confirmation through a dialog stored on the host activity; only the
            // Yes button acts, and No just closes the dialog.
            btnLogout.Click += (a, c) =>
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetMessage("Are you sure you want to logout?")
                .SetPositiveButton("Yes", (e, p) =>
                {
                    // Ends the session through TransactionManager first, then starts
                    // LogoutActivity and finishes the host activity so it is removed from the
                    // activity stack.
                    TransactionManager.Logoff();
                    Intent i = new Intent(Activity, typeof(LogoutActivity));
                    Activity.StartActivity(i);
                    Activity.Finish();
                })
                .SetNegativeButton("No", (s, v) => { }).Show();
            };

            // Light menu icons or dark mode select the light text palette; only dark icons in
            // light mode use the dark palette. Every label, including the three custom link
            // captions, receives the same colour, so a new row's label must be added to both
            // branches.
            if (bool.Parse(Settings.Instance.MenuIconsLight) || Colors.IsDarkMode)
            {
                var colorlabelLight = Utilities.ParseColor("#cbc9c9");
                var colorlabelItemLight = Utilities.ParseColor("#fafafa");
                labelShortcuts.SetTextColor(colorlabelLight);
                labelAccounts.SetTextColor(colorlabelLight);
                labelTransfers.SetTextColor(colorlabelLight);
                labelDeposits.SetTextColor(colorlabelLight);
                labelBillPay.SetTextColor(colorlabelLight);
                labelCardControl.SetTextColor(colorlabelLight);
                labelDocuments.SetTextColor(colorlabelLight);
                labelMoneyDesktop.SetTextColor(colorlabelLight);
                labelP2p.SetTextColor(colorlabelLight);
                labelMessages.SetTextColor(colorlabelLight);
                labelEalerts.SetTextColor(colorlabelLight);
                labelAuthorize.SetTextColor(colorlabelLight);
                labelUserAdmin.SetTextColor(colorlabelLight);
                customText1.SetTextColor(colorlabelLight);
                customText2.SetTextColor(colorlabelLight);
                customText3.SetTextColor(colorlabelLight);
                labelSettings.SetTextColor(colorlabelLight);
                labelAboutUs.SetTextColor(colorlabelLight);
                labelLogout.SetTextColor(colorlabelLight);
            }
            else
            {
                var colorlabelLight = Utilities.ParseColor("#333333");
                var colorlabelItemLight = Utilities.ParseColor("#000000");
                labelShortcuts.SetTextColor(colorlabelLight);
                labelAccounts.SetTextColor(colorlabelLight);
                labelTransfers.SetTextColor(colorlabelLight);
                labelDeposits.SetTextColor(colorlabelLight);
                labelBillPay.SetTextColor(colorlabelLight);
                labelCardControl.SetTextColor(colorlabelLight);
                labelDocuments.SetTextColor(colorlabelLight);
                labelMoneyDesktop.SetTextColor(colorlabelLight);
                labelP2p.SetTextColor(colorlabelLight);
                labelMessages.SetTextColor(colorlabelLight);
                labelEalerts.SetTextColor(colorlabelLight);
                labelAuthorize.SetTextColor(colorlabelLight);
                labelUserAdmin.SetTextColor(colorlabelLight);
                customText1.SetTextColor(colorlabelLight);
                customText2.SetTextColor(colorlabelLight);
                customText3.SetTextColor(colorlabelLight);
                labelSettings.SetTextColor(colorlabelLight);
                labelAboutUs.SetTextColor(colorlabelLight);
                labelLogout.SetTextColor(colorlabelLight);
            }
            // Runs the highlight again now that all rows and colours are in place; because
            // ShowFragmentAsSelected always resets every row first, repeating it gives the same
            // result.
            ShowFragmentAsSelected(((LoggedInActivity)Activity).currentFragmentType);
            return view;
        }

        /// <summary>
        /// Highlights one row: it resets all rows through UnselectAll, then gives the row for type
        /// the selected background and its _selected icon. A type without a case below leaves every
        /// row unselected. The method is public and reads mainView, so calling it before
        /// OnCreateView has run throws NullReferenceException inside UnselectAll.
        /// </summary>
        public void ShowFragmentAsSelected(MenuFragmentTypes.MenuFragmentType type)
        {
           
            // Dark mode swaps in a fixed grey highlight before any row is painted; otherwise the
            // colour read at construction is used.
            if (Colors.IsDarkMode)
            {
                 selectedItemColor = Utilities.ParseColor("#4b4b4b");
            }
           

            UnselectAll(mainView);


            // The case chosen here sets the row's selected icon after UnselectAll has run, so it
            // replaces whichever default icon UnselectAll left for that row.
            switch (type)
            {
                case MenuFragmentTypes.MenuFragmentType.Shortcuts:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutShortcuts).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageShortcuts).SetImageResource(Resource.Drawable.ic_star_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Accounts:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutAccounts).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageAccounts).SetImageResource(Resource.Drawable.ic_accounts_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Transfers:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutTransfers).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageTransfers).SetImageResource(Resource.Drawable.ic_transfer_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Deposits:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutDeposits).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageDeposits).SetImageResource(Resource.Drawable.ic_deposit_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.BillPay:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutBillPay).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageBillPay).SetImageResource(Resource.Drawable.ic_billpay_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.CardControl:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutCardControl).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageCardControl).SetImageResource(Resource.Drawable.ic_cardcontrol_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Documents:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutDocuments).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageDocuments).SetImageResource(Resource.Drawable.ic_documents_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.MoneyDesktop:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutMoneyDesktop).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageMoneyDesktop).SetImageResource(Resource.Drawable.ic_money_desktop_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.P2p:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutP2p).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageP2p).SetImageResource(Resource.Drawable.ic_p2p_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Messages:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutMessages).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageMessages).SetImageResource(Resource.Drawable.ic_messages_page_selected);
                    break;
                // eAlerts pairs layoutEalerts with the imageEbills view, matching the pairing in
                // UnselectAll.
                case MenuFragmentTypes.MenuFragmentType.eAlerts:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutEalerts).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageEbills).SetImageResource(Resource.Drawable.ic_alerts_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Authorize:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutAuthorize).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageAuthorize).SetImageResource(Resource.Drawable.ic_authorize_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.UserAdmin:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutUserAdmin).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageUserAdmin).SetImageResource(Resource.Drawable.ic_useradmin_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.Settings:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutSettings).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageSettings).SetImageResource(Resource.Drawable.ic_settings_page_selected);
                    break;
                case MenuFragmentTypes.MenuFragmentType.AboutUs:
                    mainView.FindViewById<RelativeLayout>(Resource.Id.layoutAboutUs).SetBackgroundColor(selectedItemColor);
                    mainView.FindViewById<ImageView>(Resource.Id.imageAboutUs).SetImageResource(Resource.Drawable.ic_about_page_selected);
                    break;
            }
        }

        /// <summary>
        /// Returns every row to a transparent background and its plain icon. In the dark-icon,
        /// light-mode case it then swaps every icon for its _selected_dark drawable.
        /// ShowFragmentAsSelected depends on this running first, so that only one row ends up
        /// highlighted.
        /// </summary>
        public void UnselectAll(View vw)
        {
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutShortcuts).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageShortcuts).SetImageResource(Resource.Drawable.ic_star_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutAccounts).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageAccounts).SetImageResource(Resource.Drawable.ic_accounts_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutTransfers).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageTransfers).SetImageResource(Resource.Drawable.ic_transfer_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutDeposits).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageDeposits).SetImageResource(Resource.Drawable.ic_deposit_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutBillPay).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageBillPay).SetImageResource(Resource.Drawable.ic_billpay_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutCardControl).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageCardControl).SetImageResource(Resource.Drawable.ic_cardcontrol_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutDocuments).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageDocuments).SetImageResource(Resource.Drawable.ic_documents_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutMoneyDesktop).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageMoneyDesktop).SetImageResource(Resource.Drawable.ic_money_desktop_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutP2p).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageP2p).SetImageResource(Resource.Drawable.ic_p2p_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutMessages).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageMessages).SetImageResource(Resource.Drawable.ic_messages_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutEalerts).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageEbills).SetImageResource(Resource.Drawable.ic_alerts_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutAuthorize).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageAuthorize).SetImageResource(Resource.Drawable.ic_authorize_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutUserAdmin).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageUserAdmin).SetImageResource(Resource.Drawable.ic_useradmin_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutSettings).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageSettings).SetImageResource(Resource.Drawable.ic_settings_page);
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutAboutUs).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageAboutUs).SetImageResource(Resource.Drawable.ic_about_page);
            // Logout is reset like the other rows, but ShowFragmentAsSelected has no Logout case,
            // so its row is never highlighted.
            vw.FindViewById<RelativeLayout>(Resource.Id.layoutLogout).SetBackgroundColor(Color.Transparent);
            vw.FindViewById<ImageView>(Resource.Id.imageLogout).SetImageResource(Resource.Drawable.ic_logout_page);
            
     

            // The dark drawables are used only when MenuIconsLight parses to false and dark mode
            // is off, the same condition that gives labels the dark palette in OnCreateView.
            // bool.Parse throws here too on any value other than True or False.
            if (!bool.Parse(Settings.Instance.MenuIconsLight) && !Colors.IsDarkMode)
            {
                vw.FindViewById<ImageView>(Resource.Id.imageShortcuts).SetImageResource(Resource.Drawable.ic_star_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageAccounts).SetImageResource(Resource.Drawable.ic_accounts_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageTransfers).SetImageResource(Resource.Drawable.ic_transfer_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageDeposits).SetImageResource(Resource.Drawable.ic_deposit_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageBillPay).SetImageResource(Resource.Drawable.ic_billpay_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageCardControl).SetImageResource(Resource.Drawable.ic_cardcontrol_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageDocuments).SetImageResource(Resource.Drawable.ic_documents_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageMoneyDesktop).SetImageResource(Resource.Drawable.ic_money_desktop_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageP2p).SetImageResource(Resource.Drawable.ic_p2p_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageMessages).SetImageResource(Resource.Drawable.ic_messages_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageEbills).SetImageResource(Resource.Drawable.ic_alerts_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageAuthorize).SetImageResource(Resource.Drawable.ic_authorize_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageUserAdmin).SetImageResource(Resource.Drawable.ic_useradmin_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageSettings).SetImageResource(Resource.Drawable.ic_settings_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageAboutUs).SetImageResource(Resource.Drawable.ic_about_page_selected_dark);
                vw.FindViewById<ImageView>(Resource.Id.imageLogout).SetImageResource(Resource.Drawable.ic_logout_page_selected_dark);
            }
        }
    }


}
