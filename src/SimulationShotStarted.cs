/*
 * On each shot start, if any power-up is active, advances the power-up achievements, registers
 * objectives and consumes the active power-ups. In Versus matches limited to one power-up, the
 * power-up button is then disabled. It subscribes in Awake and unsubscribes in OnDestroy only
 * while SimulationManager still exists.
 */
using UnityEngine;

public class SimulationShotStarted : MonoBehaviour, ISimulationCallback {
	public void Awake()
	{
		ManagerSingleton<SimulationManager>.Instance.OnShotStarted += OnSimulationShotStarted;
	}
	
	public void OnDestroy()
	{
		if (ManagerSingleton<SimulationManager>.Instance != null)
		{
			ManagerSingleton<SimulationManager>.Instance.OnShotStarted -= OnSimulationShotStarted;
		}
	}
	
	public void Restart() {
	}
	
	public void OnSimulationShotStarted() {
		if(ManagerSingleton<PowerUpManager>.Instance.HasPowerUpActivated())
		{
			// Each of the three achievements advances by one per shot, however many power-ups are
			// active.
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PowerUps1.ToString(), 1);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PowerUps25.ToString(), 1);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PowerUps100.ToString(), 1);

			ObjectiveEventManager.RegisterObjectiveByActionType(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
			// Objectives are registered while the power-ups are still active, before they are
			// consumed.
			ManagerSingleton<PowerUpManager>.Instance.ConsumeActivatedPowerUps();

			if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus &&
			    UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.LimitOnPowerups == TurnBasedMatchManager.PowerUpLimit.one )
			{
				ManagerSingleton<HUDController>.Instance.DisablePowerUpButton();
			}
		}
	}
}
