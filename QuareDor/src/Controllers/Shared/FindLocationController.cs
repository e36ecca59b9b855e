/*
 * Looks up at most five addresses matching the typed text with Android's Geocoder and lists them.
 * A tap on one returns it to the calling screen as a Location extra under LocationKey with
 * Result.Ok, then closes this screen. The caller reads the extra with the same key.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Widget;
using DalraNix.Extensions;
using DalraNix.Widgets;
using DalraNix.Widgets.Adapters;
using Location = MelveDor.Client.v1.Model.Location;

namespace QuareDor.Controllers.Shared
{
    /// <summary>
    /// Finds a place by name with the phone's geocoder; the chosen place goes back to the caller as
    /// a JSON Location under LocationKey.
    /// </summary>
    [Activity(Label = "Find Location", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FindLocationController : _SharedBaseController
    {
        /// <summary>
        /// The extra's key; the caller must read the result with this exact string.
        /// </summary>
        public const string LocationKey = "QuareDor.Controllers.Shared.FindLocationController.LocationKey";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.find_location);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Find Location");

            var searchText = FindEditTextWithIcon(Resource.Id.find_location_text);
            searchText.Hint = "Address or place";
            searchText.SetImage(Resource.Drawable.pin);

            var results = FindListView(Resource.Id.find_location_results);
            FindButton(Resource.Id.find_location_search).Click += (sender, e) =>
            {
                // Blank text does nothing and shows no alert.
                if (string.IsNullOrWhiteSpace(searchText.Text))
                    return;
                HideKeyboard();
                try
                {
                    // The geocoder runs synchronously inside the click, with 5 as the cap on
                    // matches. If it throws, the exception goes to HandleException and the
                    // previous list stays, because the adapter is not replaced.
                    results.Adapter = new LocationAdapter(this, new Geocoder(this).GetFromLocationName(searchText.Text.Trim(), 5).ToArray());
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            };

            results.ItemClick += (sender, e) =>
            {
                // The adapter is cast back to reach the Address behind the tapped row. Rows exist
                // only after a search has set this adapter.
                var address = ((LocationAdapter)results.Adapter)[e.Position];
                var location = new Location
                {
                    Latitude = address.Latitude,
                    Longitude = address.Longitude,
                    Address = string.Format("{0}, {1}", address.FeatureName, address.CountryName)
                };
                var data = new Intent();
                data.PutObjectExtra(LocationKey, location);
                // The result is set before Finish so the caller receives it when this screen
                // closes.
                SetResult(Result.Ok, data);
                Finish();
            };
        }
    }
}
