using UnityEngine;

/// <summary>
/// Keeps this object at its own starting world position while the target is active, and moves it
/// onto the target's position while the target is inactive.
/// </summary>
public class UIRepositionToReplaceTarget : MonoBehaviour
{
    [SerializeField]
    private OnActiveStateChangedHandler target;

    private Vector3 initialPosition;

    private void Awake()
    {
        // The position is read once in Awake, so it is the place RepositionToInitialPosition
        // returns to from then on.
        initialPosition = transform.position;
    }

    private void OnEnable()
    {
        target.OnEnableEvent += this.RepositionToInitialPosition;
        target.OnDisableEvent += this.RepositionToTargetPosition;
        // Events raised while this object was disabled were missed, so the current state is read
        // directly whenever it is enabled again.
        Reposition();
    }

    private void OnDisable()
    {
        target.OnEnableEvent -= this.RepositionToInitialPosition;
        target.OnDisableEvent -= this.RepositionToTargetPosition;
    }

    private void Reposition() {
        if (target.gameObject.activeInHierarchy) {
            RepositionToInitialPosition();
        }
        else {
            RepositionToTargetPosition();
        }
    }

    private void RepositionToInitialPosition() {
        transform.position = initialPosition;
    }

    private void RepositionToTargetPosition() {
        transform.position = target.transform.position;
    }
}
