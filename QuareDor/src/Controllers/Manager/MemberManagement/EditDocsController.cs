/*
 * Shows one connection's documents in a ViewPager and lets the manager add more from the photo
 * gallery or the camera. The connection arrives in the extras under KEY_ACCOUNT, OnCreate loads
 * the documents, and SetUI titles the screen with the account holder's name. The toolbar's add
 * item opens a dialog offering the two sources. A chosen photo is uploaded, and then GetImages
 * fetches the whole document set again, so the pager shows the new document. GetImages, SetUI and
 * UploadImage all read _connection.Account, which PopulateFromExtras sets only when the key is
 * present.
 */
using System;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Views;
using QuareDor.Widget.Manager.Adapters;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using Android.Graphics;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using MelveDor.Client.v1.Model;
using MelveDor.Api;
using DalraNix.Extensions;
using Xamarin.Essentials;

namespace QuareDor.Controllers.Manager.MemberManagement
{
    [Activity (Label = "EditDocsController", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class EditDocsController : _BaseManagerController
    {
        // constants

        public const string KEY_ACCOUNT = "DortebexManagerAndroid.DortebexManagerAndroid.Controllers.MemberManagement.EditDocsController.KeyAccount";

        // private properties

        Connection _connection;

        // constructors

        public EditDocsController()
        {
        }

        // public methods

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // A single add action is added to the toolbar and always shown as an icon.
            var addItem = menu.Add("Add a document");

            addItem.SetShowAsAction(ShowAsAction.Always);
            addItem.SetShowAsActionFlags(ShowAsAction.Always);

            // The Add drawable is tinted with the whiteAlpha colour using Multiply blending before
            // it becomes the icon.
            Android.Graphics.Drawables.Drawable img = this.Resources.GetDrawable(Resource.Drawable.Add);
            img.SetColorFilter(this.Resources.GetColor(Resource.Color.whiteAlpha), PorterDuff.Mode.Multiply);

            addItem.SetIcon(img);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The selected item is not checked, so any menu selection that reaches this method opens
        /// the source dialog.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle("Add Document");
            builder.SetMessage("How would you like to add your document?");
            // The positive button opens the gallery picker and the negative button opens the
            // camera.
            builder.SetPositiveButton("Camera Roll", (sender, args) => { this.AttemptToChoosePhoto(); });
            builder.SetNegativeButton("Take Photo", (sender, args) => { this.AttemptToTakePhoto(); });

            builder.Create().Show();

            return base.OnOptionsItemSelected(item);
        }

        // protected methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.ViewConnectionDocsController);

            this.GetImages();
        }

        protected override void SetUI()
        {
            base.SetUI();

            this.SetTitle($"{_connection.Account.FirstName} {_connection.Account.LastName}'s Documents");
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            // When the key is missing, _connection keeps its previous value, which is null on a
            // fresh activity.
            if (extras != null && extras.ContainsKey(KEY_ACCOUNT))
                _connection = extras.GetDataObject<Connection>(KEY_ACCOUNT);
        }

        // private methods

        private void AttemptToChoosePhoto()
        {
            // The async lambda runs on the main thread, and its own try/catch routes any failure
            // from picking, uploading or reloading to HandleException.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var photo = await MediaPicker.PickPhotoAsync();

                    // A null photo skips both the upload and the reload.
                    if (photo != null)
                    {
                        // The upload is awaited before GetImages, so the reload sees the new
                        // document. UploadImage catches its own errors, so the reload runs even
                        // when the upload fails.
                        await UploadImage(photo);

                        this.GetImages();
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex, true);
                }
            });
        }

        public void AttemptToTakePhoto()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var photo = await MediaPicker.CapturePhotoAsync();

                    if (photo != null)
                    {
                        await UploadImage(photo);

                        this.GetImages();
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex, true);
                }
            });
        }

        void GetImages()
        {
            ShowLoading("Loading documents...");

            DortebexApplication.Manager.Documents
                .GetDocumentsAsync(_connection.Account.Id)
                .ContinueWith((result) =>
                {
                    HideLoading();

                    if (result.Exception == null)
                    {
                        var noResults = FindTextView(Resource.Id.noResult);
                        var pager = this.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewPager);

                        // With no documents the pager is hidden and the text prompts the user to
                        // add one.
                        if (result.Result.Count() == 0)
                        {
                            pager.Visibility = ViewStates.Gone;

                            noResults.Visibility = ViewStates.Visible;
                            noResults.Text = "Tap + to add a document";
                        }
                        else
                        {
                            // Each load builds a new adapter from the full result, replacing the
                            // previous pages.
                            pager.Adapter = new DocumentAdapter(this, result.Result);

                            noResults.Visibility = ViewStates.Gone;
                            pager.Visibility = ViewStates.Visible;
                        }
                    }
                    else
                    {
                        HandleException(result.Exception, true);
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Any error is handled inside this method and never passes to the caller, and the loading
        /// indicator is hidden on both the success and the failure path.
        /// </summary>
        private async Task UploadImage(FileResult file)
        {
            try
            {
                ShowLoading("Uploading document...");

                // The using declaration disposes the stream when the method's scope ends, after
                // the upload has been awaited.
                using var stream = await file.OpenReadAsync();

                // Each upload is sent with the photo's own file name and content type.
                await this.DortebexApp.Manager.Documents.UploadDocumentAsync(_connection.Account.Id, file.FileName, file.ContentType, stream);

                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex, true);
            }
        }
    }
}
