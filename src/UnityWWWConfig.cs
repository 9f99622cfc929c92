using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asset holding the server settings: the store page to update the game, per store, and the debug
/// switch of cloud data for guests.
/// </summary>
public class UnityWWWConfig : ScriptableObject
{
    [System.Serializable]
    public class StoreUrl
    {
        public string Store;
        public string Url;
    }

    /// <summary>
    /// Store pages by store name ("AndroidGoogle").
    /// </summary>
    [System.Serializable]
    public class StoreUrls
    {
        public List<StoreUrl> Urls = new List<StoreUrl>();

        /// <summary>
        /// The store's page; null when the store is not listed.
        /// </summary>
        public string this[string store]
        {
            get
            {
                StoreUrl url = Urls.Find(u => u.Store == store);
                return url == null ? null : url.Url;
            }
        }
    }

    public StoreUrls UpgradeAppUrl = new StoreUrls();

    /// <summary>
    /// Debug: guests save their profile online too.
    /// </summary>
    public bool DebugCloudDataViaGuest;
}
