using System;

/// <summary>
/// Marks a string field (or list of strings) that names a texture: the editor offers the
/// textures of the folders.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TextureStringAttribute : Attribute
{
    public string[] Folders { get; private set; }

    public TextureStringAttribute(params string[] folders)
    {
        Folders = folders;
    }
}
