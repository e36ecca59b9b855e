using TelraZo.Services;
using Dortebex.UI.Resources;

using System.Windows.Input;
using System.Linq;

using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using MelveDor.Client.v1.Model;

using TelraZo.Services;

namespace Dortebex.UI.Pages.Customer.Settings.Privacy
{
	public class CustomerPrivacySettingsViewModel : DortebexViewModel
	{
		IList<CompanyModel> _companies = new List<CompanyModel>();

		public CustomerPrivacySettingsViewModel()
		{
			this.Companies = new List<CompanyModel>();
		}

		public IList<CompanyModel> Companies
		{
			get { return _companies; }
			set
			{
				_companies = value;
				OnPropertyChanged("Companies");
			}
		}

		public async Task LoadAsync()
		{
			this.IsLoading = true;

			// Every returned connection starts with sharing allowed, since only existing
			// connections are listed.
			var connectedCompanies = (await TelraZo.Services.Default.Customer.Company.GetConnectedCompanies()).Select(x => 
			{
				return new CompanyModel 
				{
					AllowSharing = true, 
					Id = x.Id,
					Name = x.Company.Name
				};
			});

			// Assigning a new list raises Companies, which is what refreshes the bound ListView;
			// adding to the old list would not.
			this.Companies = connectedCompanies.ToList();

			this.IsLoading = false;
		}

		async Task SaveAsync()
		{
			this.IsLoading = true;

			// ToList snapshots the switched-off companies before any awaited delete, so the loop
			// never reads Companies while it could be replaced.
			foreach (var company in this.Companies.Where(x => !x.AllowSharing).ToList())
			{
				// Deletes run one at a time; if one throws, later ones are skipped and IsLoading
				// stays true.
				await ((IAccountService)TelraZo.Services.Default.Customer.Account).DeleteConnectionAsync(company.Id);
			}

			this.IsLoading = false;

			await Application.Current.MainPage.DisplayAlert(GlobalStrings.Alert_Title_Success, Strings.UpdateSuccessMessage, GlobalStrings.Alert_Confirm);
		}

		public ICommand UpdateSettingsCommand
		{
            // A new Command is built on every read, so the button holds whichever instance it
            // bound first.
            get { return new Command(async () => await SaveAsync()); }
		}
	}
}
