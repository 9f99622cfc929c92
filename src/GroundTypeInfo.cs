/*
 * Pairs a ground type with an optional detail value and formats the pair as readable text.
 */
using UnityEngine;

public struct GroundTypeInfo
{
    public static GroundTypeInfo DefaultValue
    {
        get
        {
            GroundTypeInfo groundTypeInfo = new GroundTypeInfo();
            groundTypeInfo.groundType = TerrainManager.GroundType.Unknown;
            groundTypeInfo.groundDetail = TerrainManager.GroundDetail.None;
            return groundTypeInfo;
        }
    }
    public TerrainManager.GroundType groundType;
    public TerrainManager.GroundDetail groundDetail;

    public override string ToString()
    {
        // Leaves out the detail when it is None, so DefaultValue prints as Unknown. Otherwise the
        // text is the type followed by the detail in parentheses.
        if (groundDetail == TerrainManager.GroundDetail.None)
        {
            return groundType.ToString();
        }
        return string.Format("{0}({1})", groundType.ToString(), groundDetail.ToString());
    }
}
