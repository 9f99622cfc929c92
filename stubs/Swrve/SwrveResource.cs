// Stand-in for the Swrve SDK (Swrve.ResourceManager.SwrveResourceManager, SwrveResource): the user's remote resources, of which there are none here.
using System;
using System.Collections.Generic;

namespace Swrve.ResourceManager
{
    /// <summary>
    /// One remote resource: named string attributes.
    /// </summary>
    public class SwrveResource
    {
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

        /// <summary>
        /// The attribute converted to T, or the default when it is missing.
        /// </summary>
        public T GetAttribute<T>(string attributeName, T defaultValue)
        {
            string value;
            if (!_attributes.TryGetValue(attributeName, out value))
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The user's resources by id: none here.
    /// </summary>
    public class SwrveResourceManager
    {
        /// <summary>
        /// The resources by id.
        /// </summary>
        public Dictionary<string, SwrveResource> UserResources = new Dictionary<string, SwrveResource>();
    }
}
