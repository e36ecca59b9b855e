// Part of the phone stand-in: the device console (one command a line; each runs on the UI thread, then the phone waits until idle).
//
// Commands (ID is a view's id name as in the layout, e.g. btnNext; views of a Forms page are named forms_label_N,
// forms_button_N, forms_switch_N and forms_list_N by kind in tree order; N counts from 0):
//   screen                 print the screen: activity, views with ids, list rows, menu, dialogs, then the toasts,
//                          notifications and outside launches since the last screen
//   tap ID [N]             click the Nth visible view with that id (dialogs first, then the activity with its list
//                          rows, then menu action views); ID may also be a view's text in quotes ("Mon 03")
//   type ID TEXT           set the view's text (the rest of the line)
//   check ID on|off        set a switch
//   item ID N              tap row N of a list
//   scroll ID              fling a list to its end
//   menu TITLE             select the options-menu item with that title (its action view is clicked if it has one)
//   dialog BUTTON          press the button with that text on the top dialog
//   set ID VALUE           number picker (a number or a displayed value), date picker (yyyy-MM-dd), time picker (HH:mm)
//   submit ID NAME=VALUE.. post the web view's form: its fields (screen lists them after form:) with the values given
//                          ("NAME=VALUE" in quotes when it holds spaces), then follow the answer's redirects
//   page ID N              swipe a pager (or the pager inside the view) to page N (or +K / -K pages from the current one)
//   back                   the back key (closes a cancelable dialog first)
//   up                     the action bar's home/up button
//   photo PATH             the file the next photo pick or capture answers with (none: the user cancels)
//   location LAT LNG       move the phone; location listeners hear it
//   push TITLE|BODY        deliver a push notification to the app's hub listener
//   notification           tap the last posted notification
//   restart                end the app's process and start it again from its launcher (storage stays)
//   quit                   end the console
// Failures print "error: ..."; an exception escaping app code run later on the UI thread prints "crash: TYPE: MESSAGE".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using AndroidX.ViewPager.Widget;
using WindowsAzure.Messaging.NotificationHubs;
using Notification = AndroidX.Core.App.NotificationCompat.Notification;

namespace AndroidStandIn
{
    public sealed partial class Device
    {
        /// <summary>Reads commands until `quit` or the end of input, echoing each and printing what it printed.</summary>
        public static void RunConsole (Device d, TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine ()) != null) {
                line = line.Trim ();
                if (line.Length == 0 || line.StartsWith ("#")) continue;
                output.WriteLine ("> " + line);
                if (line == "quit") break;
                output.Write (d.Run (line));
                output.Flush ();
            }
        }

        /// <summary>Runs one console command on the UI thread, waits until idle, and returns what it printed.</summary>
        public string Run (string commandLine)
        {
            _ui.Send (_ => {
                try { Execute (commandLine.Trim ()); }
                catch (CommandException e) { Print ("error: " + e.Message); }
                catch (Exception e) { Print ("error: " + Describe (e)); }
            }, null);
            WaitIdle ();
            lock (_out) {
                var s = _out.ToString ();
                _out.Clear ();
                return s;
            }
        }

        public string Screen () => OnUi (ScreenText);

        sealed class CommandException : Exception
        {
            public CommandException (string message) : base (message) { }
        }

        void Execute (string line)
        {
            int sp = line.IndexOf (' ');
            string verb = sp < 0 ? line : line.Substring (0, sp), rest = sp < 0 ? "" : line.Substring (sp + 1).Trim ();
            var args = Split (rest);
            string Arg (int i) => i < args.Count ? args [i] : throw new CommandException ($"{verb}: missing argument");
            string Rest (int skip) => (skip == 0 ? rest : rest.Substring (Math.Min (rest.Length, rest.IndexOf (Arg (skip - 1), StringComparison.Ordinal) + Arg (skip - 1).Length)).TrimStart ('"')).Trim ().Trim ('"');

            switch (verb) {
            case "screen": Print (ScreenText ().TrimEnd ('\n')); break;
            case "tap": Tap (Arg (0), args.Count > 1 ? Int (args [1]) : 0); break;
            case "type": Type (Arg (0), Rest (1)); break;
            case "check": Check (Arg (0), Arg (1)); break;
            case "item": Item (Arg (0), Int (Arg (1))); break;
            case "scroll": (Find<AbsListView> (Arg (0))).ScrollToEnd (); break;
            case "menu": Menu (Rest (0)); break;
            case "dialog": Dialog (Rest (0)); break;
            case "set": Set (Arg (0), Rest (1)); break;
            case "submit": Submit (Arg (0), args.Skip (1)); break;
            case "page": Page (Arg (0), Arg (1)); break;
            case "back": Back (); break;
            case "up": Top ().SelectMenuItem (new MenuItem (Android.Resource.Id.Home, "Home")); break;
            case "photo":
                var path = Path.GetFullPath (Rest (0));
                _photo = File.Exists (path) ? path : throw new CommandException ("no such file: " + path);
                break;
            case "location":
                Location = new Android.Locations.Location (Android.Locations.LocationManager.GpsProvider) { Latitude = Double (Arg (0)), Longitude = Double (Arg (1)) };
                foreach (var l in _locationManager.Listeners.ToArray ()) l.OnLocationChanged (Location);
                break;
            case "push":
                var parts = Rest (0).Split ('|', 2);
                (PushListener ?? throw new CommandException ("no push listener (the notification hub was not given one)"))
                    .OnPushNotificationReceived (Application, new NotificationMessage (parts [0].Trim (), parts.Length > 1 ? parts [1].Trim () : ""));
                break;
            case "notification": TapNotification (); break;
            case "restart": Restart (); break;
            case "quit": break;
            default: throw new CommandException ("unknown command: " + verb);
            }
        }

        static List<string> Split (string s)
        {
            var r = new List<string> ();
            for (int i = 0; i < s.Length;) {
                if (s [i] == ' ') { i++; continue; }
                int end;
                if (s [i] == '"') { end = s.IndexOf ('"', i + 1); if (end < 0) end = s.Length; r.Add (s.Substring (i + 1, end - i - 1)); i = end + 1; }
                else { end = s.IndexOf (' ', i); if (end < 0) end = s.Length; r.Add (s.Substring (i, end - i)); i = end; }
            }
            return r;
        }

        static int Int (string s) => int.TryParse (s, out var v) ? v : throw new CommandException ("not a number: " + s);
        static double Double (string s) => double.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : throw new CommandException ("not a number: " + s);

        Activity Top () => CurrentActivity ?? throw new CommandException ("no activity (home screen)");

        #region Finding views

        static bool Shown (View v)
        {
            for (var x = v; x != null; x = x.Parent as View)
                if (x.Visibility != ViewStates.Visible) return false;
            return true;
        }

        static IEnumerable<View> Tree (View v)
        {
            if (v == null) yield break;
            yield return v;
            if (v is ViewGroup g)
                foreach (var c in g.Children.ToArray ())
                    foreach (var d in Tree (c)) yield return d;
        }

        /// <summary>Everything a finger can reach, top first: open dialogs, the activity, menu action views.</summary>
        IEnumerable<View> Reachable ()
        {
            var dialogs = VisibleDialogs ();
            dialogs.Reverse ();
            foreach (var d in dialogs) foreach (var v in Tree (d.ContentView)) yield return v;
            var top = CurrentActivity;
            if (top == null) yield break;
            foreach (var v in Tree (top.Content)) yield return v;
            foreach (var item in top.OptionsMenu?.Items ?? new List<MenuItem> ()) foreach (var v in Tree (item.ActionView)) yield return v;
        }

        static string Flat (string s) => (s ?? "").Replace ('\n', ' ').Trim ();

        View FindView (string id, int n = 0)
        {
            var all = Reachable ().Where (Shown).ToList ();
            var byId = all.Where (v => Tables.IdName (v.Id) == id).ToList ();
            if (byId.Count == 0) byId = all.Where (v => v is TextView t && string.Equals (Flat (t.Text), id, StringComparison.OrdinalIgnoreCase)).ToList ();
            if (byId.Count == 0) throw new CommandException ("no visible view " + id);
            if (n < 0 || n >= byId.Count) throw new CommandException ($"only {byId.Count} visible view(s) {id}");
            return byId [n];
        }

        T Find<T> (string id) where T : View => FindView (id) as T ?? throw new CommandException ($"{id} is not a {typeof (T).Name}");

        #endregion

        #region Commands

        /// <summary>A tap goes to the view, or (unhandled inside a list row) to the row as an item click.</summary>
        void Tap (string id, int n)
        {
            var view = FindView (id, n);
            if (!view.Enabled) throw new CommandException (id + " is disabled");
            for (var v = view; v != null; v = v.Parent as View) {
                if (v.PerformClick ()) return;
                if (v.Parent is ListView list) { list.PerformItemClick (v, list.Children.IndexOf (v), list.Adapter.GetItemId (list.Children.IndexOf (v))); return; }
            }
        }

        void Type (string id, string text)
        {
            var view = FindView (id);
            if (view is TextView tv) tv.Text = text;
            else (view.GetType ().GetProperty ("Text", typeof (string)) ?? throw new CommandException (id + " takes no text")).SetValue (view, text);
            if (view.Context is Activity a) a.CurrentFocus = view;
        }

        void Check (string id, string state)
        {
            bool on = state == "on" ? true : state == "off" ? false : throw new CommandException ("check: on or off");
            var view = FindView (id);
            if (view is CompoundButton cb) cb.Checked = on;
            else (view.GetType ().GetProperty ("Checked", typeof (bool)) ?? throw new CommandException (id + " cannot be checked")).SetValue (view, on);
        }

        void Item (string id, int n)
        {
            var list = Find<ListView> (id);
            if (n < 0 || n >= list.ChildCount) throw new CommandException ($"{id} has {list.ChildCount} row(s)");
            list.PerformItemClick (list.GetChildAt (n), n, list.Adapter.GetItemId (n));
        }

        void Menu (string title)
        {
            var top = Top ();
            var item = top.OptionsMenu?.Items.FirstOrDefault (i => string.Equals (i.Title, title, StringComparison.OrdinalIgnoreCase))
                ?? throw new CommandException ("no menu item " + title);
            if (item.ActionView != null) item.ActionView.PerformClick ();
            else top.SelectMenuItem (item);
        }

        void Dialog (string button)
        {
            var d = VisibleDialogs ().LastOrDefault () as AlertDialog ?? throw new CommandException ("no dialog");
            int i = d.Buttons.FindIndex (b => string.Equals (b.Text, button, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new CommandException ($"the dialog has no button {button}");
            d.Press (i);
        }

        void Set (string id, string value)
        {
            switch (FindView (id)) {
            case NumberPicker p:
                int index = Array.FindIndex (p.DisplayedValues ?? new string [0], s => string.Equals (s, value, StringComparison.OrdinalIgnoreCase));
                int v = index >= 0 ? p.MinValue + index : Int (value);
                p.Value = v >= p.MinValue && v <= p.MaxValue ? v : throw new CommandException ($"{value} is outside {p.MinValue}..{p.MaxValue}");
                break;
            case DatePicker dp:
                var date = DateTime.ParseExact (value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                dp.UpdateDate (date.Year, date.Month - 1, date.Day);
                break;
            case TimePicker tp:
                var time = DateTime.ParseExact (value, "HH:mm", CultureInfo.InvariantCulture);
                tp.CurrentHour = new Java.Lang.Integer (time.Hour);
                tp.CurrentMinute = new Java.Lang.Integer (time.Minute);
                break;
            default: throw new CommandException (id + " is not a picker");
            }
        }

        void Submit (string id, IEnumerable<string> pairs)
        {
            var web = Find<WebView> (id);
            var fields = web.Page?.Action != null ? web.Page.Fields.ToDictionary (f => f.Key, f => f.Value) : throw new CommandException (id + " shows no form");
            foreach (var pair in pairs) {
                int eq = pair.IndexOf ('=');
                if (eq < 1) throw new CommandException ("submit: NAME=VALUE, not " + pair);
                var name = pair.Substring (0, eq);
                fields [fields.ContainsKey (name) ? name : throw new CommandException ("the form has no field " + name)] = pair.Substring (eq + 1);
            }
            web.Submit (fields);
        }

        void Page (string id, string n)
        {
            var pager = Tree (FindView (id)).OfType<ViewPager> ().FirstOrDefault () ?? throw new CommandException (id + " is not a pager");
            if (pager.Adapter == null) throw new CommandException (id + " has no pages");
            int target = n.StartsWith ("+") || n.StartsWith ("-") ? pager.CurrentItem + Int (n) : Int (n);
            if (target < 0 || target >= pager.Adapter.Count) throw new CommandException ($"{id} has {pager.Adapter.Count} page(s)");
            if (!pager.OnTouchEvent (new MotionEvent ())) throw new CommandException (id + " does not take the swipe");
            pager.Swipe (target);
        }

        void Back ()
        {
            if (VisibleDialogs ().LastOrDefault () is Dialog d) {
                if (d.Cancelable) d.Dismiss ();
                return;
            }
            Top ().OnBackPressed ();
        }

        void TapNotification ()
        {
            (int Id, Notification N) last;
            lock (_notifications) last = _notifications.Count > 0 ? _notifications [^1] : throw new CommandException ("no notification");
            if (last.N.AutoCancel) lock (_notifications) _notifications.Remove (last);
            last.N.ContentIntent?.Send ();
        }

        #endregion

        #region Screen

        string ScreenText ()
        {
            var sb = new StringBuilder ();
            var top = CurrentActivity;
            if (top == null) sb.Append ("activity: none (home screen)\n");
            else {
                sb.Append ($"activity: {top.GetType ().Name} \"{top.Title}\"\n");
                Views (sb, top.Content, "  ");
                foreach (var item in top.OptionsMenu?.Items ?? new List<MenuItem> ()) {
                    var extra = Texts (item.ActionView);
                    sb.Append ($"  menu \"{item.Title}\"{(extra.Length > 0 ? " [" + extra + "]" : "")}\n");
                }
            }
            foreach (var d in VisibleDialogs ()) {
                if (d is ProgressDialog p) { sb.Append ($"  progress \"{p.MessageText}\"\n"); continue; }
                var a = d as AlertDialog;
                sb.Append ($"  dialog \"{d.TitleText}\"{(a?.MessageText != null ? ": " + a.MessageText : "")}\n");
                Views (sb, d.ContentView, "    ");
                if (a != null && a.Buttons.Count > 0) sb.Append ("    buttons: " + string.Join (" ", a.Buttons.Select (b => $"[{b.Text}]")) + "\n");
            }
            lock (_events) {
                foreach (var e in _events) sb.Append (e).Append ('\n');
                _events.Clear ();
            }
            return sb.ToString ();
        }

        void Views (StringBuilder sb, View v, string indent)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            var name = Tables.IdName (v.Id);
            if (name != null) sb.Append ($"{indent}{name} {v.GetType ().Name}{Value (v)}{(v.Enabled ? "" : " (disabled)")}\n");
            if (v is ListView list) {
                for (int i = 0; i < list.ChildCount; i++) sb.Append ($"{indent}  [{i}] {RowText (list.GetChildAt (i))}\n");
                return;
            }
            if (v is not ViewGroup g) return;
            var children = g.Children.ToArray ();
            var top = v is FrameLayout ? Array.FindLastIndex (children, c => c.Opaque && c.Visibility == ViewStates.Visible) : -1;
            foreach (var c in children.Skip (Math.Max (top, 0))) Views (sb, c, indent);
        }

        static string Value (View v) => v switch {
            CompoundButton c => $" [{(c.Checked ? "on" : "off")}]" + (c.Text.Length > 0 ? $" \"{Flat (c.Text)}\"" : ""),
            TextView t => $" \"{Flat (t.Text)}\"" + (t.Text.Length == 0 && !string.IsNullOrEmpty (t.Hint) ? $" hint=\"{Flat (t.Hint)}\"" : ""),
            NumberPicker p => " = " + (p.DisplayedValues != null && p.Value - p.MinValue < p.DisplayedValues.Length ? p.DisplayedValues [p.Value - p.MinValue] : p.Value.ToString ()),
            DatePicker d => " = " + d.DateTime.ToString ("yyyy-MM-dd", CultureInfo.InvariantCulture),
            TimePicker t => $" = {(int)t.CurrentHour:00}:{(int)t.CurrentMinute:00}",
            WebView w => " url=" + w.Url + (w.Page is { } p ? $" \"{p.Text}\"" + (p.Action != null ? " form: " + string.Join (" ", p.Fields.Select (f => f.Key)) : "") : ""),
            ViewPager p => $" page {p.CurrentItem}" + (Texts (p) is var s && s.Length > 0 ? $" \"{s}\"" : ""),
            ImageView i => i.Source != null ? " image=" + i.Source : "",
            _ => Texts (v) is var s2 && s2.Length > 0 ? $" \"{s2}\"" : "",
        };

        /// <summary>The texts of the visible TextViews under a view that have no id of their own (a compound widget's label).</summary>
        static string Texts (View v) => string.Join (" ", Tree (v).Skip (1).Where (x => x is TextView && x.Id == -1 && Shown (x))
            .Select (x => Flat (((TextView)x).Text)).Where (s => s.Length > 0));

        /// <summary>A row's texts; a switch shows as its id name (if any) and state.</summary>
        string RowText (View row) => string.Join (" | ", Tree (row).OfType<TextView> ().Where (Shown)
            .Select (t => t is CompoundButton c ? ($"{Tables.IdName (c.Id)} [{(c.Checked ? "on" : "off")}]" + (c.Text.Length > 0 ? $" \"{Flat (c.Text)}\"" : "")).TrimStart () : Flat (t.Text))
            .Where (s => s.Length > 0));

        #endregion
    }
}
