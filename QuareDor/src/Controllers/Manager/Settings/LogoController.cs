/*
 * Shows the company logo from its URL and lets the manager replace it with a photo picked from the
 * device, which is uploaded as a JPEG through the manager Accounts service. OnCreate registers the
 * activity with the CurrentActivity plugin, which the Media plugin relies on to reach the running
 * activity. Tapping the underlined text runs PickLogoAsync; a chosen file is previewed locally
 * before the upload.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using Plugin.CurrentActivity;
using Plugin.Media;
using TelraZo.Services;
using QuareDor;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Manager.Settings
{
	[Activity(
			Label = "Logo",
			ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
			WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	public class LogoController : _BaseManagerController
	{
		public const string KEY_COMPANY = "DortebexManagerAndroid.Controllers.Settings.BookingSettingsController.Company";

		private AsyncImageView _imageLogo;

		Company _company = null;

		public LogoController() 
			: base()
		{ 
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			CrossCurrentActivity.Current.Init(this, savedInstanceState);

			SetContentView (Resource.Layout.logo);
		}

		protected override void PopulateFromExtras (Bundle extras)
		{
			base.PopulateFromExtras (extras);

			if (extras != null) 
			{
				if (extras.ContainsKey(KEY_COMPANY))
				{
					_company = extras.GetDataObject<Company>(KEY_COMPANY);
				}
			}
		}

		protected override void SetUI()
		{
			base.SetUI ();

			SetTitle ("Logo");

			var buttonChange = FindTextView (Resource.Id.textSettingsLoginLogoChange);
			buttonChange.SetHtml ("<u>Change your logo</u>");
			buttonChange.Click += ChangeLogo_Click;

			_imageLogo = FindViewById<AsyncImageView> (Resource.Id.imageSettingsLogo);

			LoadLogo ();
		}

		private void LoadLogo()
		{
			// With no company or no LogoUrl, the image view keeps its layout default.
			if (_company != null && _company.LogoUrl != null) 
			{
				_imageLogo.LoadImageFromURL(_company.LogoUrl);
			}
		}

		/// <summary>
		/// Returns null both when picking is unsupported, after showing an alert, and when the user
		/// cancels. A picked photo is resized to the plugin's Medium size at quality 92.
		/// </summary>
		protected async Task<Plugin.Media.Abstractions.MediaFile> PickLogoAsync()
		{
			await CrossMedia.Current.Initialize();

			if (!CrossMedia.Current.IsPickPhotoSupported) {
				ShowAlert ("Not Supported", "Selecting a photo from your device is not supported");
				return null;
			}

			return await CrossMedia.Current.PickPhotoAsync (new Plugin.Media.Abstractions.PickMediaOptions () 
				{
					CompressionQuality = 92,
					PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium
				});
		}

		private async void ChangeLogo_Click(object sender, EventArgs e)
		{
			// A using declaration accepts a null file, and it disposes a picked file when the
			// handler returns, after the upload has finished.
			using var file = await PickLogoAsync ();

			// File is null if the user cancelled processing
			if (file != null) 
			{
				// Show loading
				ShowLoading("Updating your logo...");

				// Load the local image before saving online
				_imageLogo.SetImageURI(Android.Net.Uri.Parse(file.Path));

				try{
					// Save the image
					using var stream = file.GetStream();
					// Each upload sends a fresh GUID file name. On success the screen stays open
					// showing the local preview; on failure HandleException reports the error
					// while that preview remains.
					await this.DortebexApplication.Manager.Accounts.UpdateCompanyLogo(_company, stream, Guid.NewGuid().ToString() + ".jpg", "image/jpeg");

					HideLoading();
				}catch(Exception ex){

					HideLoading();

					HandleException(ex, true);
				}
			}
		}
	}
}
