/// <summary>
/// Holds the Resources-relative folder paths for golfer customization assets, split by gender and
/// by asset kind, plus part folder names and hat material slot indexes. Every path ends in a slash
/// so that a folder or file name can be appended directly.
/// </summary>
public class CustomizationConst
{
	// golfer models Path
	public const string kCustomizationResourcesPath				= "Customization/Asset/";

	/// <summary>
	/// Body prefabs sit under a gender folder, so a caller picks the Male or Female constant by the
	/// golfer's gender.
	/// </summary>
	public const string kCustomizationMaleBodyPath				= "Customization/Asset/Male/Prefabs/Body/";
	public const string kCustomizationFemaleBodyPath			= "Customization/Asset/Female/Prefabs/Body/";

	public const string kCustomizationMaleHatPath				= "Customization/Asset/Male/Prefabs/Hat/";
	public const string kCustomizationFemaleHatPath				= "Customization/Asset/Female/Prefabs/Hat/";

	public const string kCustomizationMaleAccessoriesPath		= "Customization/Asset/Male/Prefabs/Accessories/";
	public const string kCustomizationFemaleAccessoriesPath		= "Customization/Asset/Female/Prefabs/Accessories/";

	// common texture
	public const string kCustomizationHairTexturePath			= "Customization/Asset/Common/Textures/Hair/";

	// textures
	public const string kCustomizationMaleTexturePath			= "Customization/Asset/Male/Textures/";
	/// <summary>
	/// Clothing textures are kept per gender, apart from the prefabs.
	/// </summary>
	public const string kCustomizationFemaleTexturePath			= "Customization/Asset/Female/Textures/";

	// menu
	public const string kCustomizationMaleTextureMenuPath		= "Customization/Asset/Male/Menu/";
	public const string kCustomizationFemaleTextureMenuPath		= "Customization/Asset/Female/Menu/";

	/// <summary>
	/// Textures shared by both genders; the hair texture folder above is a subfolder of this one.
	/// </summary>
	public const string kCustomizationCommonTexturePath			= "Customization/Asset/Common/Textures/";
	public const string kCustomizationCommonTextureMenuPath		= "Customization/Asset/Common/Menu/";

	// different item part path
	public const string kBottomPartPath				= "Bottoms/";
	/// <summary>
	/// Part folder names, relative, meant to follow one of the base paths above.
	/// </summary>
	public const string kGlovePartPath				= "Gloves/";
	public const string kHairPartPath				= "Hair/";
	public const string kHatPartPath				= "Hats/";
	public const string kHeadPartPath				= "Heads/";
	public const string kShoePartPath				= "Shoes/";
	public const string kTopPartPath				= "Tops/";

	// TextureOffset index
	public const int kHatTextureIndex = 0;
	/// <summary>
	/// Slots in a hat prefab's material array: slot 0 holds the hat texture, and slot 1 holds the
	/// hair texture when the hat item lists two textures.
	/// </summary>
	public const int kHairTextureIndex = 1;
}
