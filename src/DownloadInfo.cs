using System.Collections.Generic;

/// <summary>
/// The bundles one download fetches: their count, ids, size and progress.
/// </summary>
public class DownloadInfo
{
    private List<BundleInfo> _bundles = new List<BundleInfo>();

    /// <summary>Adds a bundle to fetch.</summary>
    public void Add(BundleInfo bundleInfo)
    {
        _bundles.Add(bundleInfo);
    }

    /// <summary>The number of bundles to fetch.</summary>
    public int GetDownloadCount()
    {
        return _bundles.Count;
    }

    /// <summary>The ids of the bundles to fetch.</summary>
    public List<string> GetDownloadIDs()
    {
        return _bundles.ConvertAll(x => x.ID);
    }

    /// <summary>The size of the bundles on the server, in bytes.</summary>
    public long GetDownloadSize()
    {
        long size = 0;
        foreach (BundleInfo bundleInfo in _bundles)
        {
            size += bundleInfo.RemoteSize;
        }
        return size;
    }

    /// <summary>
    /// The part fetched, from 0 to 1, each bundle weighing its size; 1 when nothing is to fetch.
    /// </summary>
    public float GetDownloadProgress()
    {
        long size = GetDownloadSize();
        if (size <= 0)
        {
            return 1f;
        }
        float fetched = 0f;
        foreach (BundleInfo bundleInfo in _bundles)
        {
            fetched += bundleInfo.RemoteSize * bundleInfo.DownloadProgress;
        }
        return fetched / size;
    }
}
