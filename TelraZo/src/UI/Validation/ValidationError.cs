/*
 * Holds one failure message; ViewValidator adds one for each rule a view fails.
 */
namespace TelraZo.UI.Validation
{
	public class ValidationError
	{
		public ValidationError()
		{
		}

		public ValidationError(string message)
		{
			Message = message;
		}

		public string Message { get; set; }
	}
}
