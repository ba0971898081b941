// Replacement for MvvmCross 4.x's IoC (MvvmCross.Platform): the members the app calls, written
// from its callers. Singletons, lazy singletons, per-resolve factories and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        private static MvxSimpleIoCContainer Ioc => MvxSimpleIoCContainer.Instance;

        public static T Resolve<T>() where T : class => (T)Ioc.Resolve(typeof(T));
        public static object Resolve(Type type) => Ioc.Resolve(type);
        public static bool CanResolve<T>() where T : class => Ioc.CanResolve(typeof(T));

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            var ok = Ioc.TryResolve(typeof(T), out var obj);
            resolved = obj as T;
            return ok;
        }

        public static void RegisterSingleton<T>(T instance) where T : class => Ioc.RegisterSingleton(typeof(T), instance);
        public static void RegisterSingleton<T>(Func<T> factory) where T : class => Ioc.RegisterLazySingleton(typeof(T), () => factory());
        public static void RegisterSingleton(Type type, object instance) => Ioc.RegisterSingleton(type, instance);
        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Ioc.RegisterType(typeof(TInterface), () => Ioc.IocConstruct(typeof(TType)));
        public static void RegisterType<TInterface>(Func<TInterface> factory) where TInterface : class
            => Ioc.RegisterType(typeof(TInterface), () => factory());

        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Ioc.RegisterSingleton(typeof(TInterface), Ioc.IocConstruct(typeof(TType)));
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Ioc.RegisterLazySingleton(typeof(TInterface), () => Ioc.IocConstruct(typeof(TType)));

        public static T IocConstruct<T>() where T : class => (T)Ioc.IocConstruct(typeof(T));
        public static object IocConstruct(Type type) => Ioc.IocConstruct(type);

        public static void Trace(string format, params object[] args) => Trace(MvxTraceLevel.Diagnostic, format, args);

        public static void Trace(MvxTraceLevel level, string format, params object[] args)
        {
            if (Ioc.TryResolve(typeof(IMvxTrace), out var trace))
                ((IMvxTrace)trace).Trace(level, "mvx", format, args);
            else
                System.Diagnostics.Debug.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }
    }
}

namespace MvvmCross.Platform.IoC
{
    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>The container behind <see cref="Mvx"/>; Initialize starts a fresh one.</summary>
    public class MvxSimpleIoCContainer
    {
        /// <summary>
        /// The container is held in this field rather than as an MvxSingleton, so
        /// MvxSingleton.ClearAllSingletons leaves it and all its registrations in place, unlike
        /// MvvmCross, where the container is itself one of those singletons and is cleared with
        /// them.
        /// </summary>
        private static MvxSimpleIoCContainer _instance;

        public static MvxSimpleIoCContainer Instance => _instance ?? Initialize();

        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        /// <summary>
        /// Each call starts an empty container and drops every registration made before it, unlike
        /// MvvmCross, where Initialize hands back the container that already exists.
        /// </summary>
        public static MvxSimpleIoCContainer Initialize()
        {
            _instance = new MvxSimpleIoCContainer();
            return _instance;
        }

        public void RegisterSingleton(Type type, object instance)
        {
            lock (_lock) _resolvers[type] = () => instance;
        }

        public void RegisterLazySingleton(Type type, Func<object> factory)
        {
            var lazy = new MvxLazy(factory);
            lock (_lock) _resolvers[type] = lazy.Value;
        }

        public void RegisterType(Type type, Func<object> factory)
        {
            lock (_lock) _resolvers[type] = factory;
        }

        public bool CanResolve(Type type)
        {
            lock (_lock) return _resolvers.ContainsKey(type);
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock) _resolvers.TryGetValue(type, out resolver);
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public object Resolve(Type type)
        {
            if (TryResolve(type, out var resolved))
                return resolved;
            throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
        }

        /// <summary>Builds the type through its greediest public constructor whose parameters all resolve.</summary>
        public object IocConstruct(Type type)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => p.HasDefaultValue || CanResolve(p.ParameterType)))
                {
                    var args = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                    try
                    {
                        return constructor.Invoke(args);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            throw new MvxIoCResolveException("Failed to construct " + type.FullName + ": no public constructor whose parameters all resolve");
        }
    }

    /// <summary>Builds once on first use; a failed build is tried again on the next use.</summary>
    internal class MvxLazy
    {
        private readonly Func<object> _factory;
        private object _value;
        private bool _built;

        public MvxLazy(Func<object> factory) => _factory = factory;

        public object Value()
        {
            lock (this)
            {
                if (!_built)
                {
                    _value = _factory();
                    _built = true;
                }
                return _value;
            }
        }
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                                              && t.GetConstructors().Length > 0);

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        /// <summary>One instance per implementation, built on first resolve and shared by all its interfaces.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var implementation = pair.ImplementationType;
                var lazy = new MvxLazy(() => Mvx.IocConstruct(implementation));
                foreach (var serviceType in pair.ServiceTypes)
                    MvxSimpleIoCContainer.Instance.RegisterType(serviceType, lazy.Value);
            }
        }
    }
}

namespace MvvmCross.Platform.Platform
{
    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }
}
