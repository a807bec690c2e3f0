// Stand-in for MvvmCross's recycler views: MvxRecyclerView and MvvmCross.AdvancedRecyclerView's
// expandable list, each row inflated from its template and bound to its item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.AdvancedRecyclerView.Adapters;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using MvvmCross.AdvancedRecyclerView.Utils;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        private object _cachedDataContext;

        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView)
        {
            BindingContext = bindingContext;
        }

        public IMvxAndroidBindingContext BindingContext { get; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = _cachedDataContext = value;
        }

        /// <summary>
        /// A row back on screen gets its item again if its bindings were let go.
        /// </summary>
        public void OnAttachedToWindow()
        {
            // Nothing in this stub sets a holder's DataContext back to null, so this restore never
            // has anything to bring back. In MvvmCross the holder keeps its DataContext aside and
            // clears it when the row leaves the window, then restores it here.
            if (BindingContext.DataContext == null)
            {
                BindingContext.DataContext = _cachedDataContext;
            }
        }
    }

    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }

        public ICommand ItemClick { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnCollectionChanged;
                }
                _itemsSource = value;
                if (value is INotifyCollectionChanged observable)
                {
                    observable.CollectionChanged += OnCollectionChanged;
                }
                OnItemsSourceChanged();
            }
        }

        /// <summary>
        /// In this stub every collection change, whatever its action, redraws the whole list.
        /// MvvmCross's adapter maps adds, removes, moves and replaces to the matching item-range
        /// notifications instead.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnItemsSourceChanged();

        protected virtual void OnItemsSourceChanged() => NotifyDataSetChanged();

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetItem(int position) => _itemsSource.Cast<object>().ElementAt(position);

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext();
            var holder = new MvxRecyclerViewHolder(bindingContext.BindingInflate(parent.Context, ItemTemplateId, parent, false), bindingContext);
            // In this stub a tap runs ItemClick with the row's item without checking CanExecute.
            // MvvmCross's adapter runs the command only when CanExecute returns true for that
            // item.
            holder.ItemView.Click += (sender, e) => ItemClick?.Execute(holder.DataContext);
            return holder;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            ((MvxRecyclerViewHolder)holder).DataContext = GetItem(position);
        }
    }

    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs.GetAttributeValue(null, "MvxItemTemplate");
            Adapter = new MvxRecyclerAdapter(MvxAndroidBindingContextHelpers.Current())
            {
                ItemTemplateId = Android.Content.Res.Resources.IdOfReference(template)
            };
            SetLayoutManager(new LinearLayoutManager(context));
        }

        /// <summary>
        /// A new adapter takes over the old one's items, template and click.
        /// </summary>
        public new MvxRecyclerAdapter Adapter
        {
            get => (MvxRecyclerAdapter)GetAdapter();
            set
            {
                var old = Adapter;
                if (old != null)
                {
                    value.ItemTemplateId = old.ItemTemplateId;
                    value.ItemClick = old.ItemClick;
                    value.ItemsSource = old.ItemsSource;
                }
                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public ICommand ItemClick
        {
            get => Adapter.ItemClick;
            set => Adapter.ItemClick = value;
        }
    }
}

namespace MvvmCross.AdvancedRecyclerView.Data
{
    public class MvxGroupedData
    {
        public IEnumerable GroupItems { get; set; }

        public object Key { get; set; }

        public long UniqueId { get; set; }
    }

    public class MvxGroupDetails
    {
        public MvxGroupDetails(MvxGroupedData group, int groupIndex)
        {
            Group = group;
            GroupIndex = groupIndex;
        }

        public MvxGroupedData Group { get; }

        public int GroupIndex { get; }
    }

    public abstract class MvxExpandableDataConverter
    {
        public abstract MvxGroupedData ConvertToMvxGroupedData(object item);

        protected virtual long GetChildItemUniqueId(object item) => item.GetHashCode();
    }
}

namespace MvvmCross.AdvancedRecyclerView.Data.EventArguments
{
    public class MvxHookGroupExpandCollapseArgs
    {
        public MvxGroupDetails GroupDetails { get; set; }
    }

    public class MvxExpandableItemAdapterBoundedArgs
    {
        public MvxAdvancedRecyclerViewHolder ViewHolder { get; set; }
    }
}

namespace MvvmCross.AdvancedRecyclerView.Utils
{
    public abstract class MvxGroupExpandController
    {
        public virtual bool AreGroupsExpandedByDefault => true;

        public abstract bool CanCollapseGroup(MvxGroupDetails groupDetails);

        public abstract bool CanExpandGroup(MvxGroupDetails groupDetails);

        public abstract bool OnHookGroupCollapse(MvxHookGroupExpandCollapseArgs groupItemDetails);

        public abstract bool OnHookGroupExpand(MvxHookGroupExpandCollapseArgs groupItemDetails);
    }
}

namespace MvvmCross.AdvancedRecyclerView.TemplateSelectors
{
    public interface IMvxHeaderTemplate
    {
        int HeaderLayoutId { get; set; }
    }

    public interface IMvxFooterTemplate
    {
        int FooterLayoutId { get; set; }
    }

    public abstract class MvxExpandableTemplateSelector
    {
        protected MvxExpandableTemplateSelector(int groupLayoutId)
        {
            GroupLayoutId = groupLayoutId;
        }

        public int GroupLayoutId { get; }

        public int GetItemViewType(object item) => GetChildItemViewType(item);

        public int GetItemLayoutId(int viewType) => GetChildItemLayoutId(viewType);

        protected abstract int GetChildItemLayoutId(int fromViewType);

        protected abstract int GetChildItemViewType(object forItemObject);
    }
}

namespace MvvmCross.AdvancedRecyclerView.ViewHolders
{
    public class MvxAdvancedRecyclerViewHolder : MvxRecyclerViewHolder
    {
        public MvxAdvancedRecyclerViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
        {
        }

        public bool IsGroup { get; internal set; }
    }
}

namespace MvvmCross.AdvancedRecyclerView.Adapters
{
    /// <summary>
    /// Rows of groups, each followed by its children while expanded; a group row's tap toggles it.
    /// </summary>
    public class MvxExpandableItemAdapter : MvxRecyclerAdapter
    {
        private const int GroupViewType = -1;
        private readonly Dictionary<long, bool> _expanded = new Dictionary<long, bool>();
        private readonly List<(MvxGroupedData Group, int Index, object Child)> _rows = new List<(MvxGroupedData, int, object)>();

        public MvxExpandableItemAdapter() : base(new MvxAndroidBindingContext())
        {
        }

        public event Action<MvxExpandableItemAdapterBoundedArgs> ChildItemBound;

        public MvxExpandableDataConverter DataConverter { get; set; }

        public MvxExpandableTemplateSelector TemplateSelector { get; set; }

        public MvxGroupExpandController ExpandController { get; set; }

        public ICommand ChildItemClick { get; set; }

        protected override void OnItemsSourceChanged()
        {
            _rows.Clear();
            var index = 0;
            foreach (var group in (ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>()).Select(DataConverter.ConvertToMvxGroupedData))
            {
                _rows.Add((group, index, null));
                if (IsExpanded(group))
                {
                    _rows.AddRange(group.GroupItems.Cast<object>().Select(child => (group, index, child)));
                }
                index++;
            }
            NotifyDataSetChanged();
        }

        private bool IsExpanded(MvxGroupedData group) =>
            _expanded.TryGetValue(group.UniqueId, out var expanded) ? expanded : ExpandController.AreGroupsExpandedByDefault;

        private void Toggle(MvxGroupedData group, int index)
        {
            var details = new MvxGroupDetails(group, index);
            var args = new MvxHookGroupExpandCollapseArgs { GroupDetails = details };
            var expanded = IsExpanded(group);
            if (expanded ? ExpandController.CanCollapseGroup(details) && ExpandController.OnHookGroupCollapse(args)
                    : ExpandController.CanExpandGroup(details) && ExpandController.OnHookGroupExpand(args))
            {
                _expanded[group.UniqueId] = !expanded;
                OnItemsSourceChanged();
            }
        }

        public override int ItemCount => _rows.Count;

        public override int GetItemViewType(int position) =>
            _rows[position].Child == null ? GroupViewType : TemplateSelector.GetItemViewType(_rows[position].Child);

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var layoutId = viewType == GroupViewType ? TemplateSelector.GroupLayoutId : TemplateSelector.GetItemLayoutId(viewType);
            var bindingContext = new MvxAndroidBindingContext();
            return new MvxAdvancedRecyclerViewHolder(bindingContext.BindingInflate(parent.Context, layoutId, parent, false), bindingContext)
            {
                IsGroup = viewType == GroupViewType
            };
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var row = _rows[position];
            var viewHolder = (MvxAdvancedRecyclerViewHolder)holder;
            viewHolder.DataContext = row.Child ?? row.Group.Key;
            if (row.Child == null)
            {
                holder.ItemView.Click += (sender, e) => Toggle(row.Group, row.Index);
                return;
            }
            holder.ItemView.Click += (sender, e) => ChildItemClick?.Execute(row.Child);
            ChildItemBound?.Invoke(new MvxExpandableItemAdapterBoundedArgs { ViewHolder = viewHolder });
        }
    }
}

namespace MvvmCross.AdvancedRecyclerView
{
    /// <summary>
    /// Takes its data converter, template selector and expand controller from layout attributes.
    /// </summary>
    public class MvxAdvancedExpandableRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxAdvancedExpandableRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ExpandableItemAdapter = new MvxExpandableItemAdapter
            {
                DataConverter = Make<MvxExpandableDataConverter>(attrs, "MvxGroupedDataConverter"),
                TemplateSelector = Make<MvxExpandableTemplateSelector>(attrs, "MvxTemplateSelector"),
                ExpandController = Make<MvxGroupExpandController>(attrs, "MvxGroupExpandController")
            };
            SetAdapter(ExpandableItemAdapter);
        }

        private static T Make<T>(IAttributeSet attrs, string name)
        {
            var typeName = attrs.GetAttributeValue(null, name) ?? throw new InvalidOperationException("The layout names no " + name);
            return (T)Activator.CreateInstance(Type.GetType(typeName, true));
        }

        public MvxExpandableItemAdapter ExpandableItemAdapter { get; }

        public IEnumerable ItemsSource
        {
            get => ExpandableItemAdapter.ItemsSource;
            set => ExpandableItemAdapter.ItemsSource = value;
        }

        public ICommand ChildItemClick
        {
            get => ExpandableItemAdapter.ChildItemClick;
            set => ExpandableItemAdapter.ChildItemClick = value;
        }
    }
}
