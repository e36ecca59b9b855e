/*
 * Lets enum members carry a display string through the StringValue attribute. GetStringValue finds
 * the field named by the value and returns that string, or null when the member has no attribute.
 */
using System;
using System.Reflection;

namespace TelraZo.Utils
{
    public class StringValue : Attribute
    {
        private string _stringVal;
        public StringValue(string val)
        {
            _stringVal = val;
        }

        public string Value
        {
            get { return _stringVal; }
        }
    }

    public static class EnumUtils
    {
        public static string GetStringValue(Enum enumItem)
        {
			var type = enumItem.GetType();
			var attribute = type.GetRuntimeField(enumItem.ToString()).GetCustomAttribute<StringValue>();


            if (attribute != null)
            {
                return attribute.Value;
            }

            return null;
        }
    }
}
