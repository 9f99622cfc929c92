using System;

/// <summary>
/// Marks a string field that names a prefab: the editor offers the prefabs of the folders
/// (resource folders, then bundle folders).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class PrefabNameStringAttribute : Attribute
{
    public string[] Folders { get; private set; }

    public PrefabNameStringAttribute(params string[] folders)
    {
        Folders = folders;
    }
}
