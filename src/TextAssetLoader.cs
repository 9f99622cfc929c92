/// <summary>
/// Text assets the game downloads, by category (AssetDownloader.GetTextAsset).
/// </summary>
public class TextAssetLoader
{
    public enum Category
    {
        Objective
    }
}
