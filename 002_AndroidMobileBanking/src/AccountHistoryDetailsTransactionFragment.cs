/*
 * Shows the detail screen for one account history entry: its amount, date and up to three
 * description lines, plus a list of attached transaction documents. OnCreateView styles the header
 * and views, then calls LoadHistoryItem, which fills the fields from historyItem and loads the
 * documents off the UI thread. Tapping a document may first require a multi-key challenge; after
 * it, the document's images are fetched and shown in a child image fragment over this view. Each
 * child fragment pushes a closing action onto the activity's BackActions list and pops it when
 * closed, so the list works as a stack.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidMobileBanking;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using Settings = AndroidMobileBanking.Settings;

namespace AndroidMobileBanking
{
	public class AccountHistoryDetailsTransactionFragment : Fragment
	{
		/// <summary>
		/// Images for the most recently tapped document; ShowTransactionDetails hands this field to
		/// the image fragment, so it must be set first.
		/// </summary>
		ImgResp theImages = new ImgResp();
		/// <summary>
		/// Documents returned for historyItem's DocID, used as the list's rows once loaded.
		/// </summary>
		List<TransactionDocument> theTransDocs = new List<TransactionDocument>();

		/// <summary>
		/// Called by the header back button; it has no null check, so the owner must set it before
		/// the user can tap back.
		/// </summary>
		public Action GoBack { get; set; }
		/// <summary>
		/// Must be set before OnCreateView runs, because LoadHistoryItem reads it straight away.
		/// </summary>
		public HistoryItem historyItem { get; set; }
		TextView balanceTextView { get; set; }
		TextView dateTextView { get; set; }
		TextView description1TextView { get; set; }
		TextView description2TextView { get; set; }
		TextView description3TextView { get; set; }
		ListView listView { get; set; }
		AccountHistoryDetailsTransactionAdapter adapter { get; set; }
		Button imageButton { get; set; }
		ProgressBar progressBar { get; set; }
		ChallengeFragment challengeFragment { get; set; }
		AccountHistoryDetailsImageFragment historyDetailsImageFragment { get; set; }
		View mainView { get; set; }


		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.AccountHistoryDetailsTransaction, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			this.mainView = view;
			RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			TextView headerTitle = view.FindViewById<TextView>(Resource.Id.headerTitle);
			headerTitle.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			ImageButton headerMenuImageButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
			headerMenuImageButton.Click += delegate
			{
				// This is a plain invoke with no null check.
				GoBack();
			};
			// bool.Parse throws on any value other than "true" or "false", ignoring case and
			// surrounding spaces.
			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				headerMenuImageButton.SetImageResource(Resource.Drawable.ic_arrow_back_white);
			}
			else
			{
				headerMenuImageButton.SetImageResource(Resource.Drawable.ic_arrow_back_black);
			}
			balanceTextView = view.FindViewById<TextView>(Resource.Id.balanceTextView);
            balanceTextView.SetTextColor(Colors.CurrencyTextColor);
			dateTextView = view.FindViewById<TextView>(Resource.Id.dateTextView);
            dateTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);
			description1TextView = view.FindViewById<TextView>(Resource.Id.description1TextView);
            description1TextView.SetTextColor(Colors.AccountCellTextColor);
			description2TextView = view.FindViewById<TextView>(Resource.Id.description2TextView);
            description2TextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
			description3TextView = view.FindViewById<TextView>(Resource.Id.description3TextView);
            description3TextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
			listView = view.FindViewById<ListView>(Resource.Id.receiptsList);
			listView.ItemClick += onItemSelected;
			// Starts the list with an empty adapter so it has an adapter before LoadHistoryItem
			// replaces it with the loaded documents.
			adapter = new AccountHistoryDetailsTransactionAdapter(Activity, new List<TransactionDocument>());
			listView.Adapter = adapter;
			adapter.NotifyDataSetChanged();
			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			LoadHistoryItem();
			return view;
		}

		/// <summary>
		/// Async void so it can serve as the ItemClick handler; challenges and images are fetched
		/// on worker threads, and the fragment work runs after each await.
		/// </summary>
		async void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
		{
			progressBar.Visibility = ViewStates.Visible;
			var challenges = await Task.Run(() => TransactionManager.GetMultiKeyChallengeForScreen(Screen.HISTORY));
			if (challenges != null && challenges.Count > 0)
			{
				challengeFragment = new ChallengeFragment();
				// The challenge is added over mainView, and a back action that removes it is
				// pushed first so the back key can dismiss it.
				FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.Add(() =>
				{
					FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
					ft.Remove(challengeFragment);
					ft.Commit();
				});
				ft.Add(mainView.Id, challengeFragment, "challengeFragment");
				// CommitNow attaches the challenge fragment at once, so LoadMultiKeyInputs and
				// ProcessInputs below work on an attached fragment.
				ft.CommitNow();
				challengeFragment.SuccessGoToScreen = async () =>
				{
					// After a successful challenge, the challenge's back action is popped before
					// the challenge is removed, so the stack is back to its earlier depth before
					// the image fragment pushes its own.
					FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
					((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
					ft.Remove(challengeFragment);
					ft.Commit();
					// e.Position was captured when the row was tapped and is read from the adapter
					// only after the challenge completes.
					var item = ((AccountHistoryDetailsTransactionAdapter)listView.Adapter).GetRow(e.Position);
					((LoggedInActivity)Activity).ShowProgressDialog("Processing...");
					await Task.Run(() => theImages = TransactionManager.GetImgByTranDoc(item));
					((LoggedInActivity)Activity).HideProgressDialog();
					ShowTransactionDetails(item);
				};
				challengeFragment.LoadMultiKeyInputs(challenges);
				challengeFragment.ProcessInputs();
				progressBar.Visibility = ViewStates.Gone;
			}
			else
			{
				progressBar.Visibility = ViewStates.Gone;
				var item = ((AccountHistoryDetailsTransactionAdapter)listView.Adapter).GetRow(e.Position);
				((LoggedInActivity)Activity).ShowProgressDialog("Processing...");
				// The result goes into theImages before ShowTransactionDetails reads it.
				await Task.Run(() => theImages = TransactionManager.GetImgByTranDoc(item));
				((LoggedInActivity)Activity).HideProgressDialog();
				ShowTransactionDetails(item);
			}

		}

		/// <summary>
		/// Pushes a back action that mirrors GoBack, so both the back key and the fragment's own
		/// back control call HideHistoryDetailsImage.
		/// </summary>
		public void ShowTransactionDetails(TransactionDocument item)
		{
			historyDetailsImageFragment = new AccountHistoryDetailsImageFragment();
			historyDetailsImageFragment.GoBack = () => HideHistoryDetailsImage();
			historyDetailsImageFragment.theImages = theImages;
			FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.Add(() => HideHistoryDetailsImage());
			ft.Add(mainView.Id, historyDetailsImageFragment, "historyImage");
			ft.Commit();
		}

		/// <summary>
		/// Pops the top back action, which is expected to be the one ShowTransactionDetails pushed.
		/// </summary>
		public void HideHistoryDetailsImage()
		{
			FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
			((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
			ft.Remove(historyDetailsImageFragment);
			ft.Commit();
		}


		/// <summary>
		/// A negative amount normally keeps its minus sign, for example -12.50 becomes "-" plus
		/// 12.50 formatted in the current culture's currency format. When GroupName is "Amount",
		/// only the magnitude is shown. Non-negative amounts are formatted as they are.
		/// </summary>
		public async void LoadHistoryItem()
		{
			if (historyItem.Amount < 0)
			{
				if (historyItem.GroupName != "Amount")
				{
					balanceTextView.Text = "-" + (historyItem.Amount * -1).ToString("C");
				}
				else
				{
					balanceTextView.Text = (historyItem.Amount * -1).ToString("C");
				}
			}
			else
			{
				balanceTextView.Text = historyItem.Amount.ToString("C");
			}
			// A TranDate with Year 1, the default DateTime, counts as no date; Invisible hides the
			// date but keeps its space in the layout.
			if (historyItem.TranDate.Year != 1) {
				dateTextView.Visibility = ViewStates.Visible;
				dateTextView.Text = historyItem.TranDate.ToShortDateString();
			} else {
				dateTextView.Visibility = ViewStates.Invisible;
			}
			description1TextView.Text = historyItem.Description;
			if (string.IsNullOrEmpty(historyItem.DescriptionLine2)) {
				description2TextView.Visibility = ViewStates.Gone;
			} else {
				description2TextView.Text = historyItem.DescriptionLine2;
			}
			if (string.IsNullOrEmpty(historyItem.DescriptionLine3)) {
				description3TextView.Visibility = ViewStates.Gone;
			} else {
				description3TextView.Text = historyItem.DescriptionLine3;
			}
			// Documents are looked up only when DocID is neither "0" nor empty. A null result
			// leaves the empty list as it is.
			if ((historyItem.DocID != "0") && (historyItem.DocID != ""))
			{
				await Task.Run(() => theTransDocs = TransactionManager.GetTransDoc(historyItem.DocID, historyItem.GroupName));
				if (theTransDocs != null)
				{
					adapter = new AccountHistoryDetailsTransactionAdapter(Activity, theTransDocs);
					listView.Adapter = adapter;
					adapter.NotifyDataSetChanged();
					listView.Visibility = ViewStates.Visible;
				}
			}
		}
	}
}
