// Stand-in for Android.Widget on the phone stand-in: text, buttons, images, layouts, pickers and toasts with plain state.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class TextView : View
    {
        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        string _text = "";

        public TextView (Context context) : base (context) { }
        /// <summary>From a layout: android:text, hint and inputType (@string/x resolved).</summary>
        public TextView (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            if (attrs is not XmlAttributeSet a) return;
            Text = a.Text ("text");
            Hint = a.Text ("hint");
            InputType = a.InputType;
        }

        /// <summary>Setting a different text raises TextChanged, from code as from typing.</summary>
        public string Text
        {
            get => _text;
            set {
                var old = _text;
                _text = value ?? "";
                if (old != _text) TextChanged?.Invoke (this, new TextChangedEventArgs (_text));
            }
        }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String (_text); set => Text = value?.ToString (); }
        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public GravityFlags Gravity { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public IMovementMethod MovementMethod { get; set; }
        internal bool AllCaps;

        public void SetText (string text) => Text = text;
        public void SetText (string text, BufferType type) => Text = text;
        /// <summary>
        /// The colour is dropped in this stub; Android's TextView repaints its text with it.
        /// </summary>
        public void SetTextColor (Color color) { }
        public void SetAllCaps (bool allCaps) => AllCaps = allCaps;
    }

    public class EditText : TextView
    {
        public EditText (Context context) : base (context) { }
        public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public class Button : TextView
    {
        public Button (Context context) : base (context) { }
        public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool _checked;

        public CompoundButton (Context context) : base (context) { }
        public CompoundButton (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            _checked = attrs is XmlAttributeSet a && a.Attr ("checked") == "true";
        }

        /// <summary>Setting a different value raises CheckedChange, from code as from a tap.</summary>
        public bool Checked
        {
            get => _checked;
            set {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// On Android, PerformClick toggles even a disabled button and returns whether a click
        /// listener ran; this stub ignores a disabled button and returns true whenever it toggles.
        /// </summary>
        public override bool PerformClick ()
        {
            if (!Enabled) return false;
            Checked = !Checked;
            base.PerformClick ();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch (Context context) : base (context) { }
        public Switch (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView (Context context) : base (context) { }
        public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }

        /// <summary>What the image shows: a resource name, a URI, a drawable's or a bitmap's name.</summary>
        internal string Source;

        public void SetImageResource (int resId) => Source = Device.Current.Tables.Name (resId);
        public void SetImageDrawable (Drawable drawable) => Source = drawable?.ToString ();
        public virtual void SetImageURI (Android.Net.Uri uri) => Source = uri?.ToString ();
        public void SetImageBitmap (Bitmap bm) => Source = bm?.Name;
        /// <summary>
        /// The filter is dropped here; Android tints the image with it.
        /// </summary>
        public void SetColorFilter (Color color) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton (Context context) : base (context) { }
        public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar (Context context) : base (context) { }
        public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout (Context context) : base (context) { }
        public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            if (attrs is XmlAttributeSet a && a.Attr ("orientation") == "vertical") Orientation = Orientation.Vertical;
        }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams (int width, int height) : base (width, height) { }
            public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
            public float Weight { get; set; }
        }
    }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout (Context context) : base (context) { }
        public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
        public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams (int width, int height) : base (width, height) { }
            /// <summary>
            /// The rule is dropped in this stub, so nothing is placed by it; Android's
            /// RelativeLayout positions the child by its rules.
            /// </summary>
            public void AddRule (LayoutRules verb) { }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout (Context context) : base (context) { }
        public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView (Context context) : base (context) { }
        public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker (Context context) : base (context) { }
        public NumberPicker (Context context, IAttributeSet attrs) : base (context, attrs) { }

        int _value;
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        /// <summary>Read back within MinValue..MaxValue, as the wheel shows it.</summary>
        public int Value
        {
            // Stored unclamped and clamped only when read, so a value set before MinValue and
            // MaxValue appears once they are set; Android's NumberPicker limits the value when it
            // is set.
            get => Math.Clamp (_value, MinValue, Math.Max (MinValue, MaxValue));
            set => _value = value;
        }
        public bool WrapSelectorWheel { get; set; }
        internal string [] DisplayedValues;
        public void SetDisplayedValues (string [] displayedValues) => DisplayedValues = displayedValues;
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker (Context context) : base (context) { }
        public DatePicker (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public DateTime DateTime { get; set; } = DateTime.Today;
        /// <summary>The month is zero-based, as on Android.</summary>
        public void UpdateDate (int year, int month, int dayOfMonth) => DateTime = new DateTime (year, month + 1, dayOfMonth);
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker (Context context) : base (context) { }
        public TimePicker (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public Java.Lang.Integer CurrentHour { get; set; } = new Java.Lang.Integer (DateTime.Now.Hour);
        public Java.Lang.Integer CurrentMinute { get; set; } = new Java.Lang.Integer (DateTime.Now.Minute);
        public void SetIs24HourView (Java.Lang.Boolean is24HourView) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;
        Toast (string text) { _text = text; }
        /// <summary>
        /// The duration is ignored here; Android shows the toast for a shorter or longer time by
        /// it.
        /// </summary>
        public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (text);
        public void Show () => Device.Current.Record ("toast: " + _text);
    }
}
