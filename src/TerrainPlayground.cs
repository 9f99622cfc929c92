using UnityEngine;

/// <summary>
/// Marks a terrain collider as a playground: a practice ground that is all of one ground type.
/// </summary>
public class TerrainPlayground : MonoBehaviour
{
    public TerrainManager.GroundType GroundType = TerrainManager.GroundType.Fairway;
}
