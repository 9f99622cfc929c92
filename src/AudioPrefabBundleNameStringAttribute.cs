using System;

/// <summary>
/// Marks a string field that names a sound bundle: the editor offers the bundles of the folders.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AudioPrefabBundleNameStringAttribute : Attribute
{
    public string[] Folders { get; private set; }

    public AudioPrefabBundleNameStringAttribute(string[] folders)
    {
        Folders = folders;
    }
}
