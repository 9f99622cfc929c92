using UnityEngine;

/// <summary>
/// Render settings of a course theme, held by its render settings prefab.
/// </summary>
public class CourseRenderSettings : MonoBehaviour
{
	/// <summary> Skybox of the course. </summary>
	public Material Skybox;

	/// <summary>
	/// Makes these the scene's render settings.
	/// </summary>
	public void ApplyRenderSettings()
	{
		RenderSettings.skybox = Skybox;
	}
}
