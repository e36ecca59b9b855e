using Xamarin.Forms;

namespace Dortebex.UI.Views
{
	/// <summary>
	/// A list cell whose view is a horizontal StackLayout that cells add their views to.
	/// </summary>
	public class ListViewCell : ViewCell
	{
		public ListViewCell()
		{
			this.Layout = new StackLayout { Orientation = StackOrientation.Horizontal };
			this.View = this.Layout;
		}

		public StackLayout Layout { get; private set; }
	}
}
