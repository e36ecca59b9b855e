/*
 * Collects validation rules for input views and checks them on demand. IsRequired and IsLessThan
 * register a view together with an error message. Validate reads each view's current value and
 * returns one ValidationError per failing rule, required rules first and less-than rules after.
 * Rules accumulate and cannot be removed, so each call to Validate checks every rule registered so
 * far.
 */
using TelraZo.UI.Validation;
using System;
using System.Collections.Generic;

namespace TelraZo.UI.Validation
{
	public class ValidationError
	{
        public ValidationError ()
		{
		}

		public ValidationError(string message)
		{
			Message = message;
		}

		public string Message { get; set; }
    }

	public class ViewValidator
	{
		public ViewValidator ()
		{
			_requiredViews = new List<View>();
            _lessThanViews = new List<LessThanView>();
		}

		IList<View> _requiredViews;
		IList<LessThanView> _lessThanViews;

        public IList<ValidationError> Validate()
		{
			var returnList = new List<ValidationError>();
			foreach(var v in _requiredViews)
			{
				var val = v.ViewToValidate.GetValue();
				if (val == null)
				{
					returnList.Add(new ValidationError
					{
						Message = v.ErrorMessage
					});
				}
				else
				{
					// A whitespace-only string counts as missing; non-null values of other types
					// count as present.
					if(val is string)
					{
                        if (string.IsNullOrWhiteSpace(val as string))
						{
							returnList.Add(new ValidationError
							{
                                Message = v.ErrorMessage
							});
						}
					}
					else if(val is DateTimeOffset?)
					{
						if (!(val as DateTimeOffset?).HasValue)
						{
							returnList.Add(new ValidationError
							{
								Message = v.ErrorMessage
							});
						    
                        }
					}
				}
			}

            returnList.AddRange(ValidateLessThan());

			return returnList;
		}

        /// <summary>
        /// A null value, or a value that is neither DateTime nor DateTimeOffset, passes. An equal
        /// value fails, so with a limit of 10:00 a value of 10:00 is reported.
        /// </summary>
        private IEnumerable<ValidationError> ValidateLessThan()
		{
            var returnList = new List<ValidationError>();
			foreach (var v in _lessThanViews)
			{
				var val = v.ViewToValidate.GetValue();
                if (val != null)
                {
                    if (val is DateTime)
                    {
                        if ((DateTime)val >= v.LessThan)
                        {
                            returnList.Add(new ValidationError()
                            {
                                Message = v.ErrorMessage
                            });
                        }
                    }
                    else if (val is DateTimeOffset)
                    {
                        // The DateTime limit is converted implicitly to DateTimeOffset for this
                        // comparison.
                        if ((DateTimeOffset)val >= v.LessThan)
                        {
                            returnList.Add(new ValidationError()
                            {
                                Message = v.ErrorMessage
                            });
                        }
                    }
                }
			}
			return returnList;
		}

		public void IsRequired(IValidatedView view, string message)
		{
			_requiredViews.Add(new View
			{
				ErrorMessage = message,
                ViewToValidate = view
			});
		}

		public void IsLessThan(IValidatedView view, DateTime date, string message)
		{
			// The limit is fixed when the rule is added and is not read again when Validate runs.
			_lessThanViews.Add(new LessThanView
			{
				ErrorMessage = message,
                ViewToValidate = view,
				LessThan = date
			});
		}

        /// <summary>
        /// Pairs a view with the message reported when its rule fails.
        /// </summary>
        class View
		{
			public IValidatedView ViewToValidate { get; set; }
			public string ErrorMessage { get; set; }
		}

        class LessThanView : View
		{
			public DateTime LessThan { get; set; }
		}
	}
}
