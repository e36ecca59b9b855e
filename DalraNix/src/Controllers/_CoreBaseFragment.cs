/*
 * Base fragment that mirrors the activity base class. After the view exists, OnViewCreated reads
 * the host activity's intent extras and then calls SetUI. The loading and alert helpers forward to
 * the host only when it is a _CoreBaseController, and do nothing otherwise. The launch helpers
 * build intents from the fragment view's context, and view lookup goes through a FindViewById that
 * returns null before the view exists.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DalraNix.Widgets;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace DalraNix.Controllers;

public class _CoreBaseFragment : Fragment
{
    public _CoreBaseFragment () : base ()
    {
    }

    public override void OnViewCreated (View view, Bundle savedInstanceState)
    {
        base.OnViewCreated (view, savedInstanceState);

        // Extras come from the host activity's Intent and not from the fragment's own arguments,
        // so every fragment in one activity gets the same bundle. Unlike the activity base,
        // SetToolbar is not called here.
        PopulateFromExtras (Activity.Intent.Extras);
        SetUI ();
    }

    protected virtual void SetUI ()
    {
    }

    protected virtual void PopulateFromExtras (Bundle extras)
    {
    }

    protected virtual void SetToolbar ()
    {

    }

    /// <summary>
    /// Null when the fragment is detached or its host is not a _CoreBaseController; each helper
    /// below checks for that before forwarding.
    /// </summary>
    protected _CoreBaseController BaseActivity { get { return Activity as _CoreBaseController; } }

    #region Activity Helpers

    protected void ShowLoading ()
    {
        if (BaseActivity != null) {
            BaseActivity.ShowLoading ();
        }
    }

    protected void ShowLoading (string message)
    {
        if (BaseActivity != null) {
            BaseActivity.ShowLoading (message);
        }
    }

    protected void HideLoading ()
    {
        if (BaseActivity != null) {
            BaseActivity.HideLoading ();
        }
    }

    protected void ShowAlert (string title, string message)
    {
        if (BaseActivity != null) {
            BaseActivity.ShowAlert (title, message);
        }
    }

    protected void ShowAlert (int title, int message)
    {
        if (BaseActivity != null) {
            BaseActivity.ShowAlert (title, message);
        }
    }

    #endregion

    /// <summary>
    /// Goes through ShowAlert(int, int), so nothing is shown when BaseActivity is null.
    /// </summary>
    protected void DisplayGenericErrorMessage ()
    {
        ShowAlert (Resource.String.core_alert_title_error, Resource.String.core_alert_message_error);
    }

    protected Exception GetOriginException (Exception exception)
    {
        Exception ex = exception;
        while (ex.InnerException != null) {
            ex = ex.InnerException;
        }
        return ex;
    }

    public virtual void LaunchActivity (Type type)
    {
        LaunchActivity (type, ActivityFlags.NewTask);
    }

    public virtual void LaunchActivity (Type type, params ActivityFlags [] flags)
    {
        LaunchActivity (type, null, flags);
    }

    public virtual void LaunchActivity (Type type, Bundle extras, params ActivityFlags [] flags)
    {
        // View.Context needs the fragment's view to exist; before OnCreateView or after the view
        // is destroyed, View is null and this throws.
        Intent intent = new Intent (View.Context, type);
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

    /// <summary>
    /// Passes null as the params array, which the null check in the three-argument overload
    /// handles.
    /// </summary>
    public virtual void LaunchActivity (Type type, Bundle extras)
    {
        LaunchActivity (type, extras, null);
    }

    public virtual void LaunchActivityForResult (Type type, Bundle extras, int requestCode, params ActivityFlags [] flags)
    {
        Intent intent = new Intent (View.Context, type);
        // Flags is not null-checked here, so callers must not pass null.
        foreach (ActivityFlags flag in flags) {
            intent.AddFlags (flag);
        }

        if (extras != null) {
            intent.PutExtras (extras);
        }

        StartActivityForResult (intent, requestCode);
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

    #region Views

    /// <summary>
    /// Looks up views inside this fragment's own view, and returns null before the view is created
    /// or after it is destroyed.
    /// </summary>
    protected T FindViewById<T> (int resourceId) where T : View
    {
        if (View != null) {
            return View.FindViewById<T> (resourceId);
        }
        return null;
    }

    /// <summary>
    /// Typed wrappers over the FindViewById above; each returns null when there is no view or the
    /// id is absent.
    /// </summary>
    protected ListView FindListView (int resourceId)
    {
        return FindViewById<ListView> (resourceId);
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

    protected NotificationBar FindNotificationBar (int resourceId)
    {
        return FindViewById<NotificationBar> (resourceId);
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

    protected ActionButton FindActionButton (int resourceId)
    {
        return FindViewById<ActionButton> (resourceId);
    }

    #endregion
}
