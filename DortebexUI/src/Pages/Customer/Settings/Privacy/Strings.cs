/*
 * Holds the privacy settings page's texts as compile-time constants; because the class is
 * internal, only code in this assembly can read them.
 */
namespace Dortebex.UI.Pages.Customer.Settings.Privacy
{
	/// <summary>
	/// Texts of the privacy settings page.
	/// </summary>
	internal static class Strings
	{
		internal const string Title = "Privacy";
		internal const string intro = "Choose which companies can see your details. Switching a company off removes your connection to it.";
		internal const string UpdateSettings = "Update Settings";
		internal const string UpdateSuccessMessage = "Your privacy settings have been updated.";
	}
}
