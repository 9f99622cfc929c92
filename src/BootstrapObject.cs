using UnityEngine;

/// <summary>
/// Base of the object that the bootstrap scene holds; the engine wakes it first and it sets up the
/// game's services.
/// </summary>
public class BootstrapObject : MonoBehaviour
{
}
