// Replacement of MvvmCross's Android part (stand-in, see README): bound lists. An adapter holds an
// ItemsSource (following its CollectionChanged) and builds each row from an item template whose
// bindings take the item as DataContext; list views read local:MvxItemTemplate and run ItemClick.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxListItemView
    {
        int TemplateId { get; }
        View Content { get; }
        object DataContext { get; set; }
    }

    /// <summary>A row: the template inflated and bound inside a frame with its own binding context.</summary>
    public class MvxListItemView : FrameLayout, IMvxListItemView, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, int templateId)
            : base(context)
        {
            TemplateId = templateId;
            AndroidBindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            // A list whose adapter has no template yet (the view sets its own adapter after
            // inflating) gets empty rows until then.
            if (templateId == 0) return;
            Content = AndroidBindingContext.BindingInflate(templateId, null, false);
            AddView(Content);
        }

        private IMvxAndroidBindingContext AndroidBindingContext { get; set; }

        public IMvxBindingContext BindingContext
        {
            get { return AndroidBindingContext; }
            set { AndroidBindingContext = (IMvxAndroidBindingContext)value; }
        }

        public int TemplateId { get; }
        public View Content { get; }

        public object DataContext
        {
            get { return AndroidBindingContext.DataContext; }
            set { AndroidBindingContext.DataContext = value; }
        }
    }

    internal static class MvxItemTemplate
    {
        /// <summary>Reads local:MvxItemTemplate="@layout/name" into the layout's resource id.</summary>
        public static int Read(Context context, IAttributeSet attrs)
        {
            var value = attrs?.GetAttributeValue(MvxAndroidBindingContext.ResAutoNamespace, "MvxItemTemplate");
            if (string.IsNullOrEmpty(value)) return 0;
            var name = value.Substring(value.IndexOf('/') + 1);
            return context.Resources.GetIdentifier(name, "layout", context.PackageName);
        }

        public static object ElementAt(IEnumerable source, int position)
        {
            if (source is IList list) return list[position];
            return source.Cast<object>().ElementAt(position);
        }

        public static int Count(IEnumerable source)
        {
            if (source == null) return 0;
            if (source is ICollection collection) return collection.Count;
            return source.Cast<object>().Count();
        }
    }

    public class MvxAdapter : BaseAdapter
    {
        private IEnumerable _itemsSource;

        public MvxAdapter(Context context)
            : this(context, null)
        {
        }

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext;
        }

        public Context Context { get; }
        protected IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (ReferenceEquals(_itemsSource, value)) return;
                if (_itemsSource is INotifyCollectionChanged oldSource) oldSource.CollectionChanged -= OnItemsSourceCollectionChanged;
                _itemsSource = value;
                // The collection holds a strong reference to this adapter through the handler;
                // MvvmCross's adapter subscribes to CollectionChanged through a weak subscription
                // instead.
                if (_itemsSource is INotifyCollectionChanged newSource) newSource.CollectionChanged += OnItemsSourceCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        public override int Count => MvxItemTemplate.Count(_itemsSource);

        public virtual object GetRawItem(int position)
        {
            return MvxItemTemplate.ElementAt(_itemsSource, position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Any item that is not a Java.Lang.Object comes back as null here; MvvmCross's adapter
            // wraps the raw item in a Java container object instead.
            return GetRawItem(position) as Java.Lang.Object;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, ItemTemplateId);
        }

        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            return GetBindableView(convertView, GetRawItem(position), templateId);
        }

        protected virtual View GetBindableView(View convertView, object dataContext)
        {
            return GetBindableView(convertView, dataContext, ItemTemplateId);
        }

        /// <summary>Reuses convertView when it is a row of the same template, else builds one.</summary>
        protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
        {
            var row = convertView as IMvxListItemView;
            // A template id of 0 still builds an MvxListItemView here, which stays empty;
            // MvvmCross's adapter shows a plain text row with the item's ToString when no template
            // is set.
            if (row == null || row.TemplateId != templateId)
                return (View)CreateBindableView(dataContext, templateId);
            BindBindableView(dataContext, row);
            return convertView;
        }

        protected virtual IMvxListItemView CreateBindableView(object dataContext, int templateId)
        {
            return new MvxListItemView(Context, BindingContext?.LayoutInflaterHolder, dataContext, templateId);
        }

        protected virtual void BindBindableView(object source, IMvxListItemView viewToUse)
        {
            if (viewToUse != null) viewToUse.DataContext = source;
        }
    }

    /// <summary>A ListView bound through an MvxAdapter; a new adapter takes over the old one's items and template.</summary>
    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxListView(Context context, IAttributeSet attrs, MvxAdapter adapter)
            : base(context, attrs)
        {
            adapter.ItemTemplateId = MvxItemTemplate.Read(context, attrs);
            Adapter = adapter;
            base.ItemClick += (sender, e) =>
            {
                var item = Adapter?.GetRawItem(e.Position);
                // A null item still reaches CanExecute and Execute here; MvvmCross's list view
                // returns without running the command when the clicked position gives a null item.
                if (ItemClick != null && ItemClick.CanExecute(item)) ItemClick.Execute(item);
            };
        }

        public new MvxAdapter Adapter
        {
            get { return base.Adapter as MvxAdapter; }
            set
            {
                var existing = Adapter;
                if (ReferenceEquals(existing, value)) return;
                if (existing != null && value != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                }
                base.Adapter = value;
            }
        }

        public IEnumerable ItemsSource
        {
            get { return Adapter?.ItemsSource; }
            set { Adapter.ItemsSource = value; }
        }

        public int ItemTemplateId
        {
            get { return Adapter?.ItemTemplateId ?? 0; }
            set { Adapter.ItemTemplateId = value; }
        }

        public new ICommand ItemClick { get; set; }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat.Widget
{
    public class MvxAppCompatListView : MvvmCross.Binding.Droid.Views.MvxListView
    {
        public MvxAppCompatListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    using MvvmCross.Binding.Droid.Views;

    public class MvxRecyclerViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public MvxRecyclerViewHolder(MvxListItemView itemView)
            : base(itemView)
        {
        }

        public object DataContext
        {
            get { return ((MvxListItemView)ItemView).DataContext; }
            set { ((MvxListItemView)ItemView).DataContext = value; }
        }
    }

    /// <summary>One bound row per item of ItemsSource; a tap on a row runs ItemClick with its item.</summary>
    public class MvxRecyclerAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;

        public int ItemTemplateId { get; set; }

        public ICommand ItemClick { get; set; }

        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                // Like MvxAdapter, this holds the collection's event with a strong handler, where
                // MvvmCross subscribes weakly, and setting the same source again re-subscribes and
                // notifies, where MvvmCross returns early on an unchanged reference.
                if (_itemsSource is INotifyCollectionChanged oldSource) oldSource.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newSource) newSource.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

        /// <summary>
        /// With no template set, the adapter reports zero items here; in MvvmCross the count
        /// depends only on ItemsSource.
        /// </summary>
        public override int ItemCount => ItemTemplateId == 0 ? 0 : MvxItemTemplate.Count(_itemsSource);

        public object GetItem(int position) => MvxItemTemplate.ElementAt(_itemsSource, position);

        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new MvxRecyclerViewHolder(new MvxListItemView(parent.Context, null, null, ItemTemplateId));
            holder.ItemView.Click += (sender, e) =>
            {
                if (ItemClick != null && ItemClick.CanExecute(holder.DataContext)) ItemClick.Execute(holder.DataContext);
            };
            return holder;
        }

        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            ((MvxRecyclerViewHolder)holder).DataContext = GetItem(position);
        }
    }

    public class MvxRecyclerView : Android.Support.V7.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetAdapter(new MvxRecyclerAdapter { ItemTemplateId = MvxItemTemplate.Read(context, attrs) });
        }

        public new MvxRecyclerAdapter Adapter
        {
            get { return GetAdapter() as MvxRecyclerAdapter; }
            set
            {
                var existing = Adapter;
                if (existing != null && value != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                    value.ItemClick = existing.ItemClick;
                }
                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get { return Adapter.ItemsSource; }
            set { Adapter.ItemsSource = value; }
        }

        public int ItemTemplateId
        {
            get { return Adapter.ItemTemplateId; }
            set { Adapter.ItemTemplateId = value; }
        }

        public ICommand ItemClick
        {
            get { return Adapter.ItemClick; }
            set { Adapter.ItemClick = value; }
        }
    }
}
