/*
 * Builds a contact screen with five tabs whose content is generated in code into one shared
 * container: branch addresses, branch phone numbers, an email or message area, ATMs with optional
 * custom text, and an about section with social links. OnCreateView sizes the inflated layout from
 * the display metrics, wires each tab button to its Show method, and recolours the indicators in
 * dark mode. It then calls ShowEmail, so the message tab is shown first. Every Show method shows
 * only its own indicator, clears the container, then adds views positioned by RelativeLayout rules
 * against ids of views already added.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Net;
using DeviceBanking.DTO;
using AndroidX.Fragment.App;
using Android.Text;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Util;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Text.Style;
using AndroidX.Core.View;
using Java.Net;
using DataAccess;
using Android.App;

namespace AndroidMobileBanking
{
	/// <summary>
	/// Holds the tab buttons, their indicator images and the shared content container as
	/// properties. OnCreateView fills them once, and the Show methods use them without null checks,
	/// so OnCreateView must run before any Show method is called.
	/// </summary>
	public class ContactUsFragment : AndroidX.Fragment.App.Fragment
	{
		//Variables

        private int density { get; set; }

        /// <summary>
        /// Tab buttons; each Click handler only calls the matching Show method. Inside
        /// ShowPhoneNumbers, ShowEmail and ShowATMs, locals named phoneButton, emailButton and
        /// atmButton hide these properties, so those names there refer to the views generated in
        /// that method.
        /// </summary>
        private ImageButton locationButton { get; set; }
		private ImageButton phoneButton { get; set; }
		private ImageButton emailButton { get; set; }
        private ImageButton atmButton { get; set; }
        private ImageButton aboutUsButton { get; set; }

        /// <summary>
        /// Indicator images, one per tab. Each Show method makes exactly its own image Visible and
        /// the other four Invisible rather than Gone, so they keep their space and the tab row does
        /// not shift when the selection changes.
        /// </summary>
        private ImageView triLocation { get; set; }
		private ImageView triPhone { get; set; }
		private ImageView triEmail { get; set; }
        private ImageView triATM { get; set; }
        private ImageView triAboutUs { get; set; }

		/// <summary>
		/// Shared container for generated tab content, bound in OnCreateView to the
		/// LayoutButtonArea view. Every Show method calls RemoveAllViews on it before adding
		/// anything, so only one tab's content is present at a time.
		/// </summary>
		private RelativeLayout scrollViewLayout { get; set; }

        /// <summary>
        /// Non-ATM locations ordered by Sequence. The getter builds a new list on every read and
        /// returns an empty list when SettingsManager.Locations is null; the loops in ShowLocations
        /// and ShowPhoneNumbers then add nothing. For example, Sequence values 3, 1, 2 come back as
        /// 1, 2, 3, and entries with equal Sequence keep their original order because OrderBy is
        /// stable.
        /// </summary>
        private List<Location> branchList
        {
            get
            {
                List<Location> blist = new List<Location>();
                if (SettingsManager.Locations == null)
                {
                    return blist;
                }
                blist.AddRange(SettingsManager.Locations.Where(p => p.IsATM == false));
                return blist.OrderBy(item => item.Sequence).ToList();
            }
        }

        /// <summary>
        /// Same filtering and ordering as branchList, but keeps only entries whose IsATM is true;
        /// read only by ShowATMs.
        /// </summary>
        private List<Location> atmList
        {
            get
            {
                List<Location> blist = new List<Location>();
                if (SettingsManager.Locations == null)
                {
                    return blist;
                }
                blist.AddRange(SettingsManager.Locations.Where(p => p.IsATM == true));
                return blist.OrderBy(item => item.Sequence).ToList();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            // Display metrics drive the sizes below. The int cast keeps only the whole part of the
            // scale factor, so a density of 2.75 is stored as 2; the guest comment box in
            // ShowEmail multiplies by this stored value.
            var metrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            density = (int)metrics.Density;

			// attachToRoot is false, so the fragment framework attaches the returned view itself;
			// the same view is returned at the end of this method.
			var view = inflater.Inflate(Resource.Layout.ContactUsLayout, container, false);

            LinearLayout bottomButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.bottomButtonLayout);
            var bottomButtonLayoutParams = new LinearLayout.LayoutParams(-1, -1);
            // Side margins are a tenth of the screen width and the top margin a quarter of its
            // height: on a 1080 x 2400 px screen that is 108 px on each side and 600 px at the
            // top. In LayoutParams constructors throughout this file -1 means MATCH_PARENT and -2
            // means WRAP_CONTENT.
            bottomButtonLayoutParams.SetMargins(metrics.WidthPixels/10,metrics.HeightPixels/4, metrics.WidthPixels / 10, 0);
            bottomButtonLayout.LayoutParameters = bottomButtonLayoutParams;

            // Converts 15 dp to pixels for the current density, e.g. 45 px when the density is 3.
            // The result is used only as the button area's left and right margins.
            int marginInDp = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 15, metrics);

            LinearLayout LayoutButtons = view.FindViewById<LinearLayout>(Resource.Id.LayoutButtons);
            // The button area height is 52.5% of the screen height, truncated to an int: a 2400 px
            // screen gives 1260 px.
            var LayoutButtonsParams = new LinearLayout.LayoutParams(-1, (int)(metrics.HeightPixels*0.525));
            LayoutButtonsParams.SetMargins(marginInDp, 0, marginInDp, 0);
            LayoutButtons.LayoutParameters = LayoutButtonsParams;

            // This local view is used only to tint its background below; the scrollViewLayout
            // property is bound to a different view id, LayoutButtonArea.
            RelativeLayout layout = view.FindViewById<RelativeLayout>(Resource.Id.scrollViewLayout);

			locationButton = view.FindViewById<ImageButton>(Resource.Id.btnLocations);
			// The handler ignores its sender and arguments. Every click rebuilds the tab's content
			// from scratch through the Show method, even when that tab is already selected.
			locationButton.Click += (a, b) => { ShowLocations(); };

            phoneButton = view.FindViewById<ImageButton>(Resource.Id.btnPhone);
			phoneButton.Click += (a, b) => { ShowPhoneNumbers(); };

            emailButton = view.FindViewById<ImageButton>(Resource.Id.btnEmail);
			emailButton.Click += (a, b) => { ShowEmail(); };

            atmButton = view.FindViewById<ImageButton>(Resource.Id.btnATM);
            atmButton.Click += (a, b) => { ShowATMs(); };

            aboutUsButton = view.FindViewById<ImageButton>(Resource.Id.btnAboutUs);
            aboutUsButton.Click += (a, b) => { ShowAboutUs(); };

            triLocation = view.FindViewById<ImageView>(Resource.Id.triLocation);
            triPhone = view.FindViewById<ImageView>(Resource.Id.triPhone);
            triEmail = view.FindViewById<ImageView>(Resource.Id.triEmail);
            triATM = view.FindViewById<ImageView>(Resource.Id.triATM);
            triAboutUs = view.FindViewById<ImageView>(Resource.Id.triAboutUs);

            // In dark mode the button area gets the dark border drawable and every indicator swaps
            // to the alternate arrow image; in light mode the images from the layout resource are
            // kept.
            if (Colors.IsDarkMode)
            {
                view.FindViewById<LinearLayout>(Resource.Id.LayoutButtons).SetBackgroundResource(Resource.Drawable.boarder_dark);
                triLocation.SetImageResource(Resource.Drawable.ic_shortcut_blackmigrationarrow);
                triPhone.SetImageResource(Resource.Drawable.ic_shortcut_blackmigrationarrow);
                triEmail.SetImageResource(Resource.Drawable.ic_shortcut_blackmigrationarrow);
                triATM.SetImageResource(Resource.Drawable.ic_shortcut_blackmigrationarrow);
                triAboutUs.SetImageResource(Resource.Drawable.ic_shortcut_blackmigrationarrow);
            }

            scrollViewLayout = view.FindViewById<RelativeLayout>(Resource.Id.LayoutButtonArea);

            // The cast requires the view's background to be a GradientDrawable, i.e. a shape
            // resource; any other drawable type makes the cast throw. ParseColor turns the
            // configured ContactUsColor text into a colour whose int value fills the shape.
            GradientDrawable layoutDrawable = (GradientDrawable)layout.Background;
            layoutDrawable.SetColor((int)AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

            // Called last, after every property above is assigned, because ShowEmail writes to the
            // indicator images and the container. This makes the message tab the initial content.
            ShowEmail();

            return view;
		}

		/// <summary>
		/// Lists every non-ATM location as one block: bold name, pin icon, underlined address
		/// lines, a city/state/zip line and up to three optional info lines. A transparent button
		/// over the name-to-zip area opens the location's coordinates in a map app.
		/// </summary>
		public void ShowLocations()
		{
            triLocation.Visibility = ViewStates.Visible;
            triPhone.Visibility = ViewStates.Invisible;
            triEmail.Visibility = ViewStates.Invisible;
            triATM.Visibility = ViewStates.Invisible;
            triAboutUs.Visibility = ViewStates.Invisible;

            scrollViewLayout.RemoveAllViews();

            TextView nameTextView;
            // Tracks the lowest view added so far. Each new block or line is placed Below it, so
            // blocks stack vertically in branchList order. It is null only before the first block,
            // which aligns to the container's top instead.
            View bottomEdgeView = null;

            foreach (Location branch in branchList)
            {
                // GenerateViewId gives each runtime view a unique id, so later RelativeLayout
                // rules such as Below and RightOf can refer to it.
                nameTextView = new TextView(Activity) { Id = View.GenerateViewId() };
                nameTextView.Typeface = Typeface.DefaultBold;
                nameTextView.TextSize = 14;
                nameTextView.Text = branch.DisplayName;
                nameTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                var params2 = new RelativeLayout.LayoutParams(-1, -2);
                // The 45 px top margin separates this block from the previous one; it is in raw
                // pixels, not dp, so the gap looks smaller on denser screens.
                params2.SetMargins(0, 45, 0, 0);
                nameTextView.LayoutParameters = params2;

                if (bottomEdgeView == null)
                {
                    params2.AddRule(LayoutRules.AlignParentTop);
                }
                else
                {
                    params2.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                }

                scrollViewLayout.AddView(nameTextView);


                // The pin is 60 x 60 px and sits under the name at the left edge; the address
                // lines are placed RightOf it.
                ImageView mapPin = new ImageView(Activity) { Id = View.GenerateViewId() };
                Drawable pin = Resources.GetDrawable(Resource.Drawable.mappin);

                mapPin.SetImageDrawable(pin);
                var mapPinParams = new RelativeLayout.LayoutParams(60, 60);

                mapPin.LayoutParameters = mapPinParams;
                mapPinParams.AddRule(LayoutRules.Below, nameTextView.Id);

                scrollViewLayout.AddView(mapPin);

                TextView address1 = new TextView(Activity) { Id = View.GenerateViewId() };
                address1.PaintFlags = PaintFlags.UnderlineText;
                address1.Text = branch.Address1;
                address1.SetTextColor(Android.Graphics.Color.Black);
                address1.SetTextColor(Colors.BlackWhiteTextColor);
                var address1Params = new RelativeLayout.LayoutParams(-1, -2);

                address1.LayoutParameters = address1Params;
                // address1 is placed under the name, not under bottomEdgeView, so it lines up with
                // the top of the pin. After it is added, bottomEdgeView moves to address1 and the
                // following lines chain from there.
                address1Params.AddRule(LayoutRules.Below, nameTextView.Id);
                address1Params.AddRule(LayoutRules.RightOf, mapPin.Id);


                scrollViewLayout.AddView(address1);
                bottomEdgeView = address1;


                // Address2 is optional. When it is null or empty no view is added, and
                // cityStateZip chains directly under address1.
                if (!string.IsNullOrEmpty(branch.Address2))
                {
                    TextView address2 = new TextView(Activity) { Id = View.GenerateViewId() };
                    address2.PaintFlags = PaintFlags.UnderlineText;
                    address2.Text = branch.Address2;
                    address2.SetTextColor(Android.Graphics.Color.Black);
                    address2.SetTextColor(Colors.BlackWhiteTextColor);
                    var address2Params = new RelativeLayout.LayoutParams(-1, -2);

                    address2.LayoutParameters = address2Params;
                    address2Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                    address2Params.AddRule(LayoutRules.RightOf, mapPin.Id);

                    scrollViewLayout.AddView(address2);
                    bottomEdgeView = address2;

                }

                TextView cityStateZip = new TextView(Activity) { Id = View.GenerateViewId() };
                cityStateZip.PaintFlags = PaintFlags.UnderlineText;
                // Example: City "Town", State "ST" and Zip 12345 produce "Town, ST 12345".
                cityStateZip.Text = branch.City + ", " + branch.State + " " + branch.Zip.ToString();
                cityStateZip.SetTextColor(Android.Graphics.Color.Black);
                cityStateZip.SetTextColor(Colors.BlackWhiteTextColor);
                var cityStateZipParams = new RelativeLayout.LayoutParams(-1, -2);

                cityStateZip.LayoutParameters = cityStateZipParams;
                cityStateZipParams.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                cityStateZipParams.AddRule(LayoutRules.RightOf, mapPin.Id);

                scrollViewLayout.AddView(cityStateZip);
                bottomEdgeView = cityStateZip;

                // Each of the three info lines is optional, and only the first gets a 10 px top
                // gap. These lines are not underlined and lie below the tap target, which ends at
                // the city/state/zip line.
                if (!string.IsNullOrEmpty(branch.AdditionalInfo1))
                {
                    TextView additionalInfo1 = new TextView(Activity) { Id = View.GenerateViewId() };
                    additionalInfo1.Text = branch.AdditionalInfo1;
                    additionalInfo1.SetTextColor(Android.Graphics.Color.Black);
                    additionalInfo1.SetTextColor(Colors.BlackWhiteTextColor);
                    var additionalInfo1Params = new RelativeLayout.LayoutParams(-1, -2);

                    additionalInfo1.LayoutParameters = additionalInfo1Params;
                    additionalInfo1Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                    additionalInfo1Params.SetMargins(0, 10, 0, 0);

                    scrollViewLayout.AddView(additionalInfo1);
                    bottomEdgeView = additionalInfo1;

                }

                if (!string.IsNullOrEmpty(branch.AdditionalInfo2))
                {
                    TextView additionalInfo2 = new TextView(Activity) { Id = View.GenerateViewId() };
                    additionalInfo2.Text = branch.AdditionalInfo2;
                    additionalInfo2.SetTextColor(Android.Graphics.Color.Black);
                    additionalInfo2.SetTextColor(Colors.BlackWhiteTextColor);
                    var additionalInfo2Params = new RelativeLayout.LayoutParams(-1, -2);

                    additionalInfo2.LayoutParameters = additionalInfo2Params;
                    additionalInfo2Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);

                    scrollViewLayout.AddView(additionalInfo2);
                    bottomEdgeView = additionalInfo2;

                }

                if (!string.IsNullOrEmpty(branch.AdditionalInfo3))
                {
                    TextView additionalInfo3 = new TextView(Activity) { Id = View.GenerateViewId() };
                    additionalInfo3.Text = branch.AdditionalInfo3;
                    additionalInfo3.SetTextColor(Android.Graphics.Color.Black);
                    additionalInfo3.SetTextColor(Colors.BlackWhiteTextColor);
                    var additionalInfo3Params = new RelativeLayout.LayoutParams(-1, -2);

                    additionalInfo3.LayoutParameters = additionalInfo3Params;
                    additionalInfo3Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);

                    scrollViewLayout.AddView(additionalInfo3);
                    bottomEdgeView = additionalInfo3;

                }

                // The transparent button is added after the block's text views, so it is drawn
                // over them and receives the taps on that area.
                Button branchButton = new Button(Activity);
                branchButton.Click += (a, b) =>
                    {
                        // InvariantCulture keeps a dot as the decimal separator whatever the
                        // device locale, so latitude 41.5 and longitude -87.25 give
                        // "geo:41.5,-87.25?z=20"; z=20 is the zoom query of the geo URI. A foreach
                        // variable is fresh on each iteration, so each button's lambda uses its
                        // own branch.
                        string url = string.Concat("geo:", branch.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), ",", branch.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), "?z=20");
                        Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse(url);
                        Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
                        StartActivity(mapIntent);
                    };
                
                branchButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var branchButtonParams = new RelativeLayout.LayoutParams(-1, -2);
                // AlignTop, AlignLeft and AlignRight match the name view and AlignBottom matches
                // cityStateZip, so the button spans exactly from the name down to the
                // city/state/zip line.
                branchButtonParams.AddRule(LayoutRules.AlignTop, nameTextView.Id);
                branchButtonParams.AddRule(LayoutRules.AlignLeft, nameTextView.Id);
                branchButtonParams.AddRule(LayoutRules.AlignRight, nameTextView.Id);
                branchButtonParams.AddRule(LayoutRules.AlignBottom, cityStateZip.Id);

                branchButton.LayoutParameters = branchButtonParams;
                scrollViewLayout.AddView(branchButton);

            }


		}

        /// <summary>
        /// Lists non-ATM locations whose phone value has ten characters. Each appears as a name,
        /// pin icon and dash-formatted number, with a transparent button that opens the dialer with
        /// that number.
        /// </summary>
        public void ShowPhoneNumbers()
        {
            triLocation.Visibility = ViewStates.Invisible;
            triPhone.Visibility = ViewStates.Visible;
            triEmail.Visibility = ViewStates.Invisible;
            triATM.Visibility = ViewStates.Invisible;
            triAboutUs.Visibility = ViewStates.Invisible;

            scrollViewLayout.RemoveAllViews();

            TextView nameTextView;
            View bottomEdgeView = null;

            foreach (Location branch in branchList)
            {
                // Only phones whose string form has exactly 10 characters are shown. Others are
                // skipped with no view added, and bottomEdgeView stays at the previous block. This
                // check also keeps the Substring calls below in range.
                if (branch.Phone.ToString().Length != 10)
                    continue;

                nameTextView = new TextView(Activity) { Id = View.GenerateViewId() };
                nameTextView.Typeface = Typeface.DefaultBold;
                nameTextView.TextSize = 14;
                nameTextView.Text = branch.DisplayName;
                nameTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                var nameTextViewParams = new RelativeLayout.LayoutParams(-1, -2);
                nameTextViewParams.SetMargins(0, 45, 0, 0);
                nameTextView.LayoutParameters = nameTextViewParams;

                if (bottomEdgeView == null)
                {
                    nameTextViewParams.AddRule(LayoutRules.AlignParentTop);
                }
                else
                {
                    nameTextViewParams.AddRule(LayoutRules.Below,bottomEdgeView.Id);
                }

                scrollViewLayout.AddView(nameTextView);

                ImageView mapPin = new ImageView(Activity) { Id = View.GenerateViewId() };
                Drawable pin = Resources.GetDrawable(Resource.Drawable.mappin);

                mapPin.SetImageDrawable(pin);
                var mapPinParams = new RelativeLayout.LayoutParams(60, 60);

                mapPin.LayoutParameters = mapPinParams;
                mapPinParams.AddRule(LayoutRules.Below, nameTextView.Id);

                scrollViewLayout.AddView(mapPin);

                // Splits the ten characters 3 + 3 + 4: 5551234567 becomes "555", "123" and "4567",
                // and the displayed text is "555-123-4567".
                string footnote39AreaCode = branch.Phone.ToString().Substring(0, 3);
                string footnote39BankCode = branch.Phone.ToString().Substring(3, 3);
                string footnote39BranchId = branch.Phone.ToString().Substring(6, 4);

                string footnote39 = footnote39AreaCode + "-" + footnote39BankCode + "-" + footnote39BranchId;

                // This local TextView hides the phoneButton property for the rest of the loop
                // body.
                TextView phoneButton = new TextView(Activity) { Id = View.GenerateViewId() };
                phoneButton.PaintFlags = PaintFlags.UnderlineText;
                phoneButton.Text = footnote39;
                phoneButton.SetTextColor(Android.Graphics.Color.Black);
                phoneButton.SetTextColor(Colors.BlackWhiteTextColor);

                var phoneButtonParams = new RelativeLayout.LayoutParams(-1, -2);

                phoneButton.LayoutParameters = phoneButtonParams;
                phoneButtonParams.AddRule(LayoutRules.Below, nameTextView.Id);
                phoneButtonParams.AddRule(LayoutRules.RightOf, mapPin.Id);


                scrollViewLayout.AddView(phoneButton);
                bottomEdgeView = phoneButton;

                Button branchButton = new Button(Activity);
                branchButton.Click += (a, b) =>
                    {
                        // The dial URI uses the unformatted phone string, e.g. "tel:5551234567".
                        // ActionDial opens the dialer with the number filled in; this code does
                        // not place the call.
                        Android.Net.Uri number = Android.Net.Uri.Parse("tel:" + branch.Phone.ToString());
                        Intent intent = new Intent(Intent.ActionDial, number);
                        // QueryIntentActivities lists installed activities that can handle the
                        // dial intent. When the list is empty, a toast is shown instead of calling
                        // StartActivity.
                        var callableActivities = Context.PackageManager.QueryIntentActivities(intent, 0).ToList();
                        if (callableActivities.Count > 0)
                        {
                            StartActivity(intent);
                        }
                        else
                        {
                            Toast.MakeText(Activity, "No application available.", ToastLength.Long).Show();
                        }
                    };

                branchButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var branchButtonParams = new RelativeLayout.LayoutParams(-1, -2);
                branchButtonParams.AddRule(LayoutRules.AlignTop, nameTextView.Id);
                branchButtonParams.AddRule(LayoutRules.AlignLeft, nameTextView.Id);
                branchButtonParams.AddRule(LayoutRules.AlignRight, nameTextView.Id);
                branchButtonParams.AddRule(LayoutRules.AlignBottom, phoneButton.Id);

                branchButton.LayoutParameters = branchButtonParams;

                scrollViewLayout.AddView(branchButton);


            }


        }

        /// <summary>
        /// Chooses among three layouts. When ContactUsOption is exactly "link" (an ordinal,
        /// case-sensitive comparison), it shows the configured address with a tap target that opens
        /// an email chooser. Otherwise a logged-in user gets either a subject/message form sent
        /// through SendSecureMessage or buttons that open SMS and a chat link. A user who is not
        /// logged in gets a name/phone/email/comments form sent through SendMessage.
        /// </summary>
        public void ShowEmail()
        {
            if (Settings.Instance.ContactUsOption == "link")
            {

                triLocation.Visibility = ViewStates.Invisible;
                triPhone.Visibility = ViewStates.Invisible;
                triEmail.Visibility = ViewStates.Visible;
                triATM.Visibility = ViewStates.Invisible;
                triAboutUs.Visibility = ViewStates.Invisible;

                scrollViewLayout.RemoveAllViews();

                TextView sendEmailTextView = new TextView(Activity) { Id = View.GenerateViewId() };

                sendEmailTextView.Typeface = Typeface.DefaultBold;
                sendEmailTextView.TextSize = 14;
                sendEmailTextView.Text = "Email Us";
                sendEmailTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                var sendEmailTextViewParams = new RelativeLayout.LayoutParams(-1, -2);

                sendEmailTextViewParams.SetMargins(0, 45, 0, 0);
                sendEmailTextView.LayoutParameters = sendEmailTextViewParams;

                sendEmailTextViewParams.AddRule(LayoutRules.AlignParentTop);
                scrollViewLayout.AddView(sendEmailTextView);


                ImageView mailIcon = new ImageView(Activity) { Id = View.GenerateViewId() };
                Drawable mail = Resources.GetDrawable(Resource.Drawable.mailicon);

                mailIcon.SetImageDrawable(mail);
                var mapPinParams = new RelativeLayout.LayoutParams(60, 60);

                mailIcon.LayoutParameters = mapPinParams;
                mapPinParams.AddRule(LayoutRules.Below, sendEmailTextView.Id);

                scrollViewLayout.AddView(mailIcon);

                TextView emailButton = new TextView(Activity) { Id = View.GenerateViewId() };

                emailButton.PaintFlags = PaintFlags.UnderlineText;
                emailButton.Text = Settings.Instance.ContactEmail;
                emailButton.SetTextColor(Android.Graphics.Color.Black);
                emailButton.SetTextColor(Colors.BlackWhiteTextColor);

                var emailButtonParams = new RelativeLayout.LayoutParams(-1, -2);

                emailButton.LayoutParameters = emailButtonParams;
                emailButtonParams.AddRule(LayoutRules.Below, sendEmailTextView.Id);
                emailButtonParams.AddRule(LayoutRules.RightOf, mailIcon.Id);


                scrollViewLayout.AddView(emailButton);

                Button emailButton1 = new Button(Activity);
		emailButton1.Click += (a, b) =>
                    {
                        // ActionSend with type text/plain, and the address in ExtraEmail, which
                        // takes an array of addresses, hence the one-element array. The chooser
                        // lets the user pick an app, and an ActivityNotFoundException from
                        // StartActivity becomes a toast.
                        Intent email = new Intent(Intent.ActionSend);
                        email.SetType("text/plain");
                        email.PutExtra(Intent.ExtraEmail, new String[] { Settings.Instance.ContactEmail });

                        try
                        {
                            StartActivity(Intent.CreateChooser(email, "Send mail..."));
                        }
                        catch (Android.Content.ActivityNotFoundException)
                        {
                            Toast.MakeText(Activity, "There are no email clients installed.", ToastLength.Long).Show();
                        }
                    };
                
emailButton1.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var emailButton1Params = new RelativeLayout.LayoutParams(-1, -2);

                // The tap target spans from the "Email Us" header down to the address line,
                // matching the header's left and right edges.
                emailButton1Params.AddRule(LayoutRules.AlignTop, sendEmailTextView.Id);
                emailButton1Params.AddRule(LayoutRules.AlignLeft, sendEmailTextView.Id);
                emailButton1Params.AddRule(LayoutRules.AlignRight, sendEmailTextView.Id);
                emailButton1Params.AddRule(LayoutRules.AlignBottom, emailButton.Id);

                emailButton1.LayoutParameters = emailButton1Params;

                scrollViewLayout.AddView(emailButton1);

            }
            else
            {
                // LoggedIn is read when the tab is built, not when a message is sent, so the form
                // shown matches the login state at the time ShowEmail ran.
                if (TransactionManager.LoggedIn)
                {
                    triLocation.Visibility = ViewStates.Invisible;
                    triPhone.Visibility = ViewStates.Invisible;
                    triEmail.Visibility = ViewStates.Visible;
                    triATM.Visibility = ViewStates.Invisible;
                    triAboutUs.Visibility = ViewStates.Invisible;

                    scrollViewLayout.RemoveAllViews();

                    // A null, empty or whitespace-only SMS setting selects the subject/message
                    // form. Any other value selects the SMS and chat buttons, and the same value
                    // becomes the SMS recipient.
                    if (string.IsNullOrWhiteSpace(Settings.Instance.AndroidQuiqSMS))
                    { //Quiq Live Chat is not in use
                      //This is Send Messages section

                        var sendMessage = new TextView(Activity) { Id = View.GenerateViewId() };
                        sendMessage.Typeface = Typeface.DefaultBold;
                        sendMessage.TextSize = 14;
                        sendMessage.Text = "Contact Us";
                        sendMessage.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                        // The header is a fixed 360 px wide, so the disclosure text placed RightOf
                        // it fills the rest of the row.
                        var sendMessageParams = new RelativeLayout.LayoutParams(360, -2);

                        sendMessageParams.SetMargins(0, 45, 0, 0);
                        sendMessage.LayoutParameters = sendMessageParams;
                        sendMessageParams.AddRule(LayoutRules.AlignTop);

                        scrollViewLayout.AddView(sendMessage);


                        var mobileDisclosures = new TextView(Activity) { Id = View.GenerateViewId() };
                        mobileDisclosures.TextSize = 10;
                        mobileDisclosures.Gravity = GravityFlags.Right;
                        mobileDisclosures.SetTextColor(Android.Graphics.Color.Black);
                        mobileDisclosures.SetTextColor(Colors.BlackWhiteTextColor);

                        // The disclosure text comes from the mobileDisclosures string resource and
                        // is right-aligned within its view.
                        mobileDisclosures.Text = this.GetString(Resource.String.mobileDisclosures);

                        var mobileDisclosuresParams = new RelativeLayout.LayoutParams(-1, -2);
                        mobileDisclosures.LayoutParameters = mobileDisclosuresParams;
                        mobileDisclosuresParams.SetMargins(20, 45, 0, 0);
                        mobileDisclosuresParams.AddRule(LayoutRules.RightOf, sendMessage.Id);

                        scrollViewLayout.AddView(mobileDisclosures);


                        var subjectEditText = new EditText(Activity) { Id = View.GenerateViewId() };
                        subjectEditText.Typeface = Typeface.DefaultBold;
                        subjectEditText.Hint = "Subject";

                        // In dark mode the hint turns light grey and the underline is tinted
                        // white; in light mode the EditText defaults are kept.
                        if (Colors.IsDarkMode)
                        {
                            subjectEditText.SetHintTextColor(Color.LightGray);
                            ViewCompat.SetBackgroundTintList(subjectEditText, ColorStateList.ValueOf(Color.White));

                        }

                        subjectEditText.TextSize = 13;
                        subjectEditText.SetMaxLines(1);
                        subjectEditText.InputType = InputTypes.ClassText;
                        subjectEditText.SetTextColor(Colors.BlackWhiteTextColor);

                        var subjectEditTextParams = new RelativeLayout.LayoutParams(-1, -2);
                        subjectEditText.LayoutParameters = subjectEditTextParams;
                        subjectEditTextParams.AddRule(LayoutRules.Below, sendMessage.Id);

                        scrollViewLayout.AddView(subjectEditText);


                        var commentText = new EditText(Activity) { Id = View.GenerateViewId() };
                        commentText.Hint = "Message";
                        commentText.Typeface = Typeface.DefaultBold;
                        // The message box is 300 px high, shows between 3 and 5 lines, and its
                        // text starts at the top because of the Top gravity.
                        commentText.SetHeight(300);
                        commentText.SetMinLines(3);
                        commentText.SetMaxLines(5);
                        commentText.TextSize = 13;
                        commentText.Gravity = GravityFlags.Top;

                        if (!Colors.IsDarkMode)
                            commentText.SetBackgroundResource(Resource.Drawable.whiteRectangle);
                        else
                        {
                            commentText.SetHintTextColor(Color.LightGray);
                            commentText.SetBackgroundResource(Resource.Drawable.blackRectangle);

                        }

                        commentText.SetTextColor(Colors.BlackWhiteTextColor);

                        var commentTextParams = new RelativeLayout.LayoutParams(-1, -2);
                        commentText.LayoutParameters = commentTextParams;
                        commentTextParams.AddRule(LayoutRules.Below, subjectEditText.Id);

                        scrollViewLayout.AddView(commentText);

                        var sendMessageButton = new Button(Activity) { Id = View.GenerateViewId() };
                        // The handler validates before sending: an empty subject or an empty
                        // message shows a toast and returns, so SendSecureMessage is called only
                        // with both filled. The third argument is passed as an empty string.
                        sendMessageButton.Click += async (a, b) =>
                        {
                            if (string.IsNullOrEmpty(subjectEditText.Text))
                            {
                                Toast.MakeText(Activity, "Subject must be added", ToastLength.Long).Show();
                                return;
                            }

                            if (string.IsNullOrEmpty(commentText.Text))
                            {
                                Toast.MakeText(Activity, "Message must be added", ToastLength.Long).Show();
                                return;
                            }

                            // Task.Run runs the blocking SendSecureMessage off the UI thread.
                            // After the await, the handler continues on the UI thread, where the
                            // fields are cleared and the toast is shown. Fields are cleared only
                            // on success, so after a failure the typed text stays for a retry.
                            bool succeeded = await Task.Run(() => { return TransactionManager.SendSecureMessage(subjectEditText.Text, commentText.Text, ""); });

                            if (succeeded)
                            {

                                subjectEditText.Text = "";
                                commentText.Text = "";

                                Toast.MakeText(Activity, "Message Sent!", ToastLength.Long).Show();
                            }
                            else
                            {
                                Toast.MakeText(Activity, "There was an error sending the message. Please try again.", ToastLength.Long).Show();
                            }
                        };

                        sendMessageButton.Text = "Send Message";
                        sendMessageButton.Gravity = GravityFlags.Center;
                        sendMessageButton.SetBackgroundResource(Resource.Drawable.buttonbg);
                        // The button text uses HeaderTextColor and its background shape is filled
                        // with ContactUsColor. The cast requires the buttonbg resource to be a
                        // shape drawable.
                        sendMessageButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
                        GradientDrawable loginDrawable = (GradientDrawable)sendMessageButton.Background;
                        loginDrawable.SetColor((int)AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                        var sendMessageButtonParams = new RelativeLayout.LayoutParams(-1, -1);
                        // The margins are raw pixels: 60 px on each side, 20 px above and 350 px
                        // of space below the button inside the container.
                        sendMessageButtonParams.SetMargins(60, 20, 60, 350);
                        sendMessageButton.LayoutParameters = sendMessageButtonParams;
                        sendMessageButtonParams.AddRule(LayoutRules.Below, commentText.Id);

                        scrollViewLayout.AddView(sendMessageButton);
                    }
                    else //Quiq Live Chat is in use
                    {

                        // dipRatio keeps the full float density, unlike the truncated density
                        // property. The heights below are 40, 20, 90 and 15 dp converted to px:
                        // with a density of 2.75 the header is 110 px and each round button 247 px
                        // square.
                        DisplayMetrics metrics = new DisplayMetrics();
                        float dipRatio = 0;

                        Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
                        dipRatio = (float)metrics.Density;

                        //start header for quiq contact
                        TextView headerText = new TextView(Activity) { Id = View.GenerateViewId() };
                        headerText.Text = Settings.Instance.QuiqTitle;
                        headerText.TextSize = 20;
                        headerText.SetLines(1);
                        // A single line with an ellipsis at the end, so a long title is cut off
                        // rather than wrapping inside the fixed 40 dp height.
                        headerText.Ellipsize = TextUtils.TruncateAt.End;
                        headerText.SetTextColor(Colors.QuiqTextColor);
                        headerText.SetTypeface(null, TypefaceStyle.Bold);
                        headerText.Gravity = GravityFlags.Center;
                        var headerTextParams = new RelativeLayout.LayoutParams(-1, (int)(40 * dipRatio));
                        headerText.LayoutParameters = headerTextParams;
                        headerTextParams.AddRule(LayoutRules.AlignTop);

                        scrollViewLayout.AddView(headerText);
                        //end header for quiq contact

                        //start subHeader1 for quiq contact
                        TextView subHeader1 = new TextView(Activity) { Id = View.GenerateViewId() };
                        subHeader1.Text = Settings.Instance.QuiqSubHeader1;
                        subHeader1.TextSize = 15;
                        subHeader1.SetTextColor(Colors.QuiqTextColor);
                        subHeader1.Gravity = GravityFlags.Center;
                        var subHeader1Params = new RelativeLayout.LayoutParams(-1, (int)(20 * dipRatio));

                        subHeader1.LayoutParameters = subHeader1Params;
                        subHeader1Params.AddRule(LayoutRules.Below, headerText.Id);

                        scrollViewLayout.AddView(subHeader1);
                        //end subHeader1 for quiq contact

                        //start launch msg app button
                        Button launchMQSMSApp = new Button(Activity) { Id = View.GenerateViewId() };
                        launchMQSMSApp.Click += (a,b) =>
                        {
                            Intent sendMQSMS = new Intent(Intent.ActionView);
                            // Opens whichever app handles sms: URIs, with the configured value as
                            // recipient; for example, a value of 12345 gives "sms:12345".
                            sendMQSMS.SetData(Android.Net.Uri.Parse("sms:" + Settings.Instance.AndroidQuiqSMS));
                            StartActivity(sendMQSMS);
                        };
                        launchMQSMSApp.Gravity = GravityFlags.Center;
                        launchMQSMSApp.SetBackgroundResource(Resource.Drawable.msgicon);
                        var launchMQSMSAppParams = new RelativeLayout.LayoutParams((int)(90 * dipRatio), (int)(90 * dipRatio));
                        launchMQSMSAppParams.SetMargins(0, 15, 0, 15);
                        launchMQSMSApp.LayoutParameters = launchMQSMSAppParams;
                        launchMQSMSAppParams.AddRule(LayoutRules.CenterInParent);
                        launchMQSMSAppParams.AddRule(LayoutRules.Below, subHeader1.Id);

                        scrollViewLayout.AddView(launchMQSMSApp);
                        //end launch msg app button

                        var liveChatLabel = new TextView(Activity) { Id = View.GenerateViewId() };
                        liveChatLabel.Text = "Start a Live Chat";
                        liveChatLabel.TextSize = 12;
                        liveChatLabel.SetTextColor(Colors.QuiqTextColor);
                        liveChatLabel.Gravity = GravityFlags.Center;
                        var liveChatLabelParams = new RelativeLayout.LayoutParams(-1, (int)(15 * dipRatio));

                        liveChatLabel.LayoutParameters = liveChatLabelParams;
                        liveChatLabelParams.AddRule(LayoutRules.Below, launchMQSMSApp.Id);

                        scrollViewLayout.AddView(liveChatLabel);

                        TextView subHeader2 = new TextView(Activity) { Id = View.GenerateViewId() };
                        subHeader2.Text = Settings.Instance.QuiqSubHeader2;
                        subHeader2.TextSize = 15;
                        subHeader2.SetTextColor(Colors.QuiqTextColor);
                        subHeader2.Gravity = GravityFlags.Center;
                        var subHeader2Params = new RelativeLayout.LayoutParams(-1, (int)(20 * dipRatio));
                        subHeader2Params.SetMargins(0, 15, 0, 15);

                        subHeader2.LayoutParameters = subHeader2Params;
                        subHeader2Params.AddRule(LayoutRules.Below, liveChatLabel.Id);

                        scrollViewLayout.AddView(subHeader2);
                        //end subHeader2 for quiq contact

                        //start launch quiq contact button
                        Button launchQuiqContact = new Button(Activity) { Id = View.GenerateViewId() };
                        launchQuiqContact.Click += (a,b) =>
                        {
                            // Opens the configured contact link with ActionView; the setting is
                            // parsed as a URI exactly as stored.
                            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Settings.Instance.QuiqContactLink));
                            StartActivity(intent);
                        };
                        launchQuiqContact.Gravity = GravityFlags.Center;
                        launchQuiqContact.SetBackgroundResource(Resource.Drawable.startlivechat);
                        var launchQuiqContactParams = new RelativeLayout.LayoutParams((int)(90 * dipRatio), (int)(90 * dipRatio));
                        launchQuiqContactParams.SetMargins(0, 15, 0, 15);
                        launchQuiqContact.LayoutParameters = launchQuiqContactParams;
                        launchQuiqContactParams.AddRule(LayoutRules.CenterInParent);
                        launchQuiqContactParams.AddRule(LayoutRules.Below, subHeader2.Id);

                        scrollViewLayout.AddView(launchQuiqContact);
                        //end launch quiq contact button

                        TextView learningOurPreferencesLabel = new TextView(Activity) { Id = View.GenerateViewId() };
                        learningOurPreferencesLabel.Text = "Leave a Message";
                        learningOurPreferencesLabel.TextSize = 12;
                        learningOurPreferencesLabel.SetTextColor(Colors.QuiqTextColor);
                        learningOurPreferencesLabel.Gravity = GravityFlags.Center;
                        var learningOurPreferencesLabelParams = new RelativeLayout.LayoutParams(-1, (int)(15 * dipRatio));

                        learningOurPreferencesLabel.LayoutParameters = learningOurPreferencesLabelParams;
                        learningOurPreferencesLabelParams.AddRule(LayoutRules.Below, launchQuiqContact.Id);

                        scrollViewLayout.AddView(learningOurPreferencesLabel);
                    }
                }
                else
                {
                    // Shown when no user is logged in. The indicators and the container are reset
                    // the same way as in the other branches, then a form with first name, last
                    // name, phone, email and comments is built.
                    triLocation.Visibility = ViewStates.Invisible;
                    triPhone.Visibility = ViewStates.Invisible;
                    triEmail.Visibility = ViewStates.Visible;
                    triATM.Visibility = ViewStates.Invisible;
                    triAboutUs.Visibility = ViewStates.Invisible;

                    scrollViewLayout.RemoveAllViews();

                    //This is Send Messages section

                    var sendMessage = new TextView(Activity) { Id = View.GenerateViewId() };
                    sendMessage.Typeface = Typeface.DefaultBold;
                    sendMessage.TextSize = 14;
                    sendMessage.Text = "Contact Us";
                    sendMessage.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                    var sendMessageParams = new RelativeLayout.LayoutParams(360, -2);

                    sendMessageParams.SetMargins(0, 45, 0, 0);
                    sendMessage.LayoutParameters = sendMessageParams;
                    sendMessageParams.AddRule(LayoutRules.AlignTop);

                    scrollViewLayout.AddView(sendMessage);


                    var mobileDisclosures = new TextView(Activity) { Id = View.GenerateViewId() };
                    mobileDisclosures.TextSize = 10;
                    mobileDisclosures.Gravity = GravityFlags.Right;
                    mobileDisclosures.SetTextColor(Android.Graphics.Color.Black);
                    mobileDisclosures.SetTextColor(Colors.BlackWhiteTextColor);
                    mobileDisclosures.Text = this.GetString(Resource.String.mobileDisclosures);

                    var mobileDisclosuresParams = new RelativeLayout.LayoutParams(-1, -2);
                    mobileDisclosures.LayoutParameters = mobileDisclosuresParams;
                    mobileDisclosuresParams.SetMargins(0, 45, 0, 0);
                    mobileDisclosuresParams.AddRule(LayoutRules.RightOf, sendMessage.Id);

                    scrollViewLayout.AddView(mobileDisclosures);


                    var firstNameEditText = new EditText(Activity) { Id = View.GenerateViewId() };
                    firstNameEditText.SetTextColor(Colors.BlackWhiteTextColor);
                    firstNameEditText.Typeface = Typeface.DefaultBold;
                    firstNameEditText.Hint = "First Name";
                    firstNameEditText.TextSize = 13;
                    firstNameEditText.SetMaxLines(1);
                    firstNameEditText.InputType = InputTypes.ClassText;
                    firstNameEditText.SetTextColor(Colors.BlackWhiteTextColor);

                    if (Colors.IsDarkMode)
                    {
                        firstNameEditText.SetHintTextColor(Color.LightGray);
                        ViewCompat.SetBackgroundTintList(firstNameEditText, ColorStateList.ValueOf(Color.White));

                    }

                    var firstNameEditTextParams = new RelativeLayout.LayoutParams(-1, -2);
                    firstNameEditText.LayoutParameters = firstNameEditTextParams;
                    firstNameEditTextParams.AddRule(LayoutRules.Below, sendMessage.Id);

                    scrollViewLayout.AddView(firstNameEditText);

                    var lastNameEditText = new EditText(Activity) { Id = View.GenerateViewId() };
                    lastNameEditText.Typeface = Typeface.DefaultBold;
                    lastNameEditText.Hint = "Last Name";
                    lastNameEditText.TextSize = 13;
                    lastNameEditText.SetMaxLines(1);
                    lastNameEditText.InputType = InputTypes.ClassText;
                    lastNameEditText.SetTextColor(Colors.BlackWhiteTextColor);

                    if (Colors.IsDarkMode)
                    {
                        lastNameEditText.SetHintTextColor(Color.LightGray);
                        ViewCompat.SetBackgroundTintList(lastNameEditText, ColorStateList.ValueOf(Color.White));

                    }

                    var lastNameEditTextParams = new RelativeLayout.LayoutParams(-1, -2);
                    lastNameEditText.LayoutParameters = lastNameEditTextParams;
                    lastNameEditTextParams.AddRule(LayoutRules.Below, firstNameEditText.Id);

                    scrollViewLayout.AddView(lastNameEditText);


                    var phoneNumEditText = new EditText(Activity) { Id = View.GenerateViewId() };
                    phoneNumEditText.Typeface = Typeface.DefaultBold;
                    phoneNumEditText.Hint = "Phone Number";
                    phoneNumEditText.TextSize = 13;
                    // ClassNumber requests a numeric keyboard. The displayed text is still
                    // rewritten by the key handler below on every key press.
                    phoneNumEditText.InputType = InputTypes.ClassNumber;
                    phoneNumEditText.SetMaxLines(1);
                    phoneNumEditText.SetTextColor(Colors.BlackWhiteTextColor);

                    if (Colors.IsDarkMode)
                    {
                        phoneNumEditText.SetHintTextColor(Color.LightGray);
                        ViewCompat.SetBackgroundTintList(phoneNumEditText, ColorStateList.ValueOf(Color.White));
                    }


                    var phoneNumEditTextParams = new RelativeLayout.LayoutParams(-1, -2);
                    phoneNumEditText.LayoutParameters = phoneNumEditTextParams;
                    phoneNumEditTextParams.AddRule(LayoutRules.Below, lastNameEditText.Id);

                    scrollViewLayout.AddView(phoneNumEditText);

                    // phoneText holds the raw typed characters apart from the displayed text,
                    // because the visible text gains parentheses, spaces and dashes. The key
                    // handler captures it, so it lives as long as that handler.
                    string phoneText = "";

                    // Created before the key handler is attached, so that the handler can move
                    // focus to it when Enter is pressed.
                    var emailEditText = new EditText(Activity) { Id = View.GenerateViewId() };

                    phoneNumEditText.KeyPress += (sender, e) =>
                    {
                        // Each key produces a Down and an Up event; returning on Up makes each key
                        // count once.
                        if (e.Event.Action == KeyEventActions.Up)
                        {
                            return;
                        }

                        // GetUnicodeChar returns 0 for keys that have no printable character, such
                        // as delete, and the code below treats 0 as backspace.
                        Char c = Convert.ToChar(e.Event.GetUnicodeChar(MetaKeyStates.ScrollLockOn));
                        string ch = c.ToString();
                        if (ch == "\n")
                        {
                            emailEditText.RequestFocus();
                            return;
                        }

                        // A key that maps to character 0 removes the last stored character and
                        // does nothing when phoneText is already empty. Every other key, digits or
                        // not, is appended.
                        if (ch == "\0")
                        { //backspace character
                            if (phoneText.Length != 0)
                            {
                                phoneText = phoneText.Remove(phoneText.Length - 1);
                            }
                        }
                        else
                        {
                            phoneText += ch;
                        }
                        // The field is reformatted from phoneText after each key. With 1 to 3
                        // characters it shows as typed ("555"); with 4 to 7 as "555-1234"; with 8
                        // to 10 as "(555) 123-45" up to "(555) 123-4567". From 11 on an extension
                        // is added: "55512345679" gives "(555) 123-4567 ext 9".
                        if (phoneText.Length == 0)
                        {
                            phoneNumEditText.Text = "";
                        }
                        else if (phoneText.Length >= 1 && phoneText.Length <= 3)
                        {
                            phoneNumEditText.Text = phoneText;
                        }
                        else if (phoneText.Length >= 4 && phoneText.Length <= 7)
                        {
                            phoneNumEditText.Text = phoneText.Substring(0, 3) + "-" + phoneText.Substring(3);
                        }
                        else if (phoneText.Length > 7 && phoneText.Length <= 10)
                        {
                            phoneNumEditText.Text = "(" + phoneText.Substring(0, 3) + ") " + phoneText.Substring(3, 3) + "-" + phoneText.Substring(6);
                        }
                        else if (phoneText.Length >= 11)
                        {
                            phoneNumEditText.Text = "(" + phoneText.Substring(0, 3) + ") " + phoneText.Substring(3, 3) + "-" + phoneText.Substring(6, 4) + " ext " + phoneText.Substring(10);
                        }
                    };

                    emailEditText.Hint = "Email Address";
                    emailEditText.TextSize = 13;
                    emailEditText.SetMaxLines(1);
                    emailEditText.InputType = InputTypes.ClassText;
                    emailEditText.SetTextColor(Colors.BlackWhiteTextColor);

                    if (Colors.IsDarkMode)
                    {
                        emailEditText.SetHintTextColor(Color.LightGray);
                        ViewCompat.SetBackgroundTintList(emailEditText, ColorStateList.ValueOf(Color.White));

                    }

                    var emailEditTextParams = new RelativeLayout.LayoutParams(-1, -2);
                    emailEditText.LayoutParameters = emailEditTextParams;
                    emailEditTextParams.AddRule(LayoutRules.Below, phoneNumEditText.Id);

                    scrollViewLayout.AddView(emailEditText);

                    var commentEditText = new EditText(Activity)
                    {
                        Id = View.GenerateViewId()
                    };

                    commentEditText.SetBackgroundColor(Colors.ContactUsBackgroundColor);
                    commentEditText.SetHintTextColor(Colors.AccountCellTextColor);

                    commentEditText.Hint = "Comments";
                    commentEditText.Typeface = Typeface.DefaultBold;
                    commentEditText.ImeOptions = ImeAction.Done;
                    commentEditText.SetRawInputType(InputTypes.ClassText);
                    commentEditText.TextSize = 13;
                    commentEditText.Gravity = GravityFlags.Top;

                    commentEditText.SetTextColor(Colors.BlackWhiteTextColor);

                    if (!Colors.IsDarkMode)
                        commentEditText.SetBackgroundResource(Resource.Drawable.whiteRectangle);
                    else
                    {
                        commentEditText.SetHintTextColor(Color.LightGray);
                        commentEditText.SetBackgroundResource(Resource.Drawable.blackRectangle);

                    }

                    // The height is 80 times the truncated density: with a device density of 2.75,
                    // stored as 2, the box is 160 px high.
                    var commentTextParams = new RelativeLayout.LayoutParams(-1, (80 * density));
                    commentEditText.LayoutParameters = commentTextParams;
                    commentTextParams.AddRule(LayoutRules.Below, emailEditText.Id);

                    scrollViewLayout.AddView(commentEditText);

                    var sendMessageButton = new Button(Activity) { Id = View.GenerateViewId() };
                    sendMessageButton.Click += async (a, b) =>
                    {

                        // Validation runs in the order first name, last name, phone, comments and
                        // stops with a toast at the first failure. The email field is not checked
                        // and may be empty.
                        if (string.IsNullOrEmpty(firstNameEditText.Text))
                        {
                            Toast.MakeText(Activity, "You must enter a first name.", ToastLength.Long).Show();
                            return;
                        }

                        if (string.IsNullOrEmpty(lastNameEditText.Text))
                        {
                            Toast.MakeText(Activity, "You must enter a last name.", ToastLength.Long).Show();
                            return;
                        }

                        // This checks the formatted text length. Seven digits display as
                        // "555-1234", 8 characters, and pass; six digits display as "555-123", 7
                        // characters, and fail.
                        if (phoneNumEditText.Text.Length < 8)
                        {
                            Toast.MakeText(Activity, "You must enter a phone number.", ToastLength.Long).Show();
                            return;
                        }

                        if (string.IsNullOrEmpty(commentEditText.Text))
                        {
                            Toast.MakeText(Activity, "You must enter comments.", ToastLength.Long).Show();
                            return;
                        }

                        // SendMessage runs on a worker task and receives the displayed phone text,
                        // formatting included. On success a dialog confirms and all five fields
                        // are cleared; on failure a toast appears and the fields keep their
                        // values.
                        bool res = await Task.Run(() => { return TransactionManager.SendMessage(firstNameEditText.Text, lastNameEditText.Text, phoneNumEditText.Text, emailEditText.Text, commentEditText.Text); });
                        if (res)
                        {
                            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                            alert.SetTitle("Message Sent");
                            alert.SetMessage("Thank you for contacting us.");
                            // The Ok handler is empty, so the button only closes the dialog.
                            alert.SetPositiveButton("Ok", (c, d) =>
                            { });
                            alert.Show();

                            firstNameEditText.Text = "";
                            lastNameEditText.Text = "";
                            phoneNumEditText.Text = "";
                            emailEditText.Text = "";
                            commentEditText.Text = "";
                        }
                        else
                        {
                            Toast.MakeText(Activity, "There was an error submitting your Comments, please try again.", ToastLength.Long).Show();
                        }

                    };

                    sendMessageButton.Text = "Send Message";
                    sendMessageButton.Gravity = GravityFlags.Center;
                    sendMessageButton.SetBackgroundResource(Resource.Drawable.buttonbg);
                    sendMessageButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
                    GradientDrawable loginDrawable = (GradientDrawable)sendMessageButton.Background;
                    loginDrawable.SetColor((int)AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                    var sendMessageButtonParams = new RelativeLayout.LayoutParams(-1, -1);
                    sendMessageButtonParams.SetMargins(60, 20, 60, 650);
                    sendMessageButton.LayoutParameters = sendMessageButtonParams;
                    sendMessageButtonParams.AddRule(LayoutRules.Below, commentEditText.Id);

                    scrollViewLayout.AddView(sendMessageButton);
                }
            }           
        }
        
		/// <summary>
		/// Shows the configured ATM text, an optional tappable phone row, and a separator line when
		/// either is set. It then lists every ATM location, each block built the same way as the
		/// branch blocks in ShowLocations.
		/// </summary>
		public void ShowATMs()
        {
            triLocation.Visibility = ViewStates.Invisible;
            triPhone.Visibility = ViewStates.Invisible;
            triEmail.Visibility = ViewStates.Invisible;
            triATM.Visibility = ViewStates.Visible;
            triAboutUs.Visibility = ViewStates.Invisible;

            scrollViewLayout.RemoveAllViews();

            View bottomEdgeView = null;

            //This section is just for the custom text and phone number
            TextView atmCustomInfoTextView = new TextView(Activity) { Id = View.GenerateViewId() };
            atmCustomInfoTextView.Text = Settings.Instance.ATMCustomText;
            atmCustomInfoTextView.Typeface = Typeface.DefaultBold;
            atmCustomInfoTextView.TextSize = 14;
            atmCustomInfoTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

            var atmCustomInfoTextViewParams = new RelativeLayout.LayoutParams(-1, -2);

            atmCustomInfoTextViewParams.SetMargins(0, 45, 0, 0);
            atmCustomInfoTextView.LayoutParameters = atmCustomInfoTextViewParams;

            atmCustomInfoTextViewParams.AddRule(LayoutRules.AlignParentTop);
            scrollViewLayout.AddView(atmCustomInfoTextView);

            // bottomEdgeView starts at the header text, so the first ATM block is placed below the
            // header, the phone row or the separator rather than at the container top.
            bottomEdgeView = atmCustomInfoTextView;


            // The phone row appears only when the phone setting has non-whitespace text. The
            // number is displayed exactly as configured, dashes included.
            if (!string.IsNullOrWhiteSpace(Settings.Instance.ATMCustomPhoneNumber))
            {
                ImageView phoneIcon = new ImageView(Activity) { Id = View.GenerateViewId() };
                Drawable phone = Resources.GetDrawable(Resource.Drawable.phoneicon);

                phoneIcon.SetImageDrawable(phone);

                var phoneIconParams = new RelativeLayout.LayoutParams(60, 60);
                phoneIcon.LayoutParameters = phoneIconParams;
                phoneIconParams.AddRule(LayoutRules.Below, atmCustomInfoTextView.Id);

                scrollViewLayout.AddView(phoneIcon);

                TextView phoneButton = new TextView(Activity) { Id = View.GenerateViewId() };
                phoneButton.PaintFlags = PaintFlags.UnderlineText;
                phoneButton.Text = Settings.Instance.ATMCustomPhoneNumber;
                phoneButton.SetTextColor(Android.Graphics.Color.Black);
                phoneButton.SetTextColor(Colors.BlackWhiteTextColor);

                var phoneButtonParams = new RelativeLayout.LayoutParams(-1, -2);

                phoneButton.LayoutParameters = phoneButtonParams;
                phoneButtonParams.AddRule(LayoutRules.Below, atmCustomInfoTextView.Id);
                phoneButtonParams.AddRule(LayoutRules.RightOf, phoneIcon.Id);

                scrollViewLayout.AddView(phoneButton);
                bottomEdgeView = phoneButton;

                Button atmPhoneNumButton = new Button(Activity) { Id = View.GenerateViewId() };
                // Only dashes are stripped before building the URI: "555-123-4567" becomes
                // "tel:5551234567", while spaces or parentheses stay in it. This dial path starts
                // the activity without first checking for a handler.
                atmPhoneNumButton.Click += (a, b) =>
                    {
                        //Phone numbers shouldn't have any dashes 
                        Android.Net.Uri number = Android.Net.Uri.Parse("tel:" + Settings.Instance.ATMCustomPhoneNumber.Replace("-", ""));
                        Intent callIntent = new Intent(Intent.ActionDial, number);
                        StartActivity(callIntent);
                    };

                atmPhoneNumButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var atmPhoneNumButtonParams = new RelativeLayout.LayoutParams(-1, -2);
                // The tap target spans from the icon's left edge to the number's right edge, and
                // its top and bottom match the number line.
                atmPhoneNumButtonParams.AddRule(LayoutRules.AlignTop, phoneButton.Id);
                atmPhoneNumButtonParams.AddRule(LayoutRules.AlignLeft, phoneIcon.Id);
                atmPhoneNumButtonParams.AddRule(LayoutRules.AlignRight, phoneButton.Id);
                atmPhoneNumButtonParams.AddRule(LayoutRules.AlignBottom, phoneButton.Id);

                atmPhoneNumButton.LayoutParameters = atmPhoneNumButtonParams;

                scrollViewLayout.AddView(atmPhoneNumButton);

            }

            // The separator is added when either the custom text or the phone setting is
            // non-whitespace. With both blank, the ATM list starts right under the empty header
            // view.
            if (!string.IsNullOrWhiteSpace(Settings.Instance.ATMCustomText) || !string.IsNullOrWhiteSpace(Settings.Instance.ATMCustomPhoneNumber))
            {
                View view = new View(Activity) { Id = View.GenerateViewId() };
                view.SetBackgroundResource(Resource.Drawable.lineblack);
                // The separator height comes from the separatorHeight dimension resource, which
                // GetDimensionPixelSize converts to whole pixels.
                var viewParams = new RelativeLayout.LayoutParams(-1, Resources.GetDimensionPixelSize(Resource.Dimension.separatorHeight));
                viewParams.SetMargins(0, 45, 0, 0);

                view.LayoutParameters = viewParams;
                viewParams.AddRule(LayoutRules.Below, bottomEdgeView.Id);

                scrollViewLayout.AddView(view);
                bottomEdgeView = view;

            }


            //This is the section for the list of ATMs
            TextView nameTextView;

            // Each ATM block matches ShowLocations: name, pin, address lines, optional info lines,
            // and a transparent map button covering the name through the city/state/zip line.
            foreach(Location atm in atmList)
            {
                nameTextView = new TextView(Activity) { Id = View.GenerateViewId() };
                nameTextView.Typeface = Typeface.DefaultBold;
                nameTextView.TextSize = 14;
                nameTextView.Text = atm.DisplayName;
                nameTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.ContactUsColor));

                var nameTextViewParams = new RelativeLayout.LayoutParams(-1, -2);
                nameTextViewParams.SetMargins(0, 45, 0, 0);
                nameTextView.LayoutParameters = nameTextViewParams;

                if (bottomEdgeView == null)
                {
                    nameTextViewParams.AddRule(LayoutRules.AlignParentTop);
                }
                else
                {
                    nameTextViewParams.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                }

                scrollViewLayout.AddView(nameTextView);


                ImageView mapPin = new ImageView(Activity) { Id = View.GenerateViewId() };
                Drawable pin = Resources.GetDrawable(Resource.Drawable.mappin);

                mapPin.SetImageDrawable(pin);
                var mapPinParams = new RelativeLayout.LayoutParams(60, 60);

                mapPin.LayoutParameters = mapPinParams;
                mapPinParams.AddRule(LayoutRules.Below, nameTextView.Id);

                scrollViewLayout.AddView(mapPin);

                TextView address1 = new TextView(Activity) { Id = View.GenerateViewId() };
                address1.PaintFlags = PaintFlags.UnderlineText;
                address1.Text = atm.Address1;
                address1.SetTextColor(Android.Graphics.Color.Black);
                address1.SetTextColor(Colors.BlackWhiteTextColor);
                var address1Params = new RelativeLayout.LayoutParams(-1, -2);

                address1.LayoutParameters = address1Params;
                address1Params.AddRule(LayoutRules.Below, nameTextView.Id);
                address1Params.AddRule(LayoutRules.RightOf, mapPin.Id);


                scrollViewLayout.AddView(address1);
                bottomEdgeView = address1;


                if (!string.IsNullOrEmpty(atm.Address2))
                {
                    TextView address2 = new TextView(Activity) { Id = View.GenerateViewId() };
                    address2.PaintFlags = PaintFlags.UnderlineText;
                    address2.Text = atm.Address2;
                    address2.SetTextColor(Android.Graphics.Color.Black);
                    address2.SetTextColor(Colors.BlackWhiteTextColor);
                    var address2Params = new RelativeLayout.LayoutParams(-1, -2);

                    address2.LayoutParameters = address2Params;
                    address2Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                    address2Params.AddRule(LayoutRules.RightOf, mapPin.Id);

                    scrollViewLayout.AddView(address2);
                    bottomEdgeView = address2;

                }

                TextView cityStateZip = new TextView(Activity) { Id = View.GenerateViewId() };
                cityStateZip.PaintFlags = PaintFlags.UnderlineText;
                cityStateZip.Text = atm.City + ", " + atm.State + " " + atm.Zip.ToString();
                cityStateZip.SetTextColor(Android.Graphics.Color.Black);
                cityStateZip.SetTextColor(Colors.BlackWhiteTextColor);
                var cityStateZipParams = new RelativeLayout.LayoutParams(-1, -2);

                cityStateZip.LayoutParameters = cityStateZipParams;
                cityStateZipParams.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                cityStateZipParams.AddRule(LayoutRules.RightOf, mapPin.Id);

                scrollViewLayout.AddView(cityStateZip);
                bottomEdgeView = cityStateZip;

                if (!string.IsNullOrEmpty(atm.AdditionalInfo1))
                {
                    TextView additionalInfo1 = new TextView(Activity) { Id = View.GenerateViewId() };
                    additionalInfo1.Text = atm.AdditionalInfo1;
                    additionalInfo1.SetTextColor(Android.Graphics.Color.Black);
                    additionalInfo1.SetTextColor(Colors.BlackWhiteTextColor);
                    var additionalInfo1Params = new RelativeLayout.LayoutParams(-1, -2);


                    additionalInfo1.LayoutParameters = additionalInfo1Params;
                    additionalInfo1Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);
                    additionalInfo1Params.SetMargins(0, 10, 0, 0);

                    scrollViewLayout.AddView(additionalInfo1);
                    bottomEdgeView = additionalInfo1;

                }

                if (!string.IsNullOrEmpty(atm.AdditionalInfo2))
                {
                    TextView additionalInfo2 = new TextView(Activity) { Id = View.GenerateViewId() };
                    additionalInfo2.Text = atm.AdditionalInfo2;
                    additionalInfo2.SetTextColor(Android.Graphics.Color.Black);
                    additionalInfo2.SetTextColor(Colors.BlackWhiteTextColor);
                    var additionalInfo2Params = new RelativeLayout.LayoutParams(-1, -2);

                    additionalInfo2.LayoutParameters = additionalInfo2Params;
                    additionalInfo2Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);

                    scrollViewLayout.AddView(additionalInfo2);
                    bottomEdgeView = additionalInfo2;

                }

                if (!string.IsNullOrEmpty(atm.AdditionalInfo3))
                {
                    TextView additionalInfo3 = new TextView(Activity) { Id = View.GenerateViewId() };
                    additionalInfo3.Text = atm.AdditionalInfo3;
                    additionalInfo3.SetTextColor(Android.Graphics.Color.Black);
                    additionalInfo3.SetTextColor(Colors.BlackWhiteTextColor);
                    var additionalInfo3Params = new RelativeLayout.LayoutParams(-1, -2);

                    additionalInfo3.LayoutParameters = additionalInfo3Params;
                    additionalInfo3Params.AddRule(LayoutRules.Below, bottomEdgeView.Id);

                    scrollViewLayout.AddView(additionalInfo3);
                    bottomEdgeView = additionalInfo3;

                }

                Button atmButton = new Button(Activity);
                atmButton.Click += (a, b) =>
                    {
                        // This is the same geo URI form as for branches. The atm variable is fresh
                        // on each iteration, so each button opens its own coordinates.
                        string url = string.Concat("geo:", atm.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), ",", atm.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture), "?z=20");
                        Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse(url);
                        Intent mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
                        StartActivity(mapIntent);
                    };

                atmButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var atmButtonParams = new RelativeLayout.LayoutParams(-1, -2);
                atmButtonParams.AddRule(LayoutRules.AlignTop, nameTextView.Id);
                atmButtonParams.AddRule(LayoutRules.AlignLeft, nameTextView.Id);
                atmButtonParams.AddRule(LayoutRules.AlignRight, nameTextView.Id);
                atmButtonParams.AddRule(LayoutRules.AlignBottom, cityStateZip.Id);

                atmButton.LayoutParameters = atmButtonParams;

                scrollViewLayout.AddView(atmButton);


            }
		}

		/// <summary>
		/// Builds a row of social icons, one per configured service, inside nested layouts. Below
		/// it goes a text block with the about text, a fixed notice line and the app version from
		/// the version string resource.
		/// </summary>
		public void ShowAboutUs()
        {
            triLocation.Visibility = ViewStates.Invisible;
            triPhone.Visibility = ViewStates.Invisible;
            triEmail.Visibility = ViewStates.Invisible;
            triATM.Visibility = ViewStates.Invisible;
            triAboutUs.Visibility = ViewStates.Visible;

            scrollViewLayout.RemoveAllViews();

            // Nesting: a RelativeLayout child of the container holds a vertical LinearLayout,
            // which holds the horizontal icon row. The text view is later placed Below the
            // RelativeLayout through its generated id.
            var newLayout = new RelativeLayout(Activity) { Id = View.GenerateViewId() };
            var newLayoutParams = new RelativeLayout.LayoutParams(-1, -2);

            newLayout.LayoutParameters = newLayoutParams;

            scrollViewLayout.AddView(newLayout);

            LinearLayout LayoutContainer = new LinearLayout(Activity) { Id = View.GenerateViewId() };
            LinearLayout.LayoutParams LayoutContainerParams = new LinearLayout.LayoutParams(-1, -2);
            LayoutContainer.Orientation = Android.Widget.Orientation.Vertical;
            LayoutContainer.LayoutParameters = LayoutContainerParams;
            newLayout.AddView(LayoutContainer);

            LinearLayout LayoutSocialMedia = new LinearLayout(Activity) { Id = View.GenerateViewId() };
            LinearLayout.LayoutParams LayoutSocialMediaParams = new LinearLayout.LayoutParams(-1, -2);
            LayoutSocialMedia.Orientation = Android.Widget.Orientation.Horizontal;
            LayoutSocialMedia.LayoutParameters = LayoutSocialMediaParams;
            LayoutContainer.AddView(LayoutSocialMedia);

            // A service's icon is added only when its settings are non-empty. Facebook and Vimeo
            // need both an id and a URL; the others need one value. If none are set, the row stays
            // empty and the text sits at the top.
            if (!string.IsNullOrEmpty(Settings.Instance.FacebookPageId) && !string.IsNullOrEmpty(Settings.Instance.FacebookPageUrl))
            {
                ImageButton fbButton = new ImageButton(Activity) { Id = View.GenerateViewId() };
                // The app URI is tried first. If StartActivity throws, for example because no
                // installed app handles that scheme, the catch opens the configured web URL
                // instead. The bare catch reacts to any exception.
                fbButton.Click += delegate
                {
                    string fbUsername = Settings.Instance.FacebookPageId;
                    string fbUrl = Settings.Instance.FacebookPageUrl;
                    try
                    {
                        var uri = Android.Net.Uri.Parse("fb://page/" + fbUsername);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                    catch
                    {
                        var uri = Android.Net.Uri.Parse(fbUrl);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                };
                fbButton.SetImageResource(Resource.Drawable.fbicon);
                fbButton.SetAdjustViewBounds(true);
                fbButton.SetScaleType(ImageView.ScaleType.CenterInside);
                fbButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                // Width 0 with weight 1 makes the icons share the row equally, so with three icons
                // each gets a third of the width. Height is a fixed 200 px, and CenterInside
                // scales the image to fit without cropping.
                var fbImageParams = new LinearLayout.LayoutParams(0, 200);
                fbImageParams.Weight = 1;

                fbButton.LayoutParameters = fbImageParams;

                LayoutSocialMedia.AddView(fbButton);
            }

            if (!string.IsNullOrEmpty(Settings.Instance.InstagramProfileName))
            {
                ImageButton iButton = new ImageButton(Activity) { Id = View.GenerateViewId() };
                iButton.Click += delegate
                {
                    string instaName = Settings.Instance.InstagramProfileName;
                    string instaUrl = "https://www.instagram.com/" + Settings.Instance.InstagramProfileName + "/";
                    try
                    {
                        var uri = Android.Net.Uri.Parse("instagram://user?username=" + instaName);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                    catch
                    {
                        var uri = Android.Net.Uri.Parse(instaUrl);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                };
                iButton.SetImageResource(Resource.Drawable.instaicon);
                iButton.SetAdjustViewBounds(true);
                iButton.SetScaleType(ImageView.ScaleType.CenterInside);
                iButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var iImageParams = new LinearLayout.LayoutParams(0, 200);
                iImageParams.Weight = 1;

                iButton.LayoutParameters = iImageParams;

                LayoutSocialMedia.AddView(iButton);
            }

            if (!string.IsNullOrEmpty(Settings.Instance.TwitterProfileName))
            {
                ImageButton tButton = new ImageButton(Activity) { Id = View.GenerateViewId() };
                tButton.Click += delegate
                {
                    string twitterName = Settings.Instance.TwitterProfileName;
                    string twitterUrl = "https://www.twitter.com/" + Settings.Instance.TwitterProfileName + "/";
                    try
                    {
                        var uri = Android.Net.Uri.Parse("twitter://user?screen_name=" + twitterName);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                    catch
                    {
                        var uri = Android.Net.Uri.Parse(twitterUrl);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                };
                tButton.SetImageResource(Resource.Drawable.twittericon);
                tButton.SetAdjustViewBounds(true);
                tButton.SetScaleType(ImageView.ScaleType.CenterInside);
                tButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var tImageParams = new LinearLayout.LayoutParams(0, 200);
                tImageParams.Weight = 1;

                tButton.LayoutParameters = tImageParams;

                LayoutSocialMedia.AddView(tButton);
            }

            if (!string.IsNullOrEmpty(Settings.Instance.YouTubePageId))
            {
                ImageButton ytButton = new ImageButton(Activity) { Id = View.GenerateViewId() };
                ytButton.Click += delegate
                {

                    string youtubeId = Settings.Instance.YouTubePageId;
                    string youtubeUrl = "https://www.youtube.com/channel/" + Settings.Instance.YouTubePageId;
                    try
                    {
                        var uri = Android.Net.Uri.Parse("vnd.youtube.com/channel/" + youtubeId);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                    catch
                    {
                        var uri = Android.Net.Uri.Parse(youtubeUrl);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                };
                ytButton.SetImageResource(Resource.Drawable.youtubeicon);
                ytButton.SetAdjustViewBounds(true);
                ytButton.SetScaleType(ImageView.ScaleType.CenterInside);
                ytButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var ytImageParams = new LinearLayout.LayoutParams(0, 200);
                ytImageParams.Weight = 1;

                ytButton.LayoutParameters = ytImageParams;

                LayoutSocialMedia.AddView(ytButton);
            }

            if (!string.IsNullOrEmpty(Settings.Instance.LinkedInProfileName))
            {
                ImageButton lnButton = new ImageButton(Activity) { Id = View.GenerateViewId() };
                lnButton.Click += delegate
                {
                    string linkedInUrl = "https://www.linkedin.com/in/" + Settings.Instance.LinkedInProfileName + "/";
                    var uri = Android.Net.Uri.Parse(linkedInUrl);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);

                };
                lnButton.SetImageResource(Resource.Drawable.linkedinicon);
                lnButton.SetAdjustViewBounds(true);
                lnButton.SetScaleType(ImageView.ScaleType.CenterInside);
                lnButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var lnImageParams = new LinearLayout.LayoutParams(0, 200);
                lnImageParams.Weight = 1;

                lnButton.LayoutParameters = lnImageParams;

                LayoutSocialMedia.AddView(lnButton);
            }

            if (!string.IsNullOrEmpty(Settings.Instance.VimeoPageId) && !string.IsNullOrEmpty(Settings.Instance.VimeoPageUrl))
            {
                ImageButton vButton = new ImageButton(Activity) { Id = View.GenerateViewId() };
                vButton.Click += delegate
                {

                    string vimeoId = Settings.Instance.VimeoPageId;
                    string vimeoUrl = Settings.Instance.VimeoPageUrl;
                    try
                    {
                        var uri = Android.Net.Uri.Parse("vimeo://app.vimeo.com/users/" + vimeoId);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                    catch
                    {
                        var uri = Android.Net.Uri.Parse(vimeoUrl);
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                    }
                };
                vButton.SetImageResource(Resource.Drawable.vimeoicon);
                vButton.SetAdjustViewBounds(true);
                vButton.SetScaleType(ImageView.ScaleType.CenterInside);
                vButton.SetBackgroundColor(Android.Graphics.Color.Transparent);

                var vImageParams = new LinearLayout.LayoutParams(0, 200);
                vImageParams.Weight = 1;

                vButton.LayoutParameters = vImageParams;

                LayoutSocialMedia.AddView(vButton);
            }

            var textView = new TextView(Activity);
            textView.SetTextColor(Colors.BlackWhiteTextColor);

            // Both sizes wrap content. The text view is added to the container directly, not to
            // the nested layouts, and is positioned by its Below rule.
            var textViewParams = new RelativeLayout.LayoutParams(-2, -2);
            textView.LayoutParameters = textViewParams;
            textViewParams.AddRule(LayoutRules.Below, newLayout.Id);
            scrollViewLayout.AddView(textView);

            // The text is three lines joined with the platform newline: the configured about text,
            // a fixed notice, and "Version: " followed by the version string resource.
            textView.Text = Settings.Instance.AboutUsText + System.Environment.NewLine +
                            "Portions of Mobile Banking software © 2008-2021 by Mitek Systems, Inc. All rights reserved." + System.Environment.NewLine +
            "Version: " + this.Resources.GetString(Resource.String.version);
        }
    }
}
