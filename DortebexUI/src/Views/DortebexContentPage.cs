using Xamarin.Forms;

namespace Dortebex.UI.Views
{
	/// <summary>
	/// A content page whose content is a vertical StackLayout that pages add their views to.
	/// </summary>
	public class DortebexContentPage : ContentPage
	{
		public DortebexContentPage()
		{
			this.ContentLayout = new StackLayout();
			this.Content = this.ContentLayout;
		}

		public StackLayout ContentLayout { get; private set; }
	}
}
