/*
 * Records a hole as a LevelReplay and plays it back through ReplayStateMachine. To record, call
 * StartNewLevelReplay and SetLevelParameters, then PrepareForRecording for each shot.
 * StartRecording then runs on the simulation's OnShotStarted event and switches to the Recording
 * state, in which ball and swipe frames are captured. StopRecording stores the shot and returns to
 * Idle. For playback, InitializeReplay selects the first stored shot, and SkipReplay or
 * NextShotReplay advance through the shots until StopReplay ends playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using String=System.String;
using Random = UnityEngine.Random;

public class ReplayManager : ManagerSingleton<ReplayManager>
{
	private ReplayStateMachine _stateMachine;

	public ShotReplay CurrentShotReplay;
	public LevelReplay CurrentLevelReplay;

	public int CurrentShotReplayNum;
	public bool SkipCurrentShotReplayFlag{get; set;}
	
	public bool Replay { get; private set; }
	public bool StartReplayFlag { get; private set; }
	public bool ReplayDone { get; private set; }

	public delegate void VoidDelegateHandler();
	public event VoidDelegateHandler OnGameStartedDelegate;
	
	public void Awake()
	{
		base.Awake();
		_stateMachine = GetComponent<ReplayStateMachine>();
	}

	/// <summary>
	/// In Replay mode this turns off the drive and putt state machines. In other modes it
	/// re-enables screen sleep. In both cases it raises OnGameStartedDelegate afterwards.
	/// </summary>
	public void OnGameStarted()
	{

		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
		{
			ManagerSingleton<SimulationManager>.Instance.EnableDriveAndPuttStateMachines(false);
		}
		else
		{
			// replay only works for independent game modes now -> else this would be in replay setup
			// altought it is lightweight, in replays and challenges the language dialog does not exist, so its not needed there anyway
			UnityService<ScreenSleepManager>.Instance.EnableScreenSleep();
		}



		if (OnGameStartedDelegate != null)
			OnGameStartedDelegate();
	}


	/// <summary>
	/// Reuses the existing LevelReplay when there is one and only clears its shots. The level and
	/// golfer fields keep their old values until SetLevelParameters and SetGolferCustomization
	/// overwrite them.
	/// </summary>
	public void StartNewLevelReplay()
	{
		if (CurrentLevelReplay == null)
		{
			CurrentLevelReplay = new LevelReplay();
		}
		else
		{
			CurrentLevelReplay.Reset();
		}
	}

	/// <summary>
	/// Requires StartNewLevelReplay to have run first, because CurrentLevelReplay must not be null
	/// here.
	/// </summary>
	public void SetLevelParameters(int levelNum, Vector3 windDirection, float windForce, LevelInfo.StartPosition teePosition, LevelInfo.HoleDifficulty holeDifficulty, int holeIndex)
	{
		CurrentLevelReplay.LevelNum = levelNum;
		CurrentLevelReplay.WindDirection = new WWWSerializable.Vector3(windDirection);
		CurrentLevelReplay.WindForce = windForce;
		CurrentLevelReplay.TeePosition = teePosition;
		CurrentLevelReplay.HoleDifficulty = holeDifficulty;
		CurrentLevelReplay.HoleIndex = holeIndex;

	}

	public void SetGolferCustomization(GolferGender gender, Customization.GolferParts parts)
	{
		CurrentLevelReplay.GolferCustomization.PlayerGender = gender;
		CurrentLevelReplay.GolferCustomization.PlayerParts = parts;
	}

	/// <summary>
	/// Writes into CurrentShotReplay, so PrepareForRecording must have created that shot first.
	/// </summary>
	public void SetShotParameters(float forceRatio, Vector3 direction, Vector3 target)
	{
		CurrentShotReplay.ShotForceRatio = forceRatio;
		CurrentShotReplay.ShotDirection = new WWWSerializable.Vector3(direction);
		CurrentShotReplay.ShotTarget = new WWWSerializable.Vector3(target);
	}

	public void SetGolferAnimState(Golfer.AnimState animState)
	{
		CurrentShotReplay.animState = animState;
	}

	public void PrepareForRecording(float deltaTime, ShotReplay.Type replayType)
	{
		// During playback no new shot is created, so CurrentShotReplay keeps pointing at the shot
		// being replayed.
		if (Replay)
			return;

		CurrentShotReplay = new ShotReplay(deltaTime, replayType);
		CurrentShotReplay.AddFrame(Ball.Instance);

		ManagerSingleton<SimulationManager>.Instance.OnShotStarted -= StartRecording; // Just to make sure it's there only one time
		ManagerSingleton<SimulationManager>.Instance.OnShotStarted += StartRecording;
		
	}

	/// <summary>
	/// Frames are added only while the state machine is in StateReplayRecording, between
	/// StartRecording and StopRecording. The first frame is added earlier, by PrepareForRecording.
	/// </summary>
	public void RecordBallFrame()
	{
		if (_stateMachine.CurrentState.GetId() == (int)ReplayStateMachine.States.StateReplayRecording)
			CurrentShotReplay.AddFrame(Ball.Instance);
	}


	/// <summary>
	/// FX and spin entries check only that a shot exists, not the recording state, so they can also
	/// be added before StartRecording.
	/// </summary>
	public void RecordFXFrame(PowerUpType powerUp)
	{
		if(CurrentShotReplay != null)
			CurrentShotReplay.AddFX(powerUp);
	}

	public void ClearShotFX() // to must be cleared if no power ups have been used
	{
		if(CurrentShotReplay != null)
			CurrentShotReplay.ClearFX();
	}

	public void RecordSwipeFrame(Vector2 dir)
	{
		if (_stateMachine.CurrentState.GetId() == (int)ReplayStateMachine.States.StateReplayRecording)
			CurrentShotReplay.AddAirSpinSwipe(dir);
	}

	public void RecordSpinFrame(BallMovementState state, float angularVelocity, Vector3 axis)
	{
		if (CurrentShotReplay != null)
			CurrentShotReplay.AddSpin(state, angularVelocity, axis);
	}

	/// <summary>
	/// Runs from OnShotStarted. It stores the camera and club index before entering the Recording
	/// state, which lets frame capture begin.
	/// </summary>
	public void StartRecording()
	{
		CurrentShotReplay.SetInitialCamera(ManagerSingleton<CameraController>.Instance.camera);
		CurrentShotReplay.FindClubIndex();
		_stateMachine.ChangeState(ReplayStateMachine.States.StateReplayRecording);
	}

	public void StopRecording()
	{
		// A shot without an InitialCamera is dropped instead of being added to the level replay.
		// The state still returns to Idle and the event handler is still removed.
		if(CurrentShotReplay.InitialCamera != null)
			CurrentLevelReplay.AddShotReplay(CurrentShotReplay);

		_stateMachine.ChangeState(ReplayStateMachine.States.StateReplayIdle);
		ManagerSingleton<SimulationManager>.Instance.OnShotStarted -= StartRecording;
	}

	/// <summary>
	/// Hides the pause, power-up and skip controls, then sets the flags that mark playback as
	/// started.
	/// </summary>
	public void InitializeReplay()
	{
		ManagerSingleton<HUDController>.Instance.ShowPauseButton(false);
		ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
		ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
		ManagerSingleton<HUDController>.Instance.ShowSkipButton(false);

		if (CurrentLevelReplay.ShotReplays.Count > 0)
		{
			CurrentShotReplay = CurrentLevelReplay.ShotReplays[0];
			// If the first shot's appVersion is empty or differs from the running build's version,
			// all stored shots are discarded. With no shots, the first NextShotReplay call stops
			// the replay at once.
			if (String.IsNullOrEmpty(CurrentShotReplay.appVersion) || String.Compare(CurrentShotReplay.appVersion, BundleVersionBindings.GetVersion()) != 0)
			{ 
				CurrentShotReplay = null;
				CurrentLevelReplay.Reset();
			}
			
		}
		else
		{
			CurrentShotReplay = null;
		}

		CurrentShotReplayNum = 0;
		StartReplayFlag = true;
		Replay = true;
		ReplayDone = false;
	}

	/// <summary>
	/// Increments the index before checking it. For example, with four shots, reaching index 4 ends
	/// the replay and plays the sink effects. With zero shots the replay ends with no sink effects.
	/// </summary>
	public void NextShotReplay()
	{
		CurrentShotReplayNum++;
		InGameSound.Instance.StopRollingSFX();

		TerrainManager.Instance.PrepareForNextShot();
		ManagerSingleton<HUDController>.Instance.PrepareForNextShot();
		ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);

		if (CurrentShotReplayNum >= CurrentLevelReplay.ShotReplays.Count)
		{
			StopReplay();

			if(CurrentLevelReplay.ShotReplays.Count > 0)
			{
				ManagerSingleton<Hole>.Instance.PlaySinkVFX();
				InGameSound.Instance.PlaySinkSFX();
			}
		}
		else
		{
			CurrentShotReplay = CurrentLevelReplay.ShotReplays[CurrentShotReplayNum];
		}
	}

	public void SkipReplay()
	{
		ManagerSingleton<Golfer>.Instance.UnregisterAnimCallbacks();
		ManagerSingleton<Golfer>.Instance.PauseAnim();

		NextShotReplay();

		// NextShotReplay may already have stopped the replay, and then Replay is false and no fade
		// starts. Otherwise the fade's completion calls FadeOutComplete to start the next shot.
		if (Replay)
		{
			ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
			ManagerSingleton<HUDController>.Instance.ShowSkipButton(false);
			ManagerSingleton<Golfer>.Instance.ResumeAnim();

			Fader.FadeOut(.5f, FadeOutComplete);
		}
	}

	/// <summary>
	/// Chooses the playback state from the shot type: Drive shots go to StateReplayDrive, and every
	/// other type goes to StateReplayPutt.
	/// </summary>
	public void FadeOutComplete()
	{
		if (CurrentShotReplay.ReplayType == ShotReplay.Type.Drive)
		{
			_stateMachine.ChangeState(ReplayStateMachine.States.StateReplayDrive);
		}
		else
		{
			_stateMachine.ChangeState(ReplayStateMachine.States.StateReplayPutt);
		}
	}

	/// <summary>
	/// Clears Replay and sets ReplayDone, restores the HUD and the Idle state, then starts the
	/// delayed shirt reset as a coroutine.
	/// </summary>
	public void StopReplay()
	{
		StartReplayFlag = false;
		ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
		ManagerSingleton<HUDController>.Instance.Show();
		_stateMachine.ChangeState(ReplayStateMachine.States.StateReplayIdle);
		Replay = false;
		ReplayDone = true;

		StartCoroutine(DelayedShirtSwapping());
	}

	/// <summary>
	/// Waits five seconds after playback ends before calling SetOpponentShirt(false).
	/// </summary>
	public IEnumerator DelayedShirtSwapping()
	{
		yield return new WaitForSeconds(5);
		ManagerSingleton<Golfer>.Instance.customization.SetOpponentShirt(false);
	}

}
