using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using DalraNix.Extensions;
using TelraZo.Services;
using TelraZo.Services.Api.Locations;

using System.Threading.Tasks;

using DalraNix.Widgets;
using MelveDor.Client.v1.Model;
using Xamarin.Essentials;

namespace QuareDor.Controllers.Customer.Classes
{
    /// <summary>
    /// <para><b>Summary</b></para>
    /// <para>Used to join, copy or share the online link of a virtual class Session</para>
    /// <para><b>The following Bundle Keys are required:</b></para>
    /// <para>QuareDor.Controllers.Customer.Classes.ClassDetailsMoreInformationInformation.Session = Holds a serialized Session</para>
    /// <para><b>The following keys are available:</b></para>
    /// <para>No keys available</para>
    /// </summary>
    [Activity(Label = "Class Location", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VirtualClassDetailsController : _BaseCustomerController
    {
        #region Constants

        /// <summary>
        /// This key is never read here; the extras are read under the longer literal below, so a
        /// caller using KEY_SESSION will leave _session null.
        /// </summary>
        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.KeySession";

        #endregion

        #region Fields

        Button _buttonViewOnline;
        Button _buttonShare;
        Button _buttonCopy;

        ActionButtonWithData _actionButtonInBrowser;

        Session _session;

        string zoomUrl;

        #endregion

        #region Overridden Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.controller_customer_classes_virtual_class_details);
        }

        /// <summary>
        /// When overridden populates the controllers' data from bundle information.
        /// </summary>
        /// <param name="extras">The extras.</param>
        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            if (extras != null)
            {
                // Without this key _session stays null and every button tap fails inside
                // GetLocationInformation, where the exception lands in the handler's catch block.
                if (extras.ContainsKey("QuareDor.Controllers.Customer.Classes.ClassDetailsMoreInformationInformation.Session"))
                    _session = extras.GetDataObject<Session>("QuareDor.Controllers.Customer.Classes.ClassDetailsMoreInformationInformation.Session");
            }
        }

        /// <summary>
        /// When overridden loads the UI components.
        /// </summary>
        protected override void SetUI()
        {
            base.SetUI();

            SetTitle("Join Online Class");

            var viewBrowser = this.FindActionButton(Resource.Id.controller_customer_classes_class_details_buttonViewInBrowser);
            viewBrowser.SetContent("Join", Resource.Drawable.button_icon_laptop);
                        // All three buttons fetch the link anew on each tap instead of caching it,
                        // so nothing is assigned to zoomUrl and each tap costs one ConnectAsync
                        // call.
                        viewBrowser.Click += ViewInBrowser_Click;
            

            var copyLink = this.FindActionButton(Resource.Id.controller_customer_classes_class_details_buttonCopyLink);
            copyLink.SetContent("Copy Link", Resource.Drawable.button_icon_edit);
            copyLink.Click += CopyLink_Click;

            var shareLink = this.FindActionButton(Resource.Id.controller_customer_classes_class_details_buttonShareLink);
            shareLink.SetContent("Share", Resource.Drawable.button_icon_share);
            shareLink.Click += ShareLink_Click;
        }

        /// <summary>
        /// Method used when share link button is tapped
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments used as part of the handeling of this method.</param>
        private async void ShareLink_Click(object sender, EventArgs e)
        {
            try
            {
                ShowLoading("Getting link...");
                var virtualConnection = await GetLocationInformation();
                // The loading indicator is hidden before the share sheet opens, so it does not
                // stay up while the system share sheet is showing.
                HideLoading();
                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = virtualConnection.WebUrl,
                    Title = "Share Web Link"
                });
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Method used when the copy link button is tapped
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments used as part of the handeling of this method.</param>
        private async void CopyLink_Click(object sender, EventArgs e)
        {
            try
            {
                ShowLoading("Getting link...");
                var virtualConnection = await GetLocationInformation();
                // Here HideLoading comes after the clipboard write, so the indicator covers both
                // the connect call and the copy; a failure in either one goes to the catch block.
                await Clipboard.SetTextAsync(virtualConnection.WebUrl);
                HideLoading();

                ShowAlert("Link Copied", "The link to your online session has been added to your clipboard.");
            }
            catch (Exception ex)
            {
                // HideLoading runs again here because the throw may come before the hide in the
                // try block.
                HideLoading();
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Method used when the view in browser button is tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments used as part of the handeling of this method.</param>
        private async void ViewInBrowser_Click(object sender, EventArgs e)
        {
            try
            {
                ShowLoading("Connecting...");
                var virtualConnection = await GetLocationInformation();
                HideLoading();
               // External launch mode hands the link to the device's default browser or app rather
               // than an in-app browser tab.
               await Browser.OpenAsync(virtualConnection.WebUrl, BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex, true);
            }
        }

        #endregion
        
         /// <summary>
         /// A new service is built per call and the connection is requested for the current
         /// _session.Id; _session must be set by PopulateFromExtras first.
         /// </summary>
         private async Task<VirtualClassConnection> GetLocationInformation()
        {
            var locationsService = new ProviderLocationsService(DortebexApp.Storage);
            return await locationsService.ConnectAsync(_session.Id);
        }
    }
}
