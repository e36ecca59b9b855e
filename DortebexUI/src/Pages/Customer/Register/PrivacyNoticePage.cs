/*
 * Shows a scrollable privacy statement above two buttons, all bound to a view model built for the
 * customer_general tag. The statement text and the first button's visibility come from that view
 * model, which loads each time the page appears. Agreeing publishes COMMAND_AGREED through
 * MessagingCenter with this page as sender, leaving the next step to subscribers.
 */
using Xamarin.Forms;
using Dortebex.UI.Styles;
using Dortebex.UI.Views;

namespace Dortebex.UI.Pages.Customer.Register
{
	public class PrivacyNoticePage : DortebexContentPage
	{
		public const string PRIVACY_TAG = "customer_general";
		public const string COMMAND_AGREED = "command_agreed";

		public PrivacyNoticePage()
		{
			var viewModel = new PrivacyNoticePageViewModel (PRIVACY_TAG);
			this.BindingContext = viewModel;
			this.Style = AppStyles.Current.SplashPage;

			// Added first, so the statement sits above the buttons in ContentLayout.
			AddPrivacyLabel ();

			var melveDorButton = new CtaButton {
				Text = Strings.MelveDorButtonText,
				Command = viewModel.ReadMelveDorCommand,
				Style = AppStyles.Current.ButtonSecondary
			};

			// Shown only while the view model's HasPolicy binding is true.
			melveDorButton.SetBinding(IsVisibleProperty, nameof(PrivacyNoticePageViewModel.HasPolicy));

			// End keeps the buttons at the bottom while the expanding scroll view fills the spare
			// height.
			var buttonLayout = new StackLayout {
				VerticalOptions = LayoutOptions.End,
				Children = {
					melveDorButton,
					new CtaButton {
						Text = Strings.IAgreeButton,
						Command = new Command(() => Agreed())
					}
				}
			};

			this.ContentLayout.Children.Add(buttonLayout);
		}

		void AddPrivacyLabel()
		{
			var privacyLabel = new Label {
				Style = AppStyles.Current.InstructionsLabel,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness (15, 10)
			};

			privacyLabel.SetBinding (Label.TextProperty, nameof (PrivacyNoticePageViewModel.PrivacyStatement));

			this.ContentLayout.Children.Add (new ScrollView {
				Content = privacyLabel,
				VerticalOptions = LayoutOptions.FillAndExpand
			});
		}

		#region Overrides

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// Loaded on the UI thread; the statement appears through its binding once set, and the
			// view model shows a failed load.
			await ((PrivacyNoticePageViewModel)this.BindingContext).LoadAsync();
		}

		#endregion

		#region PrivacyNoticePage

		void Agreed()
		{
			MessagingCenter.Send(this, COMMAND_AGREED);
		}

		#endregion
	}
}
