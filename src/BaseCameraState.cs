/*
 * Base for camera states, each a MonoBehaviour that a CameraController passes to Init. Subclasses
 * override the lifecycle hooks: OnEnter reports whether the state could start, the three Execute
 * hooks run per frame, and OnExit and Reset tear down. Shared helpers snapshot and restore the
 * camera transform and camera settings, copy a spawn transform, and rotate the camera toward the
 * ball. A nested CamTween holds an ease type that can be stepped through the enum.
 */
using UnityEngine;
using Holoville.HOTween;

public abstract class BaseCameraState : MonoBehaviour
{
    public CameraState State;
    protected Transform _cachedTransform;
    protected CameraController _camController;
    protected CameraData _camData = new CameraData();
    protected CameraSetting _camSetting = new CameraSetting();
    protected Vector3 _velocity = Vector3.zero;

    /// <summary>
    /// The transform is looked up lazily on first use and cached after that.
    /// </summary>
    public Transform CachedTransform
    {
        get 
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    public Vector3 Velocity
    {
        get { return _velocity; }
    }

    public virtual void Init(CameraController camController)
    {
        _camController = camController;
    }

    /// <summary>
    /// Only velocity is carried over from the other state.
    /// </summary>
    public virtual void Copy(BaseCameraState state)
    {
        _velocity = state.Velocity;
    }

    public virtual bool OnEnter()
    {
        return true;
    }

    public virtual void Execute() { }
    public virtual void FixedExecute() { }
    public virtual void LateExecute() { }
    public virtual void OnExit() { }
    public virtual void Reset() { }

    /// <summary>
    /// Records world and local values and marks the snapshot as saved.
    /// </summary>
    public void SaveTransform()
    {
        _camData.Position = CachedTransform.position;
        _camData.Rotation = CachedTransform.rotation;
        _camData.LocalPosition = CachedTransform.localPosition;
        _camData.LocalRotation = CachedTransform.localRotation;
        _camData.LocalScale = CachedTransform.localScale;
        _camData.Saved = true;
    }

    /// <summary>
    /// Applies the saved world position, world rotation and local scale, then resets the snapshot.
    /// This only happens when a snapshot was saved.
    /// </summary>
    public void RestoreTransform()
    {
        if (_camData.Saved)
        {
            CachedTransform.position = _camData.Position;
            CachedTransform.rotation = _camData.Rotation;
            CachedTransform.localScale = _camData.LocalScale;
            _camData.Reset();
        }
    }

    /// <summary>
    /// Puts the camera at the world origin with identity rotation and zero local scale.
    /// </summary>
    public void ResetTransform()
    {
        CachedTransform.position = Vector3.zero;
        CachedTransform.rotation = Quaternion.identity;
        CachedTransform.localScale = Vector3.zero;
    }

    public void SaveSetting()
    {
        _camSetting.Save(_camController.CachedCamera);
    }

    public void RestoreSetting()
    {
        _camSetting.Restore(_camController.CachedCamera);
    }

    /// <summary>
    /// Copies the source's world position and rotation, and uses its local scale as this object's
    /// local scale.
    /// </summary>
    public void SpawnCamera(Transform transform)
    {
        CachedTransform.position = transform.position;
        CachedTransform.rotation = transform.rotation;
        CachedTransform.localScale = transform.localScale;
    }

    public void ResetVelocity()
    {
        _velocity = Vector3.zero;
    }

    /// <summary>
    /// Snaps straight at the ball until it has fallen in the hole, then turns smoothly at speed 2.
    /// </summary>
    protected virtual void LookAtBall()
    {
        if (!Ball.Instance.HasFallInHole)
        {
            CachedTransform.LookAt(Ball.Instance.CachedTransform);
        }
        else
        {
            SmoothLookAtBall(2);
        }
    }

    /// <summary>
    /// Rotation stops once the ball has entered the hole.
    /// </summary>
    protected virtual void SmoothLookAtBall(float speed)
    {
        if (!Ball.Instance.IsEnterHole)
        {
            SmoothLookAt(Ball.Instance.CachedTransform.position, speed);
        }
    }

    protected virtual void SmoothLookAtBallOnXZ(float speed)
    {
        if (!Ball.Instance.IsEnterHole)
        {
            SmoothLookAtOnXZ(Ball.Instance.CachedTransform.position, speed);
        }
    }

    /// <summary>
    /// Slerp covers a deltaTime*speed fraction of the remaining angle each frame. At 60 fps with
    /// speed 2 that is about 3.3% per frame, and Unity clamps the fraction at 1.
    /// </summary>
    protected virtual void SmoothLookAt(Vector3 position, float speed)
    {
        Quaternion rotation = Quaternion.LookRotation(position - CachedTransform.position);
        CachedTransform.rotation = Quaternion.Slerp(CachedTransform.rotation, rotation, Time.deltaTime * speed);
    }

    /// <summary>
    /// The aim direction is not normalized before its y is replaced by the camera's forward y, so
    /// pitch flattens with distance. For example, a ball 10 units away with forward.y -0.5 gives a
    /// target pitch of about 2.9 degrees.
    /// </summary>
    protected virtual void SmoothLookAtOnXZ(Vector3 position, float speed)
    {
        Vector3 direction = position - CachedTransform.position;
        direction.y = CachedTransform.forward.y;
        Quaternion rotation = Quaternion.LookRotation(direction);
        CachedTransform.rotation = Quaternion.Slerp(CachedTransform.rotation, rotation, Time.deltaTime * speed);
    }

    protected class CamTween
    {
        public EaseType CurEasyType;

        public CamTween()
        {
        }

        public virtual void SetCurEaseType(EaseType type)
        {
            CurEasyType = type;
        }

        /// <summary>
        /// Steps back through the enum by one and wraps from Linear to EaseInOutBounce. This relies
        /// on the enum's declared order, and each change is logged.
        /// </summary>
        public virtual void SetToPrevEasyType()
        {
            if (CurEasyType > EaseType.Linear)
                CurEasyType -= 1;
            else
                CurEasyType = EaseType.EaseInOutBounce;
            Debug.Log("CurEasyType = " + CurEasyType);
        }

        /// <summary>
        /// Steps forward through the enum and wraps from EaseInOutBounce back to Linear.
        /// </summary>
        public virtual void SetToNextEasyType()
        {
            if (CurEasyType < EaseType.EaseInOutBounce)
                CurEasyType += 1;
            else
                CurEasyType = EaseType.Linear;
            Debug.Log("CurEasyType = " + CurEasyType);
        }
    }
}
