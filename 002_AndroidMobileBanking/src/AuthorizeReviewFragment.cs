/*
 * Shows one pending ACH batch or wire transfer for review and lets the user authorize or reject
 * it. The host must set authorizeItem, GoBack and Refresh before the view is created: OnCreateView
 * calls LoadAuthorizeItem, which reads authorizeItem, and the buttons invoke the callbacks without
 * null checks. OnCreateView finds and colours the views and wires both action buttons to Yes/No
 * dialogs. A Yes runs AuthorizeItem or DenyItem, which call the transaction manager on a
 * background thread, show a toast and then run Refresh and GoBack. The hosting activity is cast to
 * LoggedInActivity, which holds the dialog and the progress indicator.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Color = Android.Graphics.Color;
using static Android.App.Assist.AssistStructure;
using Debug = System.Diagnostics.Debug;
using Java.Lang;
using DeviceBanking.DTO;
using AndroidX.AppCompat.App;
using AlertDialog = Android.App.AlertDialog;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking;

public class AuthorizeReviewFragment : Fragment
{
    #region Public Members

    /// <summary>
    /// Called by the menu button and after a finished action to leave this screen; it is invoked
    /// directly, so it must be set before any of those can fire.
    /// </summary>
    public Action GoBack { get; set; }
    /// <summary>
    /// Called before GoBack after an action, so the caller can reload its data before this screen
    /// is left.
    /// </summary>
    public Action Refresh { get; set; }
    /// <summary>
    /// The item being reviewed; it must be set before OnCreateView runs, and its isACH flag decides
    /// which fields LoadAuthorizeItem shows.
    /// </summary>
    public AuthorizeItem authorizeItem { get; set; }

    #endregion

    #region Private Members

    private TextView headerTextView { get; set; }
    private TextView amountTextView { get; set; }
    private TextView dateTextView { get; set; }
    private TextView nameTextView { get; set; }
    private TextView nameValueTextView { get; set; }
    private TextView typeTextView { get; set; }
    private TextView typeValueTextView { get; set; }
    private TextView draftDateTextView { get; set; }
    private TextView draftDateValueTextView { get; set; }
    private TextView draftByTextView { get; set; }
    private TextView draftByValueTextView { get; set; }
    private TextView transactionsTextView { get; set; }
    private TextView transactionsValueTextView { get; set; }
    private TextView statusTextView { get; set; }
    private TextView statusValueTextView { get; set; }

    private ImageButton denyButton { get; set; }
    private ImageButton authorizeButton { get; set; }

    #endregion

    #region Constructors

    public AuthorizeReviewFragment()
    {

    }

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // attachToRoot is false because the fragment manager adds the returned view to the
        // container itself.
        View view = inflater.Inflate(Resource.Layout.authorize_review, container, false);
        view.SetBackgroundColor(Colors.ScreenBackgroundColor);

        RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
        // The header colour comes from a settings string that Color.ParseColor must understand,
        // such as "#RRGGBB".
        headerLayout.SetBackgroundColor(Color.ParseColor(Settings.Instance.HeaderBackgroundColor));

        ImageButton menuButton = view.FindViewById<ImageButton>(Resource.Id.menuButton);
        menuButton.Click += (sender, e) =>
        {
            GoBack.Invoke();
        };
        headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);

        // Label views get AccountCellTextColor and value views get DescriptionSecondaryTextColor;
        // the header and date views keep their layout colours.
        amountTextView = view.FindViewById<TextView>(Resource.Id.amountTextView);
        amountTextView.SetTextColor(Colors.BlackWhiteTextColor);
        dateTextView = view.FindViewById<TextView>(Resource.Id.dateTextView);
        nameTextView = view.FindViewById<TextView>(Resource.Id.nameTextView);
        nameTextView.SetTextColor(Colors.AccountCellTextColor);

        nameValueTextView = view.FindViewById<TextView>(Resource.Id.nameValueTextView);
        nameValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
        typeTextView = view.FindViewById<TextView>(Resource.Id.typeTextView);
        typeTextView.SetTextColor(Colors.AccountCellTextColor);
        typeValueTextView = view.FindViewById<TextView>(Resource.Id.typeValueTextView);
        typeValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
        draftDateTextView = view.FindViewById<TextView>(Resource.Id.draftDateTextView);
        draftDateTextView.SetTextColor(Colors.AccountCellTextColor);
        draftDateValueTextView = view.FindViewById<TextView>(Resource.Id.draftDateValueTextView);
        draftDateValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
        draftByTextView = view.FindViewById<TextView>(Resource.Id.draftByTextView);
        draftByTextView.SetTextColor(Colors.AccountCellTextColor);
        draftByValueTextView = view.FindViewById<TextView>(Resource.Id.draftByValueTextView);
        draftByValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
        transactionsTextView = view.FindViewById<TextView>(Resource.Id.transactionsTextView);
        transactionsTextView.SetTextColor(Colors.AccountCellTextColor);
        transactionsValueTextView = view.FindViewById<TextView>(Resource.Id.transactionsValueTextView);
        transactionsValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
        statusTextView = view.FindViewById<TextView>(Resource.Id.statusTextView);
        statusTextView.SetTextColor(Colors.AccountCellTextColor);
        statusValueTextView = view.FindViewById<TextView>(Resource.Id.statusValueTextView);
        statusValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

        denyButton = view.FindViewById<ImageButton>(Resource.Id.denyButton);
        // The dialog is stored on the activity's alertDialog field; "No" only closes it, so
        // DenyItem runs only after an explicit Yes.
        denyButton.Click += (object sender, EventArgs e) =>
        {
            (Activity as LoggedInActivity).alertDialog = new AlertDialog.Builder(Activity).
							  SetMessage("Are you sure you want this to be rejected?").
							  SetPositiveButton("Yes", (senderAlert, args) => {
                                  DenyItem();
                              }).
							  SetNegativeButton("No", (senderAlert, args) => {
							  }).Show();
            
        };
        authorizeButton = view.FindViewById<ImageButton>(Resource.Id.authorizeButton);
        // Same confirmation pattern as the deny button, leading to AuthorizeItem.
        authorizeButton.Click += (object sender, EventArgs e) =>
        {
            (Activity as LoggedInActivity).alertDialog = new AlertDialog.Builder(Activity).
							  SetMessage("Are you sure you want this to be authorized?").
							  SetPositiveButton("Yes", (senderAlert, args) => {
                                  AuthorizeItem();
                              }).
							  SetNegativeButton("No", (senderAlert, args) => {
							  }).Show();
        };

        // In dark mode the detail panel takes the cell background and both buttons switch to their
        // dark images.
        if (Colors.IsDarkMode)
        {
            LinearLayout detailLayout = view.FindViewById<LinearLayout>(Resource.Id.detailLayout);
            detailLayout.SetBackgroundColor(Colors.CellBackgroundColor);
            denyButton.SetImageResource(Resource.Drawable.dark_deny_button);
            authorizeButton.SetImageResource(Resource.Drawable.dark_pay_button);
        }

        // Boolean.Parse accepts only "true" or "false" in any letter case and throws on any other
        // setting value; light header icons use the plain hamburger image.
        if (System.Boolean.Parse(Settings.Instance.HeaderIconsLight))
        {
            menuButton.SetImageResource(Resource.Drawable.hamburger);
        }
        else
        {
            menuButton.SetImageResource(Resource.Drawable.dark_hamburger);
        }
        // Runs last, after every text view field has been assigned, because LoadAuthorizeItem
        // writes to them.
        LoadAuthorizeItem();

        return view;
    }
    #endregion
    /// <summary>
    /// Fills the same text views for both kinds of item, changing their labels:
    /// name/type/transactions for ACH, from account/pay to/recipient bank for wires. The draft
    /// date, drafted-by and status labels keep their layout text.
    /// </summary>
    public void LoadAuthorizeItem()
    {
        if (authorizeItem.isACH)
        {
            headerTextView.Text = "ACH Review";
            // "C" formats with the current culture's currency, e.g. 1234.5 shows as "$1,234.50"
            // under en-US.
            amountTextView.Text = authorizeItem.Amount.ToString("C");
            // Built as full month name, unpadded day, comma, year, so the fifth of a month shows
            // "5", not "05".
            dateTextView.Text = authorizeItem.EffectiveDate.ToString("MMMM") + " " + authorizeItem.EffectiveDate.Day + ", " + authorizeItem.EffectiveDate.Year;
            nameTextView.Text = "Name";
            nameValueTextView.Text = authorizeItem.BatchName;
            typeTextView.Text = "Type";
            typeValueTextView.Text = (authorizeItem.Type);
            draftDateValueTextView.Text = authorizeItem.DraftedDate.ToShortDateString();
            draftByValueTextView.Text = authorizeItem.DraftedUser;
            transactionsTextView.Text = "Transactions";
            // Appending an empty string turns the count into text.
            transactionsValueTextView.Text = authorizeItem.TransactionCount + "";
            statusValueTextView.Text = "Action Needed";
        }
        else
        {
            headerTextView.Text = "Wire Review";
            amountTextView.Text = authorizeItem.Amount.ToString("C");
            dateTextView.Text = authorizeItem.EffectiveDate.ToString("MMMM") + " " + authorizeItem.EffectiveDate.Day + ", " + authorizeItem.EffectiveDate.Year;
            nameTextView.Text = "From Account";
            // Only the last three characters are shown, e.g. "123456789" becomes "XXXXXXX-789"; an
            // account of three characters or fewer leaves the value view with its layout text.
            if (authorizeItem.FromAccount.Length > 3)
            {
                nameValueTextView.Text = "XXXXXXX" + "-" + authorizeItem.FromAccount.Substring(authorizeItem.FromAccount.Length - 3);
            }
            typeTextView.Text = "Pay To";
            typeValueTextView.Text = (authorizeItem.PayTo);
            draftDateValueTextView.Text = authorizeItem.DraftedDate.ToShortDateString();
            draftByValueTextView.Text = authorizeItem.DraftedUser;
            transactionsTextView.Text = "Recipient Bank";
            transactionsValueTextView.Text = authorizeItem.RecipientBank;
            statusValueTextView.Text = "Action Needed";
        }

    }

    /// <summary>
    /// Runs after the user confirms authorization; the progress dialog stays up from start to
    /// finish. As async void, its caller cannot await it or catch its exceptions.
    /// </summary>
    public async void AuthorizeItem()
    {
        (Activity as LoggedInActivity).ShowProgressDialog("Processing...");

        string resultMessage = "";
        // The manager call runs on a thread-pool thread so the UI thread is not blocked; after the
        // await, the code continues on the UI thread where toasts and navigation are allowed.
        await Task.Run(() => resultMessage = DataAccess.TransactionManager.AuthorizeTransaction(authorizeItem));
        // Whatever message the manager returns is shown as is, and the Refresh and GoBack steps
        // below follow whatever it says.
        Toast.MakeText(Activity, resultMessage, ToastLength.Long).Show();
        Refresh();
        GoBack();
        (Activity as LoggedInActivity).HideProgressDialog();
    }

    /// <summary>
    /// Runs after the user confirms rejection; unlike AuthorizeItem it gets only a success flag and
    /// builds its own messages.
    /// </summary>
    public async void DenyItem()
    {
        (Activity as LoggedInActivity).ShowProgressDialog("Processing...");

        bool success = false;
        await Task.Run(() => success = DataAccess.TransactionManager.DenyTransaction(authorizeItem));
        // Only a successful rejection refreshes the list and leaves the screen; on failure the
        // user stays here and can try again.
        if (success)
        {
            
            if(authorizeItem.isACH)
            {
                Toast.MakeText(Activity, "Your ACH batch has been rejected.", ToastLength.Long).Show();
            }
            else
            {
                Toast.MakeText(Activity, "Your wire transfer has been rejected.", ToastLength.Long).Show();
            }
            
            Refresh();
            GoBack();
        }
        else
        {
            // The failure message also depends on the item kind, naming an ACH batch or a wire
            // transfer.
            if (authorizeItem.isACH)
            {
                Toast.MakeText(Activity, "There was an error while tryin got reject your ACH batch. Please try again.", ToastLength.Long).Show();
            }
            else
            {
                Toast.MakeText(Activity, "There was an error while trying to reject your wire transfer. Please try again.", ToastLength.Long).Show();
            }
        }
        (Activity as LoggedInActivity).HideProgressDialog();
    }
    

}
