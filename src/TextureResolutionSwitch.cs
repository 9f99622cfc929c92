using UnityEngine;

public class TextureResolutionSwitch : MonoBehaviour
{
    /// <summary>
    /// The name of the texture asset. If empty will be replaced by the material's name.
    /// Both SD and HD version of the asset must follow the convention: [Texture Base Name]_HD or [Texture Base Name]_SD
    /// </summary>
    [SerializeField]
    string _textureName;

    [SerializeField]
    UITexture _uiTexture;

    void Awake()
    {
        if (_uiTexture == null)
        {
            _uiTexture = GetComponent<UITexture>();
        }

        if (_uiTexture != null)
        {
            if (string.IsNullOrEmpty(_textureName))
            {
                // With no name given, the material name is used as the base, so it must match the
                // texture files.
                _textureName = _uiTexture.material.name;
            }

            bool isHDDevice = DeviceInfo.IsHD();
            string textureName = _textureName +(isHDDevice ? "_HD" : "_SD");
            // Loads only when no texture is set or the current texture name differs, so a texture
            // already right is kept.
            if (_uiTexture.mainTexture == null || !textureName.Equals(_uiTexture.mainTexture.name))
            {
                // Load the proper resolution asset
                Texture2D newTexture = Resources.Load("GUI/Texture/" + textureName, typeof(Texture2D)) as Texture2D;
                if (newTexture != null)
                {
                    _uiTexture.mainTexture = newTexture;
                    // Run only after a swap, to free the texture that was just replaced.
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                }
            }
        }
        else
        {
        }
    }

}
