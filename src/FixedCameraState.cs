/*
 * Places the camera at one of the scene's FixedCamera objects of type T, picked at random among
 * those that pass both subclass tests. The search runs only on the first OnEnter, so cameras added
 * later are never considered. OnEnter returns false and leaves the transform untouched when no
 * camera qualifies. Reset resets every found candidate.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class FixedCameraState<T> : BaseCameraState where T : FixedCamera
{
    protected T[] _candidateCams;
    protected T _selectedCam;
    protected bool _hasSearchedCandidateCams;

    protected abstract bool CanBeCandidate(Transform camTransform);
    protected abstract bool IsVisionClear(Transform camTransform);

    public override bool OnEnter()
    {
        if (!_hasSearchedCandidateCams)
        {
            _hasSearchedCandidateCams = true;
            // FindObjectsOfType only returns active objects.
            _candidateCams = FindObjectsOfType(typeof(T)) as T[];
        }

        if (!HasCandidateCams())
            return false;

        List<T> suitableCameras = new List<T>();
        foreach (var cam in _candidateCams)
        {
            // Short-circuit && means IsVisionClear only runs for cameras that pass CanBeCandidate.
            if (CanBeCandidate(cam.CachedTransform) && IsVisionClear(cam.CachedTransform))
            {
                suitableCameras.Add(cam);
            }
        }

        if (suitableCameras.Count == 0)
            return false;

        // The integer Random.Range excludes its maximum, so every suitable camera is equally
        // likely.
        int randomIndex = UnityEngine.Random.Range(0, suitableCameras.Count);
        _selectedCam = suitableCameras[randomIndex];
        SpawnCamera(_selectedCam.CachedTransform);
        return true;
    }

    public override void Reset()
    {
        if (!HasCandidateCams())
            return;

        foreach (var cam in _candidateCams)
        {
            cam.Reset();
        }
    }
    
    protected virtual bool HasCandidateCams()
    {
        return _candidateCams != null && _candidateCams.Length > 0;
    }
}
