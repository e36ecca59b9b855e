/*
 * Fetches the privacy statement for the tag given at construction and exposes its text, whether a
 * policy link exists, and a command that opens that link. LoadAsync drives IsLoading around the
 * fetch and reports failures in an alert.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using TelraZo.Services;

namespace Dortebex.UI.Pages.Customer.Register
{
	/// <summary>
	/// Loads the privacy statement for a tag and opens its policy in the browser.
	/// </summary>
	public class PrivacyNoticePageViewModel : DortebexViewModel
	{
		readonly string _tag;
		string _privacyStatement;
		string _policyUrl;

		public PrivacyNoticePageViewModel(string tag)
		{
			_tag = tag;
			// The lambda reads _policyUrl when run, so it opens the URL set by the latest
			// LoadAsync.
			this.ReadMelveDorCommand = new Command(() => Device.OpenUri(new Uri(_policyUrl)));
		}

		public string PrivacyStatement
		{
			get { return _privacyStatement; }
			set
			{
				_privacyStatement = value;
				OnPropertyChanged("PrivacyStatement");
			}
		}

		/// <summary>
		/// Derived from _policyUrl with no setter, so LoadAsync raises its change notice by hand.
		/// </summary>
		public bool HasPolicy
		{
			get { return !string.IsNullOrWhiteSpace(_policyUrl); }
		}

		public ICommand ReadMelveDorCommand { get; private set; }

		public async Task LoadAsync()
		{
			this.IsLoading = true;

			try
			{
				var statement = await TelraZo.Services.Default.Customer.Account.GetPrivacyStatementAsync(_tag);

				_policyUrl = statement.PolicyUrl;
				OnPropertyChanged("HasPolicy");
				this.PrivacyStatement = statement.Statement;
			}
			catch (Exception ex)
			{
				// Loading is cleared before the alert is awaited, and the return skips the later
				// reset.
				this.IsLoading = false;
				await Application.Current.MainPage.DisplayAlert("Error", ex.Message, Dortebex.UI.Resources.GlobalStrings.Alert_Confirm);
				return;
			}

			this.IsLoading = false;
		}
	}
}
