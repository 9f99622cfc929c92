/// <summary>
/// Game-wide switches.
/// </summary>
public class GameConfig : ConfigPattern<GameConfig, UnityGameConfig>
{
	/// <summary>
	/// Purchases are validated with the server before delivery.
	/// </summary>
	public bool CanValidateIAP()
	{
		return Config.ValidateIAP;
	}

	/// <summary>
	/// The shader must be looked up again to work on Metal.
	/// </summary>
	public bool IsShaderNotWorkingOnMetal(string shaderName)
	{
		return Config.ShadersNotWorkingOnMetal.Contains(shaderName);
	}
}
