using System;
using System.Reflection;

namespace ValleTec.Core
{
    /// <summary>
    /// Gives an enum value a text, read back with StringEnum.GetStringValue, e.g.
    /// [StringValue("libx264")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    /// <summary>
    /// Reads the StringValue text of enum values.
    /// </summary>
    public static class StringEnum
    {
        /// <summary>
        /// The StringValue text of an enum value, or null when the value has none. Callable as
        /// StringEnum.GetStringValue(value) or value.GetStringValue().
        /// </summary>
        public static string GetStringValue(this Enum value)
        {
            if (value == null)
                return null;
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return null;
            StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : null;
        }
    }
}
