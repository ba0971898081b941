/*
 * A fragment that inflates its bound layout and adds the toolbar, passing no menu resource and no
 * click handler. What it lists comes from the layout's bindings alone.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The donations of a feed card, listed.
    /// </summary>
    public class DonationsForActivityView : BaseFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.donations_for_activity_page, null);
            AddToolbar(view, Resource.Id.toolbar, 0, null);
            return view;
        }
    }
}
