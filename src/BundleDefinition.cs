using System;
using UnityEngine;

/// <summary>
/// Provides a convenient way to structure a list of Unity objects into bundles.
/// </summary>
[Serializable]
public class BundleDefinition : ScriptableObject
{
    /// <summary>
    /// <para>Whether to break the included objects into individual bundles.</para>
    /// <para>This is typically used when objects are meant to be paged in 
    /// individually as needed (e.g. textures), or used concurrently (e.g. shaders).</para>    
    /// </summary>
    public bool BreakApart;
    
    /// <summary>
    /// The list of objects included in the bundle.
    /// </summary>
    public UnityEngine.Object[] Objects;
}
