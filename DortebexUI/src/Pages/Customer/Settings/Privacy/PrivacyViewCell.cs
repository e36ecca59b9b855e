/*
 * Row template for the privacy settings list: shows each company's Name on the left and, on the
 * right, a switch bound to its AllowSharing flag.
 */
using Xamarin.Forms;
using Dortebex.UI.Views;
using MelveDor.Client.v1.Model;

namespace Dortebex.UI.Pages.Customer.Settings.Privacy
{
	public class PrivacyViewCell : ListViewCell
	{
		public PrivacyViewCell()
		{
			var nameLabel = new Label 
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(15, 0, 0, 0),
			};

			nameLabel.SetBinding(Label.TextProperty, "Name");

			var settingSwitch = new Switch 
			{
				IsToggled = true,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 15, 0),
			};

			// This binding replaces the initial IsToggled value, and its default two-way mode
			// writes the user's changes back to AllowSharing.
			settingSwitch.SetBinding(Switch.IsToggledProperty, "AllowSharing");

			Layout.Children.Add(nameLabel);
			Layout.Children.Add(settingSwitch);
		}
	}
}
