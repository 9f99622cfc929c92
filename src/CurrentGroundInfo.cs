/*
 * Holds the ground contact state for one object: a primary contact with its type, hit point,
 * normal and floor angle, a separate forward contact with its own fields, and flags for hole
 * triggers and terrain bounds. Reset restores the starting values so the instance can be reused
 * instead of replaced.
 */
using UnityEngine;

public class CurrentGroundInfo
{
    public int layer = GameConst.kFloorLayerMask;
    public TerrainManager.GroundType type = TerrainManager.GroundType.Unknown;
    public RaycastHit hit;
    public bool colliding;
    public Vector3 contactPos = Vector3.zero;
    public Vector3 contactNormal = Vector3.zero;
    public Vector3 localPos = Vector3.zero;
    public float floorAngle = 0;
    public GroundSetting setting;
    /// <summary>
    /// The forward fields mirror the primary contact fields for a second, independent hit, and
    /// Reset clears them together with the primary ones.
    /// </summary>
    public RaycastHit forwardHit;
    public bool forwardColliding;
    public TerrainManager.GroundType forwardType = TerrainManager.GroundType.Unknown;
    public Vector3 forwardContactPos = Vector3.zero;
    public Vector3 forwardContactNormal = Vector3.zero;
    public GroundSetting forwardSetting;
    public int touchCountThisShot;
    public GroundProperty property;

    public bool insideHoleEntryTrigger;
    public bool insideHoleInteriorTrigger;
    public bool outsideTerrain;
    public bool belowTerrain;
    public int continuouslyFallOutsideCount;

    /// <summary>
    /// Returns every field to the value its initializer gives, except hit and forwardHit, which
    /// keep the last RaycastHit stored in them.
    /// </summary>
    public void Reset()
    {
        layer = GameConst.kFloorLayerMask;
        type = TerrainManager.GroundType.Unknown;
        colliding = false;
        contactPos = Vector3.zero;
        contactNormal = Vector3.zero;
        localPos = Vector3.zero;
        floorAngle = 0f;
        setting = null;
        forwardType = TerrainManager.GroundType.Unknown;
        forwardColliding = false;
        forwardContactPos = Vector3.zero;
        forwardContactNormal = Vector3.zero;
        forwardSetting = null;
        touchCountThisShot = 0;
        property = null;

        insideHoleEntryTrigger = false;
        insideHoleInteriorTrigger = false;
        outsideTerrain = false;
        belowTerrain = false;
        continuouslyFallOutsideCount = 0;
    }
}
