// Replacement for MvvmCross 4.x's MvvmCross.Platform.Core, .Converters and .Plugins: the members
// the app calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MvvmCross.Platform.Core
{
    public abstract class MvxSingleton
    {
        private static readonly List<MvxSingleton> Singletons = new List<MvxSingleton>();

        protected MvxSingleton()
        {
            lock (Singletons) Singletons.Add(this);
        }

        protected abstract void ClearInstance();

        /// <summary>Forgets every singleton instance, so a new setup can start from nothing.</summary>
        public static void ClearAllSingletons()
        {
            lock (Singletons)
            {
                foreach (var singleton in Singletons)
                    singleton.ClearInstance();
                Singletons.Clear();
            }
        }
    }

    /// <summary>The latest instance created of a subclass is the Instance for its interface.</summary>
    public abstract class MvxSingleton<TInterface> : MvxSingleton where TInterface : class
    {
        public static TInterface Instance { get; private set; }

        protected MvxSingleton()
        {
            Instance = this as TInterface;
        }

        protected override void ClearInstance()
        {
            if (ReferenceEquals(Instance, this))
                Instance = null;
        }
    }

    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }

    /// <summary>Runs each action at once on the calling thread; a platform overrides it.</summary>
    public class MvxMainThreadDispatcher : MvxSingleton<IMvxMainThreadDispatcher>, IMvxMainThreadDispatcher
    {
        public virtual bool RequestMainThreadAction(Action action)
        {
            action();
            return true;
        }
    }

    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);

        protected virtual object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }
}

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    /// <summary>A setup runs each of these in its assembly; the action loads the named plugin.</summary>
    public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader, new()
    {
        public virtual void Run() => new TLoader().EnsureLoaded();
    }
}

namespace MvvmCross.Plugins.File
{
    /// <summary>The File plugin's loader, named by the app's bootstrap; no code resolves the file store, so it registers nothing.</summary>
    public class PluginLoader : MvvmCross.Platform.Plugins.IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded() { }
    }
}

namespace MvvmCross.Plugins.Visibility
{
    /// <summary>The Visibility plugin's loader, named by the app's bootstrap; its converters belong to the Android binding.</summary>
    public class PluginLoader : MvvmCross.Platform.Plugins.IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded() { }
    }
}
