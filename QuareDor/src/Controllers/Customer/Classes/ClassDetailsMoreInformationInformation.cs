/*
 * Shows one session passed in the launch extras: its name as the title, its details through
 * SessionDetailsView and its description as text. SetUI reads _session without a null check, so
 * PopulateFromExtras must have filled it first.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using QuareDor.Widget.Customer.Widgets;

namespace QuareDor.Controllers.Customer.Classes
{
    /// <summary>
    /// "More about this class": the session's details and its description.
    /// </summary>
    [Activity(Label = "More about this class", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClassDetailsMoreInformationInformation : _BaseCustomerController
    {
        /// <summary>
        /// Callers store the serialized Session under this key. PopulateFromExtras reads it back
        /// with GetDataObject, so both sides must use the same constant.
        /// </summary>
        public const string SESSION_KEY = "QuareDor.Controllers.Customer.Classes.ClassDetailsMoreInformationInformation.Session";

        Session _session;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.customer_classes_more_information);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            // If the extras lack this key, _session is not filled and SetUI fails when it reads
            // the name.
            _session = extras.GetDataObject<Session>(SESSION_KEY);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle(_session.Name);

            FindViewById<SessionDetailsView>(Resource.Id.moreinfo_details).SetSession(_session);
            FindTextView(Resource.Id.moreinfo_description).Text = _session.Description;
        }
    }
}
