/*
 * Shows the signed-in user's accounts in a RecyclerView, with a label in place of the list when
 * there are none. Tapping an account may first run a multi-key challenge, then opens an
 * AccountOverviewFragment as a child over this view. The challenge and overview push closing
 * actions onto the activity's BackActions stack and pop them when they close, so the back key and
 * the overview's GoBack both go through HideAccountOverview.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DataAccess;
using DeviceBanking.DTO;
using Settings = AndroidMobileBanking.Settings;

namespace AndroidMobileBanking
{
	public class AccountListFragment : Fragment
	{
		RecyclerView recyclerView;
		AccountsAdapter adapter;
		ProgressBar progressBar { get; set; }
		AccountOverviewFragment overviewFragment { get; set; }
		ChallengeFragment challengeFragment { get; set; }
		View mainView { get; set; }
		TextView noAccountsTextView { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.AccountList, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);
			mainView = view;
			RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
			headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
			TextView headerTitle = view.FindViewById<TextView>(Resource.Id.headerTitle);
			headerTitle.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			ImageButton headerMenuImageButton = view.FindViewById<ImageButton>(Resource.Id.headerMenuImageButton);
			headerMenuImageButton.Click += delegate
			{
				((LoggedInActivity)Activity).ShowMenu();
			};
			// Only the dark menu icon is set here; otherwise the icon defined in the layout is
			// used.
			if (!bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				headerMenuImageButton.SetImageResource(Resource.Drawable.ic_menu_black);
			}
			recyclerView = view.FindViewById<RecyclerView>(Resource.Id.accounts_recycler_view);
			recyclerView.HasFixedSize = true;
			// Add line under each item
			recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, DividerItemDecoration.Vertical));
			// The account list is read once to fill the adapter, and again below to decide whether
			// to show the empty-state label.
			adapter = new AccountsAdapter(AccountManager.GetViewAccounts(false), onItemSelected);
			recyclerView.SetAdapter(adapter);
			recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
			adapter.NotifyDataSetChanged();
			noAccountsTextView = view.FindViewById<TextView>(Resource.Id.noAccountsTextView);
            noAccountsTextView.SetTextColor(Colors.TextOnBackgroundColor);
			progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
			if (AccountManager.GetViewAccounts(false).Count == 0)
			{
				noAccountsTextView.Visibility = ViewStates.Visible;
			}
			else
			{
				noAccountsTextView.Visibility = ViewStates.Gone;
			}
			return view;
		}

		/// <summary>
		/// Clears the references to views and child fragments so they are not kept after the view
		/// is destroyed.
		/// </summary>
		public override void OnDestroyView()
		{
			base.OnDestroyView();
			recyclerView = null;
			adapter = null;
			overviewFragment = null;
			mainView = null;
			noAccountsTextView = null;
		}

		/// <summary>
		/// Async void so it can be the adapter's row callback; the challenge lookup runs on a
		/// worker thread.
		/// </summary>
		async void onItemSelected(Account account)
		{
			progressBar.Visibility = ViewStates.Visible;
			var challenges = await Task.Run(() => TransactionManager.GetMultiKeyChallengeForScreen(Screen.ACCOUNTS));
			if (challenges != null && challenges.Count > 0)
			{
				challengeFragment = new ChallengeFragment();
				FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.Add(() =>
				{
					FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
					ft.Remove(challengeFragment);
					ft.Commit();
				});
				ft.Add(mainView.Id, challengeFragment, "challengeFragment");
				// CommitNow attaches the challenge at once, so it is ready for LoadMultiKeyInputs
				// and ProcessInputs.
				ft.CommitNow();
				challengeFragment.SuccessGoToScreen = () =>
				{
					overviewFragment = new AccountOverviewFragment();
					overviewFragment.account = account;
					overviewFragment.GoBack = () =>
					{
						HideAccountOverview();
					};
					// One transaction swaps the challenge for the overview, and the challenge's
					// back action is replaced by the overview's, so the stack depth stays the
					// same.
					FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
					((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
					((LoggedInActivity)Activity).BackActions.Add(() => HideAccountOverview());
					ft.Remove(challengeFragment);
					ft.Add(mainView.Id, overviewFragment, "overView");
					ft.Commit();
				};
				challengeFragment.LoadMultiKeyInputs(challenges);
				challengeFragment.ProcessInputs();
				progressBar.Visibility = ViewStates.Gone;
			}
			else
			{
				progressBar.Visibility = ViewStates.Gone;
				overviewFragment = new AccountOverviewFragment();
				overviewFragment.account = account;
				overviewFragment.GoBack = () =>
				{
					HideAccountOverview();
				};
				FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				((LoggedInActivity)Activity).BackActions.Add(() => HideAccountOverview());
				ft.Add(mainView.Id, overviewFragment, "overView");
				ft.Commit();
			}
		}

		/// <summary>
		/// Does nothing until an overview has been created. The guard on Count keeps RemoveAt from
		/// running on an empty back-action list.
		/// </summary>
		public void HideAccountOverview()
		{
			if (overviewFragment != null)
			{
				FragmentTransaction ft = ChildFragmentManager.BeginTransaction();
				if (((LoggedInActivity)Activity).BackActions.Count > 0)
				{
					((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
				}
				ft.Remove(overviewFragment);
				ft.Commit();
			}
		}

		/// <summary>
		/// overviewFragment is set only in onItemSelected, so this call expects an account to have
		/// been opened.
		/// </summary>
		public void PermissionsCheckDownloadPdf()
		{
			overviewFragment.PermissionsCheckDownloadPdf();
		}
	}
}
