// Replacement of MvvmCross's Android part (stand-in, see README): the Android setup, its debug
// trace, the view dispatcher and the view presenter. The presenter finds the activity XView for
// XViewModel among the app's activity types and starts it with an Intent whose extra names the
// request; the activity then loads its ViewModel from that request (see Views.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; }

        protected override IMvxTrace CreateDebugTrace()
        {
            return new MvxDebugTrace();
        }

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new MvxAndroidViewPresenter();
        }

        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            var presenter = CreateViewPresenter();
            if (presenter is IMvxAndroidViewModelRequestTranslator translator)
                Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(translator);
            return new MvxAndroidViewDispatcher(presenter);
        }
    }

    /// <summary>Runs the app's Setup once per process.</summary>
    public static class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static MvxAndroidSetup _setup;

        /// <summary>Builds the class named Setup in the given assembly with the application context and initializes it.</summary>
        public static void EnsureInitialized(Context applicationContext, Assembly assembly)
        {
            lock (Lock)
            {
                if (_setup != null) return;
                var type = assembly.GetTypes().FirstOrDefault(t => t.Name == "Setup" && typeof(MvxAndroidSetup).IsAssignableFrom(t))
                    ?? throw new InvalidOperationException("no Setup class in " + assembly.GetName().Name);
                var setup = (MvxAndroidSetup)Activator.CreateInstance(type, applicationContext);
                setup.Initialize();
                _setup = setup;
            }
        }
    }

    public class MvxDebugTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            var text = args == null || args.Length == 0 ? message : string.Format(message, args);
            System.Diagnostics.Debug.WriteLine(tag + ": " + level + ": " + text);
        }
    }
}

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidViewPresenter
    {
        void Show(MvxViewModelRequest request);
        void ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>The Intent that starts a request's view, for an activity started for a result.</summary>
    public interface IMvxAndroidViewModelRequestTranslator
    {
        Intent GetIntentFor(MvxViewModelRequest request);
    }

    /// <summary>Hands view model requests to the presenter on the main thread (the top activity's UI thread).</summary>
    public class MvxAndroidViewDispatcher : MvxMainThreadDispatcher, IMvxViewDispatcher
    {
        private readonly IMvxAndroidViewPresenter _presenter;

        public MvxAndroidViewDispatcher(IMvxAndroidViewPresenter presenter)
        {
            _presenter = presenter;
        }

        public override bool RequestMainThreadAction(Action action)
        {
            var activity = MvxActivityHelper.CurrentTopActivity;
            if (activity == null) action();
            else activity.RunOnUiThread(action);
            return true;
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            return RequestMainThreadAction(() => _presenter.Show(request));
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            return RequestMainThreadAction(() => _presenter.ChangePresentation(hint));
        }
    }

    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter, IMvxAndroidViewModelRequestTranslator
    {
        public const string ExtrasKey = "MvxLaunchData";

        private static readonly Dictionary<string, MvxViewModelRequest> Requests = new Dictionary<string, MvxViewModelRequest>();
        private static int _lastRequestKey;
        private static Dictionary<string, Type> _viewTypes;

        /// <summary>The activity on top, which starts the next one and is finished by a close.</summary>
        protected Activity Activity => MvxActivityHelper.CurrentTopActivity;

        public virtual void Show(MvxViewModelRequest request)
        {
            Show(CreateIntentForRequest(request));
        }

        protected void Show(Intent intent)
        {
            var activity = Activity;
            if (activity != null) activity.StartActivity(intent);
            else Application.Context.StartActivity(intent.AddFlags(ActivityFlags.NewTask));
        }

        public virtual void ChangePresentation(MvxPresentationHint hint)
        {
            if (hint is MvxClosePresentationHint close)
                Close(close.ViewModelToClose);
        }

        /// <summary>Finishes the top activity when it shows the view model, as MvvmCross does.</summary>
        public virtual void Close(IMvxViewModel viewModel)
        {
            var activity = Activity;
            var shown = (activity as MvvmCross.Binding.BindingContext.IMvxBindingContextOwner)?.BindingContext.DataContext;
            if (activity != null && ReferenceEquals(shown, viewModel)) activity.Finish();
        }

        /// <summary>An Intent for the request's view, with the request kept under a key in its extras.</summary>
        public virtual Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            var viewType = ViewTypeFor(request.ViewModelType)
                ?? throw new KeyNotFoundException("no view found for " + request.ViewModelType.Name);
            string key;
            lock (Requests)
            {
                key = (++_lastRequestKey).ToString();
                Requests[key] = request;
            }
            var intent = new Intent(Activity ?? Application.Context, viewType);
            intent.PutExtra(ExtrasKey, key);
            return intent;
        }

        public Intent GetIntentFor(MvxViewModelRequest request) => CreateIntentForRequest(request);

        /// <summary>The request an Intent made by CreateIntentForRequest carries, or null.</summary>
        public static MvxViewModelRequest RequestFrom(Intent intent)
        {
            var key = intent?.GetStringExtra(ExtrasKey);
            if (key == null) return null;
            lock (Requests)
                return Requests.TryGetValue(key, out var request) ? request : null;
        }

        /// <summary>For an activity started without a request: XView loads a plain XViewModel.</summary>
        public static MvxViewModelRequest DefaultRequestFor(Type viewType)
        {
            if (!viewType.Name.EndsWith("View", StringComparison.Ordinal)) return null;
            var name = viewType.Name + "Model";
            var viewModelType = AppTypes().FirstOrDefault(t => t.Name == name && typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract);
            return viewModelType == null ? null : new MvxViewModelRequest(viewModelType, null, null, MvxRequestedBy.Unknown);
        }

        /// <summary>The activity type named as the view model, "ViewModel" ending turned to "View".</summary>
        public static Type ViewTypeFor(Type viewModelType)
        {
            if (_viewTypes == null)
            {
                var views = new Dictionary<string, Type>();
                foreach (var type in AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract))
                    views[type.Name] = type;
                _viewTypes = views;
            }
            var name = viewModelType.Name;
            if (name.EndsWith("Model", StringComparison.Ordinal)) name = name.Substring(0, name.Length - "Model".Length);
            return _viewTypes.TryGetValue(name, out var viewType) ? viewType : null;
        }

        private static IEnumerable<Type> AppTypes()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types) yield return type;
            }
        }
    }
}

namespace MvvmCross.Platform.WeakSubscription
{
    // The namespace is imported by Setup.cs; nothing in it is called.
    internal static class NamespaceMarker { }
}
