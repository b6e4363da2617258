using System;
using AlertDialog = Android.App.AlertDialog;

namespace AndroidMobileBanking
{
	/// <summary>
	/// One project's screen, under the name its hosts use: the steps screen, with RefreshProjects
	/// as its return-to-list action and FinishProject showing the postpone or decline text.
	/// </summary>
	public class ProjectFragment : ProjectStepsFragment
	{
		private Action refreshProjects;

		/// <summary>
		/// Set by the projects list. Returning to the list closes this screen through GoBack and
		/// then reloads the list; without it the steps screen leads to the accounts menu.
		/// </summary>
		public Action RefreshProjects
		{
			get { return refreshProjects; }
			set
			{
				refreshProjects = value;
				GoBackToListAndRefresh = value == null ? (Action)null : delegate
				{
					GoBack?.Invoke();
					refreshProjects();
				};
			}
		}

		public ProjectFragment()
		{
			FinishProject = ShowFinishMessage;
		}

		/// <summary>
		/// Shows the text the project gives for a postpone or decline, without its HTML tags, then
		/// leaves the project the same way the steps screen's continue button does.
		/// </summary>
		private void ShowFinishMessage(string message)
		{
			((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
			 .SetMessage(TransfersRegulationDFragment.StripHTML(message))
			 .SetCancelable(false)
			 .SetNeutralButton("Ok", delegate
			 {
				 if (GoBackToListAndRefresh != null)
				 {
					 GoBackToListAndRefresh();
				 }
				 else
				 {
					 ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
				 }
			 })
			 .Show();
		}
	}
}
