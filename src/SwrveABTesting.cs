/*
 * Bridges Swrve user resources into game data for A/B tests. The constructor subscribes to the
 * SDK's resources-updated callback, which only raises a flag. The game polls
 * HasSwrveResourceNewUpdates, then calls ApplySwrveResourcesToGame. That call resets every
 * registered game resource, feeds each Swrve resource to the first game resource whose class
 * matches, applies them all and clears the flag. RefreshSwrveResources asks the SDK to fetch
 * again. Only the IAP resource is registered.
 */
using UnityEngine;
using System.Collections.Generic;
using Swrve;
using Swrve.ResourceManager;

public class SwrveABTesting
{
    private SwrveSDK _sdk = null;
    private bool _swrveResourcesNewUpdates = false;
    private List<SwrveBaseResource> _resourceList = new List<SwrveBaseResource>();
    private SwrveIapResource _iapResource = new SwrveIapResource();

    public SwrveABTesting(SwrveSDK sdk)
    {
        _sdk = sdk;

        if (_sdk != null)
        {
            _sdk.ResourcesUpdatedCallback += OnSwrveResourcesUpdated;
        }

        _resourceList.Add(_iapResource);
    }

    public SwrveIapResource IapResource
    {
        get { return _iapResource; }
    }

    ~SwrveABTesting()
    {
        if(_sdk != null)
        {
            _sdk.ResourcesUpdatedCallback -= OnSwrveResourcesUpdated;
        }
    }

    public void RefreshSwrveResources()
    {
        if(_sdk != null)
        {
            _sdk.RefreshUserResourcesAndCampaigns();
        }
    }

    void OnSwrveResourcesUpdated()
    {
        _swrveResourcesNewUpdates = true;
    }

    public bool HasSwrveResourceNewUpdates()
    {
        return _swrveResourcesNewUpdates;
    }

    public void ApplySwrveResourcesToGame()
    {
        if(_sdk == null || _sdk.ResourceManager == null || _sdk.ResourceManager.UserResources == null)
        {
            return ;
        }

        // Returning here leaves the update flag set, so a later call can apply the same update
        // once the game data is ready.
        if (!IsGameResourcesReady())
        {
            return;
        }

        int processedCount = 0;
        for (int i = 0; i < _resourceList.Count; ++i)
        {
            _resourceList[i].Reset();
        }

        foreach(var item in _sdk.ResourceManager.UserResources)
        {
            string resClass = item.Value.GetResourceClass();
            SwrveBaseResource curGameResource = FindMatchedGameResource(resClass);
            if (curGameResource != null)
            {
                curGameResource.ParseFromSwrveResource(item.Value);
                ++processedCount;
            }
        }

        for (int i = 0; i < _resourceList.Count; ++i)
        {
            _resourceList[i].ApplyToGame();
        }

        _swrveResourcesNewUpdates = false;
    }

    SwrveBaseResource FindMatchedGameResource(string resourceClass)
    {
        // Find returns null when no registered resource claims the class, and that Swrve resource
        // is then skipped.
        return _resourceList.Find(x => x.IsBelongToResourceClass(resourceClass));
    }

    bool IsGameResourcesReady()
    {
        for(int i = 0; i < _resourceList.Count; ++i)
        {
            if(!_resourceList[i].IsReady())
            {
                return false;
            }
        }

        return true;
    }
}
