// Replacement for MvvmCross 4.x's setup base (MvvmCross.Core.Platform): the start-up order that a
// platform setup overrides, written from the app's Setup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.Platform
{
    public abstract class MvxSetup
    {
        /// <summary>
        /// IoC, first chance, plugins, the app (created and initialized), the view-model loader,
        /// the view dispatcher, last chance.
        /// </summary>
        public virtual void Initialize()
        {
            InitializeIoC();
            InitializeFirstChance();
            InitializeDebugServices();
            InitializePlugins();
            InitializeApp();
            InitializeViewModelFramework();
            InitializeViewDispatcher();
            InitializeLastChance();
        }

        /// <summary>Starts a fresh container and forgets the singletons of any earlier setup.</summary>
        protected virtual void InitializeIoC()
        {
            MvxSingleton.ClearAllSingletons();
            MvxSimpleIoCContainer.Initialize();
        }

        protected virtual void InitializeFirstChance() { }

        protected virtual void InitializeDebugServices()
        {
            var trace = CreateDebugTrace();
            if (trace != null)
                Mvx.RegisterSingleton<IMvxTrace>(trace);
        }

        protected virtual IMvxTrace CreateDebugTrace() => null;

        /// <summary>Runs the bootstrap actions of the setup's assembly; the messenger is always loaded.</summary>
        protected virtual void InitializePlugins()
        {
            foreach (var type in CreatableTypes(GetType().Assembly).Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t)))
                ((IMvxBootstrapAction)Activator.CreateInstance(type)).Run();
            new MvvmCross.Plugins.Messenger.PluginLoader().EnsureLoaded();
        }

        protected virtual void InitializeApp()
        {
            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeViewModelFramework()
            => Mvx.RegisterSingleton<IMvxViewModelLoader>(CreateViewModelLoader());

        protected virtual IMvxViewModelLoader CreateViewModelLoader() => new MvxDefaultViewModelLoader();

        protected virtual void InitializeViewDispatcher()
        {
            var dispatcher = CreateViewDispatcher();
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
        }

        /// <summary>The platform's dispatcher; deriving it from MvxMainThreadDispatcher makes it the main-thread singleton.</summary>
        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        protected virtual void InitializeLastChance() { }

        protected virtual IEnumerable<Type> CreatableTypes(Assembly assembly) => assembly.CreatableTypes();
    }
}
