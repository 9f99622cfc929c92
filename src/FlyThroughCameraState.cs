/*
 * Plays the level's camera spline intro, saving the camera transform first and restoring it on
 * exit. Execute measures the horizontal distance from the game camera to the hole. Within one
 * threshold it starts the spline slowing down, and within a second threshold it forces the spline
 * to finish. When the spline ends, the skip button is hidden, the screen fades out and back in,
 * and the done callback fires. If OnExit runs while the spline is still going, it resets the
 * spline and fires the callback immediately.
 */
using UnityEngine;
using System;

public class FlyThroughCameraState : BaseCameraState
{
    public float FadeOutDuration = 1f;
    public float FadeInDuration = 1f;

    private FlyThroughCamera.OnFlyThroughDoneHandler OnFlyThroughDone;
    private SplineController _cameraSplineController;
    private bool _isCompleted;

    public void Setup(FlyThroughCamera.OnFlyThroughDoneHandler onDone)
    {
        OnFlyThroughDone = onDone;   
    }
    
    public override void Reset()
    {
        OnFlyThroughDone = null;
    }

    public override bool OnEnter()
    {
        _cameraSplineController = ManagerSingleton<LevelManager>.Instance.CameraSplineController;
        _isCompleted = false;
        // With no spline controller this returns false before saving or moving anything.
        if (_cameraSplineController == null)
            return false;

        SaveTransform();
        ResetTransform();
        _cameraSplineController.Start();
        _cameraSplineController.SplineRoot.gameObject.SetActive(false);
        _cameraSplineController.SplineInterpolator.SetupInterpolator(OnFlyThroughAnimDone, true);
        _cameraSplineController.SplineInterpolator.StartInterpolation(SplineInterpolator.WrapModes.Once);
        return true;
    }

    public override void Execute()
    {
        if (!_isCompleted)
        {
            Vector2 carMovePos = new Vector2(ManagerSingleton<LevelManager>.Instance.GameCamera.gameObject.transform.position.x, ManagerSingleton<LevelManager>.Instance.GameCamera.gameObject.transform.position.z);
            Vector2 holeMovePos = new Vector2(ManagerSingleton<Hole>.Instance.transform.position.x, ManagerSingleton<Hole>.Instance.transform.position.z);
            // The checks are skipped while the game camera sits exactly at the XZ origin.
            if (carMovePos.magnitude > 0f)
            {
                float distFromCarMoveToHoleMove = Vector2.Distance(carMovePos, holeMovePos);
                if (distFromCarMoveToHoleMove < ManagerSingleton<LevelManager>.Instance.DistanceFromHoleToStartSlowSpeedIntro)
                {
                    // The slowdown parameters are applied once, when slowing first begins.
                    if (!_cameraSplineController.SplineInterpolator.StartSlowingDown)
                    {
                        _cameraSplineController.SplineInterpolator.SlowingStepSpeed = ManagerSingleton<LevelManager>.Instance.IntroSlowingStepSpeed;
                        _cameraSplineController.SplineInterpolator.SlowingTimeDivider = ManagerSingleton<LevelManager>.Instance.IntroSlowingTimeDivider;
                        _cameraSplineController.SplineInterpolator.StartSlowingDown = true;
                    }
                }

                if (distFromCarMoveToHoleMove < ManagerSingleton<LevelManager>.Instance.DistanceFromHoleToStopIntro)
                {
                    // Setting _isCompleted stops all further distance checks.
                    _isCompleted = true;
                    _cameraSplineController.SplineInterpolator.ForceToBeCompleted();
                }
            }
        }
    }

    public override void OnExit()
    {
        // This path only runs when the interpolator is still going. Here callback exceptions are
        // swallowed, while in OnEndingFadeOutDone they propagate.
        if (ManagerSingleton<LevelManager>.Instance.CameraSplineController.SplineInterpolator.IsRunning())
        {
            ManagerSingleton<LevelManager>.Instance.CameraSplineController.SplineInterpolator.Reset();
            if (OnFlyThroughDone != null)
            {
                try
                {
                    OnFlyThroughDone();
                }
                catch (Exception)
                {
                }
                OnFlyThroughDone = null;
            }
        }
        // The camera is unparented before the saved transform is applied.
        CachedTransform.parent = null;
        RestoreTransform();
    }

    private void OnFlyThroughAnimDone()
    {
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
        Fader.FadeOut(FadeOutDuration, () => OnEndingFadeOutDone());
    }

    /// <summary>
    /// Fades back in with no callback, then fires the done callback once and clears it.
    /// </summary>
    private void OnEndingFadeOutDone()
    {
        Fader.FadeIn(FadeInDuration, null);
        if (OnFlyThroughDone != null)
        {
            OnFlyThroughDone();
            OnFlyThroughDone = null;
        }
    }
}
