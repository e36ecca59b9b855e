namespace QuareDor.Widget
{
	/// <summary>
	/// A Forms button that CustomerButtonRenderer draws without the Android all-caps text.
	/// </summary>
	public class CustomerButton : Xamarin.Forms.Button
	{
	}
}
