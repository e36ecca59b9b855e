/*
 * Renderer registered for CustomerButton. It keeps the standard Android button but turns off
 * automatic upper-casing, so the text shows in the case it was given.
 */
using Android.Content;
using Android.Widget;
using QuareDor.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(QuareDor.Widget.CustomerButton), typeof(CustomerButtonRenderer))]
namespace QuareDor.Widget
{
    public class CustomerButtonRenderer : ButtonRenderer
    {
		public CustomerButtonRenderer(Context ctx) : base(ctx) { }

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
		{
			base.OnElementChanged(e);

			if (Control != null)
			{
				Control.SetAllCaps(false);
			}
		}
    }
}
