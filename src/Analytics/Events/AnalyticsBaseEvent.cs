using System;
using System.Reflection;
using System.Collections.Generic;

namespace Analytics.Events
{
    /// <summary>
    /// Base class (interface) for all Analytics events
    /// </summary>
    public class BaseEvent : IEvent
    {
        #region Base
        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        /// <value>The name of the event.</value>
        public string Name
        {
            get 
            {
                // Inherited attributes count too, so a subclass without its own name takes its
                // base class's name, and otherwise the type name is used.
                object[] nameAttributes = GetType().GetCustomAttributes (typeof(AnalyticsNameAttribute), true);
                AnalyticsNameAttribute nameAttribute = nameAttributes.Length > 0 ? nameAttributes[0] as AnalyticsNameAttribute : null;
                return nameAttribute != null ? nameAttribute.Name : GetType().Name;
            }
        }

        /// <summary>
        /// Convert to dictionary.
        /// </summary>
        /// <returns>The dictionary.</returns>
        public Dictionary<string, object> ToDictionary ()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object> ();

            // Only public instance fields are sent; properties are not.
            foreach (FieldInfo field in GetType().GetFields()) 
            {
                bool isOptional = Attribute.GetCustomAttribute(field, typeof(AnalyticsOptionalAttribute)) != null;
                object value = field.GetValue(this);

                // Optional fields are left out when they are null; value-type fields are never
                // null, so they are always sent.
                if (!isOptional || (isOptional && value != null))
                {
                    AnalyticsNameAttribute nameAttribute = Attribute.GetCustomAttribute(field, typeof(AnalyticsNameAttribute)) as AnalyticsNameAttribute;
                    string fieldName = nameAttribute != null ? nameAttribute.Name : field.Name;
                    // Two fields mapped to the same name make Add throw.
                    dictionary.Add (fieldName, field.GetValue (this));
                }
            }

            return dictionary;
        }
        #endregion
    }

    /// <summary>
    /// A property will be added to the dictionary only if it has a value. It is null by default.
    /// </summary>
    public class AnalyticsOptionalAttribute : Attribute
    {
    }
}
