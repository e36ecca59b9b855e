/*
 * Lets shared controls request the platform effect registered as Dortebex.ShadowEffect.
 */
using Xamarin.Forms;

namespace Dortebex.UI.Effects
{
	public class ShadowEffect : RoutingEffect
	{
		public ShadowEffect() : base("Dortebex.ShadowEffect")
		{
		}
	}
}
