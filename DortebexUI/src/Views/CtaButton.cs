using Xamarin.Forms;
using Dortebex.UI.Effects;

namespace Dortebex.UI.Views
{
	/// <summary>
	/// The pages' call-to-action button; it carries the ShadowEffect so the platform raises it.
	/// </summary>
	public class CtaButton : Button
	{
		public CtaButton()
		{
			this.Effects.Add(new ShadowEffect());
		}
	}
}
