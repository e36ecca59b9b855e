/*
 * Base activity that screens derive from; it wires layout setup hooks, tracks which activity is in
 * front, and wraps dialogs and intent launching. After the base class inflates a layout,
 * SetContentView calls three overridable hooks in a fixed order: PopulateFromExtras, then
 * SetToolbar, then SetUI. OnResume and OnPause keep two static values up to date, and these are
 * shared by every subclass. All the alert overloads end in one builder method. The modal launch
 * and finish methods pair StartActivityForResult or SetResult with slide-from-bottom transitions
 * and a default request code.
 */
using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using DalraNix.Widgets;
using AlertDialog = Android.App.AlertDialog;

namespace DalraNix.Controllers;

public abstract class _CoreBaseController : AppCompatActivity
{
    /// <summary>
    /// Request code that the modal launch overloads use when none is given, so a subclass's
    /// OnActivityResult can match on 99.
    /// </summary>
    public const int MODAL_ACTIVITY_REQUEST_CODE = 99;
    /// <summary>
    /// Static, so it is shared across all subclasses; OnResume sets it to true and OnPause sets it
    /// to false.
    /// </summary>
    public static bool AppInForeground { get; private set; }
    /// <summary>
    /// Holds the last activity to pass OnResume, and OnPause sets it back to null, so it stays null
    /// until some activity resumes.
    /// </summary>
    public static _CoreBaseController CurrentActivity { get; private set; }
    /// <summary>
    /// The single loading dialog of this activity; ShowLoading replaces it, and HideLoading
    /// dismisses it and sets it to null.
    /// </summary>
    private ProgressDialog _progressDialog;

    /// <summary>
    /// Each subclass supplies its own error handling; the flag defaults to true when callers omit
    /// it.
    /// </summary>
    public abstract void HandleException (Exception ex, bool logoutIfUnauthorised = true);

    public _CoreBaseController () : base ()
    {
    }

    /// <summary>
    /// The hooks run only after base.SetContentView has inflated the layout, so SetUI can find
    /// views. Extras are read first so that SetUI can use fields set from them. Intent.Extras is
    /// null when the launching intent carried none, and the overrides receive that null.
    /// </summary>
    public override void SetContentView (int layoutResID)
    {
        base.SetContentView (layoutResID);

        PopulateFromExtras (Intent.Extras);
        SetToolbar (true, true);
        SetUI ();
    }

    public override void OnRequestPermissionsResult (int requestCode, string [] permissions, Android.Content.PM.Permission [] grantResults)
    {
        // Passes permission results to Xamarin.Essentials first, so that its permission requests
        // started from this activity can complete, and then to the base class.
        Xamarin.Essentials.Platform.OnRequestPermissionsResult (requestCode, permissions, grantResults);

        base.OnRequestPermissionsResult (requestCode, permissions, grantResults);
    }

    protected override void OnResume ()
    {
        base.OnResume ();
        CurrentActivity = this;
        AppInForeground = true;
    }

    protected override void OnPause ()
    {
        base.OnPause ();
        CurrentActivity = null;
        AppInForeground = false;
    }

    protected void DisplayGenericErrorMessage ()
    {
        ShowAlert (Resource.String.core_alert_title_error, Resource.String.core_alert_message_error);
    }

    /// <summary>
    /// Follows the InnerException chain to its deepest link. For example, an AggregateException
    /// that wraps an HttpRequestException, which in turn wraps a WebException, returns the
    /// WebException. An exception with no inner one is returned as it is. A null argument throws on
    /// the first loop test.
    /// </summary>
    protected Exception GetOriginException (Exception exception)
    {
        Exception ex = exception;
        while (ex.InnerException != null) {
            ex = ex.InnerException;
        }
        return ex;
    }

    #region UI

    /// <summary>
    /// The default of -1 stands for "no message given", and any negative value selects the standard
    /// loading string before the string overload is called.
    /// </summary>
    public void ShowLoading (int message = -1)
    {
        //Default message
        if (message < 0) {
            message = Resource.String.core_loading_message;
        }

        ShowLoading (GetString (message));
    }

    public void ShowLoading (string message)
    {
        // A dialog still showing from an earlier call is closed first, so calling this twice
        // leaves no dialog on screen with nothing to dismiss it.
        HideLoading ();
        _progressDialog = new ProgressDialog (this);
        _progressDialog.SetProgressStyle (ProgressDialogStyle.Spinner);
        _progressDialog.SetMessage (message);
        // Because it is not cancelable, the back button does not close the dialog; only
        // HideLoading does.
        _progressDialog.SetCancelable (false);

        _progressDialog.Show ();
    }

    public void HideLoading ()
    {
        // The null check means HideLoading does nothing when no dialog is showing, so it can be
        // called repeatedly or before any ShowLoading.
        if (_progressDialog != null) {
           _progressDialog.Dismiss ();
           

            _progressDialog = null;
        }
    }

    public void HideKeyboard()
    {
        // Any exception raised while hiding the keyboard is swallowed, and with no focused view
        // nothing is done.
        try 
        {
            if (CurrentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager) GetSystemService(Context.InputMethodService);
                // NotAlways hides the keyboard only if it was not explicitly forced open.
                inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
            }
        } 
        catch{}
    }

    #endregion

    /// <summary>
    /// Used by the modal launch and finish methods. It adds the NoAnimation flag, and it copies
    /// extras only when a bundle is given.
    /// </summary>
    private Intent GetIntent (Type type, Bundle extras)
    {
        Intent intent = new Intent (BaseContext, type);
        intent.AddFlags (ActivityFlags.NoAnimation);

        if (extras != null) {
            intent.PutExtras (extras);
        }

        return intent;
    }

    /// <summary>
    /// Empty hook that SetContentView calls last, after extras and toolbar; subclasses find and
    /// bind views here.
    /// </summary>
    protected virtual void SetUI ()
    {
    }

    /// <summary>
    /// Empty hook that SetContentView calls first, with the launching intent's extras, which may be
    /// null.
    /// </summary>
    protected virtual void PopulateFromExtras (Bundle extras)
    {
    }

    /// <summary>
    /// Empty hook; SetContentView always calls it with both flags true.
    /// </summary>
    protected virtual void SetToolbar (bool homeEnabled = true, bool homeDisplayed = true)
    {
    }

    /// <summary>
    /// Resolves both string resource ids, then forwards to the four-argument overload.
    /// </summary>
    public virtual void ShowAlert (int title, int message, Action<AlertDialog> confirm = null)
    {
        ShowAlert (Resources.GetString (title), Resources.GetString (message), confirm);
    }

    public virtual void ShowAlert (string title, string message)
    {
        ShowAlert (title, message, null, null);
    }

    public virtual void ShowAlert (string title, string message, Action<AlertDialog> confirm)
    {
        ShowAlert (title, message, confirm, null);
    }

    /// <summary>
    /// The OK button is always added, and it calls confirm when one is given. A Cancel button is
    /// added only when dismiss is non-null, so an alert without dismiss shows OK alone.
    /// </summary>
    public virtual void ShowAlert (string title, string message, Action<AlertDialog> confirm = null, Action<AlertDialog> dismiss = null)
    {
        AlertDialog.Builder builder = new AlertDialog.Builder (this);

        builder.SetMessage (message);
        builder.SetTitle (title);

        builder.SetPositiveButton (Resource.String.core_button_ok, (sender, args) => 
        {
            if (confirm != null)
                confirm (sender as AlertDialog);
        });

        if(dismiss != null)
        builder.SetNegativeButton (Resource.String.core_button_cancel, (sender, args) => 
        {
            if (dismiss != null)
                dismiss (sender as AlertDialog);
        });

        builder.Create ().Show ();
    }

    /// <summary>
    /// The one-argument form always adds NewTask.
    /// </summary>
    public virtual void LaunchActivity (Type type)
    {
        LaunchActivity (type, ActivityFlags.NewTask);
    }

    public virtual void LaunchActivity (Type type, params ActivityFlags [] flags)
    {
        LaunchActivity (type, null, flags);
    }

    /// <summary>
    /// Flags can arrive as null, because the (Type, Bundle) overload passes null to the params
    /// array, so the null check is needed. Extras are copied only when present.
    /// </summary>
    public virtual void LaunchActivity (Type type, Bundle extras, params ActivityFlags [] flags)
    {
        Intent intent = new Intent (BaseContext, type);
        if (flags != null) {
            foreach (ActivityFlags flag in flags) {
                intent.AddFlags (flag);
            }
        }

        if (extras != null) {
            intent.PutExtras (extras);
        }

        StartActivity (intent);
    }

    public virtual void LaunchActivity (Type type, Bundle bundle)
    {
        LaunchActivity (type, bundle, null);
    }

    /// <summary>
    /// Unlike LaunchActivity, flags is iterated without a null check, so callers must pass at least
    /// an empty array and not null.
    /// </summary>
    public virtual void LaunchActivityForResult (Type type, Bundle extras, int requestCode, params ActivityFlags [] flags)
    {
        Intent intent = new Intent (BaseContext, type);
        foreach (ActivityFlags flag in flags) {
            intent.AddFlags (flag);
        }

        if (extras != null) {
            intent.PutExtras (extras);
        }

        StartActivityForResult (intent, requestCode);
    }

    public virtual void LaunchModalActivity (Type type)
    {
        LaunchModalActivity (type, null, MODAL_ACTIVITY_REQUEST_CODE);
    }

    public virtual void LaunchModalActivity (Type type, Bundle extras)
    {
        LaunchModalActivity (type, extras, MODAL_ACTIVITY_REQUEST_CODE);
    }

    public virtual void LaunchModalActivity (Type type, Bundle extras, int requestCode)
    {
        // Default transition: the modal slides in from the bottom.
        LaunchModalActivity (type, extras, requestCode, Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_bottom);
    }

    public virtual void LaunchModalActivity (Type type, Bundle extras, int requestCode, int enterAnim, int exitAnim)
    {
        StartActivityForResult (GetIntent (type, extras), requestCode);
        // OverridePendingTransition has to follow StartActivityForResult directly so that the
        // animations apply to this launch.
        OverridePendingTransition (enterAnim, exitAnim);
    }

    /// <summary>
    /// Finishes the modal with an OK result whose data intent targets type with ClearTop set. If
    /// type is non-null, it then also starts type through the one-argument LaunchActivity, which
    /// adds NewTask.
    /// </summary>
    public virtual void FinishModalActivity (Type type)
    {
        Intent data = GetIntent (type, null);
        data.AddFlags (ActivityFlags.ClearTop);

        FinishModalActivity (data, Resource.Animation.abc_slide_in_bottom, Resource.Animation.abc_slide_out_bottom);

        if (type != null)
            LaunchActivity (type);
    }

    public virtual void FinishModalActivity (Intent data, int enterAnim, int exitAnim)
    {
        // SetResult comes before Finish so that the calling activity receives the OK result and
        // data in OnActivityResult.
        SetResult (Android.App.Result.Ok, data);
        Finish ();
        OverridePendingTransition (enterAnim, exitAnim);
    }

    public void LaunchBrowserActivity (string url)
    {
        Android.Net.Uri uri = Android.Net.Uri.Parse (url);
        Intent intent = new Intent (Intent.ActionView, uri);
        StartActivity (intent);
    }

    public void LaunchEmailActivity (string recipient, string subject, string content)
    {
        LaunchEmailActivity (new string [] { recipient }, subject, content);
    }

    public void LaunchEmailActivity (string [] recipients, string subject, string content)
    {
        Intent intent = new Intent (Intent.ActionSend);
        intent.SetType ("message/rfc822");
        intent.PutExtra (Intent.ExtraEmail, recipients);
        intent.PutExtra (Intent.ExtraSubject, subject);
        intent.PutExtra (Intent.ExtraText, content);

        StartActivity (Intent.CreateChooser (intent, "Send email..."));
    }

    public void LaunchTelephoneActivity (string tel)
    {
        Android.Net.Uri uri = Android.Net.Uri.Parse (string.Format ("tel:{0}", tel));
        Intent intent = new Intent (Intent.ActionView, uri);
        StartActivity (intent);
    }

    public void LaunchTextMessageActivity (string tel)
    {
        Android.Net.Uri uri = Android.Net.Uri.Parse (string.Format ("sms:{0}", tel));
        Intent intent = new Intent (Intent.ActionView, uri);
        StartActivity (intent);
    }

    public void LaunchMapActivity (string location)
    {
        // The location is URL-encoded, so spaces and commas in an address stay inside the q
        // parameter.
        Android.Net.Uri uri = Android.Net.Uri.Parse (string.Format ("http://maps.google.com/maps?q={0}", WebUtility.UrlEncode (location)));
        Intent intent = new Intent (Intent.ActionView, uri);
        StartActivity (intent);
    }

    /// <summary>
    /// Returns true only if some installed activity can handle a tel: view intent. The number
    /// serves only to build a well-formed tel URI.
    /// </summary>
    public bool IsPhoneAvailableOnDevice ()
    {
        Android.Net.Uri uri = Android.Net.Uri.Parse (string.Format ("tel:{0}", "0800 777"));
        Intent intent = new Intent (Intent.ActionView, uri);
        return this.PackageManager.QueryIntentActivities (intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly).Count > 0;
    }

    /// <summary>
    /// Each Find helper below is a typed wrapper around FindViewById, and returns null when the id
    /// is not in the current layout.
    /// </summary>
    protected ListView FindListView (int resourceId)
    {
        return FindViewById<ListView> (resourceId);
    }

    protected AdvancedListView FindAdvancedListView (int resourceId)
    {
        return FindViewById<AdvancedListView> (resourceId);
    }

    protected Button FindButton (int resourceId)
    {
        return FindViewById<Button> (resourceId);
    }

    protected TextView FindTextView (int resourceId)
    {
        return FindViewById<TextView> (resourceId);
    }

    protected LinearLayout FindLinearLayout (int resourceId)
    {
        return FindViewById<LinearLayout> (resourceId);
    }

    protected RelativeLayout FindRelativeLayout (int resourceId)
    {
        return FindViewById<RelativeLayout> (resourceId);
    }

    protected ImageView FindImageView (int resourceId)
    {
        return FindViewById<ImageView> (resourceId);
    }

    protected EditText FindEditText (int resourceId)
    {
        return FindViewById<EditText> (resourceId);
    }

    protected AsyncImageView FindAsyncImageView (int resourceId)
    {
        return FindViewById<AsyncImageView> (resourceId);
    }

    protected IconButton FindIconButton (int resourceId)
    {
        return FindViewById<IconButton> (resourceId);
    }

    protected IconImageView FindIconImageView (int resourceId)
    {
        return FindViewById<IconImageView> (resourceId);
    }

    protected NotificationBar FindNotificationBar (int resourceId)
    {
        return FindViewById<NotificationBar> (resourceId);
    }

    protected ActionButton FindActionButton (int resourceId)
    {
        return FindViewById<ActionButton> (resourceId);
    }

    protected ActionButtonWithData FindActionButtonWithData (int resourceId)
    {
        return FindViewById<ActionButtonWithData> (resourceId);
    }

    protected EditTextWithIcon FindEditTextWithIcon (int resourceId)
    {
        return FindViewById<EditTextWithIcon> (resourceId);
    }

    protected Switch FindSwitch (int resourceId)
    {
        return FindViewById<Switch> (resourceId);
    }

    protected PickerTextViewWithIcon FindPickerTextViewWithIcon (int resourceId)
    {
        return FindViewById<PickerTextViewWithIcon> (resourceId);
    }

    protected PickerTextView FindPickerTextView (int resourceId)
    {
        return FindViewById<PickerTextView> (resourceId);
    }
}
