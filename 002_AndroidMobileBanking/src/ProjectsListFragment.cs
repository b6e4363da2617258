/*
 * Shows a list of projects fetched in the background from TransactionManager, with a header
 * coloured from Settings, a progress bar and an empty-list message. Tapping a row opens a
 * ProjectFragment as a child fragment inside this fragment's root view. The child's back and
 * refresh callbacks call HideProject and LoadProjects here. Each opened project pushes a back
 * action onto the LoggedInActivity's BackActions list, and HideProject pops the last entry, so
 * opening and hiding must stay paired.
 */
namespace AndroidMobileBanking
{
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using AndroidX.Fragment.App;
    using DataAccess;
    using DeviceBanking.DTO;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class ProjectsListFragment : Fragment
    {
        #region Fields
        
        ProjectFragment projectFragment;
        ListView listView;
        ProjectsListAdapter adapter;
        #endregion

        #region Properties

        /// <summary>
        /// Called by the back button with no null check, so the owner must set it before the user
        /// can tap back.
        /// </summary>
        public Action GoBack { get; set; }
        View mainView { get; set; }
        ProgressBar progressBar { get; set; }
        TextView noProjectsTextView { get; set; }
        #endregion

        #region Lifecycle

        /// <inheritdoc/>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <inheritdoc/>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_projects_list, container, false);            
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.header);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.BackButton);
            backButton.Click += delegate
            {
                GoBack();
            };

            TextView headerTitle = view.FindViewById<TextView>(Resource.Id.HeaderTitle);
            headerTitle.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            // bool.Parse accepts only "true" or "false" (any case) and throws otherwise; when the
            // setting is false the dark arrow replaces the layout's default image.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.BackArrowDark);                
            }
            
            listView = view.FindViewById<ListView>(Resource.Id.ProjectsListView);
            listView.ItemClick += onItemSelected;

            noProjectsTextView = view.FindViewById<TextView>(Resource.Id.NoProjectsText);
            noProjectsTextView.SetTextColor(Colors.TextOnBackgroundColor);
            noProjectsTextView.Visibility = ViewStates.Gone;

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.ProjectsListProgressBar);           

            // LoadProjects is async void, so the view is returned before the projects arrive; the
            // fields above must already be assigned because it uses them.
            LoadProjects();

            return view;
        }
        #endregion

        #region Functions

        public async void LoadProjects()
        {            
            progressBar.Visibility = ViewStates.Visible;

            // The fetch runs on a thread-pool task so the UI thread is not blocked while it runs.
            List<Project> projects = await Task.Run(() => TransactionManager.GetProjects());

            // A new adapter is built on every load, so a refresh from the child fragment rebuilds
            // the whole list.
            adapter = new ProjectsListAdapter(Activity, projects);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            if (projects.Count == 0)
            {
                noProjectsTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                noProjectsTextView.Visibility = ViewStates.Gone;
            }

            progressBar.Visibility = ViewStates.Gone;
        }

        private async void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row is read by its clicked position from whichever adapter is currently set on
            // the list.
            Project project = (Project)((ProjectsListAdapter)listView.Adapter).GetRow(e.Position);
            ShowProject(project);
        }

        public void ShowProject(Project project)
        {
            // A new fragment is created on every call, and the field keeps only the latest one,
            // which is the one HideProject removes.
            projectFragment = new ProjectFragment();
            projectFragment.GoBack = delegate { HideProject(); };
            projectFragment.currentProject = project;
            projectFragment.RefreshProjects = delegate { LoadProjects(); };
            // The matching back action is added next, so a system back press on the activity can
            // also close the project.
            FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(delegate { HideProject(); });
            // mainView.Id is the root view's id, so the project is placed over the list. CommitNow
            // applies the change before the method returns.
            transaction.Add(mainView.Id, projectFragment, "projectFragment");
            transaction.CommitNow();
        }

        public void HideProject()
        {
            // Does nothing if no project has been opened yet.
            if (projectFragment != null)
            {
                // The next line removes the last back action, which should be the one ShowProject
                // added.
                FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(projectFragment);
                transaction.CommitNow();
            }
        }
        #endregion
    }
}
