using UnityEngine;

public class MetalPatch
{
	/// <summary>
	/// Always returns false.
	/// </summary>
	static public bool IsMetal()
	{
		return false;
	}
	
	static public void ReassignShader()
	{
		int numberOfReassignements = 0;
		// Gets all "non-default" materials of the scene (Only materials used by current scene)
		Material[] materials = Resources.FindObjectsOfTypeAll<Material>();
		for (int i=0; i < materials.Length; ++i)
		{
			string shaderName = materials[i].shader.name;
			if (ConfigPattern<GameConfig, UnityGameConfig>.Instance.IsShaderNotWorkingOnMetal(shaderName))
			{
				// Setting the shader again from Shader.Find gives the material a freshly looked-up
				// shader; names Shader.Find cannot resolve are left as they are.
				Shader currentShader = Shader.Find(shaderName);
				if (currentShader != null)
				{
					materials[i].shader = currentShader;
					numberOfReassignements++;
				}
			}
		}
	}
}
