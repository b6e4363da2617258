/*
 * Shows the deposit help text with a switch that edits the HideDepositHelp setting. The setting is
 * stored as a "True"/"False" string and the switch shows its inverse, so the switch is on while
 * help is shown. Tapping OK writes the switch state back and then calls GoBack, which the host
 * must set before the button is tapped.
 */
using System;

using AndroidX.Fragment.App;

using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidMobileBanking;

namespace AndroidMobileBanking
{
    public class DepositsHelpFragment : Fragment
    {
        public Action GoBack { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.deposits_help, container, false);
            view.FindViewById<RelativeLayout>(Resource.Id.deposits_help_body).SetBackgroundColor(Colors.CellBackgroundColor);

            view.FindViewById<TextView>(Resource.Id.deposits_help_text).SetTextColor(Colors.BlackWhiteTextColor);
            var helpSwitch = view.FindViewById<Switch>(Resource.Id.help_toggle_switch);
            // bool.Parse throws unless the stored string is "True" or "False" (case is ignored). A
            // stored "False", meaning help is not hidden, gives a checked switch.
            helpSwitch.Checked = !bool.Parse(Settings.Instance.HideDepositHelp);

            var settingTextView = view.FindViewById<TextView>(Resource.Id.help_toggle_text);
            settingTextView.SetTextColor(Colors.AccountCellTextColor);
            var divider = view.FindViewById<View>(Resource.Id.deposits_divider);
            // The three views are made Invisible rather than Gone, so they still take up their
            // space in the layout.
            if (Permissions.HideMobileDepositSwitch())
            {
                helpSwitch.Visibility = ViewStates.Invisible;
                settingTextView.Visibility = ViewStates.Invisible;
                divider.Visibility = ViewStates.Invisible;
            }

            var okButton = view.FindViewById<Button>(Resource.Id.ok_button);
            okButton.Click += delegate
            {
                // The setting is saved only here, so leaving the screen any other way keeps the
                // old value.
                Settings.Instance.HideDepositHelp = (!helpSwitch.Checked).ToString();
                GoBack();
            };

            // This is the same view as the one colored above, so this color replaces that one.
            TextView textView = view.FindViewById<TextView>(Resource.Id.deposits_help_text);
            textView.Text = Settings.Instance.DepositHelpText;
            textView.SetTextColor(Colors.DescriptionSecondaryTextColor);

            return view;
        }
    }
}
