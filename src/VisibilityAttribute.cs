using System;

/// <summary>
/// Shows a field in the editor only while the condition on another field holds, e.g.
/// "GameMode == Versus" or "GameMode == Daily || GameMode == Versus".
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class VisibilityAttribute : Attribute
{
    public string Condition { get; private set; }

    public VisibilityAttribute(string condition)
    {
        Condition = condition;
    }
}
