// Replacement of MvvmCross's Android part (stand-in, see README): the Android binding context and
// the binding inflater. BindingInflate inflates a layout through the Android stand-in's
// LayoutInflater with a Factory2 that notes each element's attributes, then binds each view whose
// element carries local:MvxBind to the context's DataContext.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        public const string ResAutoNamespace = "http://schemas.android.com/apk/res-auto";

        private readonly Context _context;

        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
            : base(source)
        {
            _context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            return BindingInflate(resourceId, viewGroup, viewGroup != null);
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            // An inflater of its own in the holder's context, so an inflation on another thread
            // never takes this one's factory.
            var inflater = LayoutInflater.From(LayoutInflaterHolder?.LayoutInflater?.Context ?? _context);
            var factory = new MvxBindingLayoutInflaterFactory();
            inflater.Factory2 = factory;
            var view = inflater.Inflate(resourceId, viewGroup, attachToRoot);
            var root = attachToRoot && viewGroup != null ? viewGroup.GetChildAt(viewGroup.ChildCount - 1) : view;
            foreach (var (target, attrs) in factory.Created(root))
            {
                var bind = attrs.GetAttributeValue(ResAutoNamespace, "MvxBind");
                if (string.IsNullOrWhiteSpace(bind)) continue;
                foreach (var description in MvxBindingParser.Parse(target, bind))
                    description.Apply(this);
            }
            return view;
        }
    }

    /// <summary>
    /// Notes each element as the inflater reaches it: its parent view, its place among the parent's
    /// children and its attributes. The inflater builds an element's view after this call and adds it
    /// to the parent before the next sibling, so the view is found at that place afterwards.
    /// </summary>
    internal class MvxBindingLayoutInflaterFactory : Java.Lang.Object, LayoutInflater.IFactory2
    {
        private readonly List<(View parent, int index, IAttributeSet attrs)> _elements = new List<(View, int, IAttributeSet)>();

        public View OnCreateView(View parent, string name, Context context, IAttributeSet attrs)
        {
            _elements.Add((parent, (parent as ViewGroup)?.ChildCount ?? 0, attrs));
            return null;
        }

        public View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            return OnCreateView(null, name, context, attrs);
        }

        public IEnumerable<(View view, IAttributeSet attrs)> Created(View root)
        {
            foreach (var (parent, index, attrs) in _elements)
            {
                var view = parent == null ? root : (parent as ViewGroup)?.GetChildAt(index);
                if (view != null) yield return (view, attrs);
            }
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
        }

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
        }
    }
}

namespace MvvmCross.Binding.Droid.Lists
{
    // The namespace is imported by CharityProfileView.cs; nothing in it is called.
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Binding.Droid.ResourceHelpers
{
    public interface IMvxAndroidBindingResource
    {
        int[] ImageViewStylableGroupId { get; }
        int SourceBindId { get; }
    }

    /// <summary>
    /// The app's own styleable ids for MvvmCross's image attributes, read from its generated Resource
    /// class (Styleable.MvxImageView, Styleable.MvxImageView_MvxSource); an app without them gets an
    /// empty group.
    /// </summary>
    public class MvxAndroidBindingResource : IMvxAndroidBindingResource
    {
        private static MvxAndroidBindingResource _instance;

        public static IMvxAndroidBindingResource Instance => _instance ?? (_instance = new MvxAndroidBindingResource());

        private MvxAndroidBindingResource()
        {
            ImageViewStylableGroupId = new int[0];
            SourceBindId = -1;
            var styleable = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes(typeof(Android.Runtime.ResourceDesignerAttribute), false)
                    .Cast<Android.Runtime.ResourceDesignerAttribute>()
                    .Where(r => r.IsApplication)
                    .Select(r => a.GetType(r.FullName)))
                .FirstOrDefault(t => t != null)
                ?.GetNestedType("Styleable");
            if (styleable?.GetField("MvxImageView")?.GetValue(null) is int[] group) ImageViewStylableGroupId = group;
            if (styleable?.GetField("MvxImageView_MvxSource")?.GetValue(null) is int index) SourceBindId = index;
        }

        public int[] ImageViewStylableGroupId { get; }
        public int SourceBindId { get; }
    }
}
