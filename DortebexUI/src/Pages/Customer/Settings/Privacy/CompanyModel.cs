namespace Dortebex.UI.Pages.Customer.Settings.Privacy
{
	/// <summary>
	/// One connected company in the privacy list; Id is the connection's id.
	/// </summary>
	public class CompanyModel : DortebexViewModel
	{
		bool _allowSharing;

		public long Id { get; set; }

		public string Name { get; set; }

		public bool AllowSharing
		{
			get { return _allowSharing; }
			set
			{
				_allowSharing = value;
				OnPropertyChanged("AllowSharing");
			}
		}
	}
}
