/*
 * Handles the end of each shot: it resets the ball, scores where it stopped, plays feedback, then
 * either finishes the hole or fades into the next shot. OnSimulationShotEnded picks between an
 * invalid-zone popup, a sunk ball and a playable stop. It then schedules the ending animation
 * after a sink, a ball camera view on playable ground, or a timed skip for water and out of
 * bounds. The last two end in StartFade, which hooks OnFadeDone to the HUD fade; OnFadeDone
 * prepares each manager for the next shot, and EndFade unhooks it again.
 */
using UnityEngine;

public class SimulationShotEnded : MonoBehaviour, ISimulationCallback
{
	public void Awake()
	{
		ManagerSingleton<SimulationManager>.Instance.OnShotEnded += OnSimulationShotEnded;
		ManagerSingleton<SimulationManager>.Instance.OnSkipPressed += OnSkipButtonPressed;
	}
	
	public void OnDestroy()
	{
		// Guards teardown order, when SimulationManager may already be destroyed.
		if (ManagerSingleton<SimulationManager>.Instance != null)
		{
			ManagerSingleton<SimulationManager>.Instance.OnShotEnded -= OnSimulationShotEnded;
			ManagerSingleton<SimulationManager>.Instance.OnSkipPressed -= OnSkipButtonPressed;
		}
		// Also unhooks the fade callback so the HUD fade does not call into a destroyed component.
		EndFade();
	}
	
	public void Restart() {
		EndFade();
	}
	
	public void OnSimulationShotEnded() {
		// During a restart every step below is skipped, including the camera and fade, so no
		// next-shot setup runs.
		if (ManagerSingleton<SimulationStats>.Instance.Restarting)
		{
			return;
		}
		
		Ball.Instance.Reset();
		ManagerSingleton<SimulationManager>.Instance.DeactivateAllAimingGuides();
		
		// Unplayable ground counts as invalid only when the ball has no spawnable spot near a
		// decoration; with such a spot the shot is scored as usual.
		if (!TerrainManager.Instance.IsCurrentGroundPlayable() && !Ball.Instance.HasSpawnableLocationNearDecoration)
		{
			BallStoppedAtInvalidZone();
		}
		else if (!ManagerSingleton<SimulationStats>.Instance.MulliganApplied)
		{
			// Saves the level's points before this shot's outcome is handled.
			UnityService<ScoreManager>.Instance.LastPointsForLevel = UnityService<ScoreManager>.Instance.PointsForLevel;
			if(Ball.Instance.IsInsideHole)
			{
				BallSunk();
			}
			else 
			{
				BallStoppedAtPlayableZone();
			}
		}

        // BallSunk sets this flag, so a sink on this shot reaches this branch and skips the camera
        // and fade paths below.
        if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
        {
            ManagerSingleton<HUDController>.Instance.ShowPauseButton(false);
            ManagerSingleton<HUDController>.Instance.ActivateHudPanel(false);
		
			ManagerSingleton<Hole>.Instance.PlaySinkVFX();
			InGameSound.Instance.PlaySinkSFX();

			// Ranked games get no ending music.
			if(!UnityService<TransientDataManager>.Instance.IsRankedGame())
			{
				InGameSound.Instance.PlayEndingMusic();
			}
			// Invoked by name after 2 seconds, so renaming PlayEndingAnimation breaks this call
			// silently.
			Invoke("PlayEndingAnimation", 2.0f);
        }
        else if (!(TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Water) ||
                   TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.OutOfBound)))
        {
            ManagerSingleton<CameraController>.Instance.BallView(OnBallViewDone);
        }
        else
        {
            // Waits 1.5 seconds, then offers the skip button and fades, like OnBallViewDone.
            Invoke("OnOutOfBoundsCameraSkip", 1.5f);
        }
		
        InGameSound.Instance.PlayShotFeedbackSFX();
	  	ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects();

		ObjectiveEventManager.RegisterObjectiveByActionType(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
		ObjectiveEventManager.ResetSubObjective(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);

		// Scores the ground near the decoration when a spawnable spot exists there, otherwise the
		// ground where the shot ended.
		UnityService<ScoreBonusManager>.Instance.SetScoreLandOnAny((Ball.Instance.HasSpawnableLocationNearDecoration ? Ball.Instance.GroundTypeNearDecoration : ManagerSingleton<SimulationStats>.Instance.EndGroundTypeThisShot));

		FtueManager.Instance.OnBallStopped(ManagerSingleton<SimulationStats>.Instance.EndGroundTypeThisShot);
		ManagerSingleton<ReplayManager>.Instance.StopRecording();
	}
	
	void BallStoppedAtInvalidZone()
	{
		// Any invalid ground other than water gets the out-of-bounds popup with that ground's
		// score; water shows the settle info instead.
		if(!TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Water))
		{
			ManagerSingleton<HUDController>.Instance.ShowFeedbackPopup(Localization.instance.Get("id_ground_outOfBounds"), UnityService<ScoreBonusManager>.Instance.GetScoreForGround(ManagerSingleton<SimulationStats>.Instance.EndGroundTypeThisShot).ToString());
		}
		else
		{
			ManagerSingleton<HUDController>.Instance.ShowBallSettleInfo();
		}
		// The negative background follows both cases.
		ManagerSingleton<HUDController>.Instance.ShowBallSettleBackground(FeedbackColor.Negative);
		Ball.Instance.ShowTrailRolling(false);
	}
	
	void BallStoppedAtPlayableZone()
	{
		// Both popups show the straight-line world distance between hole and ball.
		if (ManagerSingleton<SimulationManager>.Instance.IsPutting())
		{
			ManagerSingleton<HUDController>.Instance.ShowDistanceOnGreenPopup((ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude);
		}
		else
		{
			ManagerSingleton<HUDController>.Instance.ShowDistanceToHolePopup((ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude);
		}
		ManagerSingleton<HUDController>.Instance.ShowBallSettleInfo();
		
		ManagerSingleton<HUDController>.Instance.ShowPointToPointScoreBonus();
		ManagerSingleton<HUDController>.Instance.ShowLandOnGreenPopup();
		
		// Clears the consumed mulligan once the ball rests on playable ground.
		if (ManagerSingleton<PowerUpManager>.Instance.MulliganConsumed)
		{
			ManagerSingleton<PowerUpManager>.Instance.MulliganConsumed = false;
		}
	}
	
	void BallSunk()
	{
		// Daily mode results are not written to the best shots or level points.
		bool reportToBackend = true;

		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
		{
			reportToBackend = false;
		}

		ManagerSingleton<SimulationStats>.Instance.BallIsSunk = true;
		
		if (reportToBackend && UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null) 
		{
			// The old best is read before the new one is written, so SetPointsForLevel below can
			// still compare against it.
			UnityService<TransientDataManager>.Instance.PreviousBestOnCurrentLevel = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetBestLevelShots(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, UnityService<ScoreManager>.Instance.ShotsForLevel);
		}
		UnityService<ScoreManager>.Instance.SetFinalScore();
		
		// Chip-in needs the drive state machine and a final score whose int value is 1 to 4: a
		// value of 3 shows the popup and adds 1 to each of three achievements, while 0 or 5 does
		// neither.
		if (ManagerSingleton<SimulationManager>.Instance.CurrentStateMachineId == SimulationManager.StateMachineId.Drive &&
            (int)UnityService<ScoreManager>.Instance.FinalScoreForLevel <= 4 &&
            (int)UnityService<ScoreManager>.Instance.FinalScoreForLevel > 0)
		{
            ManagerSingleton<HUDController>.Instance.ShowChipInPopup();
            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.ChipIn5.ToString(), 1);
            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.ChipIn20.ToString(), 1);
            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.ChipIn50.ToString(), 1);
		}
		
        UnityService<MarketingServices>.Instance.LogScore( UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber,
                                                        UnityService<ScoreManager>.Instance.FinalScoreForLevel );
		
		ManagerSingleton<HUDController>.Instance.ShowFinalScore();
		if (reportToBackend && UnityService<TransientDataManager>.Instance.CurrentCourseInfo != null) 
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetPointsForLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber,
			                                                                              UnityService<ScoreManager>.Instance.PointsForLevel,
			                                                                              UnityService<TransientDataManager>.Instance.PreviousBestOnCurrentLevel);
		}
		
		int courseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
		
		UnityService<PersistentManager>.Instance.ProfilePlayerScore.UpdateScores(true, UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
		// The course entry is passed courseIndex plus one, so course index 0 is reported as 1.
		UnityService<PersistentManager>.Instance.ProfilePlayerScore.UpdateScores(false, courseIndex + 1);
	}
	
	/// <summary>
	/// Runs 2 seconds after a sink: enables skip, plays the emotion animation with
	/// OnEmotionAnimDone as its end callback, frames the golfer with that animation's camera and
	/// notifies the tutorials.
	/// </summary>
	void PlayEndingAnimation()
	{
		ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
		ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.Emotion, Golfer.AnimSubState.None, OnEmotionAnimDone, null);
		ManagerSingleton<CameraController>.Instance.GolferView(ManagerSingleton<Golfer>.Instance.EmotionAnim.SelectedCameraTransform);
		FtueManager.Instance.OnHoleComplete();
		if(NFtueManager.Instance.InFtue)
			NFtueManager.Instance.ExecuteTutorial("CompletedHoleTutorial", "CompletedHole1", "CompletedHole9");
	}
	
	/// <summary>
	/// Reached when the emotion animation finishes or when it is skipped; either way the game ends
	/// here.
	/// </summary>
	void OnEmotionAnimDone()
	{
		ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
		ManagerSingleton<SimulationManager>.Instance.GameOver();
	}
	
	void OnOutOfBoundsCameraSkip()
	{
		ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
		StartFade();
	}
	
	void OnBallViewDone()
	{
		ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
		StartFade();
	}
	
	/// <summary>
	/// A restart begun after the shot ended still cancels the fade here.
	/// </summary>
	void StartFade()
	{
		if (ManagerSingleton<SimulationStats>.Instance.Restarting)
		{
			return;
		}
		// Hooked before the fade starts so the handler is in place when the fade-out ends.
		ManagerSingleton<HUDController>.Instance.CameraFade.FadeOutEndedCallBack += OnFadeDone;
		ManagerSingleton<HUDController>.Instance.StartFadeOnPopupDone();
	}
	
	public void OnFadeDone()
	{
		// Order matters: the simulation resets, the ball moves to where this shot ended, then
		// terrain, simulation, hole and HUD prepare.
		ManagerSingleton<SimulationManager>.Instance.ResetForNextShot();
		Ball.Instance.PrepareForNextShot(ManagerSingleton<SimulationStats>.Instance.EndPositionThisShot);
		TerrainManager.Instance.PrepareForNextShot();
		ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
		ManagerSingleton<Hole>.Instance.PrepareForNextShot();
		ManagerSingleton<HUDController>.Instance.PrepareForNextShot();
		
		// After a mulligan the terrain's active ground is taken from the ball again and the flag
		// is cleared.
		if (ManagerSingleton<SimulationStats>.Instance.MulliganApplied)
		{
			TerrainManager.Instance.SetActiveCurrentGround(Ball.Instance);
			ManagerSingleton<SimulationStats>.Instance.MulliganApplied = false;
		}
		// Unhooks itself so the next fade does not run this setup again.
		EndFade();
	}
	
	public void EndFade()
	{
		if (ManagerSingleton<HUDController>.Instance != null)
		{
			ManagerSingleton<HUDController>.Instance.CameraFade.FadeOutEndedCallBack -= OnFadeDone;
		}	
	}
	
	/// <summary>
	/// After a sink, skip ends the game at once and unregisters the animation callback so
	/// OnEmotionAnimDone does not run a second time; otherwise it starts the HUD fade directly.
	/// </summary>
	public void OnSkipButtonPressed()
	{
		if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
		{
			OnEmotionAnimDone();
			ManagerSingleton<Golfer>.Instance.UnregisterCurAnimDone(OnEmotionAnimDone);
		}
		else
		{
			ManagerSingleton<HUDController>.Instance.StartFade();
		}
	}
}
