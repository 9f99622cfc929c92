using System;

/// <summary>
/// Marks a string field that names an asset: the editor offers the assets of the resource folder
/// and of the bundle folder.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AssetStringAttribute : Attribute
{
    public string ResourceFolder { get; private set; }
    public string BundleFolder { get; private set; }

    public AssetStringAttribute(string resourceFolder, string bundleFolder)
    {
        ResourceFolder = resourceFolder;
        BundleFolder = bundleFolder;
    }
}
