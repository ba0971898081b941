// Replacement for MvvmCross 4.x's MvvmCross.Core.ViewModels and MvvmCross.Core.Views: view-model
// bases, navigation requests, commands, the view-model loader and the application object, written
// from the app's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Core.ViewModels
{
    /// <summary>
    /// Navigation here turns a view-model type and string parameters into an MvxViewModelRequest
    /// and hands it to the IMvxViewDispatcher resolved from IoC; closing is sent to the same
    /// dispatcher as a close presentation hint. MvxDefaultViewModelLoader builds the requested view
    /// model through IoC, converts the request's strings with MvxValueParser into the arguments of
    /// its public Init with the most parameters, then calls Start. Property change events are
    /// raised through the registered main-thread dispatcher, or directly when none is registered.
    /// </summary>
    public interface IMvxViewModel
    {
        void Start();
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle() : this(new Dictionary<string, string>()) { }

        public MvxBundle(IDictionary<string, string> data)
        {
            Data = data ?? new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }
    }

    public enum MvxRequestedByType
    {
        Unknown,
        Bookmark,
        UserAction,
        Other
    }

    public class MvxRequestedBy
    {
        public static readonly MvxRequestedBy Unknown = new MvxRequestedBy(MvxRequestedByType.Unknown);
        public static readonly MvxRequestedBy UserAction = new MvxRequestedBy(MvxRequestedByType.UserAction);

        public MvxRequestedBy(MvxRequestedByType type, string additionalInfo = null)
        {
            Type = type;
            AdditionalInfo = additionalInfo;
        }

        public MvxRequestedByType Type { get; }
        public string AdditionalInfo { get; }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterBundle?.Data ?? new Dictionary<string, string>();
            PresentationValues = presentationBundle?.Data ?? new Dictionary<string, string>();
            RequestedBy = requestedBy ?? MvxRequestedBy.Unknown;
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }
        public MvxRequestedBy RequestedBy { get; set; }
    }

    public class MvxViewModelRequest<TViewModel> : MvxViewModelRequest where TViewModel : IMvxViewModel
    {
        public MvxViewModelRequest(IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
            : base(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy) { }
    }

    /// <summary>Asks the view dispatcher to change what is shown, without a new view model.</summary>
    public class MvxPresentationHint { }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }

    /// <summary>Raises PropertyChanged on the main thread dispatcher when there is one.</summary>
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        protected void RaisePropertyChanged(string propertyName)
            => RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));

        public virtual void RaiseAllPropertiesChanged()
            => RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));

        protected virtual void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            var dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance;
            if (dispatcher == null)
                PropertyChanged?.Invoke(this, args);
            else
                dispatcher.RequestMainThreadAction(() => PropertyChanged?.Invoke(this, args));
        }
    }

    /// <summary>Navigation: each Show and Close goes to the IMvxViewDispatcher in IoC.</summary>
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where TViewModel : IMvxViewModel
            => ShowViewModel(typeof(TViewModel), new MvxBundle(ToSimplePropertyDictionary(parameterValuesObject)), presentationBundle, requestedBy);

        protected bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            where TViewModel : IMvxViewModel
            => ShowViewModel(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy);

        protected bool ShowViewModel(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
            => Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(
                new MvxViewModelRequest(viewModelType, parameterBundle, presentationBundle, requestedBy ?? MvxRequestedBy.UserAction));

        protected bool ChangePresentation(MvxPresentationHint hint)
            => Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(hint);

        protected bool Close(IMvxViewModel viewModel)
            => ChangePresentation(new MvxClosePresentationHint(viewModel));

        /// <summary>A dictionary is taken as it is; any other object gives one value per public property.</summary>
        private static IDictionary<string, string> ToSimplePropertyDictionary(object values)
        {
            if (values == null)
                return new Dictionary<string, string>();
            if (values is IDictionary<string, string> dictionary)
                return new Dictionary<string, string>(dictionary);
            return values.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => Convert.ToString(p.GetValue(values), CultureInfo.InvariantCulture));
        }
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public MvxRequestedBy RequestedBy { get; set; }

        public virtual void Start() { }
    }

    public class MvxCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Nothing in this stub raises CanExecuteChanged, unlike MvvmCross, whose
        /// RaiseCanExecuteChanged raises it, so a bound control does not re-query CanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
    }

    public class MvxCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// As in the untyped command, this stub never raises CanExecuteChanged, unlike MvvmCross,
        /// whose RaiseCanExecuteChanged raises it.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(ToT(parameter));

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(ToT(parameter));
        }

        private static T ToT(object parameter)
            => parameter == null ? default(T) : parameter is T value ? value : (T)MvxValueParser.Parse(parameter.ToString(), typeof(T));
    }

    /// <summary>Turns the text of a navigation value into the type an Init parameter wants.</summary>
    public static class MvxValueParser
    {
        public static object Parse(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
                return string.IsNullOrEmpty(text) ? null : Parse(text, underlying);
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(Guid))
                return Guid.Parse(text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    /// <summary>
    /// Builds the view model through IoC, calls its public Init with the most parameters, each
    /// taken by name from the request's parameter values (a missing or unreadable one takes the
    /// parameter's default), then calls Start.
    /// </summary>
    public class MvxDefaultViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// savedState is ignored in this stub, unlike MvvmCross, which hands it to the view model's
        /// ReloadState before Start.
        /// </summary>
        public virtual IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            if (viewModel is MvxViewModel mvxViewModel)
                mvxViewModel.RequestedBy = request.RequestedBy;
            CallInit(viewModel, request.ParameterValues ?? new Dictionary<string, string>());
            viewModel.Start();
            return viewModel;
        }

        protected virtual void CallInit(IMvxViewModel viewModel, IDictionary<string, string> values)
        {
            var init = viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Init" && !m.IsAbstract && !m.IsGenericMethodDefinition)
                .OrderByDescending(m => m.GetParameters().Length)
                .FirstOrDefault();
            if (init == null)
                return;
            var args = init.GetParameters().Select(p => ArgumentFor(p, values)).ToArray();
            try
            {
                init.Invoke(viewModel, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static object ArgumentFor(ParameterInfo parameter, IDictionary<string, string> values)
        {
            var fallback = parameter.HasDefaultValue ? parameter.DefaultValue
                : parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
            if (!values.TryGetValue(parameter.Name, out var text))
                return fallback;
            try
            {
                return MvxValueParser.Parse(text, parameter.ParameterType);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                Mvx.Trace("Init parameter {0} could not read '{1}'", parameter.Name, text);
                return fallback;
            }
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        protected IEnumerable<Type> CreatableTypes() => CreatableTypes(GetType().Assembly);

        protected IEnumerable<Type> CreatableTypes(Assembly assembly) => assembly.CreatableTypes();

        protected void RegisterAppStart(IMvxAppStart appStart) => Mvx.RegisterSingleton<IMvxAppStart>(appStart);
    }
}

namespace MvvmCross.Core.Views
{
    using MvvmCross.Core.ViewModels;

    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }
}
