using System;
using System.Linq;
using Android.Content;
using Android.Support.V4.App;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.ViewModels;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Shows activities as MvvmCross does, and the view models that IFragmentTypeLookup maps to a
    /// fragment inside the registered host activity (the tabbed home), in its content frame. A
    /// request carrying the clear-stack presentation value starts its activity as a new task, or
    /// shows its fragment on top of the tab's root.
    /// </summary>
    public class CustomDroidPresenter : MvxAndroidViewPresenter
    {
        private readonly IFragmentTypeLookup _fragmentTypeLookup;

        public CustomDroidPresenter(IFragmentTypeLookup fragmentTypeLookup)
        {
            _fragmentTypeLookup = fragmentTypeLookup;
        }

        public FragmentManager FragmentManager { get; private set; }

        public bool HasBackStack => FragmentManager != null && FragmentManager.BackStackEntryCount > 0;

        private FragmentActivity HostActivity => FragmentManager?.Fragments.FirstOrDefault(f => f != null)?.Activity;

        public void RegisterFragmentManager(FragmentManager fragmentManager, MvxFragment initialFragment)
        {
            FragmentManager = fragmentManager;
            ShowFragment(initialFragment, false);
        }

        public override void Show(MvxViewModelRequest request)
        {
            var clearStack = request.PresentationValues != null && request.PresentationValues.ContainsKey(PresentationBundleFlagKeys.ClearStack);
            Type fragmentType;
            var host = HostActivity;
            if (host != null && !host.IsDestroyed && _fragmentTypeLookup.TryGetFragmentType(request.ViewModelType, out fragmentType))
            {
                var fragment = (MvxFragment)Activator.CreateInstance(fragmentType);
                fragment.ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
                if (clearStack)
                    PopAllBackStack();
                ShowFragment(fragment, true);
                return;
            }

            var intent = CreateIntentForRequest(request);
            if (clearStack)
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            Show(intent);
        }

        public void ShowFragment(MvxFragment fragment, bool addToBackStack)
        {
            var transaction = FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment);
            if (addToBackStack)
                transaction.AddToBackStack(fragment.GetType().Name);
            transaction.Commit();
        }

        public void PopAllBackStack()
        {
            if (HasBackStack)
                FragmentManager.PopBackStackImmediate(null, FragmentManager.PopBackStackInclusive);
        }

        /// <summary>A fragment's view model closes by popping it off the back stack.</summary>
        public override void Close(IMvxViewModel viewModel)
        {
            var shown = FragmentManager?.Fragments.OfType<MvxFragment>().LastOrDefault();
            if (shown != null && ReferenceEquals(shown.ViewModel, viewModel) && HasBackStack)
            {
                FragmentManager.PopBackStackImmediate();
                return;
            }
            base.Close(viewModel);
        }
    }
}
