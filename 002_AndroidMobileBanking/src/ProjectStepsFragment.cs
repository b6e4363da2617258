/*
 * Builds the screen that walks a signed-in user through the steps of one project, such as
 * agreements, PDF checks, contact verification, account selection, survey questions and
 * authenticator setup, and then shows the project's finished content. OnCreateView styles the
 * header and footer, wires postpone and decline, and calls LoadProjectSteps. LoadProjectSteps
 * fetches the steps off the UI thread and rebuilds the scrolling layout, with a numbered header
 * row per step and, for each step not yet completed, a body made by one of the Add…Step methods.
 * Each body's submit button calls TransactionManager in the background and calls LoadProjectSteps
 * again on success, so the server's step state is the source of truth. When no incomplete step
 * remains, AddFinishedText replaces the whole list.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using DataAccess;
using DeviceBanking.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using Button = Android.Widget.Button;
using Environment = System.Environment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using Orientation = Android.Widget.Orientation;
using View = Android.Views.View;

namespace AndroidMobileBanking
{
	/// <summary>
	/// The host sets currentProject, and any callbacks it wants, before the view is created,
	/// because OnCreateView reads GoBack and LoadProjectSteps reads currentProject at once.
	/// </summary>
	public class ProjectStepsFragment : AndroidX.Fragment.App.Fragment
	{
		/// <summary>
		/// Shows the project name; LoadProjectSteps writes it on every reload.
		/// </summary>
		private TextView headerTextView;
		private ScrollView scrollView;
		/// <summary>
		/// Holds every dynamically built view. LoadProjectSteps and AddFinishedText both clear it
		/// before adding new content.
		/// </summary>
		private LinearLayout scrollViewLayout;
		/// <summary>
		/// One shared layout-params slot. Each block creates a new instance here just before its
		/// AddView, so a value never carries over from one view to the next.
		/// </summary>
		private LinearLayout.LayoutParams layoutParams;

		/// <summary>
		/// Holds the postpone and decline buttons. AddFinishedText hides it once the project has
		/// nothing left to do.
		/// </summary>
		private LinearLayout footer;
		private Button postponeButton;
		private Button declineButton;

		/// <summary>
		/// Points at the provider button built by the most recent validate-email step, so
		/// SelectMobileProvider can change its label after the chooser closes.
		/// </summary>
		private Button providerButton;
		/// <summary>
		/// Only reset to null here; no view in this class is stored into it.
		/// </summary>
		private View lastView;

		/// <summary>
		/// Filled when a validate-email step is built. The same list is handed to the chooser
		/// fragment.
		/// </summary>
		private List<MobileProvider> mobileProviders;
		/// <summary>
		/// Starts as the first provider in the list. The chooser changes it through
		/// SelectMobileProvider, and the SMS send and verify calls read its ID.
		/// </summary>
		private MobileProvider selectedMobileProvider;
		/// <summary>
		/// Counts the steps rendered with an input body during one load. Zero after the loop means
		/// every step is complete.
		/// </summary>
		private int stepCount = 0;

		/// <summary>
		/// When null, the back arrow is hidden in OnCreateView.
		/// </summary>
		public Action GoBack { get; set; }

		/// <summary>
		/// Chooses where the finished screen's continue button goes. When null, the button opens
		/// the accounts menu instead.
		/// </summary>
		public Action GoBackToListAndRefresh { get; set; }

		public Project currentProject { get; set; }

		/// <summary>
		/// Receives the postpone or decline text once the server call returns.
		/// </summary>
		public Action<string> FinishProject { get; set; }
		/// <summary>
		/// The inflated root view. Its Id is the container that the provider chooser is added into.
		/// </summary>
		private View mainView { get; set; }
		/// <summary>
		/// Kept so HideChooseMobileProvider can remove the same fragment instance that
		/// ShowChooseMobileProvider added.
		/// </summary>
		private ChooseMobileProviderFragment chooseMobileProviderFragment { get; set; }

		private List<ProjectStep> steps { get; set; }

		private ProgressBar progressBar { get; set; }

		/// <summary>
		/// Display density used to turn dp sizes into pixels. For example, 40 dp at density 2.0 is
		/// 80 px.
		/// </summary>
		private float density { get; set; }

		/// <summary>
		/// Filled from the default display in OnCreateView. AddAgreementStep later reads its pixel
		/// height.
		/// </summary>
		private Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();

		public override void OnCreate(Bundle savedInstanceState)
		{
			
			base.OnCreate(savedInstanceState);

		}

		/// <summary>
		/// Inflates and themes the fixed parts of the screen, wires the footer actions, and starts
		/// the first load. progressBar must be assigned before LoadProjectSteps, because that
		/// method shows it straight away.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.projects_steps_layout, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;

			// Reads the screen metrics now, so density is set before any step view is sized.
			Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
			density = metrics.Density;

			RelativeLayout headerLayout = (RelativeLayout)view.FindViewById(Resource.Id.header_layout);
			headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			ImageButton backButton = (ImageButton)view.FindViewById(Resource.Id.back_button);
			// The handler is attached even when it will be hidden; a hidden button cannot be
			// tapped.
			backButton.Click += delegate
			{
				GoBack();
			};
			if (GoBack == null)
			{
				backButton.Visibility = ViewStates.Gone;
			}

			headerTextView = (TextView)view.FindViewById(Resource.Id.header_text);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			// When the settings say header icons are not light, the dark back arrow is used so it
			// stays visible on a light header.
			if (!bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backButton.SetImageResource(Resource.Drawable.back_left_arrow_dark);
			}

			scrollView = (ScrollView)view.FindViewById(Resource.Id.scrollView);
			scrollViewLayout = (LinearLayout)view.FindViewById(Resource.Id.scrollView_layout);

			footer = (LinearLayout)view.FindViewById(Resource.Id.footer);
			// The footer and its buttons swap the header's two colors, so the footer looks like an
			// inverted header.
			footer.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			postponeButton = (Button)view.FindViewById(Resource.Id.postpone_button);
			postponeButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			postponeButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			// Postpones the project in the background, then hands the postpone text to
			// FinishProject whatever PostponeProject returned.
			postponeButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;
				var postponed = await Task.Run(() => TransactionManager.PostponeProject(currentProject.UserProjectID));
				progressBar.Visibility = ViewStates.Gone;
				FinishProject(currentProject.PostponeText.Content);
			};

			declineButton = (Button)view.FindViewById(Resource.Id.decline_button);
			declineButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			declineButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			// Asks for confirmation first and stores the dialog on the activity. "No" does
			// nothing. "Yes" declines in the background, then passes the decline text to
			// FinishProject.
			declineButton.Click += delegate
			{
				((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
				  .SetTitle("Are you sure?")
				  .SetMessage(currentProject.DeclineWarning)
				  .SetNegativeButton("No", (e, p) =>
				  {

				  })
				  .SetPositiveButton("Yes", async (s, v) =>
				  {
					  progressBar.Visibility = ViewStates.Visible;
					  var declined = await Task.Run(() => TransactionManager.DeclineProject(currentProject.UserProjectID));
					  progressBar.Visibility = ViewStates.Gone;
					  FinishProject(currentProject.DeclineText.Content);
				  })
				  .Show();
			};

			progressBar = (ProgressBar)view.FindViewById(Resource.Id.progress_bar);

			// AdjustResize shrinks the window when the keyboard opens, so the step input fields
			// stay reachable in the scroll view.
			Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);

			LoadProjectSteps();

			return view;
		}

		/// <summary>
		/// Rebuilds the step list from the server. It is async void, so callers such as the submit
		/// handlers do not wait for it; it runs until its first await and returns. Resetting
		/// stepCount and clearing the layout first keeps repeated reloads from stacking old views.
		/// </summary>
		public async void LoadProjectSteps()
		{
			progressBar.Visibility = ViewStates.Visible;
			lastView = null;
			stepCount = 0;

			scrollViewLayout.RemoveAllViews();

			headerTextView.Text = currentProject.Name;

			// GetProjectSteps runs on a worker thread, and the rest of the method continues on the
			// UI thread after the await.
			steps = await Task.Run(() => TransactionManager.GetProjectSteps(currentProject.UserProjectID));

			progressBar.Visibility = ViewStates.Gone;

			// Postpone and decline are shown only when the project allows them; they are set on
			// every reload.
			postponeButton.Visibility = currentProject.CanPostpone ? ViewStates.Visible : ViewStates.Gone;
			declineButton.Visibility = currentProject.CanDecline ? ViewStates.Visible : ViewStates.Gone;

			// Every step, complete or not, gets a header row: a 1-based number, its display name
			// and a checkmark that starts invisible. A body follows only for incomplete steps.
			foreach (ProjectStep step in steps)
			{
				LinearLayout ll_headerLayout = new LinearLayout(Activity);
				ll_headerLayout.Orientation = Orientation.Horizontal;
				ll_headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

				TextView numberTextView = new TextView(Activity);
				numberTextView.TextSize = 15;
				// The number comes from the step's position in the list, so the first step shows
				// "1".
				numberTextView.Text = (steps.IndexOf(step) + 1).ToString();
				numberTextView.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
				numberTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
				numberTextView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
				// The number and the name each have weight 1, so they share the row's spare width.
				layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
				layoutParams.Weight = 1;
				layoutParams.SetMargins((int)(10 * density), 0, (int)(0 * density), (int)(0 * density));
				ll_headerLayout.AddView(numberTextView, layoutParams);

				TextView nameTextView = new TextView(Activity);
				nameTextView.TextSize = 15;
				nameTextView.Text = step.DisplayName;
				nameTextView.Gravity = GravityFlags.CenterVertical | GravityFlags.Center;
				nameTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
				nameTextView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
				layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
				layoutParams.Weight = 1;
				ll_headerLayout.AddView(nameTextView, layoutParams);

				ImageView completeImageView = new ImageView(Activity);
				completeImageView.Visibility = ViewStates.Invisible;
				completeImageView.SetForegroundGravity(GravityFlags.CenterVertical | GravityFlags.Right);
				completeImageView.SetScaleType(ImageView.ScaleType.FitEnd);
				completeImageView.SetImageResource(Resource.Drawable.checkmark);
				// A fixed 15 dp square checkmark, pushed to the right edge by its gravity and a 10
				// dp right margin.
				layoutParams = new LinearLayout.LayoutParams((int)(15 * density), (int)(15 * density));
				layoutParams.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
				layoutParams.Weight = 1;
				layoutParams.SetMargins((int)(0 * density), 0, (int)(10 * density), (int)(0 * density));
				ll_headerLayout.AddView(completeImageView, layoutParams);

				// Each header row is 25 dp tall with 5 dp of space below it.
				layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(25 * density));
				layoutParams.SetMargins((int)(0 * density), 0, (int)(0 * density), (int)(5 * density));
				scrollViewLayout.AddView(ll_headerLayout, layoutParams);

				// A non-null Completed marks the step done: only the checkmark is shown and no
				// body is built.
				if (step.Completed != null)
				{
					completeImageView.Visibility = ViewStates.Visible;
				}
				else
				{
					switch (step.StepType)
					{
						case ProjectStepType.Agreement:
							// An agreement that is the project's only step gets a taller viewer;
							// AddAgreementStep sizes it to the screen.
							bool isOnlyStep = steps.Count == 1;
							AddAgreementStep(step, isOnlyStep);
							break;
						case ProjectStepType.ViewPDF:
							AddViewPDFStep(step);
							break;
						case ProjectStepType.ValidateEmail:
							// The provider list is fetched here on the UI thread, before the step
							// is built, and its first entry becomes the default selection that the
							// SMS path sends.
							mobileProviders = TransactionManager.GetMobileProviders();
							selectedMobileProvider = mobileProviders[0];
							AddValidateEmailStep(step);
							break;
						case ProjectStepType.EStatementAccounts:
							AddeStatementAccountsStep(step);
							break;
						case ProjectStepType.SurveyQuestions:
							AddSurveyQuestionStep(step);
							break;
						case ProjectStepType.TwoStepVerificationSetup:
							// Asks the server for an authenticator key. The sentinel "REGISTERED"
							// means setup is already in place, so the step is completed at once
							// and no key is shown.
							var keyString = await Task.Run(() => TransactionManager.GetTwoStepVerificationKey());
							if (keyString == "REGISTERED")
							{
								var success = await Task.Run(() => TransactionManager.CompleteTwoStepVerificationSetup(step.ID));
								if (success)
								{
									completeImageView.Visibility = ViewStates.Visible;
									// continue skips stepCount++, so a step finished here does not
									// count as pending; if it was the last one, the finished
									// screen follows.
									continue;
								}
								else
								{
									((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
									 .SetTitle("Error")
									 .SetMessage("Could not complete Two-Step Verification Setup step. Please try again.")
									 .SetCancelable(false)
									 .SetNeutralButton("Ok", delegate { })
									 .Show();
									// After the error dialog, the step is also skipped without
									// being counted and without a body.
									continue;
								}
							}
							else
							{
								AddTwoStepVerificationStep(step, keyString);
							}
							break;

						case ProjectStepType.FixBouncingEmail:
							AddFixBouncingEmailStep(step);
							break;

						case ProjectStepType.ENoticeAccounts:
							AddeNoticeAccountsStep(step);
							break;
					}
					// Reached for each incomplete step that received a body. The finished screen
					// appears only when this stays zero.
					stepCount++;
				}
			}

			// All steps complete, or the list was empty, so the project's finished content
			// replaces the step list.
			if (stepCount == 0)
			{
				AddFinishedText();
			}
		}

		/// <summary>
		/// Renders the agreement content in a web view with an accept button below it. Accepting
		/// calls AcceptAgreement and reloads the steps on success; failure shows an error dialog
		/// and leaves the step in place.
		/// </summary>
		public void AddAgreementStep(ProjectStep step, bool isOnlyStep)
		{
			TouchyWebView agreementWebView = new TouchyWebView(Activity);

			if (Colors.IsDarkMode)
			{
				agreementWebView.SetBackgroundColor(AndroidMobileBanking.ParseColor("#989898"));
			}

			// File-URL access is enabled only for base64 PDFs, because only that format loads the
			// bundled viewer page from assets; other formats load as an HTML string.
			bool usesPdfViewer = step.Content != null && step.Content.Format == ProjectContentFormat.PDFBase64;

			WebSettings settings = agreementWebView.Settings;
			settings.JavaScriptEnabled = true;
			settings.AllowFileAccessFromFileURLs = usesPdfViewer;
			settings.AllowUniversalAccessFromFileURLs = usesPdfViewer;
			settings.BuiltInZoomControls = true;
			agreementWebView.SetWebChromeClient(new WebChromeClient());

			// The height is in dp. As the only step, it becomes screen height in dp minus 210:
			// 1920 px at density 3.0 gives 640 dp, then 430 dp, which is 1290 px.
			int height = 300;
			if (isOnlyStep)
			{
				var heightDpi = (float)metrics.HeightPixels / density;
				height = (int)Math.Floor(heightDpi) - 210;
			}
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(height * density));
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(agreementWebView, layoutParams);

			if (step.Content != null)
			{
				switch (step.Content.Format)
				{
					case ProjectContentFormat.HTML:
						// The assets base URL lets relative references in the HTML resolve to
						// files bundled with the app.
						agreementWebView.LoadDataWithBaseURL("file:///android_asset/", step.Content.Content, "text/html", "UTF-8", null);
						break;

					case ProjectContentFormat.PDF:
					case ProjectContentFormat.HTMLLink:
						// PDF and HTMLLink content is loaded the same way as HTML, as a markup
						// string.
						agreementWebView.LoadDataWithBaseURL("file:///android_asset/", step.Content.Content, "text/html", "UTF-8", null);
						break;

					case ProjectContentFormat.PDFBase64:
						var pdfAsUrl = "data:application/pdf;base64," + step.Content.Content;

						// Ensure base64url encoding
						var ebase64Url = pdfAsUrl.Replace('+', '-').Replace('/', '_');

						// The whole data URI is appended as the pdfAsDataUri query value, and the
						// bundled viewer page reads the document from there.
						agreementWebView.LoadUrl("file:///android_asset/pdfviewer/index.html?pdfAsDataUri=" + ebase64Url);
						break;
				}
			}

			Button agreeButton = new Button(Activity);
			agreeButton.SetAllCaps(false);
			agreeButton.TextSize = 15;
			agreeButton.Text = step.AgreeButtonText;
			agreeButton.TextAlignment = TextAlignment.Center;
			agreeButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			agreeButton.SetTextColor(Android.Graphics.Color.White);
			agreeButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			// The progress bar covers the background call. On success the whole list is rebuilt,
			// which refreshes this step's checkmark and removes its body.
			agreeButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;
				var success = await Task.Run(() => TransactionManager.AcceptAgreement(step.ID));
				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					LoadProjectSteps();
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Error")
					 .SetMessage("There as an error accepting the agreement. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(agreeButton, layoutParams);
		}

		/// <summary>
		/// Shows a PDF in the bundled viewer and asks the user to type the code printed in it.
		/// VerifyPDFCode checks the code with the server, and a correct code reloads the steps.
		/// </summary>
		public void AddViewPDFStep(ProjectStep step)
		{
			TouchyWebView agreementWebView = new TouchyWebView(Activity);

			if (Colors.IsDarkMode)
			{
				agreementWebView.SetBackgroundColor(AndroidMobileBanking.ParseColor("#989898"));
			}

			WebSettings settings = agreementWebView.Settings;
			settings.JavaScriptEnabled = true;
			// Both file-URL flags are always on here, because this step always loads the bundled
			// viewer page.
			settings.AllowFileAccessFromFileURLs = true;
			settings.AllowUniversalAccessFromFileURLs = true;
			settings.BuiltInZoomControls = true;
			agreementWebView.SetWebChromeClient(new WebChromeClient());
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(300 * density));
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(agreementWebView, layoutParams);

			// The stored link goes to the viewer as its file query parameter, after one fixed
			// substring is replaced. This assumes Content is present; there is no null check as in
			// AddAgreementStep.
			string content = step.Content.Content.Replace("olbdevsrv/", "10.2.0.106");
			agreementWebView.LoadUrl("file:///android_asset/pdfviewer/index.html?file=" + content);

			TextView textView = new TextView(Activity);
			textView.Text = "Verify your ability to view a PDF by entering the code you see on the PDF into the field below.";
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(textView, layoutParams);

			EditText codeEditText = new EditText(Activity);
			codeEditText.SetSingleLine(true);
			codeEditText.TextAlignment = TextAlignment.Center;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(codeEditText, layoutParams);

			Button codeButton = new Button(Activity);
			codeButton.SetAllCaps(false);
			codeButton.TextSize = 15;
			codeButton.Text = step.AgreeButtonText;
			codeButton.TextAlignment = TextAlignment.Center;
			codeButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			codeButton.SetTextColor(Android.Graphics.Color.White);
			codeButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			codeButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;
				// Sends the text exactly as typed; no trimming or format check is done on the
				// client.
				var success = await Task.Run(() => TransactionManager.VerifyPDFCode(step.ID, codeEditText.Text));
				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					LoadProjectSteps();
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Incorrect Code")
					 .SetMessage("The code you entered was incorrect. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(codeButton, layoutParams);
		}

		/// <summary>
		/// Builds a contact-verification step with an email path and an SMS path chosen by radio
		/// buttons. Sending a code locks the chosen path and reveals the code field and submit
		/// button. Submitting a correct code reloads the steps. All the views are created first so
		/// the radio handler and click handlers can capture them.
		/// </summary>
		public void AddValidateEmailStep(ProjectStep step)
		{
			TextView emailTextView = new TextView(Activity);
			EditText emailEditText = new EditText(Activity);
			Button emailButton = new Button(Activity);
			TextView providerTextView = new TextView(Activity);
			// Assigned to the field rather than a local, so SelectMobileProvider can relabel it
			// after a provider is chosen.
			providerButton = new Button(Activity);
			TextView smsTextView = new TextView(Activity);
			EditText smsEditText = new EditText(Activity);
			Button smsButton = new Button(Activity);
			EditText codeEditText = new EditText(Activity);
			Button codeButton = new Button(Activity);

			TextView descriptionTextView = new TextView(Activity);
			descriptionTextView.Text = "Enter or verify your information below. You will receive a message that contains the verification code, which you will need to submit below.";
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(descriptionTextView, layoutParams);

			RadioGroup radioButtonMessage = new RadioGroup(Activity);
			radioButtonMessage.Orientation = Orientation.Horizontal;
			RadioButton emailRadio = new RadioButton(Activity);
			emailRadio.Text = "Email";
			RadioButton smsRadio = new RadioButton(Activity);
			smsRadio.Text = "SMS";
			radioButtonMessage.SetGravity(GravityFlags.Center);
			radioButtonMessage.AddView(emailRadio);
			radioButtonMessage.AddView(smsRadio);
			// Email is selected first. Set before the CheckedChange handler is attached, so the
			// handler does not run for this initial state.
			emailRadio.Checked = true;
			// Toggles which inputs are visible. In SMS mode the provider picker appears only when
			// the session has no default text number; with one set, the provider controls stay
			// hidden.
			radioButtonMessage.CheckedChange += delegate
			{
				if (emailRadio.Checked)
				{
					emailTextView.Visibility = ViewStates.Visible;
					emailEditText.Visibility = ViewStates.Visible;
					emailButton.Visibility = ViewStates.Visible;

					providerTextView.Visibility = ViewStates.Gone;
					providerButton.Visibility = ViewStates.Gone;
					smsTextView.Visibility = ViewStates.Gone;
					smsEditText.Visibility = ViewStates.Gone;
					smsButton.Visibility = ViewStates.Gone;
				}
				else
				{
					emailTextView.Visibility = ViewStates.Gone;
					emailEditText.Visibility = ViewStates.Gone;
					emailButton.Visibility = ViewStates.Gone;

					var useDefaultNumber = !string.IsNullOrWhiteSpace(TransactionManager.SessionData.TwilioTextNumber);
					if (useDefaultNumber)
					{
						providerTextView.Visibility = ViewStates.Gone;
						providerButton.Visibility = ViewStates.Gone;
					}
					else
					{
						providerTextView.Visibility = ViewStates.Visible;
						providerButton.Visibility = ViewStates.Visible;
					}

					smsTextView.Visibility = ViewStates.Visible;
					smsEditText.Visibility = ViewStates.Visible;
					smsButton.Visibility = ViewStates.Visible;
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(radioButtonMessage, layoutParams);

			// The radio group is hidden unless the session shows mobile fields and the step allows
			// mobile numbers; the email path is then the only one.
			if (!TransactionManager.SessionData.ShowMobileAddressFields || !step.AllowMobileNumbers)
			{
				radioButtonMessage.Visibility = ViewStates.Gone;
			}

			emailTextView.Text = "Your email address:";
			emailTextView.TextSize = 20;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(emailTextView, layoutParams);

			emailEditText.SetSingleLine(true);
			emailEditText.TextAlignment = TextAlignment.Center;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(emailEditText, layoutParams);

			emailButton.SetAllCaps(false);
			emailButton.TextSize = 15;
			emailButton.Text = "Verify Email";
			emailButton.TextAlignment = TextAlignment.Center;
			emailButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			emailButton.SetTextColor(Android.Graphics.Color.White);
			emailButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			emailButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;
				// A provider ID of 0 goes with the email path. Send and verify both use the same
				// convention.
				var success = await Task.Run(() => TransactionManager.SendEmailCode(step.ID, emailEditText.Text, 0));
				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Message Sent")
					 .SetMessage("Message has been sent.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
					// After a send succeeds, both radios and the used inputs are disabled, so the
					// code is verified against the same address and mode it was sent to.
					emailRadio.Enabled = false;
					smsRadio.Enabled = false;
					emailEditText.Enabled = false;
					emailButton.Enabled = false;
					codeEditText.Visibility = ViewStates.Visible;
					codeButton.Visibility = ViewStates.Visible;
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Error")
					 .SetMessage("There was an error sending the code. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(emailButton, layoutParams);

			// The provider and SMS views start hidden because email is the default mode; the radio
			// handler reveals them.
			providerTextView.Visibility = ViewStates.Gone;
			providerTextView.Text = "Mobile Provider:";
			providerTextView.TextSize = 20;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(providerTextView, layoutParams);

			providerButton.Visibility = ViewStates.Gone;
			providerButton.Text = "Select Provider";
			providerButton.TextAlignment = TextAlignment.Center;
			providerButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			providerButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			providerButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			providerButton.Click += delegate
			{
				ShowChooseMobileProvider();
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal;
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(providerButton, layoutParams);

			smsTextView.Visibility = ViewStates.Gone;
			smsTextView.Text = "Your phone number:";
			smsTextView.TextSize = 20;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(smsTextView, layoutParams);

			smsEditText.SetSingleLine(true);
			smsEditText.Visibility = ViewStates.Gone;
			smsEditText.TextAlignment = TextAlignment.Center;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(smsEditText, layoutParams);

			smsButton.SetAllCaps(false);
			smsButton.Visibility = ViewStates.Gone;
			smsButton.TextSize = 15;
			smsButton.Text = "Send Code";
			smsButton.TextAlignment = TextAlignment.Center;
			smsButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			smsButton.SetTextColor(Android.Graphics.Color.White);
			smsButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			smsButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;
				// Falls back to provider ID 0 when no provider is selected. The selection normally
				// comes from the first list entry or from the chooser.
				var selectedMobileProviderID = selectedMobileProvider == null ? 0 : selectedMobileProvider.ID;
				var success = await Task.Run(() => TransactionManager.SendEmailCode(step.ID, smsEditText.Text, selectedMobileProviderID));
				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Message Sent")
					 .SetMessage("Message has been sent.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
					emailRadio.Enabled = false;
					smsRadio.Enabled = false;
					providerButton.Enabled = false;
					smsEditText.Enabled = false;
					smsButton.Enabled = false;
					codeEditText.Visibility = ViewStates.Visible;
					codeButton.Visibility = ViewStates.Visible;
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Error")
					 .SetMessage("There was an error sending the code. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(smsButton, layoutParams);

			// The code field and submit button stay hidden until a send succeeds on either path.
			codeEditText.Visibility = ViewStates.Gone;
			codeEditText.TextAlignment = TextAlignment.Center;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(codeEditText, layoutParams);

			codeButton.SetAllCaps(false);
			codeButton.Visibility = ViewStates.Gone;
			codeButton.TextSize = 15;
			codeButton.Text = "Submit Code";
			codeButton.TextAlignment = TextAlignment.Center;
			codeButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			codeButton.SetTextColor(Android.Graphics.Color.White);
			codeButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			codeButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;
				var code = codeEditText.Text;
				var success = false;
				// The radio state decides which address and provider go with the code: the email
				// text with provider 0, or the phone text with the selected provider's ID.
				if (emailRadio.Checked)
				{
					success = await Task.Run(() => TransactionManager.VerifyEmailCode(step.ID, emailEditText.Text, 0, code));
				}
				else
				{
					success = await Task.Run(() => TransactionManager.VerifyEmailCode(step.ID, smsEditText.Text, selectedMobileProvider.ID, code));
				}

				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					LoadProjectSteps();
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Incorrect Code")
					 .SetMessage("The code you entered was incorrect. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(codeButton, layoutParams);
		}

		/// <summary>
		/// Lists the step's accounts with checkboxes and saves the chosen account IDs for
		/// eStatements. An "All"/"None" toggle flips every item, and Save checks that at least one
		/// account is chosen, and all of them when the step requires it, before calling
		/// SelectAccounts.
		/// </summary>
		public void AddeStatementAccountsStep(ProjectStep step)
		{
			TouchyListView listView = new TouchyListView(Activity);
			ProjectsChooseAccountAdapter chooseAccountAdapter = null;
			
			LinearLayout headerLayout = new LinearLayout(Activity);
			headerLayout.Orientation = Android.Widget.Orientation.Horizontal;
			// With a weight sum of 8, the explanation takes 6 parts and the toggle button 2, so a
			// 400 px row splits 300 to 100.
			headerLayout.WeightSum = 8;

			TextView explainTextView = new TextView(Activity);
			explainTextView.TextSize = 12;
			explainTextView.Text = "Select accounts you wish to receive eStatements for by clicking the checkboxes next to your chosen accounts and click Save.";
			explainTextView.SetTextColor(Colors.AccountCellTextColor);
			layoutParams = new LinearLayout.LayoutParams((int)(0 * density), LinearLayout.LayoutParams.WrapContent);
			layoutParams.Gravity = GravityFlags.CenterVertical;
			layoutParams.Weight = 6;
			layoutParams.SetMargins((int)(0 * density), 0, (int)(5 * density), (int)(0 * density));
			headerLayout.AddView(explainTextView, layoutParams);

			Button selectAllButton = new Button(Activity);
			selectAllButton.SetAllCaps(false);
			selectAllButton.TextSize = 15;
			selectAllButton.Text = "All";
			selectAllButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			selectAllButton.SetTextColor(Android.Graphics.Color.White);
			selectAllButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			// A per-step toggle state captured by the click handler. It starts false, matching the
			// "All" label.
			bool state = false;
			selectAllButton.Click += delegate
			{
				state = !state;
				// Sets Selected on every current adapter item to the new state, then installs a
				// fresh adapter over step.Accounts so the list redraws.
				foreach (var project in ((ProjectsChooseAccountAdapter)listView.Adapter).items)
				{
					project.Selected = state;
				}
				chooseAccountAdapter = new ProjectsChooseAccountAdapter(Activity, step.Accounts, null);
				listView.Adapter = chooseAccountAdapter;
				chooseAccountAdapter.NotifyDataSetChanged();
				// After the toggle, the button shows the opposite action and swaps its colors.
				if (state)
				{
					selectAllButton.Text = "None";
					selectAllButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
					selectAllButton.SetBackgroundColor(Android.Graphics.Color.White);
				}
				else
				{
					selectAllButton.Text = "All";
					selectAllButton.SetTextColor(Android.Graphics.Color.White);
					selectAllButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
				}
			};
			layoutParams = new LinearLayout.LayoutParams((int)(0 * density), LinearLayout.LayoutParams.WrapContent);
			layoutParams.Weight = 2;
			headerLayout.AddView(selectAllButton, layoutParams);

			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), 0, (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(headerLayout, layoutParams);

			// The list gets a fixed 300 dp height inside the scroll view; TouchyListView is used
			// for it.
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(300 * density));
			layoutParams.SetMargins((int)(5 * density), 0, (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(listView, layoutParams);

			chooseAccountAdapter = new ProjectsChooseAccountAdapter(Activity, step.Accounts, null);
			listView.Adapter = chooseAccountAdapter;
			chooseAccountAdapter.NotifyDataSetChanged();

			Button saveButton = new Button(Activity);
			saveButton.SetAllCaps(false);
			saveButton.TextSize = 15;
			saveButton.Text = "Save";
			saveButton.TextAlignment = TextAlignment.Center;
			saveButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			saveButton.SetTextColor(Android.Graphics.Color.White);
			saveButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			saveButton.Click += async (sender, e) =>
			{

				progressBar.Visibility = ViewStates.Visible;
				List<int> accountIDs = new List<int>();
				// Reads selections from the adapter's items, which the checkboxes and the toggle
				// both update.
				foreach (var project in ((ProjectsChooseAccountAdapter)listView.Adapter).items)
				{
					if (project.Selected)
					{
						accountIDs.Add(project.ID);
					}
				}
				if (accountIDs.Count == 0)
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle($"No Accounts Selected")
					 .SetMessage("You must select at least one account.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
					progressBar.Visibility = ViewStates.Gone;
					return;
				}
				// With RequireAllAccounts, a partial selection is refused. With 3 accounts and 2
				// checked, the counts differ and the alert is shown.
				if (accountIDs.Count != ((ProjectsChooseAccountAdapter)listView.Adapter).items.Count && step.RequireAllAccounts) {
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle($"Accounts Notification")
					 .SetMessage("All accounts must be selected.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
					progressBar.Visibility = ViewStates.Gone;
					return;
				}

				// IDs are sent in list order. On success the reload marks the step complete.
				var success = await Task.Run(() => TransactionManager.SelectAccounts(step.ID, accountIDs));
				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					LoadProjectSteps();
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Error")
					 .SetMessage("There was an error selecting the accounts. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(saveButton, layoutParams);
		}

		/// <summary>
		/// Shows one survey question with an input that depends on the answer type, and submits the
		/// answers as strings. The server's reply decides the result: "success" reloads, and any
		/// other text is shown as the error message.
		/// </summary>
		public void AddSurveyQuestionStep(ProjectStep step)
		{
			TextView questionTextView = new TextView(Activity);
			questionTextView.TextSize = 12;
			questionTextView.Text = step.QuestionText;
			questionTextView.SetTextColor(Colors.AccountCellTextColor);
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.Gravity = GravityFlags.CenterHorizontal;
			layoutParams.SetMargins((int)(5 * density), 0, (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(questionTextView, layoutParams);

			// The checkbox list, edit text and date picker are created whatever the answer type,
			// so the submit handler can capture all of them; only the ones for this type are added
			// to the layout.
			List<CheckBox> checkBoxes = new List<CheckBox>();
			EditText editText = new EditText(Activity);
			TouchyDatePicker datePicker = new TouchyDatePicker(Activity);

			switch (step.AnswerType)
			{
				case ProjectStepAnswerType.MultipleChoice:
					foreach (ProjectAnswer answer in step.MultipleChoiceAnswers) {
						if (answer.Visible) {
							var checkBox = new CheckBox(Activity);
							checkBox.Text = answer.Text;
							// The tag holds the answer's index in the full answer list, hidden
							// answers included, so submit can map a checked box back to the right
							// answer ID.
							checkBox.Tag = step.MultipleChoiceAnswers.IndexOf(answer);
							// Caps how many boxes can be checked. With MaxAnswer 2, checking a
							// third makes the count 3, which is over 2, so that box is unchecked
							// again; the nested event then counts 2 and changes nothing.
							checkBox.CheckedChange += delegate
							{
								var checkedCount = 0;
								foreach (CheckBox newCheckbox in checkBoxes)
								{
									if (newCheckbox.Checked)
									{
										checkedCount++;
									}
								}
								if ((decimal)checkedCount > step.MaxAnswer)
								{
									checkBox.Checked = false;
								}
							};
							checkBox.SetTextColor(Colors.AccountCellTextColor);
							layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
							layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
							scrollViewLayout.AddView(checkBox, layoutParams);
							checkBoxes.Add(checkBox);
						}
					}
					break;
				case ProjectStepAnswerType.Calendar:
					// MinAnswer is read as a binary DateTime, moved one day later and turned into
					// milliseconds since the Unix epoch, which DatePicker expects. A value that
					// decodes to the epoch itself gives 86,400,000.
					datePicker.MinDate = (long)(DateTime.FromBinary((long)step.MinAnswer).AddDays(1) - new DateTime(1970, 1, 1)).TotalMilliseconds;
					// The upper bound is converted the same way, so it also moves forward by one
					// day.
					datePicker.MaxDate = (long)(DateTime.FromBinary((long)step.MaxAnswer).AddDays(1) - new DateTime(1970, 1, 1)).TotalMilliseconds;
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.Gravity = GravityFlags.CenterHorizontal;
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(datePicker, layoutParams);
					break;
				case ProjectStepAnswerType.Text:
					editText.TextAlignment = TextAlignment.Center;
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(editText, layoutParams);
					break;
				case ProjectStepAnswerType.Number:
				case ProjectStepAnswerType.Percentage:
					editText.TextAlignment = TextAlignment.Center;
					// Number and Percentage share a digits-only keyboard; any range check is left
					// to the server.
					editText.SetRawInputType(Android.Text.InputTypes.ClassNumber);
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(editText, layoutParams);
					break;
			}

			Button saveButton = new Button(Activity);
			saveButton.SetAllCaps(false);
			saveButton.TextSize = 15;
			saveButton.Text = "Submit";
			saveButton.TextAlignment = TextAlignment.Center;
			saveButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			saveButton.SetTextColor(Android.Graphics.Color.White);
			saveButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			saveButton.Click += async (sender, e) =>
			{

				progressBar.Visibility = ViewStates.Visible;
				var answers = new List<string>();

				// Multiple choice sends the IDs of the checked answers, the calendar sends the
				// picked date as a culture-formatted string, and the text types send the raw field
				// text.
				switch (step.AnswerType)
				{
					case ProjectStepAnswerType.MultipleChoice:
						foreach (CheckBox checkBox in checkBoxes)
						{
							if (checkBox.Checked)
							{
								// The stored tag is the index from when the box was built, so this
								// lookup matches the box to its answer even when hidden answers
								// come before it.
								answers.Add(step.MultipleChoiceAnswers[(int)checkBox.Tag].ID.ToString());
							}
						}
						break;
					case ProjectStepAnswerType.Calendar:
						answers.Add(datePicker.DateTime.Date.ToString());
						break;
					case ProjectStepAnswerType.Text:
					case ProjectStepAnswerType.Number:
					case ProjectStepAnswerType.Percentage:
						answers.Add(editText.Text);
						break;
				}

				string response = await Task.Run(() => TransactionManager.SubmitSurveyAnswers(step.ID, answers));
				// Only the exact string "success" counts as accepted; any other reply, including
				// an empty one, is shown to the user as the error text.
				if (response == "success")
				{
					LoadProjectSteps();
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Error")
					 .SetMessage(response)
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
				progressBar.Visibility = ViewStates.Gone;
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(saveButton, layoutParams);
		}

		/// <summary>
		/// Shows the authenticator setup text and the shared key, and asks for a one-time passcode.
		/// The passcode is checked against the key and, if it matches, the server completes the
		/// setup step and the list reloads.
		/// </summary>
		public void AddTwoStepVerificationStep(ProjectStep step, string keyString)
		{
			// This local has the same name as the header field and hides it within this method;
			// the field is not changed here.
			TextView headerTextView = new TextView(Activity);
			headerTextView.Text = "After configuring Two-Step Verification (2SV), you will enter your User ID and existing login credentials as normal but there will be a new step to enter a One Time Password (OTP). The OTP will come from an authenticator app on your smartphone." + Environment.NewLine +
				"To generate the OTP using an authenticator app, you will need to download an authenticator app that supports Time - based One - Time Password(TOTP) on your smartphone." + Environment.NewLine +
				"A few supported authenticator apps include Authy, LastPass Authenticator, Microsoft Authenticator, and Google Authenticator." + Environment.NewLine +
				"After you activate 2SV, you may not be able to access your accounts through third - party financial sites.";
			headerTextView.SetTextColor(Colors.AccountCellTextColor);
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(headerTextView, layoutParams);

			TextView keyTextView = new TextView(Activity);
			keyTextView.Text = "Key: " + keyString;
			keyTextView.SetTextColor(Colors.AccountCellTextColor);
			// Tapping copies the key without its "Key:" label or spaces: "Key: ABCD EFGH" becomes
			// "ABCDEFGH". A toast confirms the copy.
			keyTextView.Click += delegate
			{
				ClipboardManager clipboardManager = (ClipboardManager)Activity.GetSystemService(Context.ClipboardService);
				ClipData clipData = ClipData.NewPlainText(null, keyTextView.Text.Replace("Key:", "").Replace(" ", ""));
				clipboardManager.PrimaryClip = clipData;
				Toast.MakeText(Activity, "Key has been copied to clipboard.", ToastLength.Long).Show();
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(10 * density), (int)(20 * density), (int)(10 * density), (int)(20 * density));
			scrollViewLayout.AddView(keyTextView, layoutParams);

			TextView keyExplainTextView = new TextView(Activity);
			keyExplainTextView.Text = "Use this key to manually add the online account in the authenticator app. Enter an account name and the above key. Do not include the spaces. Only numbers 2-7 are included. Make sure to select “Time based”.";
			keyExplainTextView.SetTextColor(Colors.AccountCellTextColor);
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(keyExplainTextView, layoutParams);

			var editText = new EditText(Activity);
			editText.Hint = "Confirm Passcode";
			editText.SetBackgroundResource(Colors.IsDarkMode ? Resource.Drawable.edittext_bottom_border_dark : Resource.Drawable.edittext_bottom_border);
			editText.SetSingleLine(true);
			editText.TextAlignment = TextAlignment.Center;
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(0 * density), (int)(10 * density), (int)(0 * density), (int)(0 * density));
			scrollViewLayout.AddView(editText, layoutParams);

			Button saveButton = new Button(Activity);
			saveButton.SetAllCaps(false);
			saveButton.TextSize = 15;
			saveButton.Text = "Submit";
			saveButton.TextAlignment = TextAlignment.Center;
			saveButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			saveButton.SetTextColor(Android.Graphics.Color.White);
			saveButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			saveButton.Click += async (sender, e) =>
			{
				progressBar.Visibility = ViewStates.Visible;

				// Spaces are removed from the key, as in the copy handler, before it is checked
				// with the typed passcode.
				var verified = await Task.Run(() => TransactionManager.CheckOTPWithKey(keyString.Replace(" ", ""), editText.Text));
				progressBar.Visibility = ViewStates.Gone;
				// When the passcode does not match, nothing further happens and no message is
				// shown.
				if (verified)
				{

					progressBar.Visibility = ViewStates.Visible;

					// The setup step is completed only after the passcode has matched, so the key
					// is known to work in the user's authenticator first.
					var success = await Task.Run(() => TransactionManager.CompleteTwoStepVerificationSetup(step.ID));

					if (success)
					{
						LoadProjectSteps();
					}
					else
					{
						((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
						 .SetTitle("Error")
						 .SetMessage("Could not complete Two-Step Verification Setup step. Please try again.")
						 .SetCancelable(false)
						 .SetNeutralButton("Ok", delegate { })
						 .Show();
					}

					progressBar.Visibility = ViewStates.Gone;
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(saveButton, layoutParams);
		}

		/// <summary>
		/// For each address on the step that is not yet validated, shows where it is used, an
		/// editable copy of the address and a send-code button. A sent code reveals a code field
		/// and submit button for that address, and a correct code reloads the steps. Validated
		/// addresses get no views.
		/// </summary>
		public void AddFixBouncingEmailStep(ProjectStep step)
		{
			foreach (BouncingEmailAddress bouncingEmailAddress in step.EmailAddresses)
			{
				if (!bouncingEmailAddress.IsValidated)
				{
					TextView usedForHeaderTextView = new TextView(Activity);
					usedForHeaderTextView.Text = "Used For:";
					usedForHeaderTextView.SetTextColor(Colors.AccountCellTextColor);
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(usedForHeaderTextView, layoutParams);

					// Each use is listed as its own bulleted line under "Used For:".
					foreach (string usedFor in bouncingEmailAddress.UsedFor)
					{
						TextView usedForTextView = new TextView(Activity);
						usedForTextView.Text = "• " + usedFor;
						usedForTextView.SetTextColor(Colors.AccountCellTextColor);
						layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
						layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
						scrollViewLayout.AddView(usedForTextView, layoutParams);
					}

					var emailHeaderTextView = new TextView(Activity);
					emailHeaderTextView.Text = "Your email address:";
					emailHeaderTextView.SetTextColor(Colors.AccountCellTextColor);
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(emailHeaderTextView, layoutParams);

					var emailEditText = new EditText(Activity);
					// Prefilled with the failing address. The user may edit it, and the edited
					// text is what gets sent and verified.
					emailEditText.Text = bouncingEmailAddress.EmailAddress;
					emailEditText.Tag = step.EmailAddresses.IndexOf(bouncingEmailAddress);
					emailEditText.SetSingleLine(true);
					emailEditText.TextAlignment = TextAlignment.Center;
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(emailEditText, layoutParams);

					// Created before the send handler so that handler can reveal them; they are
					// added to the layout further down.
					var codeEditText = new EditText(Activity);
					var codeSubmitButton = new Button(Activity);

					Button verifyEmailButton = new Button(Activity);
					verifyEmailButton.SetAllCaps(false);
					verifyEmailButton.TextSize = 15;
					verifyEmailButton.Text = "Verify Email";
					verifyEmailButton.TextAlignment = TextAlignment.Center;
					verifyEmailButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
					verifyEmailButton.SetTextColor(Android.Graphics.Color.White);
					verifyEmailButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
					verifyEmailButton.Click += async (sender, e) =>
					{
						progressBar.Visibility = ViewStates.Visible;
						// Sends both the edited address and the original one, so the server can
						// tell which stored address is being replaced.
						string response = await Task.Run(() => TransactionManager.SendBouncedEmailCode(step.ID, emailEditText.Text, bouncingEmailAddress.EmailAddress));
						progressBar.Visibility = ViewStates.Gone;
						// The reply is a string: "true" in any letter case means sent, and
						// "REFRESH" reloads the steps instead. Anything else shows the send error.
						if (response.ToLower() == "true")
						{
							((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
							 .SetTitle("Message Sent")
							 .SetMessage("Message has been sent.")
							 .SetCancelable(false)
							 .SetNeutralButton("Ok", delegate { })
							 .Show();
							emailEditText.Enabled = false;
							verifyEmailButton.Enabled = false;
							codeEditText.Visibility = ViewStates.Visible;
							codeSubmitButton.Visibility = ViewStates.Visible;
						}
						else if (response == "REFRESH")
						{
							LoadProjectSteps();
						}
						else
						{
							((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
							 .SetTitle("Error")
							 .SetMessage("There was an error sending the code. Please try again.")
							 .SetCancelable(false)
							 .SetNeutralButton("Ok", delegate { })
							 .Show();
						}
					};
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
					layoutParams.Gravity = GravityFlags.CenterHorizontal;
					layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
					scrollViewLayout.AddView(verifyEmailButton, layoutParams);

					// Hidden until a send succeeds for this address.
					codeEditText.Visibility = ViewStates.Gone;
					codeEditText.Tag = step.EmailAddresses.IndexOf(bouncingEmailAddress);
					codeEditText.SetSingleLine(true);
					codeEditText.TextAlignment = TextAlignment.Center;
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
					layoutParams.SetMargins((int)(5 * density), (int)(0 * density), (int)(5 * density), (int)(0 * density));
					scrollViewLayout.AddView(codeEditText, layoutParams);

					
					codeSubmitButton.SetAllCaps(false);
					codeSubmitButton.Visibility = ViewStates.Gone;
					codeSubmitButton.TextSize = 15;
					codeSubmitButton.Text = "Submit Code";
					codeSubmitButton.TextAlignment = TextAlignment.Center;
					codeSubmitButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
					codeSubmitButton.SetTextColor(Android.Graphics.Color.White);
					codeSubmitButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
					codeSubmitButton.Click += async (sender, e) =>
					{
						progressBar.Visibility = ViewStates.Visible;
						// Verifies the code against the edited address, which stays disabled after
						// a successful send.
						var success = await Task.Run(() => TransactionManager.VerifyBouncedEmailCode(step.ID, emailEditText.Text, codeEditText.Text));
						progressBar.Visibility = ViewStates.Gone;
						if (success)
						{
							LoadProjectSteps();
						}
						else
						{
							((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
							 .SetTitle("Error")
							 .SetMessage("There was an error verifying the code. Please try again.")
							 .SetCancelable(false)
							 .SetNeutralButton("Ok", delegate { })
							 .Show();
						}
					};
					layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
					layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
					layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
					scrollViewLayout.AddView(codeSubmitButton, layoutParams);
				}
			}
		}

		/// <summary>
		/// Builds the same account picker as the eStatement step, but with eNotice wording. It has
		/// the same toggle, the same at-least-one and all-required checks, and saves through
		/// SelectAccounts.
		/// </summary>
		public void AddeNoticeAccountsStep(ProjectStep step)
		{
			TouchyListView listView = new TouchyListView(Activity);
			ProjectsChooseAccountAdapter chooseAccountAdapter = null;

			LinearLayout headerLayout = new LinearLayout(Activity);
			headerLayout.Orientation = Android.Widget.Orientation.Horizontal;
			// As in the eStatement picker, a weight sum of 8 splits the row 6 to 2 between the
			// text and the toggle.
			headerLayout.WeightSum = 8;

			TextView explainTextView = new TextView(Activity);
			explainTextView.TextSize = 12;
			explainTextView.Text = "Select accounts you wish to receive eNotices for by clicking the checkboxes next to your chosen accounts and click Save.";
			explainTextView.SetTextColor(Colors.AccountCellTextColor);
			layoutParams = new LinearLayout.LayoutParams((int)(0 * density), LinearLayout.LayoutParams.WrapContent);
			layoutParams.Gravity = GravityFlags.CenterVertical;
			layoutParams.Weight = 6;
			layoutParams.SetMargins((int)(0 * density), 0, (int)(5 * density), (int)(0 * density));
			headerLayout.AddView(explainTextView, layoutParams);

			Button selectAllButton = new Button(Activity);
			selectAllButton.SetAllCaps(false);
			selectAllButton.TextSize = 15;
			selectAllButton.Text = "All";
			selectAllButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			selectAllButton.SetTextColor(Android.Graphics.Color.White);
			selectAllButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			// Each eNotice step keeps its own toggle state, starting false to match "All".
			bool state = false;
			selectAllButton.Click += delegate
			{
				state = !state;
				foreach (var project in ((ProjectsChooseAccountAdapter)listView.Adapter).items)
				{
					project.Selected = state;
				}
				chooseAccountAdapter = new ProjectsChooseAccountAdapter(Activity, step.Accounts, null);
				listView.Adapter = chooseAccountAdapter;
				chooseAccountAdapter.NotifyDataSetChanged();
				if (state)
				{
					selectAllButton.Text = "None";
					selectAllButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
					selectAllButton.SetBackgroundColor(Android.Graphics.Color.White);
				}
				else
				{
					selectAllButton.Text = "All";
					selectAllButton.SetTextColor(Android.Graphics.Color.White);
					selectAllButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
				}
			};
			layoutParams = new LinearLayout.LayoutParams((int)(0 * density), LinearLayout.LayoutParams.WrapContent);
			layoutParams.Weight = 2;
			headerLayout.AddView(selectAllButton, layoutParams);

			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			layoutParams.SetMargins((int)(5 * density), 0, (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(headerLayout, layoutParams);

			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(300 * density));
			layoutParams.SetMargins((int)(5 * density), 0, (int)(5 * density), (int)(0 * density));
			scrollViewLayout.AddView(listView, layoutParams);

			chooseAccountAdapter = new ProjectsChooseAccountAdapter(Activity, step.Accounts, null);
			listView.Adapter = chooseAccountAdapter;
			chooseAccountAdapter.NotifyDataSetChanged();

			Button saveButton = new Button(Activity);
			saveButton.SetAllCaps(false);
			saveButton.TextSize = 15;
			saveButton.Text = "Save";
			saveButton.TextAlignment = TextAlignment.Center;
			saveButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			saveButton.SetTextColor(Android.Graphics.Color.White);
			saveButton.SetBackgroundResource(Resource.Drawable.button_green_shape_rounded);
			saveButton.Click += async (sender, e) =>
			{

				progressBar.Visibility = ViewStates.Visible;
				List<int> accountIDs = new List<int>();
				foreach (var project in ((ProjectsChooseAccountAdapter)listView.Adapter).items)
				{
					if (project.Selected)
					{
						accountIDs.Add(project.ID);
					}
				}
				if (accountIDs.Count == 0)
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle($"No Accounts Selected")
					 .SetMessage("You must select at least one account.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
					progressBar.Visibility = ViewStates.Gone;
					return;
				}
				// Refuses a partial selection when the step requires every account; the counts
				// compare the chosen IDs with all items in the adapter.
				if (accountIDs.Count != ((ProjectsChooseAccountAdapter)listView.Adapter).items.Count && step.RequireAllAccounts)
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle($"Accounts Notification")
					 .SetMessage("All accounts must be selected.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
					progressBar.Visibility = ViewStates.Gone;
					return;
				}

				var success = await Task.Run(() => TransactionManager.SelectAccounts(step.ID, accountIDs));
				progressBar.Visibility = ViewStates.Gone;
				if (success)
				{
					LoadProjectSteps();
				}
				else
				{
					((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
					 .SetTitle("Error")
					 .SetMessage("There was an error selecting the accounts. Please try again.")
					 .SetCancelable(false)
					 .SetNeutralButton("Ok", delegate { })
					 .Show();
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(saveButton, layoutParams);
		}

		/// <summary>
		/// Replaces the step list with the project's finished content and a continue button, and
		/// hides the footer so postpone and decline are no longer offered.
		/// </summary>
		public void AddFinishedText()
		{
			// Cleared again because LoadProjectSteps has already added a header row for every
			// completed step before it calls this method.
			scrollViewLayout.RemoveAllViews();

			TouchyWebView finishedTextWebView = new TouchyWebView(Activity);

			if (Colors.IsDarkMode)
			{
				finishedTextWebView.SetBackgroundColor(AndroidMobileBanking.ParseColor("#989898"));
			}

			// As in the agreement step, file-URL access is granted only for base64 PDFs shown
			// through the bundled viewer.
			bool usesPdfViewer = currentProject.FinishedText.Content != null && currentProject.FinishedText.Format == ProjectContentFormat.PDFBase64;

			WebSettings settings = finishedTextWebView.Settings;
			settings.JavaScriptEnabled = true;
			settings.AllowFileAccessFromFileURLs = usesPdfViewer;
			settings.AllowUniversalAccessFromFileURLs = usesPdfViewer;
			settings.BuiltInZoomControls = true;
			finishedTextWebView.SetWebChromeClient(new WebChromeClient());

			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)(300 * density));
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(finishedTextWebView, layoutParams);

			if (currentProject.FinishedText.Content != null)
			{

				// HTML, PDF and HTMLLink content all load as an HTML string; only base64 PDFs go
				// through the viewer page.
				switch (currentProject.FinishedText.Format)
				{
					case ProjectContentFormat.HTML:
					case ProjectContentFormat.PDF:
					case ProjectContentFormat.HTMLLink:
						finishedTextWebView.LoadDataWithBaseURL("file:///android_asset/", currentProject.FinishedText.Content, "text/html", "UTF-8", null);
						break;

					case ProjectContentFormat.PDFBase64:
						var pdfAsUrl = "data:application/pdf;base64," + currentProject.FinishedText.Content;

						// Ensure base64url encoding
						var ebase64Url = pdfAsUrl.Replace('+', '-').Replace('/', '_');

						finishedTextWebView.LoadUrl("file:///android_asset/pdfviewer/index.html?pdfAsDataUri=" + ebase64Url);
						break;
				}
			}

			Button continueButton = new Button(Activity);
			continueButton.SetAllCaps(false);
			continueButton.TextSize = 15;
			// The label follows the same null check as the click handler, so the text always
			// matches where the button goes.
			continueButton.Text = GoBackToListAndRefresh == null ? "Continue..." : "Return to Offers & Agreements";
			continueButton.TextAlignment = TextAlignment.Center;
			continueButton.Gravity = GravityFlags.Center | GravityFlags.CenterVertical;
			continueButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			continueButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			continueButton.Click += delegate
			{
				if (GoBackToListAndRefresh != null)
				{
					GoBackToListAndRefresh();
				}
				else
				{
					((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
				}
			};
			layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, (int)(40 * density));
			layoutParams.Gravity = GravityFlags.CenterHorizontal; ;
			layoutParams.SetMargins((int)(5 * density), (int)(5 * density), (int)(5 * density), (int)(5 * density));
			scrollViewLayout.AddView(continueButton, layoutParams);

			footer.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Callback for the chooser fragment. It stores the choice used by the SMS send and verify
		/// calls, and shows the provider's name on the button.
		/// </summary>
		public void SelectMobileProvider(MobileProvider provider)
		{
			providerButton.Text = provider.Name;
			selectedMobileProvider = provider;
		}

		/// <summary>
		/// Opens the provider chooser as a child fragment over this screen's root view, passing it
		/// the list, the current choice and the callbacks. It pushes HideChooseMobileProvider onto
		/// the activity's back actions so the back key closes the chooser.
		/// </summary>
		public void ShowChooseMobileProvider()
		{
			chooseMobileProviderFragment = new ChooseMobileProviderFragment();
			chooseMobileProviderFragment.GoBack = HideChooseMobileProvider;
			chooseMobileProviderFragment.mobileProviders = mobileProviders;
			chooseMobileProviderFragment.selectedMobileProvider = selectedMobileProvider;
			chooseMobileProviderFragment.SelectMobileProvider = SelectMobileProvider;

			FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(HideChooseMobileProvider);
			transaction.Add(mainView.Id, chooseMobileProviderFragment, "chooseMobileProviderFragment");
			// CommitNow attaches the chooser right away instead of queuing the transaction.
			transaction.CommitNow();
		}

		/// <summary>
		/// Closes the chooser opened by ShowChooseMobileProvider. It pops the last back action,
		/// which pairs with the push in Show, and removes the fragment at once. It does nothing if
		/// the chooser was never shown.
		/// </summary>
		public void HideChooseMobileProvider()
		{
			if (chooseMobileProviderFragment != null)
			{ 
				FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
				transaction.Remove(chooseMobileProviderFragment);
				transaction.CommitNow(); 
			}
		}
	}
}
