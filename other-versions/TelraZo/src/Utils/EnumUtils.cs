/*
 * StringValue attaches a text to an enum member. GetStringValue reads it back by reflection from
 * the field named by the member's ToString, and returns null when the member has no such
 * attribute.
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
            StringValue attr =
                  System.Reflection.CustomAttributeExtensions.GetCustomAttribute<StringValue>(
                  enumItem.GetType().GetField(enumItem.ToString()));

            if (attr != null)
            {
                return attr.Value;
            }
            else
            {
                return null;
            }
        }
    }
}
