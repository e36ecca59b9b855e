using System.ComponentModel;

namespace Dortebex.UI
{
	/// <summary>
	/// Base of the page view models: property change notification and a loading flag.
	/// </summary>
	public class DortebexViewModel : INotifyPropertyChanged
	{
		bool _isLoading;

		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				OnPropertyChanged("IsLoading");
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
