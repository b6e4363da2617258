/*
 * Shows the fragment_currency layout as a fragment with no behaviour of its own beyond the base
 * class.
 */
using AndroidX.Fragment.App;
using Android.Views;
using Android.OS;
using Android.Widget;

namespace AndroidMobileBanking
{
    public class CurrencyFragment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // attachToRoot is false because the fragment host adds the returned view to the
            // container itself.
            View view = inflater.Inflate(Resource.Layout.fragment_currency, container, false);
            return view;
        }
    }
}
