// Stand-in for the Xamarin.Forms Android platform layer on the phone stand-in: renderers, platform effects, ExportRenderer and pages as support fragments.
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStandIn;
using AButton = Android.Widget.Button;
using AView = Android.Views.View;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Xamarin.Forms
{
    /// <summary>Makes HANDLER the phone's renderer for elements of type TARGET (registered when the phone starts).</summary>
    [AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute (Type handler, Type target) : base (handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs (TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>An effect on the phone: Control is the element's phone view, Container the view group holding it.</summary>
    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView> { }

    /// <summary>Makes a Forms Button's phone button: its text and clicks kept in step with the element.</summary>
    public class ButtonRenderer : Java.Lang.Object
    {
        public ButtonRenderer (Context context) { Context = context; }

        public Context Context { get; }
        public AButton Control { get; private set; }
        public Button Element { get; private set; }

        internal void SetElement (Button element)
        {
            var old = Element;
            Element = element;
            OnElementChanged (new ElementChangedEventArgs<Button> (old, element));
        }

        /// <summary>The first element gets the Android button (in capitals, as Android's button style shows text).</summary>
        protected virtual void OnElementChanged (ElementChangedEventArgs<Button> e)
        {
            if (e.OldElement != null) e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            if (e.NewElement == null) return;
            if (Control == null) {
                Control = new AButton (Context);
                Control.SetAllCaps (true);
                Control.Click += (s, a) => ((IButtonController)Element).SendClicked ();
            }
            Control.Text = e.NewElement.Text;
            e.NewElement.PropertyChanged += OnElementPropertyChanged;
        }

        void OnElementPropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Button.TextProperty.PropertyName) FormsPhone.OnUi (() => Control.Text = Element?.Text);
        }
    }

    public static class PageExtensions
    {
        /// <summary>A support fragment whose view shows the page as phone views.</summary>
        public static Fragment CreateSupportFragment (this ContentPage view, Context context) => new PageFragment (view, context);
    }

    /// <summary>Shows its page while resumed: the page becomes the Forms application's main page and appears.</summary>
    sealed class PageFragment : Fragment
    {
        readonly ContentPage _page;
        readonly Context _context;

        public PageFragment (ContentPage page, Context context) { _page = page; _context = context; }

        public override AView OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            => new FormsViews (_context).Show (_page, container);

        public override void OnResume ()
        {
            Application.Current.MainPage = _page;
            _page.IsPlatformEnabled = true;
            _page.SendAppearing ();
        }

        public override void OnPause () => _page.SendDisappearing ();
    }
}
