/*
 * Builds the Xamarin.Forms styles once and shares them through the single Current instance the
 * pages refer to.
 */
using Xamarin.Forms;

namespace Dortebex.UI.Styles
{
	/// <summary>
	/// The styles the pages name.
	/// </summary>
	public class AppStyles
	{
		public static AppStyles Current { get; } = new AppStyles();

		/// <summary>
		/// Thickness(0, 20) means no horizontal padding and 20 above and below.
		/// </summary>
		public Style SplashPage { get; } = new Style(typeof(Page))
		{
			Setters = { new Setter { Property = Page.PaddingProperty, Value = new Thickness(0, 20) } }
		};

		public Style ButtonSecondary { get; } = new Style(typeof(Button))
		{
			Setters = { new Setter { Property = Button.BackgroundColorProperty, Value = Color.Transparent } }
		};

		/// <summary>
		/// Thickness(15, 10) gives 15 left and right, 10 above and below.
		/// </summary>
		public Style InstructionsLabel { get; } = new Style(typeof(Label))
		{
			Setters = { new Setter { Property = Label.MarginProperty, Value = new Thickness(15, 10) } }
		};
	}
}
