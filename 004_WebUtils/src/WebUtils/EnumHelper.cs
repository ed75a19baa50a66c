/*
 * Turns an enum type's members into pairs of value and display text. The text comes from a
 * DescriptionAttribute on the member's field when it has one, and from the member's name
 * otherwise. EnumToList walks Enum.GetValues and asks GetDescription for each value's text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace WebUtils
{
    public static class EnumHelper
    {
        /// <summary>
        /// Convert enum to list of KeyValuePair
        /// </summary>
        public static IList<KeyValuePair<T, string>> EnumToList<T>()
        {
            Type enumType = typeof(T);

            if (enumType == null)
                throw new ArgumentNullException(WebUtils.LanguageLabels.Parameters.GetString("CS_6476e63b"));

            // A non-enum T is rejected here, before Enum.GetValues would throw its own
            // ArgumentException.
            if (!enumType.IsEnum)
                throw new ApplicationException(WebUtils.LanguageLabels.Parameters.GetString("CS_f53397de"));

            Array values = Enum.GetValues(enumType);

            // The list is sized to the member count up front so it never regrows while filling.
            List<KeyValuePair<T, string>> keyValuePairs = new List<KeyValuePair<T, string>>(values.GetLength(0));

            foreach (Enum value in values)
            {
                // Each boxed value is already of type T, so Convert.ChangeType hands it back and
                // the cast unboxes it.
                keyValuePairs.Add(new KeyValuePair<T, string>((T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture), GetDescription(value)));
            }

            return keyValuePairs;
        }

        /// <summary>
        /// Get a description of an enum - the description attribute is read and set as
        /// value instead of the auto value. Otherwise, the enum value
        /// is used.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(WebUtils.LanguageLabels.Parameters.GetString("CS_9d41ac51"));
            }

            // ToString yields the member name, which is also the field name looked up next; a
            // value with no single named member, such as a flags combination "A, B", matches no
            // field.
            string description = value.ToString();

            FieldInfo fieldInfo = value.GetType().GetField(description);
            if (fieldInfo == null)
                return description;
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // When a member has several attributes, only the first one is used.
            if (attributes != null && attributes.Length > 0)
            {
                description = ((DescriptionAttribute)attributes[0]).Description;
            }

            return description;
        }
    }
}
