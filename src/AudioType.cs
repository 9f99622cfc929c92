/// <summary>
/// Separates music from sound; COUNT equals the number of types, two.
/// </summary>
public enum AudioType
{
    Music,
    Sound,
    COUNT
}
