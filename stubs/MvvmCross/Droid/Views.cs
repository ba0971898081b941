// Replacement of MvvmCross's Android part (stand-in, see README): the activity and fragment bases.
// An activity's ViewModel is loaded, after base.OnCreate, from the request its Intent carries (or,
// started without one, from a plain request for XViewModel) through IMvxViewModelLoader; its
// SetContentView(layout) is a binding inflate. The splash activity runs the app's Setup once, then
// the registered IMvxAppStart.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;

namespace MvvmCross.Droid.Views
{
    /// <summary>What the activity bases share: binding context, ViewModel loading, the top activity.</summary>
    internal static class MvxActivityHelper
    {
        public static Activity CurrentTopActivity { get; private set; }

        public static IMvxAndroidBindingContext CreateBindingContext(Activity activity)
        {
            return new MvxAndroidBindingContext(activity, new MvxActivityInflaterHolder(activity));
        }

        public static void OnCreate(Activity activity, IMvxBindingContextOwner owner)
        {
            CurrentTopActivity = activity;
            if (owner.BindingContext.DataContext != null) return;
            var request = MvxAndroidViewPresenter.RequestFrom(activity.Intent)
                ?? MvxAndroidViewPresenter.DefaultRequestFor(activity.GetType());
            if (request == null) return;
            var viewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            owner.BindingContext.DataContext = viewModel;
        }

        public static void OnResume(Activity activity)
        {
            CurrentTopActivity = activity;
        }

        public static void OnDestroy(Activity activity, IMvxBindingContextOwner owner)
        {
            owner.BindingContext.ClearAllBindings();
            if (ReferenceEquals(CurrentTopActivity, activity)) CurrentTopActivity = null;
        }
    }

    internal class MvxActivityInflaterHolder : IMvxLayoutInflaterHolder
    {
        private readonly Activity _activity;
        public MvxActivityInflaterHolder(Activity activity) { _activity = activity; }
        public LayoutInflater LayoutInflater => _activity.LayoutInflater;
    }

    public class MvxActivity : Activity, IMvxBindingContextOwner
    {
        protected MvxActivity()
        {
            BindingContext = MvxActivityHelper.CreateBindingContext(this);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get { return BindingContext; }
            set { BindingContext = (IMvxAndroidBindingContext)value; }
        }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; OnViewModelSet(); }
        }

        protected virtual void OnViewModelSet()
        {
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingContext.BindingInflate(resourceId, viewGroup);
        }

        public override void SetContentView(int layoutResId)
        {
            SetContentView(BindingInflate(layoutResId, null));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxActivityHelper.OnCreate(this, this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxActivityHelper.OnResume(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxActivityHelper.OnDestroy(this, this);
        }
    }

    /// <summary>
    /// The launcher activity: shows its layout, runs the app's Setup (the class named Setup in the
    /// activity's assembly, built with the application context) once per process, then starts the app
    /// through the registered IMvxAppStart.
    /// </summary>
    public class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int _resourceId;
        private bool _started;

        protected MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(_resourceId);
            // Setup runs completely on the UI thread before OnCreate returns; MvvmCross's splash
            // screen runs the later part of initialization off the UI thread.
            MvxAndroidSetupSingleton.EnsureInitialized(ApplicationContext, GetType().Assembly);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_started) return;
            _started = true;
            // The app starts on the first OnResume here; MvvmCross starts it when its splash
            // initialization reports completion.
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    using MvvmCross.Droid.Views;

    public class MvxAppCompatActivity : Android.Support.V7.App.AppCompatActivity, IMvxBindingContextOwner
    {
        protected MvxAppCompatActivity()
        {
            BindingContext = MvxActivityHelper.CreateBindingContext(this);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get { return BindingContext; }
            set { BindingContext = (IMvxAndroidBindingContext)value; }
        }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; OnViewModelSet(); }
        }

        protected virtual void OnViewModelSet()
        {
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingContext.BindingInflate(resourceId, viewGroup);
        }

        public override void SetContentView(int layoutResId)
        {
            SetContentView(BindingInflate(layoutResId, null));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxActivityHelper.OnCreate(this, this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxActivityHelper.OnResume(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxActivityHelper.OnDestroy(this, this);
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    /// <summary>A fragment whose bindings inflate with its activity's LayoutInflater.</summary>
    public class MvxFragment : Android.Support.V4.App.Fragment, IMvxBindingContextOwner
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentInflaterHolder(this));
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get { return BindingContext; }
            set { BindingContext = (IMvxAndroidBindingContext)value; }
        }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; OnViewModelSet(); }
        }

        protected virtual void OnViewModelSet()
        {
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingContext.BindingInflate(resourceId, viewGroup);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }
    }

    internal class MvxFragmentInflaterHolder : IMvxLayoutInflaterHolder
    {
        private readonly Android.Support.V4.App.Fragment _fragment;
        public MvxFragmentInflaterHolder(Android.Support.V4.App.Fragment fragment) { _fragment = fragment; }
        public LayoutInflater LayoutInflater => _fragment.Activity.LayoutInflater;
    }

    public static class MvxFragmentExtensions
    {
        public static void EnsureBindingContextIsSet(this MvxFragment fragment, Bundle savedInstanceState)
        {
            if (fragment.BindingContext == null)
                fragment.BindingContext = new MvxAndroidBindingContext(null, new MvxFragmentInflaterHolder(fragment));
        }
    }
}

namespace MvvmCross.Droid.Views.Attributes
{
    // The namespace is imported by IFragmentTypeLookup.cs; nothing in it is called.
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Droid.Shared.Attributes
{
    // The namespace is imported by LoginView.cs and CrowdfundingView.cs; nothing in it is called.
    internal static class NamespaceMarker { }
}
