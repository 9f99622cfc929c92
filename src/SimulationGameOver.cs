/*
 * Reacts to SimulationManager's game-over event. It clears ball and power-up effects, flags the
 * last objective registration, registers objectives and resets sub-objectives for the current
 * level. In Versus mode it also stores a crunched copy of the level replay in transient data. It
 * subscribes in Awake and unsubscribes in OnDestroy only while the manager still exists, since the
 * manager may already be torn down.
 */
using UnityEngine;

public class SimulationGameOver : MonoBehaviour, ISimulationCallback {
	public void Awake()
	{
		ManagerSingleton<SimulationManager>.Instance.OnGameOver += OnSimulationGameOver;
	}
	
	public void OnDestroy()
	{
		if (ManagerSingleton<SimulationManager>.Instance != null)
		{
			ManagerSingleton<SimulationManager>.Instance.OnGameOver -= OnSimulationGameOver;
		}
	}
	
	public void Restart() {
	}
	
	public void OnSimulationGameOver() {
		Ball.Instance.DeactivateAllEffects();
		ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects();

		UnityService<TransientDataManager>.Instance.IsLastObjectiveRegistering = true;
		ObjectiveEventManager.RegisterObjectiveByActionType(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
		ObjectiveEventManager.ResetSubObjective(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);

		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
		{
			UnityService<TransientDataManager>.Instance.CurrentLevelReplay = ReplayDataUtils.CrunchData(ManagerSingleton<ReplayManager>.Instance.CurrentLevelReplay, ReplayDataUtils.CrunchAlgorithm.ThreeQuarters);
		}
	}
}
