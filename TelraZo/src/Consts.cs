/*
 * Shared constants: a feature flag name, the storage key for the registered push installation id,
 * and an A–Z plus '#' index list.
 */
namespace TelraZo
{
	public static class Consts
	{
		public const string FEATUREFLAG_ONLINESESSION = "onlinesessions";
		public const string DEVICE_INSTALLATIONID = "device_installationid";
		public static string[] ALPHABET_INDEX = {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "#"};

		public enum InitActions
		{
			Notification
		}
	}
}
