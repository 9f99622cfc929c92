/*
 * When the simulation reports ready, tells the HUD and then sets up the replay system in one of
 * three ways. A stored level replay is loaded and started when the debug reload cheat is on or the
 * game is in Replay mode. Otherwise, if level info is present, a fresh recording starts, seeded
 * with level number, wind, tee, hole choice and golfer look, and the chosen hole index is kept in
 * transient data.
 */
using UnityEngine;

public class SimulationReady : MonoBehaviour, ISimulationCallback {
	public void Awake()
	{
		// OnReady is static, so subscribing and unsubscribing need no SimulationManager instance
		// and OnDestroy has no null guard.
		SimulationManager.OnReady += OnSimulationReady;
	}
	
	public void OnDestroy()
	{
		SimulationManager.OnReady -= OnSimulationReady;
	}
	
	public void Restart() {
	}
	
	public void OnSimulationReady() {
		ManagerSingleton<HUDController>.Instance.OnSimulationReady();
		// The cheat is checked before the game mode; both replay branches do the same work and
		// differ only in their condition.
		if (Cheats.IsDebugReloadReplay() && UnityService<TransientDataManager>.Instance.CurrentLevelReplay != null)
		{
			ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay = UnityService<TransientDataManager>.Instance.CurrentLevelReplay;
			ManagerSingleton<ReplayManager>.Instance.InitializeReplay();
		}
		else if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay &&
				 UnityService<TransientDataManager>.Instance.CurrentLevelReplay != null)
		{
			ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay = UnityService<TransientDataManager>.Instance.CurrentLevelReplay;
			ManagerSingleton<ReplayManager>.Instance.InitializeReplay();
		}
		else if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			int levelNumber = 0;

			if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
			{
				levelNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber;
			}

			ManagerSingleton<ReplayManager>.Instance.StartNewLevelReplay();
			ManagerSingleton<ReplayManager>.Instance.SetLevelParameters(
				levelNumber,
				ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindDirection,
				ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindForce,
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetTeePosition(),
				ManagerSingleton<HolePositionManager>.Instance.GetChosenHoleDifficulty(),
				ManagerSingleton<HolePositionManager>.Instance.GetChosenHoleIndex()
			);

			ManagerSingleton<ReplayManager>.Instance.SetGolferCustomization(
				UnityService<PersistentManager>.Instance.ProfileCustomization.Gender,
				UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts()
			);

			UnityService<TransientDataManager>.Instance.LastChosenHoleIndex = ManagerSingleton<HolePositionManager>.Instance.GetChosenHoleIndex();
		}
	}
}
