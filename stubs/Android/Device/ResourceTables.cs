// Part of the phone stand-in: the app's generated Resource ids by name, and the values from res/values/*.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace AndroidStandIn
{
    internal sealed class ResourceTables
    {
        readonly Dictionary<int, (string Kind, string Name)> _byId = new ();
        readonly Dictionary<string, Dictionary<string, int>> _byName = new (StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _strings = new ();
        readonly Dictionary<string, string> _colors = new ();
        int _nextId = 0x7f7f0000;

        public ResourceTables (Assembly app, string resDir)
        {
            ResDir = resDir;
            var resource = Device.TypesOf (app).FirstOrDefault (t => t.IsPublic && t.Name == "Resource" && t.GetNestedType ("Layout") != null);
            if (resource != null) {
                resource.GetMethod ("UpdateIdValues", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke (null, null);
                foreach (var kind in resource.GetNestedTypes ())
                    foreach (var f in kind.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int) && kind.Name != "Styleable"))
                        Add (kind.Name, f.Name, (int)f.GetValue (null));
            }
            var values = Path.Combine (resDir, "values");
            if (Directory.Exists (values))
                foreach (var file in Directory.GetFiles (values, "*.xml").OrderBy (f => f, StringComparer.Ordinal))
                    foreach (var e in XDocument.Load (file).Root.Elements ()) {
                        var name = (string)e.Attribute ("name");
                        if (name == null) continue;
                        // Only string and color values are read, and only from res/values itself;
                        // Android also has dimens, integers, arrays and qualified folders such as
                        // values-land.
                        if (e.Name.LocalName == "string") _strings [name] = Unescape (e.Value);
                        else if (e.Name.LocalName == "color") _colors [name] = e.Value.Trim ();
                    }
        }

        public string ResDir { get; }

        void Add (string kind, string name, int id)
        {
            _byId.TryAdd (id, (kind, name));
            if (!_byName.TryGetValue (kind, out var names)) _byName [kind] = names = new Dictionary<string, int> ();
            names [name] = id;
        }

        public string Name (int id) => _byId.TryGetValue (id, out var e) ? e.Name : null;
        public string IdName (int id) => _byId.TryGetValue (id, out var e) && e.Kind == "Id" ? e.Name : null;

        /// <summary>The id of KIND/NAME (exact name first, then ignoring case); 0 when there is none.</summary>
        public int Id (string kind, string name)
        {
            if (!_byName.TryGetValue (kind, out var names)) return 0;
            if (names.TryGetValue (name, out var id)) return id;
            // This falls back to a case-insensitive match, unlike Android, whose resource names
            // are case-sensitive.
            var k = names.Keys.FirstOrDefault (n => string.Equals (n, name, StringComparison.OrdinalIgnoreCase));
            return k == null ? 0 : names [k];
        }

        /// <summary>A layout's @+id/x that the Resource class lacks still gets an id, as aapt would give it.</summary>
        public int IdOrNew (string name)
        {
            int id = Id ("Id", name);
            if (id == 0) Add ("Id", name, id = _nextId++);
            return id;
        }

        public string String (int id)
        {
            var name = _byId.TryGetValue (id, out var e) && e.Kind == "String" ? e.Name : throw Android.Content.Res.Resources.NotFound (id);
            return _strings.TryGetValue (name, out var s) ? s : throw Android.Content.Res.Resources.NotFound (id);
        }

        public int Color (int id)
        {
            var name = _byId.TryGetValue (id, out var e) && e.Kind == "Color" ? e.Name : throw Android.Content.Res.Resources.NotFound (id);
            return ParseColor (_colors.TryGetValue (name, out var c) ? c : throw Android.Content.Res.Resources.NotFound (id), 0);
        }

        int ParseColor (string value, int depth)
        {
            if (value.StartsWith ("@color/") && depth < 8 && _colors.TryGetValue (value.Substring (7), out var other)) return ParseColor (other, depth + 1);
            // A value that is neither a # color nor a resolvable @color/ reference gives 0 here;
            // Android rejects it when the app is built.
            if (!value.StartsWith ("#")) return 0;
            var hex = value.Substring (1);
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat (hex.Select (ch => new string (ch, 2)));
            uint v = uint.Parse (hex, NumberStyles.HexNumber);
            return (int)(hex.Length == 6 ? 0xFF000000 | v : v);
        }

        /// <summary>An attribute's text: @string/x resolved, Android's escapes undone.</summary>
        public string Text (string value)
        {
            if (value == null) return null;
            if (value.StartsWith ("@string/")) return _strings.TryGetValue (value.Substring (8), out var s) ? s : value;
            return Unescape (value);
        }

        static string Unescape (string s)
        {
            s = s.Trim ();
            if (s.Length >= 2 && s [0] == '"' && s [s.Length - 1] == '"') s = s.Substring (1, s.Length - 2);
            return s.Replace ("\\n", "\n").Replace ("\\'", "'").Replace ("\\\"", "\"").Replace ("\\@", "@").Replace ("\\\\", "\\");
        }

        /// <summary>res/KIND/NAME.xml for a layout or menu id (the file name's case as in the Resource class, else any case).</summary>
        public string File (string folder, int id)
        {
            var name = Name (id) ?? throw Android.Content.Res.Resources.NotFound (id);
            var dir = Path.Combine (ResDir, folder);
            var path = Path.Combine (dir, name + ".xml");
            if (System.IO.File.Exists (path)) return path;
            return Directory.Exists (dir) ? Directory.GetFiles (dir, "*.xml").FirstOrDefault (f => string.Equals (Path.GetFileNameWithoutExtension (f), name, StringComparison.OrdinalIgnoreCase)) : null;
        }
    }
}
