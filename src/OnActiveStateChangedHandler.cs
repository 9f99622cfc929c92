using System;
using UnityEngine;

    /// <summary>
    /// Raises OnEnableEvent and OnDisableEvent from Unity's OnEnable and OnDisable callbacks, so
    /// other components can follow this object's active state. Each event fires only when it has
    /// subscribers.
    /// </summary>
    public class OnActiveStateChangedHandler : MonoBehaviour
    {
        public event Action OnEnableEvent;
        public event Action OnDisableEvent;

        private void OnEnable()
        {
            if (OnEnableEvent != null)
            {
                OnEnableEvent();
            }
        }

        private void OnDisable()
        {
            if (OnDisableEvent != null)
            {
                OnDisableEvent();
            }
        }
    }
