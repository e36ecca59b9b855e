namespace Dortebex.UI.Resources
{
	/// <summary>
	/// Texts shared by the pages.
	/// </summary>
	public static class GlobalStrings
	{
		public const string Alert_Title_Success = "Success";
		public const string Alert_Confirm = "OK";
	}
}
