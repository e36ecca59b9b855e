// Part of the phone stand-in: the LayoutInflater's engine, building views from res/layout/NAME.xml and menus from res/menu/NAME.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using InputTypes = Android.Text.InputTypes;

namespace AndroidStandIn
{
    internal sealed class Inflater
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly ResourceTables _tables;
        readonly Dictionary<string, XDocument> _docs = new ();
        readonly Dictionary<string, Type> _types = new (StringComparer.OrdinalIgnoreCase);

        public Inflater (ResourceTables tables) { _tables = tables; }

        XDocument Load (string folder, int id)
        {
            var path = _tables.File (folder, id) ?? throw new InvalidOperationException ($"No res/{folder} file for {_tables.Name (id)} (0x{id:x}) in {_tables.ResDir}");
            if (!_docs.TryGetValue (path, out var doc)) _docs [path] = doc = XDocument.Load (path, LoadOptions.SetLineInfo);
            return doc;
        }

        /// <summary>(id, null) gives the detached root; (id, parent) adds it to parent and gives parent; (id, parent, false) gives the root unattached.</summary>
        public View Inflate (Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            var doc = Load ("layout", layoutId);
            var name = _tables.Name (layoutId);
            var element = doc.Root;
            if (element.Name.LocalName == "merge") {
                if (root == null || !attachToRoot) throw new InvalidOperationException ("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren (context, element, root, name);
                return root;
            }
            var view = Build (context, element, name);
            if (root != null && attachToRoot) { root.AddView (view); return root; }
            // When root is non-null but not attached, Android gives the view layout params
            // generated from root; here root is simply not used.
            return view;
        }

        View Build (Context context, XElement element, string layout)
        {
            var view = Create (context, element, layout);
            if (view is ViewGroup group) AddChildren (context, element, group, layout);
            return view;
        }

        void AddChildren (Context context, XElement parent, ViewGroup group, string layout)
        {
            foreach (var e in parent.Elements ()) {
                switch (e.Name.LocalName) {
                // The requestFocus tag is skipped here, while Android gives focus to the view that
                // encloses it.
                case "requestFocus":
                    break;
                case "include":
                    var included = (string)e.Attribute ("layout");
                    int id = included != null && included.StartsWith ("@layout/") ? _tables.Id ("Layout", included.Substring (8)) : 0;
                    if (id == 0) throw new InvalidOperationException ($"{layout}.xml: <include> of unknown layout {included}");
                    if (Load ("layout", id).Root.Name.LocalName == "merge") { Inflate (context, id, group, true); break; }
                    var v = Inflate (context, id, group, false);
                    // Only android:id and android:visibility of the include tag are applied;
                    // Android also applies its layout_ attributes when both width and height are
                    // given.
                    var attrs = new XmlAttributeSet (e, _tables);
                    if (attrs.Attr ("id") != null) v.Id = attrs.IdOf ("id");
                    if (attrs.Attr ("visibility") != null) v.Visibility = attrs.Visibility;
                    group.AddView (v);
                    break;
                default:
                    group.AddView (Build (context, e, layout));
                    break;
                }
            }
        }

        View Create (Context context, XElement element, string layout)
        {
            var tag = element.Name.LocalName == "view" ? (string)element.Attribute ("class") : element.Name.LocalName;
            var type = TypeFor (tag);
            var line = ((IXmlLineInfo)element).LineNumber;
            // Failures throw InvalidOperationException, where Android throws InflateException.
            if (type == null) throw new InvalidOperationException ($"Binary XML file {layout}.xml line #{line}: Error inflating class {tag} (no such view type)");
            var attrs = new XmlAttributeSet (element, _tables);
            try {
                var ctor = type.GetConstructor (new [] { typeof (Context), typeof (IAttributeSet) });
                // This falls back to a constructor taking only Context; Android requires the
                // (Context, AttributeSet) constructor and fails without it.
                return (View)(ctor != null ? ctor.Invoke (new object [] { context, attrs }) : Activator.CreateInstance (type, context));
            } catch (TargetInvocationException e) {
                throw new InvalidOperationException ($"Binary XML file {layout}.xml line #{line}: Error inflating class {tag}: {e.InnerException.Message}", e.InnerException);
            }
        }

        /// <summary>Short names are Android's widgets and views; dotted names are full type names in any loaded assembly, ignoring case.</summary>
        Type TypeFor (string tag)
        {
            if (_types.TryGetValue (tag, out var t)) return t;
            var own = typeof (View).Assembly;
            t = tag.Contains ('.')
                ? FindByFullName (tag)
                : new [] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select (ns => own.GetType (ns + tag)).FirstOrDefault (x => x != null);
            if (t != null && typeof (View).IsAssignableFrom (t)) return _types [tag] = t;
            return null;
        }

        static Type FindByFullName (string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies ()) {
                var t = a.GetType (name, false, true);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Adds the items of res/menu/NAME.xml: android:id and android:title.</summary>
        public void InflateMenu (int menuId, Menu menu)
        {
            // Descendants puts items of nested submenus and groups into this one menu, and only id
            // and title are read; Android builds submenus and reads attributes such as icon and
            // showAsAction.
            foreach (var item in Load ("menu", menuId).Descendants ().Where (e => e.Name.LocalName == "item")) {
                var a = new XmlAttributeSet (item, _tables);
                menu.AddItem (a.Attr ("id") != null ? a.IdOf ("id") : 0, _tables.Text (a.Attr ("title")) ?? "");
            }
        }
    }

    /// <summary>The attributes of one layout element, as the views' constructors read them.</summary>
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XAttribute [] _attrs;
        readonly ResourceTables _tables;

        public XmlAttributeSet (XElement element, ResourceTables tables)
        {
            _attrs = element.Attributes ().Where (a => !a.IsNamespaceDeclaration).ToArray ();
            _tables = tables;
        }

        public string GetAttributeValue (string namespaceUri, string name)
            => _attrs.FirstOrDefault (a => a.Name.LocalName == name && a.Name.NamespaceName == (namespaceUri ?? ""))?.Value;

        public int GetAttributeResourceValue (string namespaceUri, string attribute, int defaultValue)
        {
            var v = GetAttributeValue (namespaceUri, attribute);
            if (v == null || !v.StartsWith ("@") || !v.Contains ('/')) return defaultValue;
            var slash = v.IndexOf ('/');
            var kind = v.Substring (1, slash - 1).TrimStart ('+');
            var name = v.Substring (slash + 1);
            if (kind == "id") return _tables.IdOrNew (name);
            int id = _tables.Id (char.ToUpperInvariant (kind [0]) + kind.Substring (1), name);
            return id == 0 ? defaultValue : id;
        }

        internal string Attr (string name) => GetAttributeValue (Inflater.AndroidNs, name);
        internal string Text (string name) => _tables.Text (Attr (name));
        internal int IdOf (string name) => GetAttributeResourceValue (Inflater.AndroidNs, name, -1);
        internal ViewStates Visibility => Attr ("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };

        internal InputTypes InputType
        {
            get {
                var r = (InputTypes)0;
                foreach (var part in (Attr ("inputType") ?? "").Split ('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    r |= part switch {
                        "text" => InputTypes.ClassText,
                        "number" => InputTypes.ClassNumber,
                        "numberDecimal" => InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
                        "phone" => InputTypes.ClassPhone,
                        "textEmailAddress" => InputTypes.ClassText | InputTypes.TextVariationEmailAddress,
                        "textPassword" => InputTypes.ClassText | InputTypes.TextVariationPassword,
                        "textPersonName" => InputTypes.ClassText | InputTypes.TextVariationPersonName,
                        "textUri" => InputTypes.ClassText | InputTypes.TextVariationUri,
                        "textCapWords" => InputTypes.ClassText | InputTypes.TextFlagCapWords,
                        "textCapSentences" => InputTypes.ClassText | InputTypes.TextFlagCapSentences,
                        "textCapCharacters" => InputTypes.ClassText | InputTypes.TextFlagCapCharacters,
                        "textMultiLine" => InputTypes.ClassText | InputTypes.TextFlagMultiLine,
                        _ => 0,
                    };
                return r;
            }
        }
    }
}
