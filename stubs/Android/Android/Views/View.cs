// Stand-in for Android.Views on the phone stand-in: views with state, a tree to search, menus and the layout inflater.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    [Flags] public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32 }
    [Flags] public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public sealed class MotionEvent : Java.Lang.Object { }
    public interface IViewParent { }

    public class View : Java.Lang.Object
    {
        bool _enabled = true;

        public View (Context context) { Context = context; }
        /// <summary>From a layout: android:id, tag, visibility, enabled, and a background that fills the parent.</summary>
        public View (Context context, IAttributeSet attrs) : this (context)
        {
            if (attrs is not XmlAttributeSet a) return;
            if (a.Attr ("id") != null) Id = a.IdOf ("id");
            Tag = a.Text ("tag");
            Visibility = a.Visibility;
            _enabled = a.Attr ("enabled") != "false";
            Opaque = a.Attr ("background") is string b && !b.EndsWith ("transparent") && a.Attr ("layout_width") == "match_parent" && a.Attr ("layout_height") == "match_parent";
        }
        public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context, attrs) { }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; } = -1;
        /// <summary>Any payload (ints and strings in the app); FindViewWithTag compares with Equals.</summary>
        public object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get => _enabled; set => _enabled = value; }
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; } = true;
        public float Elevation { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        /// <summary>
        /// Always 0, as no layout pass runs; Android gives the width measured in the last layout
        /// pass.
        /// </summary>
        public int MeasuredWidth => 0;
        public IViewParent Parent { get; internal set; }
        /// <summary>Fills its parent with its own background, so a FrameLayout's earlier children don't show.</summary>
        internal bool Opaque { get; }
        /// <summary>
        /// A new token on every read, even for a view in no window; Android gives null when the
        /// view is not attached.
        /// </summary>
        public IBinder WindowToken => new WindowToken ();

        public event EventHandler Click;

        /// <summary>A tap: raises Click when the view is enabled; false when nothing handled it.</summary>
        public virtual bool PerformClick ()
        {
            // Android's performClick calls the click listener without checking Enabled; here a
            // disabled view raises nothing and gives false.
            if (!Enabled || Click == null) return false;
            Click (this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Padding and background are ignored here; Android keeps them and draws them.
        /// </summary>
        public void SetPadding (int left, int top, int right, int bottom) { }
        public virtual void SetBackgroundColor (Color color) { }
        public void SetBackgroundResource (int resid) { }

        protected virtual void OnDraw (Canvas canvas) { }
        public virtual bool OnTouchEvent (MotionEvent e) => false;

        public View FindViewById (int id) => id == -1 ? null : Find (v => v.Id == id);
        public T FindViewById<T> (int id) where T : View
        {
            var v = FindViewById (id);
            if (v == null) return null;
            return v as T ?? throw new InvalidCastException ($"Unable to convert instance of type '{v.GetType ().FullName}' to type '{typeof (T).FullName}'.");
        }
        public View FindViewWithTag (object tag) => Find (v => Equals (v.Tag, tag));

        internal virtual View Find (Predicate<View> match) => match (this) ? this : null;

        public static View Inflate (Context context, int resource, ViewGroup root) => LayoutInflater.From (context).Inflate (resource, root);
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View> ();

        public ViewGroup (Context context) : base (context) { }
        public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
        public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }

        public int ChildCount => Children.Count;
        public View GetChildAt (int index) => index >= 0 && index < Children.Count ? Children [index] : null;

        public virtual void AddView (View child)
        {
            // Android throws IllegalStateException (Java.Lang.IllegalStateException in Xamarin)
            // here; this stub throws InvalidOperationException.
            if (child.Parent != null) throw new InvalidOperationException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.Parent = this;
            Children.Add (child);
        }
        public virtual void RemoveView (View view)
        {
            if (view != null && Children.Remove (view)) view.Parent = null;
        }
        public virtual void RemoveAllViews ()
        {
            foreach (var c in Children) c.Parent = null;
            Children.Clear ();
        }
        public void SetClipToPadding (bool clipToPadding) { }
        public virtual bool OnInterceptTouchEvent (MotionEvent ev) => false;

        internal override View Find (Predicate<View> match)
        {
            if (match (this)) return this;
            foreach (var c in Children.ToArray ()) {
                var f = c.Find (match);
                if (f != null) return f;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams (int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams (int width, int height) : base (width, height) { }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater (Context context) { Context = context; }
        internal Context Context { get; }
        public static LayoutInflater From (Context context) => new LayoutInflater (context);
        public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);
        public View Inflate (int resource, ViewGroup root, bool attachToRoot) => Device.Current.Inflater.Inflate (Context, resource, root, attachToRoot);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        View ActionView { get; }
        void SetShowAsAction (ShowAsAction actionEnum);
        IMenuItem SetShowAsActionFlags (ShowAsAction actionEnum);
        IMenuItem SetIcon (Android.Graphics.Drawables.Drawable icon);
        IMenuItem SetActionView (View view);
    }

    public interface IMenu
    {
        IMenuItem Add (string title);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal string Title;
        public MenuItem (int id, string title) { ItemId = id; Title = title; }
        public int ItemId { get; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String (Title);
        public View ActionView { get; private set; }
        /// <summary>
        /// Show-as-action and icon are dropped here; Android keeps them to show the item in the app
        /// bar.
        /// </summary>
        public void SetShowAsAction (ShowAsAction actionEnum) { }
        public IMenuItem SetShowAsActionFlags (ShowAsAction actionEnum) => this;
        public IMenuItem SetIcon (Android.Graphics.Drawables.Drawable icon) => this;
        public IMenuItem SetActionView (View view) { ActionView = view; return this; }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem> ();
        public IMenuItem Add (string title) => AddItem (0, title);
        internal MenuItem AddItem (int id, string title) { var m = new MenuItem (id, title); Items.Add (m); return m; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater () { }
        /// <summary>Adds the items of res/menu/NAME.xml (android:id, android:title).</summary>
        public void Inflate (int menuRes, IMenu menu) => Device.Current.Inflater.InflateMenu (menuRes, (Menu)menu);
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow (IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Views.Accessibility { internal sealed class Placeholder { } }
