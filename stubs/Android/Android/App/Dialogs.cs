// Stand-in for Android.App dialogs on the phone stand-in: dialogs open on the device's stack until dismissed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog (Context context) { Context = context; }

        public Context Context { get; }
        internal bool IsShowing;
        internal bool Cancelable = true;
        internal string TitleText;
        internal View ContentView;
        /// <summary>App code awaits its answer (a Forms alert): while it shows, one pending async void method waits on the user.</summary>
        internal bool AnswerAwaited;
        internal event Action Dismissed;

        public void SetCancelable (bool flag) => Cancelable = flag;
        public virtual void Show ()
        {
            if (IsShowing) return;
            IsShowing = true;
            Device.Current.ShowDialog (this);
        }

        public virtual void Dismiss ()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Device.Current.RemoveDialog (this);
            Dismissed?.Invoke ();
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons = new ();
        internal string MessageText;

        protected AlertDialog (Context context) : base (context) { }

        public void SetMessage (string message) => MessageText = message;

        /// <summary>A press of the button: its handler runs with this dialog as sender, then the dialog closes.</summary>
        internal void Press (int index)
        {
            var b = Buttons [index];
            try {
                b.Handler?.Invoke (this, new DialogClickEventArgs (b.Which));
            } finally {
                Device.Current.Post (Dismiss);
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            string _title, _message;
            View _view;
            readonly List<(string, int, EventHandler<DialogClickEventArgs>)> _buttons = new ();

            public Builder (Context context) { _context = context; }

            public Builder SetTitle (string title) { _title = title; return this; }
            public Builder SetMessage (string message) { _message = message; return this; }
            public Builder SetView (View view) { _view = view; return this; }
            public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) => Button (text, -1, handler);
            public Builder SetPositiveButton (int textId, EventHandler<DialogClickEventArgs> handler) => Button (_context.GetString (textId), -1, handler);
            public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) => Button (text, -2, handler);
            public Builder SetNegativeButton (int textId, EventHandler<DialogClickEventArgs> handler) => Button (_context.GetString (textId), -2, handler);

            Builder Button (string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.RemoveAll (b => b.Item2 == which);
                _buttons.Add ((text, which, handler));
                return this;
            }

            public AlertDialog Create ()
            {
                var d = new AlertDialog (_context) { TitleText = _title, MessageText = _message, ContentView = _view };
                _buttons.Sort ((a, b) => a.Item2.CompareTo (b.Item2));
                d.Buttons.AddRange (_buttons);
                return d;
            }

            public AlertDialog Show ()
            {
                var d = Create ();
                d.Show ();
                return d;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    /// <summary>While one shows, the device is not idle.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog (Context context) : base (context) { }
        /// <summary>
        /// Ignored here; on Android it chooses between the spinner and the horizontal bar.
        /// </summary>
        public void SetProgressStyle (ProgressDialogStyle style) { }
    }
}
