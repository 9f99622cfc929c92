using System;

namespace Analytics.Events
{
    /// <summary>
    /// The name an event class or an event field is sent under, in place of its C# name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = true)]
    public class AnalyticsNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public AnalyticsNameAttribute(string name)
        {
            Name = name;
        }
    }
}
