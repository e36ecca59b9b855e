/*
 * Collects validation rules for views and checks them on demand. IsRequired and IsLessThan
 * register a view with its message. Validate then reads each view's current value, so later edits
 * are seen, and returns one ValidationError per failed rule: required rules first, then date
 * limits, each in registration order. An empty list means every rule passed.
 */
using System;
using System.Collections.Generic;

namespace TelraZo.UI.Validation
{
	public class ViewValidator
	{
		private class View
		{
			public IValidatedView ViewToValidate { get; set; }
			public string ErrorMessage { get; set; }
		}

		private class LessThanView : View
		{
			public DateTime LessThan { get; set; }
		}

		IList<View> _requiredViews;
		IList<LessThanView> _lessThanViews;

		public ViewValidator()
		{
			_requiredViews = new List<View>();
			_lessThanViews = new List<LessThanView>();
		}

		public IList<ValidationError> Validate()
		{
			var errors = new List<ValidationError>();

			foreach (var view in _requiredViews)
			{
				var viewValue = view.ViewToValidate.GetValue();

				// A null value fails, a string fails when blank, and any other non-null value
				// passes.
				if (viewValue == null)
				{
					errors.Add(new ValidationError() { Message = view.ErrorMessage });
				}
				else if (viewValue is string)
				{
					if (string.IsNullOrWhiteSpace((string)viewValue))
					{
						errors.Add(new ValidationError() { Message = view.ErrorMessage });
					}
				}
				else if (viewValue is DateTimeOffset?)
				{
					var dateTime = viewValue as DateTimeOffset?;
					if (!dateTime.HasValue)
					{
						errors.Add(new ValidationError() { Message = view.ErrorMessage });
					}
				}
			}

			errors.AddRange(ValidateLessThan());

			return errors;
		}

		private IEnumerable<ValidationError> ValidateLessThan()
		{
			var errors = new List<ValidationError>();

			foreach (var view in _lessThanViews)
			{
				var viewValue = view.ViewToValidate.GetValue();
				// A null value skips the date limit, so an empty field passes unless it is also
				// registered as required.
				if (viewValue != null)
				{
					// Only DateTime and DateTimeOffset values are checked; values of other types
					// never fail the limit.
					if (viewValue is DateTime)
					{
						// The limit is exclusive: a value equal to LessThan fails.
						if ((DateTime)viewValue >= view.LessThan)
						{
							errors.Add(new ValidationError() { Message = view.ErrorMessage });
						}
					}
					else if (viewValue is DateTimeOffset && (DateTimeOffset)viewValue >= (DateTimeOffset)view.LessThan)
					{
						errors.Add(new ValidationError() { Message = view.ErrorMessage });
					}
				}
			}

			return errors;
		}

		public void IsRequired(IValidatedView view, string message)
		{
			_requiredViews.Add(new View()
			{
				ErrorMessage = message,
				ViewToValidate = view
			});
		}

		public void IsLessThan(IValidatedView view, DateTime date, string message)
		{
			_lessThanViews.Add(new LessThanView()
			{
				ErrorMessage = message,
				ViewToValidate = view,
				LessThan = date
			});
		}
	}
}
