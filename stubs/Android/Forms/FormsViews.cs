// Part of the phone stand-in: a Forms page shown as phone views that follow their elements, with readable ids (forms_button_0...) in tree order.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AListView = Android.Widget.ListView;
using AScrollView = Android.Widget.ScrollView;
using ASwitch = Android.Widget.Switch;
using AView = Android.Views.View;
using Button = Xamarin.Forms.Button;
using Label = Xamarin.Forms.Label;
using ListView = Xamarin.Forms.ListView;
using ScrollView = Xamarin.Forms.ScrollView;
using Switch = Xamarin.Forms.Switch;
using View = Xamarin.Forms.View;

namespace AndroidStandIn
{
    /// <summary>
    /// Turns a ContentPage's content into phone views. Each element's view is made once and kept in
    /// a weak table, so asking for it again returns the same view, detached from its old parent.
    /// Show builds the tree, then Number gives buttons, switches, labels and lists ids by kind and
    /// tree position; a list's item changes renumber them. Only Button, Label, Switch, StackLayout,
    /// ScrollView and ListView get views here, with list rows only from ViewCell. Other elements
    /// throw NotSupportedException, unlike Xamarin.Forms on Android, which renders its other
    /// built-in elements too.
    /// </summary>
    internal sealed class FormsViews
    {
        readonly Context _context;
        readonly ConditionalWeakTable<View, AView> _made = new ();
        AView _root;

        public FormsViews (Context context) { _context = context; }

        /// <summary>The page's content as phone views.</summary>
        public AView Show (ContentPage page, ViewGroup container)
        {
            _root = Make (page.Content, container);
            Number ();
            return _root;
        }

        /// <summary>The element's phone view, made once: it follows IsVisible and IsEnabled, and carries the element's platform effects.</summary>
        AView Make (View element, ViewGroup container)
        {
            if (_made.TryGetValue (element, out var made)) {
                (made.Parent as ViewGroup)?.RemoveView (made);
                return made;
            }
            AView view;
            switch (element) {
            case Button b:
                var type = Registrar.Registered.GetHandlerType (b.GetType ()) ?? typeof (ButtonRenderer);
                var renderer = (ButtonRenderer)Activator.CreateInstance (type, _context);
                renderer.SetElement (b);
                view = renderer.Control;
                break;
            case Label l:
                var text = new TextView (_context);
                Follow (l, Label.TextProperty, () => text.Text = l.Text);
                view = text;
                break;
            case Switch s:
                var sw = new ASwitch (_context);
                Follow (s, Switch.IsToggledProperty, () => sw.Checked = s.IsToggled);
                sw.CheckedChange += (o, e) => s.IsToggled = e.IsChecked;
                view = sw;
                break;
            case StackLayout stack:
                var linear = new LinearLayout (_context) { Orientation = stack.Orientation == StackOrientation.Vertical ? Orientation.Vertical : Orientation.Horizontal };
                foreach (var child in stack.Children) linear.AddView (Make (child, linear));
                view = linear;
                break;
            case ScrollView scroll:
                var frame = new AScrollView (_context);
                if (scroll.Content != null) frame.AddView (Make (scroll.Content, frame));
                view = frame;
                break;
            case ListView list:
                view = MakeList (list);
                break;
            default:
                throw new NotSupportedException ($"The phone stand-in has no view for the Forms element {element.GetType ().FullName}.");
            }
            _made.Add (element, view);
            Follow (element, VisualElement.IsVisibleProperty, () => view.Visibility = element.IsVisible ? ViewStates.Visible : ViewStates.Gone);
            Follow (element, VisualElement.IsEnabledProperty, () => view.Enabled = element.IsEnabled);
            element.EffectControlProvider = new EffectHost (view, view as ViewGroup ?? container);
            return view;
        }

        /// <summary>The rows are the realised cells' views; they follow the list's items.</summary>
        AView MakeList (ListView list)
        {
            var phone = new AListView (_context);
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var adapter = new CellAdapter (this, cells);
            phone.Adapter = adapter;
            cells.CollectionChanged += (o, e) => FormsPhone.OnUi (() => {
                adapter.NotifyDataSetChanged ();
                Number ();
            });
            return phone;
        }

        /// <summary>Applies the property now and, on the UI thread, each time it changes (changes may come from any thread).</summary>
        static void Follow (BindableObject element, BindableProperty property, Action apply)
        {
            apply ();
            element.PropertyChanged += (o, e) => {
                if (e.PropertyName == property.PropertyName) FormsPhone.OnUi (apply);
            };
        }

        /// <summary>Forms elements have no Android ids, so their views get forms_label_N, forms_button_N, forms_switch_N and forms_list_N in tree order.</summary>
        void Number ()
        {
            if (_root == null) return;
            var counts = new Dictionary<string, int> ();
            var tables = Device.Current.Tables;
            void Walk (AView v)
            {
                var kind = v switch { ASwitch => "forms_switch", AButton => "forms_button", TextView => "forms_label", AListView => "forms_list", _ => null };
                if (kind != null) {
                    counts.TryGetValue (kind, out int n);
                    counts [kind] = n + 1;
                    v.Id = tables.IdOrNew (kind + "_" + n);
                }
                if (v is ViewGroup g) foreach (var c in g.Children) Walk (c);
            }
            Walk (_root);
        }

        sealed class CellAdapter : BaseAdapter
        {
            readonly FormsViews _views;
            readonly ITemplatedItemsList<Cell> _cells;

            public CellAdapter (FormsViews views, ITemplatedItemsList<Cell> cells) { _views = views; _cells = cells; }

            public override int Count => _cells.Count;
            public override long GetItemId (int position) => position;
            public override AView GetView (int position, AView convertView, ViewGroup parent) => _cells [position] is ViewCell cell
                ? _views.Make (cell.View, parent)
                : throw new NotSupportedException ($"The phone stand-in shows only ViewCell rows, not {_cells [position].GetType ().FullName}.");
        }

        /// <summary>Gives each platform effect of the element its phone views; Forms then attaches it.</summary>
        sealed class EffectHost : IEffectControlProvider
        {
            readonly AView _control;
            readonly ViewGroup _container;

            public EffectHost (AView control, ViewGroup container) { _control = control; _container = container; }

            public void RegisterEffect (Effect effect)
            {
                if (effect is not PlatformEffect platform) return;
                platform.SetContainer (_container);
                platform.SetControl (_control);
            }
        }
    }
}
