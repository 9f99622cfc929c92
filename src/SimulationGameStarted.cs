/*
 * Forwards SimulationManager's game-started event to ReplayManager, subscribing in Awake and
 * unsubscribing in OnDestroy only while the manager still exists.
 */
using UnityEngine;

public class SimulationGameStarted : MonoBehaviour, ISimulationCallback {
	public void Awake()
	{
		ManagerSingleton<SimulationManager>.Instance.OnGameStarted += OnSimulationGameStarted;
	}
	
	public void OnDestroy()
	{
		if (ManagerSingleton<SimulationManager>.Instance != null)
		{
			ManagerSingleton<SimulationManager>.Instance.OnGameStarted -= OnSimulationGameStarted;
		}
	}
	
	public void Restart() {
	}
	
	public void OnSimulationGameStarted() {
		ManagerSingleton<ReplayManager>.Instance.OnGameStarted();
	}
}
