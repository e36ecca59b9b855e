using TelraZo.Services;
using Dortebex.UI.Resources;

using System;
using System.Windows.Input;
using System.Linq;

using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using MelveDor.Client.v1.Model;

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

			try
			{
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
			}
			catch (Exception ex)
			{
				this.IsLoading = false;
				await Application.Current.MainPage.DisplayAlert("Error", ex.Message, GlobalStrings.Alert_Confirm);
				return;
			}

			this.IsLoading = false;
		}

		async Task SaveAsync()
		{
			this.IsLoading = true;

			try
			{
				// ToList snapshots the switched-off companies before any awaited delete, so the loop
				// never reads Companies while it is replaced.
				foreach (var company in this.Companies.Where(x => !x.AllowSharing).ToList())
				{
					// Deletes run one at a time; if one throws, later ones are skipped and the error
					// is shown.
					await TelraZo.Services.Default.Customer.Account.DeleteConnectionAsync(company.Id);
					// The removed connection leaves the list, so a later update does not delete it again.
					this.Companies = this.Companies.Where(x => x != company).ToList();
				}
			}
			catch (Exception ex)
			{
				this.IsLoading = false;
				await Application.Current.MainPage.DisplayAlert("Error", ex.Message, GlobalStrings.Alert_Confirm);
				return;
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
