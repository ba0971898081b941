// Replacement of MvvmCross's Android part (stand-in, see README): the data binding the Droid code
// calls. A binding ties a target property (or a command event such as Click) to a dotted source
// path on the binding context's DataContext, follows the source's PropertyChanged, converts through
// a named or given value converter, and writes back for two-way targets.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Droid.ResourceHelpers;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding
{
    /// <summary>
    /// Fluent calls and the MvxBind parser fill an MvxBindingDescription, and Apply wraps it in an
    /// MvxBinding and registers it with a binding context, which hands it the current DataContext
    /// at once. Each later DataContext change re-sources every registered binding. ClearAllBindings
    /// disposes them, which detaches their PropertyChanged and target event handlers. The owner's
    /// BindingContext must be set before Apply, since Apply reads it at that moment. Unlike
    /// MvvmCross, this enum has no OneWayToSource mode.
    /// </summary>
    public enum MvxBindingMode { Default, OneWay, TwoWay, OneTime }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    // The namespace is imported by Setup.cs; nothing in it is called.
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;
        void RegisterBinding(object target, MvxBinding binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                if (ReferenceEquals(_dataContext, value)) return;
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.SetSource(value);
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The target argument is ignored here and every binding goes into one list, unlike
        /// MvvmCross, which keeps bindings per target so that those of one view can be cleared.
        /// </summary>
        public void RegisterBinding(object target, MvxBinding binding)
        {
            _bindings.Add(binding);
            binding.SetSource(_dataContext);
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
                binding.Dispose();
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
        }

        public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this IMvxBindingContextOwner owner, TTarget target)
            where TTarget : class
        {
            return new MvxFluentBindingDescription<TTarget>(owner, target);
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource>
        where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<MvxBindingDescription> _descriptions = new List<MvxBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChild, TSource> Bind<TChild>(TChild target)
            where TChild : class
        {
            var description = new MvxFluentBindingDescription<TChild, TSource>(_owner, target);
            _descriptions.Add(description.Description);
            return description;
        }

        public MvxFluentBindingDescription<TOwner, TSource> Bind()
        {
            return Bind(_owner);
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
                description.Apply(_owner.BindingContext);
            _descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget>
        where TTarget : class
    {
        private readonly IMvxBindingContextOwner _owner;
        internal readonly MvxBindingDescription Description;

        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            _owner = owner;
            Description = new MvxBindingDescription { Target = target };
        }

        public MvxFluentBindingDescription<TTarget> For(string targetPropertyName) { Description.TargetName = targetPropertyName; return this; }
        public MvxFluentBindingDescription<TTarget> To(string sourcePath) { Description.SourcePath = sourcePath; return this; }
        public MvxFluentBindingDescription<TTarget> WithConversion(string converterName, object converterParameter = null) { Description.SetConverter(converterName, converterParameter); return this; }
        public MvxFluentBindingDescription<TTarget> WithConversion(IMvxValueConverter converter, object converterParameter = null) { Description.SetConverter(converter, converterParameter); return this; }
        public MvxFluentBindingDescription<TTarget> OneWay() { Description.Mode = MvxBindingMode.OneWay; return this; }
        public MvxFluentBindingDescription<TTarget> TwoWay() { Description.Mode = MvxBindingMode.TwoWay; return this; }

        public void Apply()
        {
            Description.Apply(_owner.BindingContext);
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
        where TTarget : class
    {
        internal readonly MvxBindingDescription Description;

        /// <summary>
        /// This stub ignores the owner argument, and the class has no Apply of its own, so its
        /// description takes effect only through the set's Apply. MvvmCross's class keeps the owner
        /// and can apply a binding by itself.
        /// </summary>
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            Description = new MvxBindingDescription { Target = target };
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName) { Description.TargetName = targetPropertyName; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty) { Description.TargetName = MvxBindingDescription.PathOf(targetProperty); return this; }
        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath) { Description.SourcePath = sourcePath; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) { Description.SourcePath = MvxBindingDescription.PathOf(sourceProperty); return this; }
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null) { Description.SetConverter(converterName, converterParameter); return this; }
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null) { Description.SetConverter(converter, converterParameter); return this; }
        public MvxFluentBindingDescription<TTarget, TSource> OneWay() { Description.Mode = MvxBindingMode.OneWay; return this; }
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() { Description.Mode = MvxBindingMode.TwoWay; return this; }
    }

    /// <summary>What one binding joins: the target and its property, the source path, the converter, the mode.</summary>
    public class MvxBindingDescription
    {
        public object Target;
        public string TargetName;
        public string SourcePath;
        public IMvxValueConverter Converter;
        public object ConverterParameter;
        public MvxBindingMode Mode;

        public void SetConverter(string converterName, object parameter)
        {
            Converter = MvxValueConverterRegistry.Find(converterName);
            // An unknown converter name throws here, unlike MvvmCross, which traces a warning and
            // binds without a converter.
            if (Converter == null) throw new ArgumentException("no value converter named " + converterName);
            ConverterParameter = parameter;
        }

        public void SetConverter(IMvxValueConverter converter, object parameter)
        {
            Converter = converter;
            ConverterParameter = parameter;
        }

        public void Apply(IMvxBindingContext context)
        {
            context.RegisterBinding(Target, new MvxBinding(this));
        }

        /// <summary>"v => v.A.B" gives "A.B"; "vm => vm" gives "".</summary>
        public static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var node = expression.Body;
            while (true)
            {
                if (node is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                    node = unary.Operand;
                else if (node is MemberExpression member)
                {
                    names.Insert(0, member.Member.Name);
                    node = member.Expression;
                }
                else break;
            }
            return string.Join(".", names);
        }
    }

    /// <summary>
    /// One live binding. Source side: each step of the path is watched through PropertyChanged, so a
    /// change anywhere along it updates the target. Target side: a property is set; an event whose
    /// property does not exist (Click) runs the bound ICommand; two-way targets write back when their
    /// "&lt;Property&gt;Changed"/"&lt;Property&gt;Change" event fires.
    /// </summary>
    public class MvxBinding : IDisposable
    {
        private readonly MvxBindingDescription _d;
        private readonly string[] _path;
        private readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> _watched = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private readonly PropertyInfo _targetProperty;
        private readonly EventInfo _targetEvent;
        private readonly EventInfo _changeEvent;
        private Delegate _eventHandler;
        private Delegate _changeHandler;
        private object _source;
        private object _leafOwner;
        private ICommand _command;
        private bool _updatingTarget;

        public MvxBinding(MvxBindingDescription description)
        {
            _d = description;
            _path = string.IsNullOrEmpty(description.SourcePath) || description.SourcePath == "."
                ? new string[0]
                : description.SourcePath.Split('.');
            var targetType = description.Target.GetType();
            _targetProperty = FindProperty(targetType, description.TargetName);
            if (_targetProperty == null)
            {
                _targetEvent = targetType.GetEvent(description.TargetName);
                if (_targetEvent == null)
                    throw new ArgumentException("no property or event " + description.TargetName + " on " + targetType.Name);
                _eventHandler = Delegate.CreateDelegate(_targetEvent.EventHandlerType, this, Handler(nameof(OnTargetEvent)));
                _targetEvent.AddEventHandler(description.Target, _eventHandler);
                return;
            }
            if (description.Mode == MvxBindingMode.TwoWay
                || (description.Mode == MvxBindingMode.Default && MvxBindingDefaults.IsTwoWayByDefault(description.Target, description.TargetName)))
            {
                _changeEvent = targetType.GetEvent(description.TargetName + "Changed") ?? targetType.GetEvent(description.TargetName + "Change");
                if (_changeEvent != null)
                {
                    _changeHandler = Delegate.CreateDelegate(_changeEvent.EventHandlerType, this, Handler(nameof(OnTargetChanged)));
                    _changeEvent.AddEventHandler(description.Target, _changeHandler);
                }
            }
        }

        private static MethodInfo Handler(string name)
        {
            return typeof(MvxBinding).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            // the most derived declaration wins, so a property hidden with "new" is not ambiguous
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }

        public void SetSource(object source)
        {
            _source = source;
            if (_d.Mode == MvxBindingMode.OneTime) { UpdateTarget(); return; }
            Rewatch();
        }

        private void Rewatch()
        {
            // The stand-in runs main-thread work on the calling thread, so changes raised on two
            // threads at once take turns here, as they would on the one UI thread.
            lock (_watched)
            {
                Unwatch();
                var current = _source;
                for (var i = 0; i < _path.Length && current != null; i++)
                {
                    if (current is INotifyPropertyChanged notifier)
                    {
                        var name = _path[i];
                        PropertyChangedEventHandler handler = (s, e) =>
                        {
                            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != name) return;
                            var dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance;
                            if (dispatcher == null) Rewatch();
                            else dispatcher.RequestMainThreadAction(Rewatch);
                        };
                        notifier.PropertyChanged += handler;
                        _watched.Add((notifier, handler));
                    }
                    if (i < _path.Length - 1)
                        current = ReadProperty(current, _path[i]);
                }
                UpdateTarget();
            }
        }

        private void Unwatch()
        {
            foreach (var (notifier, handler) in _watched)
                notifier.PropertyChanged -= handler;
            _watched.Clear();
        }

        private static object ReadProperty(object owner, string name)
        {
            return FindProperty(owner.GetType(), name)?.GetValue(owner);
        }

        /// <summary>False when the path can't be walked (a null on the way or no such property): the target then keeps its value.</summary>
        private bool TryReadSource(out object value)
        {
            value = _source;
            _leafOwner = null;
            if (_source == null) return false;
            for (var i = 0; i < _path.Length; i++)
            {
                if (value == null) return false;
                var property = FindProperty(value.GetType(), _path[i]);
                if (property == null) return false;
                if (i == _path.Length - 1) _leafOwner = value;
                try
                {
                    value = property.GetValue(value);
                }
                catch (TargetInvocationException)
                {
                    // As MvvmCross does, a source property that throws leaves the target as it is.
                    return false;
                }
            }
            return true;
        }

        private void UpdateTarget()
        {
            if (!TryReadSource(out var value)) return;
            if (_d.Converter != null)
            {
                var targetType = _targetProperty?.PropertyType ?? typeof(object);
                value = _d.Converter.Convert(value, targetType, _d.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            if (_targetProperty == null)
            {
                _command = value as ICommand;
                return;
            }
            if (!_targetProperty.CanWrite) return;
            _updatingTarget = true;
            try
            {
                _targetProperty.SetValue(_d.Target, MvxBindingDefaults.Coerce(value, _targetProperty.PropertyType));
            }
            catch (TargetInvocationException e)
            {
                // As MvvmCross does, a target that throws is traced and the other bindings go on.
                Mvx.Trace(MvxTraceLevel.Error, "Problem seen during binding execution for {0} - {1}", _d.TargetName, e.InnerException);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void OnTargetEvent(object sender, EventArgs e)
        {
            // Only Execute is wired, so the view's Enabled state does not follow CanExecute.
            // MvvmCross's click binding sets Enabled from CanExecute and refreshes it on
            // CanExecuteChanged.
            if (_command != null && _command.CanExecute(null))
                _command.Execute(null);
        }

        private void OnTargetChanged(object sender, EventArgs e)
        {
            if (_updatingTarget) return;
            if (!TryReadSource(out _) || _leafOwner == null) return;
            var leaf = FindProperty(_leafOwner.GetType(), _path[_path.Length - 1]);
            if (leaf == null || !leaf.CanWrite) return;
            var value = _targetProperty.GetValue(_d.Target);
            if (_d.Converter != null)
                value = _d.Converter.ConvertBack(value, leaf.PropertyType, _d.ConverterParameter, CultureInfo.CurrentUICulture);
            leaf.SetValue(_leafOwner, MvxBindingDefaults.Coerce(value, leaf.PropertyType));
        }

        public void Dispose()
        {
            Unwatch();
            if (_eventHandler != null) _targetEvent.RemoveEventHandler(_d.Target, _eventHandler);
            if (_changeHandler != null) _changeEvent.RemoveEventHandler(_d.Target, _changeHandler);
        }
    }

    internal static class MvxBindingDefaults
    {
        /// <summary>Editable text is two-way unless the binding says otherwise, as in MvvmCross.</summary>
        public static bool IsTwoWayByDefault(object target, string property)
        {
            return target is Android.Widget.EditText && property == "Text";
        }

        public static object Coerce(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            var plain = underlying ?? type;
            if (plain == typeof(string)) return value.ToString();
            if (plain == typeof(Android.Views.ViewStates) && value is bool visible)
                return visible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            if (plain.IsEnum && value is string name) return Enum.Parse(plain, name);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(plain))
                return System.Convert.ChangeType(value, plain, CultureInfo.CurrentUICulture);
            return value;
        }
    }

    /// <summary>
    /// Converters by name: every IMvxValueConverter type in the loaded assemblies, named as
    /// MvvmCross names them ("MvxVisibilityValueConverter" → "Visibility", "NotConverter" → "Not").
    /// </summary>
    public static class MvxValueConverterRegistry
    {
        private static readonly Dictionary<string, IMvxValueConverter> Converters = new Dictionary<string, IMvxValueConverter>();
        private static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();

        public static IMvxValueConverter Find(string name)
        {
            lock (Converters)
            {
                if (!Converters.TryGetValue(name, out var converter))
                {
                    Fill();
                    Converters.TryGetValue(name, out converter);
                }
                return converter;
            }
        }

        private static void Fill()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!Scanned.Add(assembly) || assembly.IsDynamic) continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types)
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IMvxValueConverter).IsAssignableFrom(type)
                        || type.GetConstructor(Type.EmptyTypes) == null) continue;
                    var name = NameOf(type);
                    if (!Converters.ContainsKey(name))
                        Converters[name] = (IMvxValueConverter)Activator.CreateInstance(type);
                }
            }
        }

        private static string NameOf(Type type)
        {
            var name = type.Name;
            if (name.StartsWith("Mvx", StringComparison.Ordinal)) name = name.Substring(3);
            if (name.EndsWith("ValueConverter", StringComparison.Ordinal)) return name.Substring(0, name.Length - "ValueConverter".Length);
            if (name.EndsWith("Converter", StringComparison.Ordinal)) return name.Substring(0, name.Length - "Converter".Length);
            return name;
        }
    }

    /// <summary>
    /// Parses a layout's MvxBind text, "Text Name; Click Command; Visibility Visibility(IsBusy)", also
    /// "Text Amount, Converter=NumberToK, ConverterParameter='x', Mode=TwoWay".
    /// </summary>
    public static class MvxBindingParser
    {
        public static IEnumerable<MvxBindingDescription> Parse(object target, string text)
        {
            foreach (var part in SplitTop(text, ';'))
            {
                var clause = part.Trim();
                if (clause.Length == 0) continue;
                var space = clause.IndexOfAny(new[] { ' ', '\t' });
                var description = new MvxBindingDescription { Target = target };
                description.TargetName = space < 0 ? clause : clause.Substring(0, space);
                var source = space < 0 ? "" : clause.Substring(space + 1).Trim();
                var pieces = SplitTop(source, ',').Select(p => p.Trim()).ToList();
                var path = pieces.Count > 0 ? pieces[0] : "";
                string converterName = null;
                object parameter = null;
                var open = path.IndexOf('(');
                if (open > 0 && path.EndsWith(")"))
                {
                    converterName = path.Substring(0, open).Trim();
                    var inner = SplitTop(path.Substring(open + 1, path.Length - open - 2), ',').ToList();
                    path = inner[0].Trim();
                    if (inner.Count > 1) parameter = Literal(inner[1].Trim());
                }
                foreach (var piece in pieces.Skip(1))
                {
                    var eq = piece.IndexOf('=');
                    if (eq < 0) continue;
                    var key = piece.Substring(0, eq).Trim();
                    var value = piece.Substring(eq + 1).Trim();
                    // Only Converter, ConverterParameter and Mode are read here, and any other key
                    // such as FallbackValue is silently dropped, while MvvmCross's parser applies
                    // it.
                    if (key == "Converter") converterName = value;
                    else if (key == "ConverterParameter") parameter = Literal(value);
                    else if (key == "Mode") description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value);
                }
                description.SourcePath = path;
                if (converterName != null) description.SetConverter(converterName, parameter);
                yield return description;
            }
        }

        private static object Literal(string text)
        {
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"')) return text.Substring(1, text.Length - 2);
            if (bool.TryParse(text, out var flag)) return flag;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole)) return whole;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var real)) return real;
            return text;
        }

        private static IEnumerable<string> SplitTop(string text, char separator)
        {
            int depth = 0, start = 0;
            char quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == separator && depth == 0)
                {
                    yield return text.Substring(start, i - start);
                    start = i + 1;
                }
            }
            yield return text.Substring(start);
        }
    }
}
