/*
 * Builds the About Us screen. It inflates the layout, paints the screen and top bar with theme
 * colors, and wires the menu button to the host activity's menu. It then shows the bank logo
 * decoded from the shortcut logo setting and adds the FDIC image to its container.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;

namespace AndroidMobileBanking
{
    public class AboutUsFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            View view = inflater.Inflate(Resource.Layout.fragmentAboutUs, container, false);

            RelativeLayout rl_fdic = view.FindViewById<RelativeLayout>(Resource.Id.rl_fdic);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            RelativeLayout rl_title = view.FindViewById<RelativeLayout>(Resource.Id.rlTopBar);
            rl_title.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            ImageButton ib_menu = view.FindViewById<ImageButton>(Resource.Id.btn_menu);
            // The cast requires the host to be a LoggedInActivity; any other host throws when the
            // button is tapped.
            ib_menu.Click += (a, c) =>
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };

            // bool.Parse accepts only true or false text, in any case, and SaveSettings writes
            // this value with ToString, which gives True or False. When header icons are not
            // light, the layout's menu icon is replaced by the menu drawable.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                ib_menu.SetImageResource(Resource.Drawable.menu);
            }

            ImageView iv_logo = view.FindViewById<ImageView>(Resource.Id.iv_about_us_logo);

            Android.Graphics.Bitmap image = AndroidMobileBanking.StringToBitmap(Settings.Instance.BanklogoShortcuts);
            Android.Graphics.Drawables.BitmapDrawable bitmapDrawable = new Android.Graphics.Drawables.BitmapDrawable(Resources, image);
            iv_logo.SetImageDrawable(bitmapDrawable);

            // When the FDIC location is top, in any letter case, lightness follows the header icon
            // setting; any other location follows dark mode.
            var isLight = Settings.Instance.FDICImageLocation.ToLower() == "top" ? bool.Parse(Settings.Instance.HeaderIconsLight) : Colors.IsDarkMode;
            AndroidMobileBanking.AddFDICImage(Activity, rl_fdic, null, isLight);

            return view;
        }
    }
}
