using UnityEngine;

/// <summary>
/// Base of the components of objects that are kept in a pool and reused rather than destroyed.
/// </summary>
public class PooledGameObject : MonoBehaviour
{
}
