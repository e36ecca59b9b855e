// Stand-in for Android.Widget lists on the phone stand-in: adapters and a ListView that keeps every row its adapter makes.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IListAdapter
    {
        int Count { get; }
        long GetItemId (int position);
        View GetView (int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action Changed;
        public abstract int Count { get; }
        public abstract long GetItemId (int position);
        public abstract View GetView (int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged () => Changed?.Invoke ();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this [int position] { get; }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView (Context context) : base (context) { }
        protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        /// <summary>A tap on row <paramref name="position"/>; false when nothing listens.</summary>
        public bool PerformItemClick (View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick (this, new ItemClickEventArgs (this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView (Context context) : base (context) { }
        protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public event EventHandler<ScrollEventArgs> Scroll;

        /// <summary>The user flings to the end of the list: the last rows are the visible ones.</summary>
        internal void ScrollToEnd ()
        {
            // The visible count is fixed at eight rows here; on Android it depends on the rows'
            // heights and the size of the list.
            int total = ChildCount, visible = Math.Min (total, 8);
            Scroll?.Invoke (this, new ScrollEventArgs (this, total - visible, visible, total));
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }
    }

    public class ListView : AbsListView
    {
        IListAdapter _adapter;

        public ListView (Context context) : base (context) { }
        public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }

        /// <summary>Setting it (or the adapter's NotifyDataSetChanged) asks the adapter for every row.</summary>
        public IListAdapter Adapter
        {
            get => _adapter;
            set {
                if (_adapter is BaseAdapter old) old.Changed -= Populate;
                _adapter = value;
                if (_adapter is BaseAdapter ba) ba.Changed += Populate;
                Populate ();
            }
        }

        /// <summary>
        /// Unlike Android's ListView, which builds only the rows on screen and passes recycled
        /// views as convertView, this stub asks for every row at once and always passes null.
        /// </summary>
        void Populate ()
        {
            RemoveAllViews ();
            if (_adapter == null) return;
            for (int i = 0; i < _adapter.Count; i++) {
                var row = _adapter.GetView (i, null, this);
                if (row.Parent is ViewGroup p) p.RemoveView (row);
                AddView (row);
            }
        }
    }
}
