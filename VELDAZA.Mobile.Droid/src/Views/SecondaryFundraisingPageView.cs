using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// A fundraising page's story, event and team, with a link to its charity.
    /// </summary>
    public class SecondaryFundraisingPageView : BaseFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.secondary_fundraising_page, null);
            AddToolbar(view, Resource.Id.toolbar, 0, null);
            return view;
        }
    }
}
