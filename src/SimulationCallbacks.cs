/*
 * Singleton that attaches five simulation callback components to its own GameObject in Awake and
 * keeps them in a list, so Restart can forward to each in insertion order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimulationCallbacks : ManagerSingleton<SimulationCallbacks> {
	private List<ISimulationCallback> _callbacks = new List<ISimulationCallback>();

    protected override void Awake() {
        base.Awake();

        // Add all components for every callback
        _callbacks.Add(gameObject.AddComponent<SimulationReady>());
        _callbacks.Add(gameObject.AddComponent<SimulationGameStarted>());
        _callbacks.Add(gameObject.AddComponent<SimulationGameOver>());
        _callbacks.Add(gameObject.AddComponent<SimulationShotStarted>());
        _callbacks.Add(gameObject.AddComponent<SimulationShotEnded>());
    }

    private void Start() {
        // Clears the first three earned-objective flags for the level at start.
        for (int idx = 0; idx < 3; idx++) {
            UnityService<TransientDataManager>.Instance.EarnedObjectivesThisLevel[idx] = false;
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Once the list is emptied on destroy, Restart does nothing.
        _callbacks.Clear();
    }

    public void Restart() {
        for (int idx = 0; idx < _callbacks.Count; idx++) {
            _callbacks[idx].Restart();
        }
    }
}
