using UnityEngine;

/// <summary>
/// Ambiance values that a hole's scene gives the ambiance manager: its main lights (one per time
/// of day) and an optional skybox.
/// </summary>
public class AmbianceManagerValues : MonoBehaviour
{
	/// <summary> Main light per time of day. </summary>
	public Light[] MainLightList;
	/// <summary> Skybox replacing the course one, or null. </summary>
	public Material SkyBoxMaterialOverride;
}
