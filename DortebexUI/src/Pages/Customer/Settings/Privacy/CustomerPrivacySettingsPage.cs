using System;
using MelveDor.Client.v1.Model;

using Xamarin.Forms;

using TelraZo.Services;
using Dortebex.UI.Resources;
using Dortebex.UI.Styles;
using Dortebex.UI.Views;

namespace Dortebex.UI.Pages.Customer.Settings.Privacy
{
	/// <summary>
	/// Lists connected companies with a switch each; the update button removes those switched off.
	/// </summary>
	public class CustomerPrivacySettingsPage : DortebexContentPage
	{
		public CustomerPrivacySettingsPage()
		{
			var viewModel = new CustomerPrivacySettingsViewModel();

			this.BindingContext = viewModel;
			this.Title = Strings.Title;

			var introLabel = new Label 
			{
				Text = Strings.intro,
				Style = AppStyles.Current.InstructionsLabel
			};

			var privacyListView = new ListView
			{
				ItemTemplate = new DataTemplate(typeof(PrivacyViewCell))
			};

			// Bound by name to the view model's Companies; a rename there silently leaves the list
			// empty.
			privacyListView.SetBinding(ListView.ItemsSourceProperty, "Companies");

			var updateButton = new CtaButton
			{
				Text = Strings.UpdateSettings,
				Command = viewModel.UpdateSettingsCommand
			};

			this.ContentLayout.Children.Add(introLabel);
			this.ContentLayout.Children.Add(privacyListView);
			this.ContentLayout.Children.Add(updateButton);
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// The load runs on the UI thread, so Companies is replaced there; the list stays empty
			// until then, and the view model shows a failed load.
			await ((CustomerPrivacySettingsViewModel)this.BindingContext).LoadAsync();
		}
	}
}
