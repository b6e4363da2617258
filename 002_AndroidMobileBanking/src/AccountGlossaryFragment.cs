/*
 * Shows the account glossary screen. It inflates account_glossary, paints the background and sets
 * one label's text from settings. Label views get AccountCellTextColor and value views get
 * BlackWhiteTextColor. No value text is assigned here.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Holds no fields or state; each view creation rebuilds the screen from the layout and the
    /// current Colors and Settings.
    /// </summary>
    public class AccountGlossaryFragment : AndroidX.Fragment.App.Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without attaching to container, because the fragment manager adds the
            // returned view itself.
            View view = inflater.Inflate(Resource.Layout.account_glossary, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            var availableBalanceLabelTextView = view.FindViewById<TextView>(Resource.Id.availableBalanceLabelTextView);
            var availBalTextView = view.FindViewById<TextView>(Resource.Id.availableBalanceTextView);
            var earnedInterestNameTextView = view.FindViewById<TextView>(Resource.Id.earnedInterestNameTextView);
            // The earned-interest row's title comes from Settings.RealTimeBalanceName rather than
            // fixed layout text, so it follows the configured balance name.
            earnedInterestNameTextView.Text = Settings.Instance.RealTimeBalanceName;
            var earnedInterestTextView = view.FindViewById<TextView>(Resource.Id.earnedInterestTextView);
            var dividendEarnedLabelTextView = view.FindViewById<TextView>(Resource.Id.dividendEarnedLabelTextView);
            var dividendEarnedTextView = view.FindViewById<TextView>(Resource.Id.dividendEarnedTextView);
            var dividendYtdLabelTextView = view.FindViewById<TextView>(Resource.Id.dividendYtdLabelTextView);
            var dividendYTDTextView = view.FindViewById<TextView>(Resource.Id.dividendYTDTextView);
            var dividendLastYearLabelTextView = view.FindViewById<TextView>(Resource.Id.dividendLastYearLabelTextView);
            var dividendLastYearTextView = view.FindViewById<TextView>(Resource.Id.dividendLastYearTextView);
            var totalDividendTextView = view.FindViewById<TextView>(Resource.Id.totalDividendTextView);
            var totalDividendAmountTextView = view.FindViewById<TextView>(Resource.Id.totalDividendAmountTextView);
            var accountNumberLabelTextView = view.FindViewById<TextView>(Resource.Id.accountNumberLabelTextView);
            var accountNumberTextView = view.FindViewById<TextView>(Resource.Id.accountNumberTextView);

            // Titles use AccountCellTextColor and their values below use BlackWhiteTextColor, so
            // each label is set apart from its value by color.
            availableBalanceLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            earnedInterestNameTextView.SetTextColor(Colors.AccountCellTextColor);
            dividendEarnedLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            dividendYtdLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            dividendLastYearLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            totalDividendTextView.SetTextColor(Colors.AccountCellTextColor);
            accountNumberLabelTextView.SetTextColor(Colors.AccountCellTextColor);

            availBalTextView.SetTextColor(Colors.BlackWhiteTextColor);
            earnedInterestTextView.SetTextColor(Colors.BlackWhiteTextColor);
            dividendEarnedTextView.SetTextColor(Colors.BlackWhiteTextColor);
            dividendYTDTextView.SetTextColor(Colors.BlackWhiteTextColor);
            dividendLastYearTextView.SetTextColor(Colors.BlackWhiteTextColor);
            totalDividendAmountTextView.SetTextColor(Colors.BlackWhiteTextColor);
            accountNumberTextView.SetTextColor(Colors.BlackWhiteTextColor);

            return view;
        }
    }
}
