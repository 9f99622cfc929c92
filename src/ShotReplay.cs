/*
 * Records one golf shot as ball positions and velocities sampled once per frame. It also keeps
 * power-up and spin events, each stamped with the index of the latest sample, and the camera,
 * club, shot count and target needed to rebuild the scene. SetupForPlayback pushes that stored
 * state back into the ball, camera, score, club, wind, tee, hole, target and HUD singletons. A
 * playing state then steps a frame counter and calls ActivateSpin, ActivatePowerUpFX and LerpBall
 * to move the ball between samples and fire events whose frame matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ShotReplay {
    [Serializable]
    public class BallFrameData {
        public WWWSerializable.Vector3 Position;
        public WWWSerializable.Vector3 Velocity;
        /// <summary>
        /// AddFrame sets this to the trajectory count before the add, so recorded samples are
        /// numbered 0, 1, 2 and so on, matching their list index.
        /// </summary>
        public int FrameNum;
        public BallFrameData() { }
        public BallFrameData(Transform ball, Vector3 velocity, int frameNum) {
            Position = new WWWSerializable.Vector3(ball.position);
            Velocity = new WWWSerializable.Vector3(velocity);
            FrameNum = frameNum;
        }
    }
    [Serializable]
    public class PowerUpFXFrameData {
        /// <summary>
        /// Index of the last trajectory sample when the event was recorded, or -1 if no sample
        /// existed yet.
        /// </summary>
        public int FrameNum;
        public int PowerUpType;
        // Swipe direction when the player executes air spin
        public Vector2 SwipeDir;
        public PowerUpFXFrameData() { }
    }
    [Serializable]
    public class BallSpinFrameData {
        public int FrameNum;
        public BallMovementState MovementState;
        public WWWSerializable.Vector3 Axis;
        public float AngularVelocity;

        public BallSpinFrameData() { }
    }

    [Serializable]
    public class CameraData {
        public float FieldOfView;
        public WWWSerializable.Vector3 Position;
        public WWWSerializable.Quaternion Rotation;

        public CameraData() { }
        public CameraData(Transform transform, float fov) {
            Position = new WWWSerializable.Vector3(transform.position);
            Rotation = new WWWSerializable.Quaternion(transform.rotation);
            FieldOfView = fov;
        }
    }

    [Serializable]
    public class ShotData {
        public int CurrentShotNb;
        public int SelectedClubIndex;

        public ShotData() { }
        public ShotData(int shotNb) {
            CurrentShotNb = shotNb;
        }
    }

    public enum Type {
        Drive,
        Putt
    }

    // Serialized data
    public Type ReplayType;

    public Golfer.AnimState animState;
    public float ShotForceRatio;
    public WWWSerializable.Vector3 ShotDirection;
    public WWWSerializable.Vector3 ShotTarget;

    /// <summary>
    /// Seconds between trajectory samples; the time-based LerpBall divides by it to find the sample
    /// index.
    /// </summary>
    public float FrameDeltaTime;
    public CameraData InitialCamera;
    public ShotData CurrentShotData;
    public List<BallFrameData> BallTrajectory;
    public List<PowerUpFXFrameData> PowerUpFXTriggerData;
    public List<BallSpinFrameData> BallSpinTriggerData;
    public string appVersion;

    public ShotReplay() {
        FrameDeltaTime = 0.0f;
        ReplayType = Type.Drive;
        CurrentShotData = new ShotData(0);
        BallTrajectory = new List<BallFrameData>();
        PowerUpFXTriggerData = new List<PowerUpFXFrameData>();
        BallSpinTriggerData = new List<BallSpinFrameData>();
        appVersion = "0.0.0";
    }
    /// <summary>
    /// Captures the level's current shot count and the running build version at the moment
    /// recording starts.
    /// </summary>
    public ShotReplay(float frameDeltaTime, Type replayType) {
        FrameDeltaTime = frameDeltaTime;
        ReplayType = replayType;
        CurrentShotData = new ShotData(UnityService<ScoreManager>.Instance.ShotsForLevel);
        BallTrajectory = new List<BallFrameData>();
        PowerUpFXTriggerData = new List<PowerUpFXFrameData>();
        BallSpinTriggerData = new List<BallSpinFrameData>();
        appVersion = BundleVersionBindings.GetVersion();
    }

    public void FindClubIndex() {
        // Stores where the current club sits in the club list. SetupForPlayback indexes the list
        // with this value, so it must be set before playback.
        CurrentShotData.SelectedClubIndex = ClubSet.Instance.Clubs.ToList().IndexOf(ClubSet.Instance.CurrentClub);
    }
    /// <summary>
    /// SetupForPlayback reads InitialCamera's position, rotation and field of view, so this must
    /// run first.
    /// </summary>
    public void SetInitialCamera(Camera initialCamera) {
        InitialCamera = new CameraData(initialCamera.transform, initialCamera.fieldOfView);
    }
    public void AddFrame(Ball ball) {
        BallTrajectory.Add(new BallFrameData(ball.CachedTransform, ball.Velocity, BallTrajectory.Count));
    }
    public void AddFX(PowerUpType powerUp) {
        PowerUpFXFrameData frameData = new PowerUpFXFrameData();
        // Events attach to the newest sample, so AddFrame for the current frame must run first;
        // before any sample the value is -1.
        frameData.FrameNum = BallTrajectory.Count - 1;
        frameData.PowerUpType = (int)powerUp;
        PowerUpFXTriggerData.Add(frameData);
    }
    public void ClearFX() {
        PowerUpFXTriggerData.Clear();
    }

    public void AddAirSpinSwipe(Vector2 dir) {
        PowerUpFXFrameData frameData = new PowerUpFXFrameData();
        frameData.FrameNum = BallTrajectory.Count - 1;
        // Same power-up type as AddFX, but with a swipe direction. ActivatePowerUpFX uses a
        // non-zero direction to apply air spin to the ball instead of the plain effect.
        frameData.PowerUpType = (int)PowerUpType.AirSpin;
        frameData.SwipeDir = dir;
        PowerUpFXTriggerData.Add(frameData);
    }

    public void AddSpin(BallMovementState state, float angularVelocity, Vector3 axis) {
        BallSpinFrameData spinFrameData = new BallSpinFrameData();
        spinFrameData.FrameNum = BallTrajectory.Count - 1;
        spinFrameData.MovementState = state;
        spinFrameData.AngularVelocity = angularVelocity;
        spinFrameData.Axis = new WWWSerializable.Vector3(axis);
        BallSpinTriggerData.Add(spinFrameData);
    }

    /// <summary>
    /// Needs at least one trajectory sample and an initial camera. Besides the replay's own data,
    /// it reads wind, tee and hole from the replay manager's current level replay.
    /// </summary>
    public void SetupForPlayback() {
        Ball.Instance.Reset();
        Ball.Instance.CachedTransform.position = BallTrajectory[0].Position.ToUEVector3();
        TerrainManager.Instance.ForceUpdateCurrentGround(Ball.Instance, Ball.Instance.CachedTransform.position);
        Ball.Instance.ShowTrailFlying(true);
        // Only the first recorded power-up is switched on up front; later ones fire from
        // ActivatePowerUpFX during playback.
        if (PowerUpFXTriggerData.Count > 0) {
            ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect((PowerUpType)PowerUpFXTriggerData[0].PowerUpType, true);
        }
        Transform camTransform = ManagerSingleton<CameraController>.Instance.transform;
        // Detaching the camera makes the stored world position and rotation apply directly rather
        // than relative to a parent.
        camTransform.parent = null;
        camTransform.position = InitialCamera.Position.ToUEVector3();
        camTransform.rotation = InitialCamera.Rotation.ToUEQuaternion();
        ManagerSingleton<CameraController>.Instance.camera.fieldOfView = InitialCamera.FieldOfView;

        // Setting up ScoreManager
        UnityService<ScoreManager>.Instance.ShotsForLevel = CurrentShotData.CurrentShotNb;

        // Setting up ClubSet
        ClubSet.Instance.CurrentClub = ClubSet.Instance.Clubs[CurrentShotData.SelectedClubIndex];

        // Setting Up the wind
        ManagerSingleton<AmbianceManager>.Instance.CurrentWind.SetWind(ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay.WindDirection.ToUEVector3());
        ManagerSingleton<AmbianceManager>.Instance.CurrentWind.SetWindForce(ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay.WindForce);

        // Restore the stored tee position
        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null) {
            UnityService<TransientDataManager>.Instance.CurrentLevelInfo.SetTeePosition(ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay.TeePosition);
        }

        // Restore the chosen hole
        ManagerSingleton<HolePositionManager>.Instance.SetChosenHole(ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay.HoleDifficulty,
            ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay.HoleIndex);

        // Then set the target to the chosen hole
        ManagerSingleton<GolfTarget>.Instance.SetPosition(ShotTarget.ToUEVector3());
        ManagerSingleton<PuttingTarget>.Instance.SetPosition(ShotTarget.ToUEVector3());

        ManagerSingleton<HUDController>.Instance.UpdateLevelInfo();
        ManagerSingleton<HUDController>.Instance.UpdateClubInfo();
    }
    /// <summary>
    /// Maps elapsed time to a pair of samples. With FrameDeltaTime 0.02 and t 0.05, frameNo is 2
    /// and t2 is about 0.5, so the ball sits halfway between samples 2 and 3. Returns false once
    /// frameNo has no following sample, and the ball is left where it was.
    /// </summary>
    public bool LerpBall(Ball ball, float t) {
        int frameNo = (int)(t / FrameDeltaTime);
        float t2 = (t - frameNo * FrameDeltaTime) / FrameDeltaTime;

        if (frameNo > BallTrajectory.Count - 2) {
            return false;
        }
        ball.UpdatePosition(Vector3.Lerp(BallTrajectory[frameNo].Position.ToUEVector3(),
            BallTrajectory[frameNo + 1].Position.ToUEVector3(), t2), true);
        ball.Velocity = BallTrajectory[frameNo].Velocity.ToUEVector3();
        return true;
    }
    /// <summary>
    /// Frame-counter playback: lastDataFrameNum is the latest frame that had a sample, and the ball
    /// is placed between that sample and the next. With samples at frames 4 and 8 and frameNum 6, t
    /// is 2 / 4 = 0.5. Reaching the final sample's frame snaps the ball there with zero velocity
    /// and returns false, which callers treat as the end.
    /// </summary>
    public bool LerpBall(Ball ball, int frameNum, int lastDataFrameNum) {
        BallFrameData lastData = BallTrajectory[BallTrajectory.Count - 1];
        if (lastData.FrameNum == frameNum) {
            ball.UpdatePosition(lastData.Position.ToUEVector3(), true);
            ball.Velocity = Vector3.zero;
            return false;
        }

        int firstValueIndex = BallTrajectory.FindIndex(x => x.FrameNum == lastDataFrameNum);
        BallFrameData value1 = BallTrajectory[firstValueIndex];
        BallFrameData value2 = BallTrajectory[firstValueIndex + 1];

        int totalDistance = value2.FrameNum - lastDataFrameNum;
        float t = (frameNum - lastDataFrameNum) / (float)totalDistance;

        ball.UpdatePosition(Vector3.Lerp(value1.Position.ToUEVector3(),
            value2.Position.ToUEVector3(), t), true);
        ball.Velocity = value1.Velocity.ToUEVector3();

        return true;
    }

    /// <summary>
    /// Fires every event stamped with frameNum. The early break relies on the list being in
    /// ascending frame order, which appending during recording gives.
    /// </summary>
    public void ActivatePowerUpFX(int frameNum) {
        for (int idx = 0; idx < PowerUpFXTriggerData.Count; idx++) {
            if (PowerUpFXTriggerData[idx].FrameNum == frameNum) {
                // Air spin recorded with a swipe goes to the ball. Air spin added through AddFX
                // has a zero swipe and falls through to the generic effect.
                if (PowerUpFXTriggerData[idx].PowerUpType == (int)PowerUpType.AirSpin &&
                    PowerUpFXTriggerData[idx].SwipeDir.sqrMagnitude > 0) {
                    Ball.Instance.AddAirSpin(PowerUpFXTriggerData[idx].SwipeDir);
                } else {
                    ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect((PowerUpType)PowerUpFXTriggerData[idx].PowerUpType,
                                                                                   true);
                }
            } else if (PowerUpFXTriggerData[idx].FrameNum > frameNum) {
                break;
            }
        }
    }

    /// <summary>
    /// Applies each spin record stamped with frameNum, using the same ascending-order break as
    /// ActivatePowerUpFX.
    /// </summary>
    public void ActivateSpin(int frameNum) {
        for (int idx = 0; idx < BallSpinTriggerData.Count; idx++) {
            if (BallSpinTriggerData[idx].FrameNum == frameNum) {
                Ball.Instance.SetReplaySpin(BallSpinTriggerData[idx]);
            } else if (BallSpinTriggerData[idx].FrameNum > frameNum) {
                break;
            }
        }
    }

}
