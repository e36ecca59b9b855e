// Stand-in for AndroidX.Fragment.App on the phone stand-in: fragments added to an activity's views through transactions run on the UI queue.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager _fm;
        public FragmentManager SupportFragmentManager => _fm ??= new FragmentManager (this);

        public override void OnBackPressed ()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStack ();
            else base.OnBackPressed ();
        }

        internal override void PerformResume ()
        {
            base.PerformResume ();
            foreach (var f in SupportFragmentManager.Added.ToArray ()) f.MoveToResumed ();
        }

        internal override void PerformPause ()
        {
            foreach (var f in SupportFragmentManager.Added.ToArray ()) f.PerformPause ();
            base.PerformPause ();
        }

        internal override void CreateMenu (Menu menu)
        {
            base.CreateMenu (menu);
            foreach (var f in SupportFragmentManager.Added.Where (f => f.HasOptionsMenu).ToArray ())
                f.OnCreateOptionsMenu (menu, MenuInflater);
        }

        internal override bool SelectMenuItem (IMenuItem item)
            => base.SelectMenuItem (item) || SupportFragmentManager.Added.Where (f => f.HasOptionsMenu).ToArray ().Any (f => f.OnOptionsItemSelected (item));
    }

    public class Fragment : Java.Lang.Object
    {
        bool _resumed;
        internal int ContainerId;

        public FragmentActivity Activity { get; internal set; }
        public View View { get; internal set; }
        internal string Tag;
        public bool HasOptionsMenu { get; set; }
        public Resources Resources => (Activity ?? throw new InvalidOperationException ($"Fragment {GetType ().Name} not attached to a context.")).Resources;

        public virtual void OnCreate (Bundle savedInstanceState) { }
        public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated (Bundle savedInstanceState) { }
        public virtual void OnResume () { }
        public virtual void OnPause () { }
        public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
        public virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }

        public void StartActivity (Intent intent) => Device.Current.Launch (intent, Attached (), null, -1);
        public void StartActivityForResult (Intent intent, int requestCode) => Device.Current.Launch (intent, Attached (), this, requestCode);

        FragmentActivity Attached () => Activity ?? throw new InvalidOperationException ($"Fragment {GetType ().Name} not attached to Activity");

        /// <summary>Attach, create, make the view and put it in its container, then resume with a resumed activity.</summary>
        internal virtual void PerformAdd (FragmentActivity activity, int containerId, string tag)
        {
            Activity = activity; ContainerId = containerId; Tag = tag;
            // No OnAttach, OnStart or OnStop runs in this stub; Android's fragment goes through
            // them around these calls.
            OnCreate (null);
            var container = containerId == 0 ? null : activity.FindViewById<ViewGroup> (containerId)
                ?? throw new InvalidOperationException ($"No view found for id 0x{containerId:x} ({Device.Current.Tables.Name (containerId)}) for fragment {GetType ().Name}");
            View = OnCreateView (LayoutInflater.From (activity), container, null);
            if (View != null) {
                container?.AddView (View);
                OnViewCreated (View, null);
            }
            OnActivityCreated (null);
            if (activity.LifeState == Android.App.Activity.State.Resumed) MoveToResumed ();
        }

        internal void MoveToResumed ()
        {
            if (_resumed) return;
            _resumed = true;
            OnResume ();
        }

        internal void PerformPause ()
        {
            if (!_resumed) return;
            _resumed = false;
            OnPause ();
        }

        /// <summary>
        /// Removal here only pauses and detaches the fragment; Android also runs OnStop,
        /// OnDestroyView, OnDestroy and OnDetach.
        /// </summary>
        internal virtual void PerformRemove ()
        {
            PerformPause ();
            if (View?.Parent is ViewGroup parent) parent.RemoveView (View);
            View = null;
            Activity = null;
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity);

        /// <summary>Shown after the current work: OnCreate, OnCreateDialog, then the dialog shows; closing it removes the fragment.</summary>
        public void Show (FragmentManager manager, string tag)
        {
            Device.Current.Post (() => {
                manager.Added.Add (this);
                PerformAdd (manager.Activity, 0, tag);
            });
        }

        internal override void PerformAdd (FragmentActivity activity, int containerId, string tag)
        {
            base.PerformAdd (activity, containerId, tag);
            // With container id 0, the view from OnCreateView is put nowhere in this stub;
            // Android's DialogFragment places it inside the dialog.
            Dialog = OnCreateDialog (null);
            Dialog.Dismissed += () => { Activity?.SupportFragmentManager.Added.Remove (this); PerformRemove (); };
            Dialog.Show ();
        }

        public void Dismiss () => Dialog?.Dismiss ();
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly List<Fragment> Added = new List<Fragment> ();

        internal FragmentManager (FragmentActivity activity) { Activity = activity; }

        public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
        /// <summary>No transaction here goes to the back stack, so it stays empty.</summary>
        public int BackStackEntryCount => 0;
        public void PopBackStack () { }

        internal void Run (List<Action> ops)
        {
            if (Activity.LifeState == Android.App.Activity.State.Destroyed) return;
            foreach (var op in ops) op ();
            Device.Current.InvalidateMenu (Activity);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _fm;
        readonly List<Action> _ops = new List<Action> ();

        internal FragmentTransaction (FragmentManager fm) { _fm = fm; }

        public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag)
        {
            _ops.Add (() => { _fm.Added.Add (fragment); fragment.PerformAdd (_fm.Activity, containerViewId, tag); });
            return this;
        }

        public FragmentTransaction Replace (int containerViewId, Fragment fragment)
        {
            _ops.Add (() => { foreach (var f in _fm.Added.Where (f => f.ContainerId == containerViewId).ToArray ()) RemoveNow (f); });
            return Add (containerViewId, fragment, null);
        }

        public FragmentTransaction Remove (Fragment fragment)
        {
            _ops.Add (() => RemoveNow (fragment));
            return this;
        }

        void RemoveNow (Fragment f)
        {
            if (!_fm.Added.Remove (f)) return;
            f.PerformRemove ();
        }

        /// <summary>Runs after the current UI work, as Android does (an activity being created runs it before it resumes).</summary>
        public int Commit ()
        {
            var ops = _ops.ToList ();
            Device.Current.CommitFragments (_fm, ops);
            // Always 0 here; Android returns a negative number when the transaction was not added
            // to the back stack.
            return 0;
        }
    }
}
