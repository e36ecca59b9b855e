/*
 * Android side of the shared ShadowEffect: when the effect is attached to a button, it raises the
 * native view's elevation so that the platform draws a shadow. Detaching does nothing.
 */
using System;
using System.Linq;
using Android.Content;
using QuareDor.Widget;
using Platform = Xamarin.Forms.Platform;

using Xamarin.Forms.Platform.Android;

using Dortebex.UI.Effects;

[assembly: Xamarin.Forms.ResolutionGroupName(TelraZo.UI.Strings.ShadowEffectNamespace)]
[assembly: Xamarin.Forms.ExportEffect(typeof(ButtonShadowEffect), "ShadowEffect")]
namespace QuareDor.Widget
{
	public class ButtonShadowEffect : PlatformEffect
	{
		protected override void OnAttached()
		{
			// Any exception here, such as one from a control that is not an Android button, is
			// written to the console and not thrown.
			try
			{
				var view = Control as Android.Widget.Button;
				var effect = (ShadowEffect)Element.Effects.FirstOrDefault(e => e is ShadowEffect);
				if (effect != null)
				{
					view.Elevation = 1;
				}
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
			}
		}

		protected override void OnDetached()
		{

		}
	}
}
