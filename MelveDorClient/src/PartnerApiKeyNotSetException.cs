/*
 * Exception raised when no Partner API key has been set; the parameterless constructor supplies a
 * fixed default message.
 */
namespace MelveDor.Client
{
	using System;

	[Serializable]
	internal class PartnerApiKeyNotSetException : Exception
	{
		public PartnerApiKeyNotSetException()
			: this("You must set a valid Partner API key before using the API.")
		{ }
		public PartnerApiKeyNotSetException(string message) : base(message) { }
		public PartnerApiKeyNotSetException(string message, Exception innerException) : base(message, innerException) { }
	}
}
