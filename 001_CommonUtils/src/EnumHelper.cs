using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace CommonUtils
{
    public static class EnumHelper
    {
        #region public Enum helpers
        //This method is going to get the list of any generic enumeration and return us a 
        //strongly typed list of key value pair.
        public static IList<KeyValuePair<T, string>> EnumToList<T>()
        {
            Type enumType = typeof(T);

            // Can't use generic type constraints on value types,
            // so have to do check like this
            if (enumType == null)
                throw new ArgumentNullException("type");

            // T cannot be constrained to an enum type, so the check happens at run time.
            if (!enumType.IsEnum)
                throw new ApplicationException("Argument must be enum");

            //This will get the underlying array in the enum type and will initalize
            //a generically typed array with the values in enum type
            var enumValArray = Enum.GetValues(enumType);

            //This list will hold the individual item object in the form of Key,Value
            var enumValList = new List<KeyValuePair<T, string>>(enumValArray.GetLength(0));

            //We are going to fill that list with the array elements.
            //Because in the above section(bullet) we have casted the enumType into Array object then here when we are enumerating it
            //the enumerator will give us the object (box) so we need to unbox it so firstly we will cast the enumerated item into an enum.
            //Once we have our enumerated item casted to enum we will get name of that enumerated type.
            //Once we get the name we will convert it to T then into a keyvalue pari object and add it into our enumValList
            foreach (Enum enumVal in enumValArray)
            {
                // ChangeType turns the boxed value back into T, and the description is read from
                // the same value.
                enumValList.Add(new KeyValuePair<T, string>((T)Convert.ChangeType(enumVal, typeof(T), CultureInfo.InvariantCulture), GetDescription(enumVal)));
            }

            return enumValList;
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of the field that matches this value, otherwise
        /// its name.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            // ToString runs before the null check, so a null value throws NullReferenceException
            // and not ArgumentNullException.
            string enumString = value.ToString();

            if (value == null)
                throw new ArgumentNullException("value");

            // A value that has no matching named field (for example combined flags) gives a null
            // field here, and its plain string is returned.
            System.Reflection.FieldInfo fi = value.GetType().GetField(enumString);
            if (fi == null)
                return enumString;
            DescriptionAttribute attribute =
                   Attribute.GetCustomAttribute(fi,
                   typeof(DescriptionAttribute)) as DescriptionAttribute;

            if (attribute != null)
                enumString = ((DescriptionAttribute)attribute).Description;

            return enumString;
        }
        #endregion
    }
}
