/*
 * Runs a login challenge screen in rounds, driven by a list of MultiKeyInput items. ProcessInputs
 * renders one control per input: labels, image galleries, text fields, spinners, password rows or
 * a pin, swipe or fingerprint view. SubmitButtonClick copies each control's value back into the
 * shared inputs list, finding its slot through the control's Tag index, and then calls
 * ProcessInputs again. That second call sends the answers to
 * TransactionManager.GetMultiKeyChallenge and renders whatever list comes back. OnCreateView must
 * run before ProcessInputs because it builds the layouts that ProcessInputs fills, and
 * LoadMultiKeyInputs sets the list that the first round shows without a server call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidMobileBanking;
using AndroidX.Biometric;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using DataAccess;
using ColorStateList = Android.Content.Res.ColorStateList;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Hosts the challenge controls and receives spinner selection events, so every multiple-choice
    /// spinner it creates points its listener back here.
    /// </summary>
    public class ChallengeFragment : AndroidX.Fragment.App.Fragment, AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Set to true while a Code input is rendered, so the Submit button is hidden and the pin,
        /// swipe or fingerprint callback submits on its own.
        /// </summary>
        private bool hideViews = false;
        /// <summary>
        /// Shared between rendering and submitting: each control's Tag holds its index in this
        /// list, and SubmitButtonClick writes answers back by that index.
        /// </summary>
        private List<MultiKeyInput> inputs = new List<MultiKeyInput>();
        /// <summary>
        /// Holds the message last shown when every input in a round needs no answer.
        /// </summary>
        private string lastMessage = "";
        private DisplayMetrics metrics = new DisplayMetrics();
        /// <summary>
        /// False means the next ProcessInputs call shows the current list as is; true means it
        /// first sends the list to the server. It is reset by LoadMultiKeyInputs and set after each
        /// round.
        /// </summary>
        private bool processInputs = false;

        RelativeLayout relativeLayout;
        LinearLayout linearLayout;
        ScrollView scrollView;
        LinearLayout scrollViewLayout;

        private SwipeView swipeView;
        private PinView pinView;
        private FingerprintView fingerPrintView;
        private View mainView { get; set; }
        public Action SuccessGoToScreen { get; set; }

        /// <summary>
        /// Screen density factor used to turn dp sizes into pixels, e.g. 41 dp at density 2.625
        /// gives (int)107.6 = 107 px.
        /// </summary>
        private float density { get; set; }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated layout supplies the splash image and the rl_main RelativeLayout; every
            // other control is built in code.
            View view = inflater.Inflate(Resource.Layout.fragment_challenge, container, false);

            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            // AdjustNothing keeps the layout from resizing when the soft keyboard opens.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

            density = metrics.Density;

            mainView = view;
            // The splash and the logo are stored in Settings as strings and turned into bitmaps
            // before display.
            var bitmapSplash = AndroidMobileBanking.StringToBitmap(Settings.Instance.Splash);
            BitmapDrawable drSplash = new BitmapDrawable(Resources, bitmapSplash);
            view.FindViewById<ImageView>(Resource.Id.imgSplash).SetScaleType(ImageView.ScaleType.CenterCrop);
            view.FindViewById<ImageView>(Resource.Id.imgSplash).SetImageDrawable(drSplash);

            relativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.rl_main);
            linearLayout = new LinearLayout(Activity);
            linearLayout.Orientation = Orientation.Vertical;
            LinearLayout.LayoutParams parms = new LinearLayout.LayoutParams(-1, -2);
            // Side margins are a tenth of the screen width each, e.g. 108 px on a 1080 px wide
            // screen, so the challenge column takes the middle 80%.
            parms.SetMargins(metrics.WidthPixels / 10, 0, metrics.WidthPixels / 10, 0);
            linearLayout.LayoutParameters = parms;
            relativeLayout.AddView(linearLayout);

            ImageView logo = new ImageView(Activity);
            logo.SetScaleType(ImageView.ScaleType.FitXy);
            logo.SetAdjustViewBounds(true);
            var bitmapLogo = AndroidMobileBanking.StringToBitmap(Settings.Instance.BankLogoLogin);
            BitmapDrawable drawable = new BitmapDrawable(Resources, bitmapLogo);
            logo.SetImageDrawable(drawable);
            // The logo is 310 dp wide, about 813 px at density 2.625, and its height follows its
            // aspect ratio because of SetAdjustViewBounds.
            RelativeLayout.LayoutParams logoParams = new RelativeLayout.LayoutParams((int)(310 * density), ViewGroup.LayoutParams.WrapContent);
            // This top margin is given in raw pixels and is not multiplied by density.
            logoParams.SetMargins(0, 125, 0, 0);
            logoParams.AddRule(LayoutRules.AlignParentTop);
            logoParams.AddRule(LayoutRules.CenterHorizontal);
            logo.LayoutParameters = logoParams;
            relativeLayout.AddView(logo);

            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

            return view;
        }

        public void LoadMultiKeyInputs(List<MultiKeyInput> inpts)
        {
            // Clearing the flag makes the next ProcessInputs call render these inputs directly
            // instead of sending them to the server first.
            processInputs = false;
            inputs = inpts;
        }

        /// <summary>
        /// Because this is async void, it returns to the caller at the await, so SubmitButtonClick
        /// finishes before the server replies, and the caller cannot catch any exception it throws.
        /// </summary>
        public async void ProcessInputs()
        {
            hideViews = false;

            // Clears the previous round's scroll view or code layout, so each round starts from an
            // empty column.
            linearLayout.RemoveAllViews();
            ((LoggedInActivity)Activity).ShowProgressDialog("Processing...");

            // Only rounds after the first one post the current answers, and the server's reply
            // replaces the inputs list.
            if (processInputs)
            {
                inputs = await Task.Run(() => TransactionManager.GetMultiKeyChallenge(inputs));
            }

            // Ensures every later call, which comes from a submit, goes to the server.
            processInputs = true;

            // An empty list ends the challenge. AllowAccess then decides between logging off with
            // an access-denied toast and calling SuccessGoToScreen.
            if (inputs.Count == 0)
            {
                if(!TransactionManager.AllowAccess)
                {
                    TransactionManager.Logoff();
                    Toast.MakeText(Activity, "Access Denied: Please contact your bank representative for support.", ToastLength.Long).Show();
                    ((LoggedInActivity)Activity).HideProgressDialog();
                    return;
                }

                ((LoggedInActivity)Activity).HideProgressDialog();
                // SuccessGoToScreen must be set before this point; nothing checks it for null.
                SuccessGoToScreen();
                return;
            }

            // Looks for any input that needs an answer. If none does, the round is only a message
            // to show, not a form.
            var allNoAnswer = true;
            foreach (var input in inputs)
            {
                if (input.AnswerType != MultiKeyAnswerType.NoAnswer)
                {
                    allNoAnswer = false;
                    break;
                }
            }

            // When every input is NoAnswer, the first input's first question text replaces this
            // default, and the user is sent to the Shortcuts menu instead of a form.
            var message = "Credentials not valid.";
            if (allNoAnswer)
            {
                // These checks cover a null first input or a null first question, but they do not
                // cover an empty Questions list.
                if(inputs[0] != null)
                {
                    if (inputs[0].Questions[0] != null)
                    {
                        message = inputs[0].Questions[0];
                    }
                }

                lastMessage = message;
                Toast.MakeText(Activity, message, ToastLength.Long).Show();
                ((LoggedInActivity)Activity).HideProgressDialog();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                return;
            }

            // Create scroll view
            scrollView = new ScrollView(Activity);
            LinearLayout.LayoutParams scrollParms = new LinearLayout.LayoutParams(-1, -2);
            // The scroll area starts a quarter of the screen height down, leaving room for the
            // logo, and keeps 58 dp free at the bottom.
            scrollParms.SetMargins(0, metrics.HeightPixels / 4, 0, (int)(58 * density));
            linearLayout.AddView(scrollView, scrollParms);

            scrollViewLayout = new LinearLayout(Activity);
            scrollViewLayout.Orientation = Orientation.Vertical;
            scrollView.AddView(scrollViewLayout);

            //Create inputs
            foreach (var input in inputs)
            {
                // If a two-step verification input arrives before two-step is set up, rendering
                // stops. An alert then offers setup or reports no permission, depending on whether
                // the feature is enabled.
                if (input.Name == "Two-Step Verification")
                {
                    if (!TransactionManager.SessionData.TwoStepVerificationSetup)
                    {
                        ((LoggedInActivity)Activity).HideProgressDialog();
                        if (TransactionManager.SessionData.TwoStepVerificationEnabled)
                        {
                            ((LoggedInActivity)Activity).ShowTwoStepVerificationSetupAlert();
                        }
                        else
                        {
                            ((LoggedInActivity)Activity).ShowTwoStepVerificationNoPermissionAlert();
                        }
                        return;
                    }
                }
                
                // Create Question Label
                if(input.QuestionType == MultiKeyQuestionType.Text)
                {
                    // Multiple-choice text questions get no labels here, because their question
                    // strings become the spinner items further down.
                    if (input.AnswerType != MultiKeyAnswerType.MultipleChoice)
                    {
                        foreach (var question in input.Questions)
                        {
                            // The literal question "Answer" is skipped, so it never shows as a
                            // label.
                            if (question != "Answer")
                            {
                                TextView textView = new TextView(Activity);
                                textView.TextSize = 15;
                                textView.Text = question;
                                LinearLayout.LayoutParams labelParams = new LinearLayout.LayoutParams(-2, -2);
                                labelParams.Gravity = GravityFlags.CenterHorizontal;
                                labelParams.SetMargins((int)(16 * density), 0, (int)(16 * density), (int)(8 * density));
                                scrollViewLayout.AddView(textView, labelParams);

                                // LoginIconsLight is stored as a string and must parse as a bool
                                // here, or bool.Parse throws. Light icons mean white text,
                                // otherwise black.
                                if (bool.Parse(Settings.Instance.LoginIconsLight))
                                {
                                    textView.SetTextColor(Color.White);
                                }
                                else
                                {
                                    textView.SetTextColor(Color.Black);
                                }
                            }
                        }
                    }
                }
                else if (input.QuestionType == MultiKeyQuestionType.Image)
                {
                    // Image questions arrive as base64 strings. They are decoded by
                    // ConvertToImages and shown in a gallery whose Tag is the input's index.
                    var imageGallery = new ImageChallengeControl(Activity, null);

                    imageGallery.Tag = inputs.IndexOf(input);
                    imageGallery.LoadImages(ConvertToImages(input.Questions));

                    LinearLayout.LayoutParams questionParams = new LinearLayout.LayoutParams(-1, -2);
                    questionParams.Gravity = GravityFlags.Center;
                    questionParams.SetMargins((int)(8 * density), (int)(8 * density), (int)(8 * density), (int)(8 * density));
                    scrollViewLayout.AddView(imageGallery, questionParams);
                }

                // Create Inputs
                switch (input.AnswerType)
                {
                    // A Code answer is given through pin, swipe or fingerprint, chosen by
                    // Settings.LoginMethod. Its callback fills the answer and submits directly.
                    case MultiKeyAnswerType.Code:
                        LinearLayout codeLayout = new LinearLayout(Activity);
                        codeLayout.Orientation = Orientation.Vertical;
                        LinearLayout.LayoutParams parms = new LinearLayout.LayoutParams(-1, -1);
                        parms.Gravity = GravityFlags.CenterHorizontal;
                        codeLayout.LayoutParameters = parms;
                        codeLayout.SetGravity(GravityFlags.CenterHorizontal);
                        codeLayout.SetBackgroundColor(Color.Transparent);
                        // Hides the Submit button at the end of this round, because the code view
                        // submits on its own.
                        hideViews = true;

                        switch (Settings.Instance.LoginMethod)
                        {
                            case ("1"): //Pin
                                pinView = new PinView(Activity);

                                LinearLayout.LayoutParams pinParms = new LinearLayout.LayoutParams(-2, -2);
                                pinParms.Gravity = GravityFlags.CenterHorizontal;
                                pinView.LayoutParameters = pinParms;
                                pinView.SetGravity(GravityFlags.CenterHorizontal);

                                // After a full pin is entered, the pin and keyboard are reset and
                                // the pin becomes this input's answer before submitting. The
                                // closure captures this round's input object.
                                pinView.OnPinEntered = (code) =>
                                {
                                    pinView.ResetPin();
                                    pinView.HideKeyboard();

                                    input.Answer = code;
                                    SubmitButtonClick();
                                };

                                codeLayout.AddView(pinView);
                                break;
                            case ("2"): //Signature
                                swipeView = new SwipeView(Activity);
                                // A finished swipe supplies the code string as the answer, and the
                                // swipe is reset before the submit.
                                swipeView.OnSwipeComplete = (code) =>
                                {
                                    swipeView.ResetSwipe();

                                    input.Answer = code;
                                    SubmitButtonClick();

                                };

                                codeLayout.AddView(swipeView);
                                break;
                            case ("3")://Fingerprint
                                fingerPrintView = new FingerprintView(Activity);
                                LinearLayout.LayoutParams fpParms = new LinearLayout.LayoutParams(-2, -2);
                                fpParms.Gravity = GravityFlags.CenterHorizontal;
                                fingerPrintView.LayoutParameters = fpParms;
                                fingerPrintView.SetGravity(GravityFlags.CenterHorizontal);

                                // A successful fingerprint answers with the pin saved in Settings.
                                // A failed one answers with a fixed literal string, and submission
                                // goes ahead either way.
                                fingerPrintView.OnFingerprintAuthenticated = (authenticated) =>
                                {
                                    if(authenticated)
                                    {
                                        input.Answer = Settings.Instance.Pin;
                                    }
                                    else
                                    {
                                        input.Answer = "not a real pin";
                                    }
                                    SubmitButtonClick();
                                };

                                codeLayout.AddView(fingerPrintView);
                                break;
                        }

                        // Removes every control already added to the scroll layout this round and
                        // shows the code view outside the scroll view. The Submit button added
                        // later is then the only child there, so SubmitButtonClick reads nothing
                        // from the scroll layout.
                        scrollViewLayout.RemoveAllViews();
                        linearLayout.AddView(codeLayout);
                        break;
                    case MultiKeyAnswerType.FreeForm:
                        EditText editText = new EditText(Activity);
                        // The Tag carries the input's index. SubmitButtonClick uses it to write
                        // the typed text back into the list.
                        editText.Tag = inputs.IndexOf(input);
                        editText.SetSingleLine(true);
                        editText.Hint = "Answer";
                        if (bool.Parse(Settings.Instance.LoginIconsLight))
                        {
                            editText.SetTextColor(Color.White);
                            editText.SetHintTextColor(Color.White);
                            ViewCompat.SetBackgroundTintList(editText, ColorStateList.ValueOf(Color.White));
                        }
                        else
                        {
                            editText.SetTextColor(Color.Black);
                            editText.SetHintTextColor(Color.Black);
                            ViewCompat.SetBackgroundTintList(editText, ColorStateList.ValueOf(Color.Black));
                        }
                        // Next lets the keyboard move focus to the following field.
                        editText.ImeOptions = ImeAction.Next;

                        LinearLayout.LayoutParams answerParams = new LinearLayout.LayoutParams(-1, -2);
                        answerParams.SetMargins((int)(8 * density), (int)(8 * density), (int)(8 * density), (int)(16 * density));
                        scrollViewLayout.AddView(editText, answerParams);

                        // A non-empty answer, for example one returned from the server with a
                        // validation error, is put back into the field.
                        if (!string.IsNullOrEmpty(input.Answer))
                        {
                            editText.Text = input.Answer;
                        }
                        break;
                    case MultiKeyAnswerType.MultipleChoice:
                        // Multiple choice with image questions gets no spinner, because the image
                        // gallery above already records the choice.
                        if (input.QuestionType != MultiKeyQuestionType.Image)
                        {
                            Spinner spinner = new Spinner(Activity, SpinnerMode.Dialog);
                            spinner.Tag = inputs.IndexOf(input);
                            spinner.TextAlignment = TextAlignment.Center;

                            if (bool.Parse(Settings.Instance.LoginIconsLight))
                            {
                                spinner.SetBackgroundResource(Resource.Color.card_background);
                            }
                            else
                            {
                                spinner.SetBackgroundResource(Resource.Color.white);
                            }

                            List<string> questions = new List<string>();
                            // "Select..." takes position 0, so the real choices start at 1.
                            // SubmitButtonClick subtracts 1 from the position, and position 0
                            // becomes "-1".
                            questions.Add("Select...");
                            questions.AddRange(input.Questions);

                            // Selection events come back to OnItemSelected, which only restyles
                            // the displayed item and does not store the answer.
                            spinner.OnItemSelectedListener = this;
                            var adapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, questions);
                            adapter.SetDropDownViewResource(Resource.Layout.spinner_item);

                            spinner.Adapter = adapter;

                            LinearLayout.LayoutParams spinnerParams = new LinearLayout.LayoutParams(-1, (int)(41 * density));
                            spinnerParams.SetMargins((int)(8 * density), 0, (int)(8 * density), 0);
                            scrollViewLayout.AddView(spinner, spinnerParams);

                            if(!string.IsNullOrEmpty(input.Answer))
                            {
                                // A stored answer is a zero-based choice index. Adding 1 skips
                                // "Select...", e.g. answer "2" selects position 3 and "-1" selects
                                // position 0. int.Parse throws if the answer is not a number.
                                spinner.SetSelection(int.Parse(input.Answer) + 1);
                            }
                        }
                        
                        break;
                    case MultiKeyAnswerType.Password:
                        // The password row is a RelativeLayout holding a lock icon, the EditText
                        // and a visibility toggle. SubmitButtonClick finds the EditText by
                        // searching this row's children.
                        RelativeLayout rlPassword = new RelativeLayout(Activity);

                        RelativeLayout.LayoutParams rlParams = new RelativeLayout.LayoutParams(-1, -2);
                        rlParams.SetMargins(0, (int)(8 * density), 0, (int)(16 * density));
                        rlPassword.LayoutParameters = rlParams;

                        //Add Lock Image
                        ImageView passwordImageView = new ImageView(Activity)
                        {
                            Id = View.GenerateViewId(),
                        };

                        passwordImageView.SetImageResource(Resource.Drawable.baseline_lock_24);

                        RelativeLayout.LayoutParams lockParms = new RelativeLayout.LayoutParams((int)(41 * density), (int)(41 * density));
                        lockParms.SetMargins((int)(16 * density), 0, (int)(2 * density), 0);
                        lockParms.AddRule(LayoutRules.AlignParentLeft);
                        rlPassword.AddView(passwordImageView, lockParms);

                        ImageView passwordEyeButton = new ImageView(Activity)
                        {
                            Id = ViewGroup.GenerateViewId(),
                        };

                        EditText passwordEditText = new EditText(Activity)
                        {
                            Id = ViewGroup.GenerateViewId(),
                        };
                        passwordEditText.Tag = inputs.IndexOf(input);
                        // Long passwords are cut off at the start, so the end of the text stays
                        // visible.
                        passwordEditText.Ellipsize = TextUtils.TruncateAt.Start;
                        passwordEditText.SetSingleLine(true);
                        passwordEditText.Hint = "Password";
                        passwordEditText.SetTextColor(Color.White);
                        passwordEditText.SetHintTextColor(Color.White);
                        // The ClassText and TextVariationPassword flags together mask the typed
                        // characters.
                        passwordEditText.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;
                        ViewCompat.SetBackgroundTintList(passwordEditText, ColorStateList.ValueOf(Color.White));

                        RelativeLayout.LayoutParams passwordParms = new RelativeLayout.LayoutParams(-1, -2);
                        // The eye button's id exists from construction, so the field can be placed
                        // left of it before the button is added to the row.
                        passwordParms.AddRule(LayoutRules.RightOf, passwordImageView.Id);
                        passwordParms.AddRule(LayoutRules.LeftOf, passwordEyeButton.Id);
                        rlPassword.AddView(passwordEditText, passwordParms);

                        passwordEyeButton.SetImageResource(Resource.Drawable.baseline_visibility_off_24);
                        // Each tap calls HideShowPassword, which toggles masking and updates the
                        // eye icon, passing the light-icons setting along.
                        passwordEyeButton.Click += (a, c) =>
                        {
                            AndroidMobileBanking.HideShowPassword(passwordEditText, passwordEyeButton, bool.Parse(Settings.Instance.LoginIconsLight));
                        };

                        RelativeLayout.LayoutParams eyeParms = new RelativeLayout.LayoutParams((int)(41 * density), (int)(41 * density));
                        eyeParms.SetMargins((int)(2 * density), 0, (int)(16 * density), 0);
                        eyeParms.AddRule(LayoutRules.AlignParentRight);
                        rlPassword.AddView(passwordEyeButton, eyeParms);

                        scrollViewLayout.AddView(rlPassword);

                        if (!string.IsNullOrEmpty(input.Answer))
                        {
                            passwordEditText.Text = input.Answer;
                        }
                        // White styling is applied first. When light icons are off, it is replaced
                        // with black text and gray icons.
                        if(!bool.Parse(Settings.Instance.LoginIconsLight))
                        {
                            passwordImageView.SetImageResource(Resource.Drawable.baseline_lock_24_gray);
                            passwordEditText.SetTextColor(Color.Black);
                            passwordEditText.SetHintTextColor(Color.Black);
                            ViewCompat.SetBackgroundTintList(passwordEditText, ColorStateList.ValueOf(Color.Black));
                            passwordEyeButton.SetImageResource(Resource.Drawable.baseline_visibility_off_24_gray);
                        }

                        break;
                    case MultiKeyAnswerType.NoAnswer:
                        //Do nothing.
                        break;
                }

                // Validation message
                if(!string.IsNullOrEmpty(input.ValidationError))
                {
                    // Any validation error the server attached to an input is shown as a toast
                    // while that input's controls are built.
                    Toast.MakeText(Activity, "Error: " + input.ValidationError, ToastLength.Long).Show();
                }
            }

            // Create the SUBMIT button
            Button submitButton = new Button(Activity);
            submitButton.Text = "Submit";
            submitButton.TextSize = 14;
            submitButton.SetAllCaps(false);
            submitButton.SetBackgroundResource(Resource.Color.card_background);
            submitButton.SetTextColor(Color.Black);

            submitButton.Click += (a, c) =>
            {
                SubmitButtonClick();
            };

            LinearLayout.LayoutParams buttonParms = new LinearLayout.LayoutParams(-1, (int)(41 * density));
            buttonParms.SetMargins((int)(16 * density), (int)(8 * density), (int)(16 * density), 0);
            buttonParms.Gravity = GravityFlags.Center;
            scrollViewLayout.AddView(submitButton, buttonParms);
            // The button is always added as the last child of the scroll layout, even when hidden.
            // SubmitButtonClick relies on this by skipping the last child.
            if(hideViews)
            {
                submitButton.Visibility = ViewStates.Gone;
            }

            if (!bool.Parse(Settings.Instance.LoginIconsLight))
            {
                submitButton.SetBackgroundResource(Resource.Color.white);
                submitButton.SetTextColor(Color.White);
            }

            ((LoggedInActivity)Activity).HideProgressDialog();
        }

        /// <summary>
        /// Reads every answer control in the scroll layout into inputs by Tag index, then starts
        /// the next round through ProcessInputs. The loop stops one child short of the end, so the
        /// Submit button is never read.
        /// </summary>
        public void SubmitButtonClick()
        {
            // Enumerate through all inputs.
            for (int i = 0; i < scrollViewLayout.ChildCount - 1; i++)
            {
                // Each control type is matched exactly with GetType, so a subclass of EditText,
                // Spinner or RelativeLayout would not be matched.
                View v = scrollViewLayout.GetChildAt(i);

                //RelativeLayout with EditText inside (password field)
                if (v.GetType() == typeof(RelativeLayout))
                {
                    // A password row is searched child by child, and only its EditText is read.
                    // The lock and eye icons are skipped.
                    for (int j = 0; j < ((RelativeLayout)v).ChildCount; j++)
                    {
                        View vIn = ((RelativeLayout)v).GetChildAt(j);
                        if (vIn.GetType() == typeof(EditText))
                        {
                            EditText editText = (EditText)vIn;
                            // Copies the text into the input's Answer at the Tag index and then
                            // hides the soft keyboard.
                            inputs[(int)editText.Tag].Answer = editText.Text;

                            InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                            inputManager.HideSoftInputFromWindow(editText.WindowToken, 0);
                        }
                    }
                }

                // EditText (free form fields)
                if (v.GetType() == typeof(EditText))
                {
                    // A free-form field is read the same way as a password field, using its Tag
                    // index.
                    EditText editText = (EditText)v;
                    inputs[(int)editText.Tag].Answer = editText.Text;

                    InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    inputManager.HideSoftInputFromWindow(editText.WindowToken, 0);
                }
                // Image challenge
                else if (v.GetType() == typeof(ImageChallengeControl))
                {
                    ImageChallengeControl imageChallengeControl = (ImageChallengeControl)v;
                    // The gallery's MultiKeyAnswer value is stored as the answer in string form.
                    inputs[(int)imageChallengeControl.Tag].Answer = imageChallengeControl.MultiKeyAnswer.ToString();
                }
                // Multiple choice
                else if (v.GetType() == typeof(Spinner))
                {
                    Spinner spinner = (Spinner)v;
                    // When the first adapter item is "Select...", positions are shifted down by
                    // one. For example, position 0 becomes "-1" (no choice) and position 3 becomes
                    // "2". Otherwise the raw position is used.
                    string selection = (string)(spinner.Adapter as ArrayAdapter).GetItem(0);
                    if (selection == "Select...")
                    {
                        if (spinner.SelectedItemPosition == 0)
                        {
                            inputs[(int)spinner.Tag].Answer = "-1";
                        }
                        else
                        {
                            inputs[(int)spinner.Tag].Answer = (spinner.SelectedItemPosition - 1).ToString();
                        }
                    }
                    else
                    {
                        inputs[(int)spinner.Tag].Answer = spinner.SelectedItemPosition.ToString();
                    }

                }
            }
            // Not awaited: ProcessInputs posts the answers because processInputs is already true
            // after the first round.
            ProcessInputs();
        }

        /// <summary>
        /// Decodes each base64 string to bytes and then to a Bitmap. A null list gives an empty
        /// list, and invalid base64 makes Convert.FromBase64String throw.
        /// </summary>
        private List<Bitmap> ConvertToImages(List<string> stringImages)
        {
            List<Bitmap> images = new List<Bitmap>();

            if (stringImages != null)
            {
                foreach (var stringImage in stringImages)
                {
                    byte[] decodedString = Convert.FromBase64String(stringImage);
                    images.Add(BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length));
                }
            }

            return images;
        }

        /// <summary>
        /// Centers the spinner's displayed item and sets its text color to contrast with the
        /// spinner background: black on card_background when light icons are on, white otherwise.
        /// </summary>
        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            ((TextView)((ViewGroup)parent).GetChildAt(0)).Gravity = GravityFlags.Center;
            ((TextView)((ViewGroup)parent).GetChildAt(0)).TextAlignment = TextAlignment.Center;
            if (Boolean.Parse(Settings.Instance.LoginIconsLight))
            {
                ((TextView)((ViewGroup)parent).GetChildAt(0)).SetTextColor(Color.Black);
            }
            else
            {
                ((TextView)((ViewGroup)parent).GetChildAt(0)).SetTextColor(Color.White);
            }
        }
        /// <summary>
        /// Required by IOnItemSelectedListener. Nothing needs doing when a selection is cleared.
        /// </summary>
        public void OnNothingSelected(AdapterView parent) { }
    }
}
